/*
 * Works out how much working time each project member has in the current sprint and turns the
 * results into sprint statistics, an info text and saved reports. GetSprintDates lists every date
 * of the sprint, both ends included, and GetProjectMembers picks the members. For each member and
 * date, DayIsAFreeDay checks the member's free days and work-time template, and
 * GetWorktimeDayShouldBe gives the minutes of every other day, adjusted by that day's presence
 * booking. The free-day and work-time templates are cached in _freeDaysTemplate and
 * _workTimeTemplate and are loaded by blocking on async database calls. Most helpers lock _lock; a
 * C# lock is re-entrant, so they can run inside the locked calculation on the same thread.
 */
using Caldaria.WorkOrganizer.UserInterface.Common.Extensions;
using Caldaria.WorkOrganizer.UserInterface.Models.Sprint;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Database = Caldaria.WorkOrganizer.CommonLayout.Database;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    /// <summary>
    /// You could best call it the number Cruncher.
    /// It handels the number for the users in a sprint.
    /// Some stats about the users.
    /// </summary>
    internal partial class ProjectsMyProjectsVM
    {
        /// <summary>
        /// Every User as it own element.
        /// Can be a bigger List.
        /// </summary>
        public ObservableCollection<UserSprintModel> UserInSelectedSprintModels
        {
            // Every read after the first replaces _userInSelectedSprintModels with a new
            // collection sorted by NameLastName. A binding that re-reads the property after a
            // change notification therefore gets the sorted copy, not the instance it held before.
            get
            {
                if (_userInSelectedSprintModels == null)
                {
                    _userInSelectedSprintModels = new ObservableCollection<UserSprintModel>();
                }
                else
                {
                    _userInSelectedSprintModels = new System.Collections.ObjectModel.ObservableCollection<UserSprintModel>(_userInSelectedSprintModels.OrderBy(x => x.NameLastName));
                }
                return _userInSelectedSprintModels;
            }
        }

        /// <summary>
        /// Calculates the number of working days in a sprint for the calculation of the available working time.
        /// Every user has a certain max time available in a sprint.
        /// It calculates for example if the capacity of a planed maximal effort is bigger as the time of a task what a user has to deal with.
        /// </summary>
        /// <remarks>Calculates free day of a user - for example if a user has 10 working days but 2 free-days then he has only 8 days there is available in a sprint.</remarks>
        private int GetCountOfWorkDaysInSprint()
        {
            // Counts days with no work for a fresh Models.User instead of a project member. The
            // free-day and work-time checks therefore match that user's ID against PrivateMembers,
            // or fall back to the shared templates. Example: 14 sprint dates, 4 of them free,
            // gives 10.
            int countFreeDaysInSprint = 0;
            List<DateTime> dateTimes = GetSprintDates();
            foreach (DateTime dateTime in dateTimes)
            {
                var holyDay = DayIsAFreeDay(dateTime, new Models.User());
                if (holyDay == true)
                {
                    countFreeDaysInSprint = countFreeDaysInSprint + 1;
                }
                else { }

            }
            // The count can't go below zero, because each date is counted as free at most once.
            return dateTimes.Count - countFreeDaysInSprint;
        }

        /// <summary>
        /// Async <see cref="CalculateMaxEffortOfUsersInCurrentSprintWithoutFreeDaysHalfVacationWithTheWorkProDayOfUserSupportTimeAndNotPlannedTaskAreNotRemoved"/>
        /// </summary>
        private void RunAsyncCalculateMaxEffortOfUsersInCurrentSprintWithoutFreeDaysHalfVacationWithTheWorkProDayOfUserSupportTimeAndNotPlannedTaskAreNotRemoved()
        {
            // Runs synchronously despite the name. If the calculation throws, the assignment is
            // skipped and the exception is dropped, though the calculation may already have set
            // ResultMaxEffortOfSprintInHours to zero at its start.
            try
            {
                this.ResultMaxEffortOfSprintInHours = this.CalculateMaxEffortOfUsersInCurrentSprintWithoutFreeDaysHalfVacationWithTheWorkProDayOfUserSupportTimeAndNotPlannedTaskAreNotRemoved();
            }
            catch
            {
            }
        }


        /// <summary>
        /// This calculates the max-effort of a sprint without free days, half day vacation, with the work pro day of a user, without the time of support and
        /// the not planned tasks can also not be in the data cruncher.
        /// </summary>
        /// <returns></returns>
        /// <remarks>It can be a big number for a calculation.</remarks>
        private double CalculateMaxEffortOfUsersInCurrentSprintWithoutFreeDaysHalfVacationWithTheWorkProDayOfUserSupportTimeAndNotPlannedTaskAreNotRemoved()
        {
            lock (_lock)
            {
                // Reading UserInSelectedSprintModels here stores a fresh sorted instance in
                // _userInSelectedSprintModels and clears it. The Add calls at the end of the
                // member loop then go to that same instance through the field.
                UserInSelectedSprintModels.Clear();
                ResultMaxEffortOfSprintInHours = 0;
                double timeWorkingInCurrentSprintWithOutFreeDays = 0.0;
                int countFreeDaysInSprint = 0;
                List<DateTime> dateTimes = GetSprintDates();
                // Counters are reset again per member inside the loop, so each member's totals
                // start from zero.
                List<Models.User> members = GetProjectMembers();
                foreach (var member in members)
                {
                    UserSprintModel userSprintModel = new UserSprintModel();
                    userSprintModel.WorkTimeProDayMiddle = WorkTimeProDayMiddle;

                    timeWorkingInCurrentSprintWithOutFreeDays = 0.0;
                    countFreeDaysInSprint = 0;
                    // A null result, for a member missing from PrivateMembers or without bookings,
                    // becomes an empty list, so the per-day lookup never gets null.
                    List<PresenceTimeBooking> presenceTimeBookings = GetPresenceTimeBookingsDaysInCurrentSprintOfAUser(member) ?? new List<PresenceTimeBooking>();
                
                    foreach (DateTime dateTime in dateTimes)
                    {
                        // A free day adds nothing to the time and only raises the free-day count.
                        // Every other date adds its template minutes, cut by any booking. Example:
                        // 10 dates with 4 weekend days, Mon–Fri at 480, one of them a HalfVacation
                        // day: 5 × 480 + 240 = 2640.
                        var holyDay = DayIsAFreeDay(dateTime, member);
                        if (holyDay == true)
                        {
                            countFreeDaysInSprint = countFreeDaysInSprint + 1;
                        }
                        else
                            timeWorkingInCurrentSprintWithOutFreeDays = timeWorkingInCurrentSprintWithOutFreeDays + GetWorktimeDayShouldBe(member, dateTime, presenceTimeBookings);

                    }
                   

                    // The member's total is added onto the running _resultMaxEffortOfSprint field,
                    // which is what the method returns.
                    _resultMaxEffortOfSprint = _resultMaxEffortOfSprint + timeWorkingInCurrentSprintWithOutFreeDays;
                    userSprintModel.ID = member.ID;
                    userSprintModel.NameLastName = member?.FirstName + " " + member?.LastName;
                    // The total is in the template's own unit: GetWorkTimeProDay divides these
                    // values by 60 to get hours, so they are minutes.
                    userSprintModel.UserMaxEffortInSprintInMinutes = timeWorkingInCurrentSprintWithOutFreeDays;
                    userSprintModel.CountOfFreeDaysOfAUserInSprint = countFreeDaysInSprint;
                    _userInSelectedSprintModels.Add(userSprintModel);
                }
                // Raising the change notification makes bindings re-read the property, and that
                // read returns a copy sorted by name.
                this.OnPropertyChanged(nameof(UserInSelectedSprintModels));
                return _resultMaxEffortOfSprint;
            }
        }

        /// <summary>
        /// It give back a days it's from time of work or is a holyday for a user.
        /// </summary>
        /// <param name="presenceTimeDate">first time of working for this day</param>
        /// <param name="member">the user to check</param>
        /// <returns></returns>
        private bool DayIsAFreeDay(DateTime presenceTimeDate, Models.User member)
        {
            lock (_lock)
            {
                // A day counts as free when it is on the member's free-day list or when its
                // weekday has zero work time in the template in use. Either check alone is enough.
                if (IsHolyDay(presenceTimeDate, member) || IsNoWorkTime(presenceTimeDate, member))
                {
                    return true;
                }

                return false;

            }
        }

        /// <summary>
        /// Checks if a user has his free day. For example his mother celebrates birthday.
        /// </summary>
        /// <param name="member">A user has generally a user free day template, but it's also posssible to change this template for a specif user.</param>
        /// <returns></returns>
        private bool IsHolyDay(DateTime bookkingDate, Models.User member)
        {
            lock (_lock)
            {
                IList<Database.Models.FreeDay> freeDays = new List<Database.Models.FreeDay>();

                // The member's own free days are used only when that list exists and has entries.
                // Otherwise the shared template from the database is used.
                Database.Models.User user = BinderModel?.PrivateMembers?.Where(x => x.ID == member.ID).FirstOrDefault();
                if (user != null && user.UserFreeDays != null && user.UserFreeDays.Count > 0)
                {
                    freeDays = GetFreeDays(user.UserFreeDays);
                }
                else
                {
                    // The database is queried only while the cached template list is empty.
                    // .Result blocks the calling thread until the async load finishes.
                    if (_freeDaysTemplate?.Count == 0)
                    {
                        _freeDaysTemplate = this._manageDatabase.GetFreeDaysAsync().Result;
                        freeDays = _freeDaysTemplate;
                    }
                    else
                    {
                        freeDays = _freeDaysTemplate;
                    }
                }


                // The comparison is exact, so a FreeDayDate matches only when it holds the same
                // day at midnight. bookkingDate's time of day is dropped through .Date.
                Database.Models.FreeDay? freeDayToday = freeDays
                    .Where(fd => fd.FreeDayDate.CompareTo(bookkingDate.Date) == 0)
                    .FirstOrDefault();

                if (freeDayToday != null)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Copies Description, FreeDayDate and ID of each UserFreeDay into a new FreeDay. This lets
        /// member-specific days and template days be searched the same way in IsHolyDay.
        /// </summary>
        private IList<Database.Models.FreeDay> GetFreeDays(ICollection<Database.Models.UserFreeDay> userFreeDays)
        {
            lock (_lock)
            {
                List<Database.Models.FreeDay> freeDays = new List<Database.Models.FreeDay>();
                foreach (Database.Models.UserFreeDay day in userFreeDays)
                {
                    Database.Models.FreeDay freeDay = new Database.Models.FreeDay();
                    freeDay.Description = day.Description;
                    freeDay.FreeDayDate = day.FreeDayDate;
                    freeDay.ID = day.ID;
                    freeDays.Add(freeDay);
                }
                return freeDays;
            }
        }

        /// <summary>
        /// A plain field-backed property that raises no change notification. It is copied into each
        /// UserSprintModel during the calculation and is used by the info text and the refresh
        /// command.
        /// </summary>
        public double WorkTimeProDayMiddle
        {
            get
            {
                return _workTimeProDayMiddle;
            }
            set
            {
                _workTimeProDayMiddle = value;
            }
        }

        /// <summary>
        /// It go trhough the user worktime template to get the middle number of the working-time.
        /// Example: Some persons have 37h per week and some 30.5. That is a middle number example.
        /// </summary>
        /// <returns></returns>
        private double GetWorkTimeProDay()
        {
            lock (_lock)
            {
                // GetUSerWorktimeTemplate always returns an instance, never null, so the weekday
                // reads below can't hit a null template.
                Database.Models.WorkTimeUserTemaplate? workTime = GetUSerWorktimeTemplate();
                double timeToWorkInCurrentSprint = 0.0;
                int countWorkDaysinCurrentSprint = 0;

                // Only weekdays with non-zero work time count toward the average, so days off
                // don't pull it down.
                if (workTime.MondayWorkTime != 0)
                {
                    countWorkDaysinCurrentSprint = countWorkDaysinCurrentSprint + 1;
                    timeToWorkInCurrentSprint = timeToWorkInCurrentSprint + workTime.MondayWorkTime;
                }


                if (workTime.TuesdayWorkTime != 0)
                {
                    countWorkDaysinCurrentSprint = countWorkDaysinCurrentSprint + 1;
                    timeToWorkInCurrentSprint = timeToWorkInCurrentSprint + workTime.TuesdayWorkTime;
                }


                if (workTime.WednesdayWorkTime != 0)
                {
                    countWorkDaysinCurrentSprint = countWorkDaysinCurrentSprint + 1;
                    timeToWorkInCurrentSprint = timeToWorkInCurrentSprint + workTime.WednesdayWorkTime;
                }

                if (workTime.ThursdayWorkTime != 0)
                {
                    countWorkDaysinCurrentSprint = countWorkDaysinCurrentSprint + 1;
                    timeToWorkInCurrentSprint = timeToWorkInCurrentSprint + workTime.ThursdayWorkTime;
                }


                if (workTime.FridayWorkTime != 0)
                {
                    countWorkDaysinCurrentSprint = countWorkDaysinCurrentSprint + 1;
                    timeToWorkInCurrentSprint = timeToWorkInCurrentSprint + workTime.FridayWorkTime;
                }


                if (workTime.SaturdayWorkTime != 0)
                {
                    countWorkDaysinCurrentSprint = countWorkDaysinCurrentSprint + 1;
                    timeToWorkInCurrentSprint = timeToWorkInCurrentSprint + workTime.SaturdayWorkTime;
                }


                if (workTime.SundayWorkTime != 0)
                {
                    countWorkDaysinCurrentSprint = countWorkDaysinCurrentSprint + 1;
                    timeToWorkInCurrentSprint = timeToWorkInCurrentSprint + workTime.SundayWorkTime;
                }


                double result = 0.0;
                // Sums the minutes of the working weekdays, converts them to hours, divides by the
                // number of working days and rounds to one decimal. Example: Mon–Thu 480 and Fri
                // 300 give 2220 / 60 = 37 h, and 37 / 5 = 7.4. With no working days the result is
                // 0.
                if (countWorkDaysinCurrentSprint > 0)
                    result = ((timeToWorkInCurrentSprint / 60) / countWorkDaysinCurrentSprint);
                return Math.Round(result, 1);


            }
        }

        /// <summary>
        /// Checks every day if a user has to work that day.
        /// </summary>
        /// <param name="bookkingDate"></param>
        /// <param name="member"></param>
        /// <returns></returns>
        private bool IsNoWorkTime(DateTime bookkingDate, Models.User member)
        {
            lock (_lock)
            {
                Database.Models.User? user = BinderModel?.PrivateMembers?.Where(x => x.ID == member.ID).FirstOrDefault();
                Database.Models.WorkTimeUserTemaplate? worktimeUserTemaplate = null;

                // A member missing from PrivateMembers, or one without a template of their own, is
                // checked against a copy of the default template.
                if (user?.WorkTimeTemplate == null)
                {
                    worktimeUserTemaplate = GetUSerWorktimeTemplate();
                }
                else
                {
                    worktimeUserTemaplate = user.WorkTimeTemplate;
                }


                // Each weekday is free when its work time in the chosen template is exactly 0. Any
                // non-zero value, however small, makes it a working day.
                switch (bookkingDate.DayOfWeek)
                {
                    case DayOfWeek.Monday:
                        if (worktimeUserTemaplate.MondayWorkTime == 0)
                        {
                            return true;
                        }
                        break;
                    case DayOfWeek.Tuesday:
                        if (worktimeUserTemaplate.TuesdayWorkTime == 0)
                        {
                            return true;
                        }
                        break;
                    case DayOfWeek.Wednesday:
                        if (worktimeUserTemaplate.WednesdayWorkTime == 0)
                        {
                            return true;
                        }
                        break;
                    case DayOfWeek.Thursday:
                        if (worktimeUserTemaplate.ThursdayWorkTime == 0)
                        {
                            return true;
                        }
                        break;
                    case DayOfWeek.Friday:
                        if (worktimeUserTemaplate.FridayWorkTime == 0)
                        {
                            return true;
                        }
                        break;
                    case DayOfWeek.Saturday:
                        if (worktimeUserTemaplate.SaturdayWorkTime == 0)
                        {
                            return true;
                        }
                        break;
                    case DayOfWeek.Sunday:
                        if (worktimeUserTemaplate.SundayWorkTime == 0)
                        {
                            return true;
                        }
                        break;
                    default:
                        return false;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns a new object on every call, so callers may change or keep it without touching
        /// the cached _workTimeTemplate.
        /// </summary>
        private Database.Models.WorkTimeUserTemaplate GetUSerWorktimeTemplate()
        {
            lock (_lock)
            {
                var worktimeUserTemaplateDefault = new Database.Models.WorkTimeUserTemaplate();
                if (_workTimeTemplate == null)
                {
                    // Loads the default template once by blocking on the async call. If the
                    // database returns null, the field stays null and the load is tried again on
                    // the next call.
                    _workTimeTemplate = _manageDatabase.GetDefaultWorkTimeTemplateAsync().Result;
                }

                // When there is no default template, the newly built WorkTimeUserTemaplate from
                // the first line of the method is returned unchanged.
                if (_workTimeTemplate != null)
                {
                    worktimeUserTemaplateDefault = new Database.Models.WorkTimeUserTemaplate()
                    {
                        MondayWorkTime = _workTimeTemplate.MondayWorkTime,
                        MondayPause = _workTimeTemplate.MondayPause,

                        TuesdayWorkTime = _workTimeTemplate.TuesdayWorkTime,
                        TuesdayPause = _workTimeTemplate.TuesdayPause,

                        WednesdayWorkTime = _workTimeTemplate.WednesdayWorkTime,
                        WednesdayPause = _workTimeTemplate.WednesdayPause,

                        ThursdayWorkTime = _workTimeTemplate.ThursdayWorkTime,
                        ThursdayPause = _workTimeTemplate.ThursdayPause,

                        FridayWorkTime = _workTimeTemplate.FridayWorkTime,
                        FridayPause = _workTimeTemplate.FridayPause,

                        SaturdayWorkTime = _workTimeTemplate.SaturdayWorkTime,
                        SaturdayPause = _workTimeTemplate.SaturdayPause,

                        SundayWorkTime = _workTimeTemplate.SundayWorkTime,
                        SundayPause = _workTimeTemplate.SundayPause,
                    };


                }
                return worktimeUserTemaplateDefault;


            }
        }

        /// <summary>
        /// Gets all days of a sprint foreach member.
        /// </summary>
        private List<DateTime> GetSprintDates()
        {
            lock (_lock)
            {
                List<DateTime> res = new();
                double totalDays;
                // Both ends are reduced to .Date, so the times of day don't change the span, and
                // the loop's <= includes the end date. Example: start and end seven days apart
                // give TotalDays 7, and i runs 0 to 7, giving eight dates. An end before the start
                // gives an empty list.
                totalDays = (this.CurrentProjectSprintModel.EndDate.Date - this.CurrentProjectSprintModel.StartDate.Date)
                    .TotalDays;

                for (int i = 0; i <= totalDays; i++)
                {
                    res.Add(this.CurrentProjectSprintModel.StartDate.Date.AddDays(i));
                }

                return res;
            }
        }


        private List<PresenceTimeBooking>? GetPresenceTimeBookingsDaysInCurrentSprintOfAUser(Models.User member)
        {
            lock (_lock)
            {
                // Returns null when the member isn't in PrivateMembers or has no bookings. The
                // filter keeps bookings whose DateToday falls between the sprint start and end,
                // both days included.
                User? user = BinderModel?.PrivateMembers?.Where(x => x.ID == member.ID).FirstOrDefault();
                List<PresenceTimeBooking>? presenceTimeBookings = user?.PresenceTimeBookings?
                  .Where(x => x.DateToday.Date >= CurrentProjectSprintModel.StartDate.Date
                  && x.DateToday.Date <= CurrentProjectSprintModel.EndDate.Date)
                  .ToList();
                return presenceTimeBookings;
            }
        }


        /// <summary>
        /// Checks what kind of day is calculated.
        /// </summary>
        /// <param name="selectedDateTime"> A single day of the sprint.</param>
        /// <param name="presenceTimeBookings"></param>
        /// <returns></returns>
        private int GetWorktimeDayShouldBe(Models.User member, DateTime selectedDateTime, List<PresenceTimeBooking> presenceTimeBookings)
        {
            //Get users
            User? user = BinderModel?.PrivateMembers?.Where(x => x.ID == member.ID).FirstOrDefault();
            // Members found only outside PrivateMembers get 0 minutes for every day.
            if (user == null)
            {
                return 0;
            }

            // Stores a copy of the default template on the PrivateMembers user itself, so later
            // checks for that user, such as IsNoWorkTime, see it as the user's own template.
            if (user?.WorkTimeTemplate == null)
            {
                user.WorkTimeTemplate = GetUSerWorktimeTemplate();
            }

            // Unlike the range filter, this match compares DateToday as stored with midnight of
            // the day. A booking whose DateToday carries a time of day is therefore not applied
            // here.
            PresenceTimeBooking? currentPresenceTimeBooking = presenceTimeBookings
                .Where(fd => fd.DateToday.CompareTo(selectedDateTime.Date) == 0)
                .FirstOrDefault();


            // Chooses the template minutes for the weekday and lets GetWorkTime adjust them by the
            // day's booking, if there is one.
            switch (selectedDateTime.Date.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    return GetWorkTime(user.WorkTimeTemplate.MondayWorkTime, currentPresenceTimeBooking);
                case DayOfWeek.Tuesday:
                    return GetWorkTime(user.WorkTimeTemplate.TuesdayWorkTime, currentPresenceTimeBooking);
                case DayOfWeek.Wednesday:
                    return GetWorkTime(user.WorkTimeTemplate.WednesdayWorkTime, currentPresenceTimeBooking);
                case DayOfWeek.Thursday:
                    return GetWorkTime(user.WorkTimeTemplate.ThursdayWorkTime, currentPresenceTimeBooking);
                case DayOfWeek.Friday:
                    return GetWorkTime(user.WorkTimeTemplate.FridayWorkTime, currentPresenceTimeBooking);
                case DayOfWeek.Saturday:
                    return GetWorkTime(user.WorkTimeTemplate.SaturdayWorkTime, currentPresenceTimeBooking);
                case DayOfWeek.Sunday:
                    return GetWorkTime(user.WorkTimeTemplate.SundayWorkTime, currentPresenceTimeBooking);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Maps a presence booking to the planned minutes for its day. A half-day type halves them,
        /// a listed absence or booked type zeroes them, and no booking or any other type keeps them
        /// in full.
        /// </summary>
        private static int GetWorkTime(int workimePerday, PresenceTimeBooking selectedPresenceTimeBooking)
        {
            if (selectedPresenceTimeBooking != null && (selectedPresenceTimeBooking.PresenceType == Database.Enums.PresenceType.HalfVacation
                || selectedPresenceTimeBooking.PresenceType == Database.Enums.PresenceType.Compensation))
            {

                // Math.Round without a mode rounds halves to even. Example: 480 gives 240, 45
                // gives 22.5 → 22, and 47 gives 23.5 → 24.
                return (int)Math.Round((workimePerday * 0.5));

            }
            else if (selectedPresenceTimeBooking != null && (selectedPresenceTimeBooking.PresenceType == Database.Enums.PresenceType.DoctorialCertificateWithoutSupervision
                || selectedPresenceTimeBooking.PresenceType == Database.Enums.PresenceType.Support
                || selectedPresenceTimeBooking.PresenceType == Database.Enums.PresenceType.AfternoonSupport
                || selectedPresenceTimeBooking.PresenceType == Database.Enums.PresenceType.MorningSupport
                || selectedPresenceTimeBooking.PresenceType == Database.Enums.PresenceType.Work
                || selectedPresenceTimeBooking.PresenceType == Database.Enums.PresenceType.Sick
                || selectedPresenceTimeBooking.PresenceType == Database.Enums.PresenceType.Vacation
                || selectedPresenceTimeBooking.PresenceType == Database.Enums.PresenceType.NotPaidVacation
                || selectedPresenceTimeBooking.PresenceType == Database.Enums.PresenceType.DoctorialCertificate
                || selectedPresenceTimeBooking.PresenceType == Database.Enums.PresenceType.SpecialLeave
            ))
            {
                // These types, Work among them, take the whole day out of the available time.
                return 0;
            }
            else
            {
                return workimePerday;
            }
        }


        /// <summary>
        /// Must have, because can be that in PrivateMembers came some entries, but sometimes there is at first public members, because maybe the person has not the right take part later. Must be checked.
        /// </summary>
        /// <returns></returns>
        private List<Models.User> GetProjectMembers()
        {
            lock (_lock)
            {
                // Public members take precedence whenever there is at least one. ToList returns a
                // snapshot, so changes to the source collection during the calculation don't
                // affect the loop.
                if (this.PublicMembersModels != null && this.PublicMembersModels.Count > 0)
                {
                    return this.PublicMembersModels.ToList();

                }
                else
                {
                    return this.PrivateMembersModels.ToList();

                }

            }




        }

        /// <summary>
        /// Every member is in the ListCollection of UserInSelectedSprintModels.
        /// This give back a text of all.
        /// </summary>
        /// <param name="obj"></param>
        private void OnInfoOfSelectedSprintCommandExecute(object obj)
        {
            // Setting the empty string first raises a change notification before the new text is
            // built, and setting the new text raises a second one.
            InfoOfSelectedSprintText = string.Empty;
            InfoOfSelectedSprintText = GetInfoOfSelectedSprintText();
            // Clears Mouse.OverrideCursor so the normal cursor returns.
            Mouse.OverrideCursor = null;
        }

        public string InfoOfSelectedSprintText
        {
            get
            {
                return _infoOfSelectedSprintText;
            }
            set
            {
                _infoOfSelectedSprintText = value;
                OnPropertyChanged(nameof(InfoOfSelectedSprintText));
            }
        }

        private string GetInfoOfSelectedSprintText()
        {
            string sprintResult = "";
            // The first two lines hold the average hours per day and the sprint's task effort
            // against its maximum. One line per member follows.
            sprintResult = sprintResult + string.Format("Worktime per day {0}h", WorkTimeProDayMiddle) + Environment.NewLine;
            sprintResult = sprintResult + string.Format("Current effort of sprint: {0} Max effort:{1} ", StaticticCurrentSprintProgressBarModel.EffortOfTasks, ResultMaxEffortOfSprintInDaysText) + Environment.NewLine;


            // Each read of UserInSelectedSprintModels builds a new sorted collection. The loop
            // runs over the one returned when the foreach starts, so members are listed by name.
            if (UserInSelectedSprintModels != null && UserInSelectedSprintModels.Count > 0)
            {
                foreach (var item in UserInSelectedSprintModels)
                {
                    string overTimeText = "";
                    // OVERTIME is added only when real effort is strictly greater than the
                    // maximum. Equal values get no marker.
                    if (item.UserRealEffortInSprintInDays > item.UserMaxEffortInSprintInDaysMinusUserEffortMeetingsNotPlannedTasksSupportEtc)
                    {
                        overTimeText = "OVERTIME";
                    }
                    else
                    {
                        overTimeText = "";
                    }

                    sprintResult = sprintResult + string.Format("{0} user current real effort in sprint: {1} user max effort in sprint: {2} {3}",
                         item.NameLastName,
                         item.UserRealEffortInSprintInDays,
                         item.UserMaxEffortInSprintInDaysMinusUserEffortMeetingsNotPlannedTasksSupportEtc,
                         overTimeText)
                    + Environment.NewLine;
                }
            }

            return sprintResult;
        }

        /// <summary>
        /// Refreshes the Effort.
        /// </summary>
        /// <param name="obj"></param>
        private void CalculateEffortRefreshCommandExecute(object obj)
        {
            // Sums the members' maximum day values and converts the total with 60 ×
            // WorkTimeProDayMiddle. Example: 10 days at 7.4 h per day give 10 × 60 × 7.4 = 4440.
            double resultMaxEffortOfSprintInDays = 0.0;
            // With no members the sum stays zero, and ResultMaxEffortOfSprintInHours keeps its old
            // value.
            if (UserInSelectedSprintModels != null && UserInSelectedSprintModels.Count > 0)
            {
                foreach (var item in UserInSelectedSprintModels)
                {
                    resultMaxEffortOfSprintInDays = resultMaxEffortOfSprintInDays + item.UserMaxEffortInSprintInDaysMinusUserEffortMeetingsNotPlannedTasksSupportEtc;
                }

                ResultMaxEffortOfSprintInHours = resultMaxEffortOfSprintInDays * 60 * WorkTimeProDayMiddle;
            }
            // The comparison property raises no notification of its own, so it is refreshed here
            // even when nothing was recalculated.
            this.OnPropertyChanged(nameof(RealEffortIsBiggerThanAllowedEffort));
            Mouse.OverrideCursor = null;
        }

        public bool RealEffortIsBiggerThanAllowedEffort
        {
            get
            {
                // Compares the task effort with ResultMaxEffortOfSprintInDays, so it is only
                // current after the maximum has been recalculated and this property has been
                // notified.
                return this.StaticticCurrentSprintProgressBarModel.EffortOfTasks > this.ResultMaxEffortOfSprintInDays;
            }
        }

        public string RaportNameForSelectedSprint
        {
            get
            {
                return this._raportNameForSelectedSprint;
            }
            set
            {
                // Notifies on every set, even when the value is unchanged.
                _raportNameForSelectedSprint = value;
                this.OnPropertyChanged(nameof(RaportNameForSelectedSprint));
            }
        }


        /// <summary>
        /// Saves a Raport of a selected sprint from the Statistics Tap.
        /// </summary>
        /// <param name="obj"></param>
        private async void SaveRaportOfSelectedSprintCommandExecute(object obj)
        {
            // Only the project owner may save, and the name must not be null or empty. Each failed
            // check logs a localized warning and stops before anything is built.
            if (!UserIsOwnerOfProject)
            {
                _log.Warning(string.Format(Common.Localization.Project.LanguageProjectTranslator.Instance["Project.ProjectMyProjects.OnlyProjectOwnerCanSaveRaport"], ""), true);
                return;
            }

            if (string.IsNullOrEmpty(RaportNameForSelectedSprint))
            {
                _log.Warning(string.Format(Common.Localization.Project.LanguageProjectTranslator.Instance["Project.ProjectMyProjects.RaportNameCanNotBeEmpty"], ""), true);
                return;
            }

            // The report copies the current sprint statistics at this moment, with the time of
            // creation and the logged-in user. Later changes to those statistics don't alter a
            // report once it is built.
            ProjectReport projectReport = new ();
            projectReport.Name = RaportNameForSelectedSprint;
            projectReport.CreatedDate = DateTime.Now;
            projectReport.CreatedBy = CurrentLoggedUser;
            projectReport.Sprint = SelectedPlanningSprint;
            projectReport.EffortProOneDay = MiddleEffortUserInProject;
            projectReport.EffortOfTasks = StaticticCurrentSprintProgressBarModel.EffortOfTasks;
            projectReport.MaxEffortOfAllProjectMembers = ResultMaxEffortOfSprintInDays;
            projectReport.CountOfProjectMembers = BinderModel.CountOfMembers;
            projectReport.ReallySprintDurationInDays = ReallyCountOfDaysOfSprint;
            projectReport.CountOfPlannedTasks = StaticticCurrentSprintProgressBarModel.CountOfPlannedTask;
            projectReport.CountOfPlannedTasksTypeTasks = StaticticCurrentSprintProgressBarModel.CountOfPlannedTaskTypeTask;
            projectReport.CountOfPlannedTasksTypeIdeas = StaticticCurrentSprintProgressBarModel.CountOfPlannedTaskTypeIdea;
            projectReport.CountOfPlannedTasksTypeSupports = StaticticCurrentSprintProgressBarModel.CountOfPlannedTaskTypeSupport;
            projectReport.CountOfNotPlannedTasks = StaticticCurrentSprintProgressBarModel.CountOfNotPlannedTask;
            projectReport.CountOfNotPlannedTasksTypeTasks = StaticticCurrentSprintProgressBarModel.CountOfNotPlannedTaskTypeTask;
            projectReport.CountOfNotPlannedTasksTypeIdeas = StaticticCurrentSprintProgressBarModel.CountOfNotPlannedTaskTypeIdea;
            projectReport.CountOfNotPlannedTasksTypeSupports = StaticticCurrentSprintProgressBarModel.CountOfNotPlannedTaskTypeSupport;

            projectReport.CountOfOpenTasks = StaticticCurrentSprintProgressBarModel.CountOfOpenTasks;
            projectReport.CountOfQuestionTasks = StaticticCurrentSprintProgressBarModel.CountOfQuestionTasks;
            projectReport.CountOfInWorkTasks = StaticticCurrentSprintProgressBarModel.CountOfInWorkTasks;
            projectReport.CountOfAnsweredTasks = StaticticCurrentSprintProgressBarModel.CountOfAnsweredTasks;
            projectReport.CountOfLaterTasks = StaticticCurrentSprintProgressBarModel.CountOfLaterTasks;
            projectReport.CountOfClosedTasks = StaticticCurrentSprintProgressBarModel.CountOfClosedTasks;
            projectReport.CountOfAcceptedTasks = StaticticCurrentSprintProgressBarModel.CountOfAcceptedTasks;
            projectReport.CountOfRejectedTasks = StaticticCurrentSprintProgressBarModel.CountOfRejectedTasks;
            projectReport.CurrentProject = SelectedProjectNow;
            projectReport.CurrentProjectId = SelectedProjectNow.ID;
            // The save call is awaited, so the saved message below is logged only after the
            // database write has finished.
            try
            {
                await this._manageDatabase.AddProjectReportAsync(projectReport);
            }
            catch (Exception ex)
            {
                // On a failed save the exception message is logged as a warning and the method
                // returns. The success message and the cursor reset after the try are skipped, so
                // the cursor is reset here instead.
                _log.Warning(ex.Message, true);
                Mouse.OverrideCursor = null;
                return;
            }
            _log.Info(string.Format(Common.Localization.Project.LanguageProjectTranslator.Instance["Project.ProjectMyProjects.RaportWasSaved"], ""), true);
            Mouse.OverrideCursor = null;
        }



        /// <summary>
        /// Gives back if the progressbar"Planing" or "Dashboard" are active.
        /// Then the "LastUpdatedTasks" are only visible for the project owner.
        /// </summary>
        public bool LastUpdatedTasksVisible
        {
            get
            {
                bool isVisable = true;
                // While planning or the dashboard is active, the list is shown only to the project
                // owner. In every other state it is shown to everyone.
                if (IsMyPlaningActive || IsMyDashboardActive)
                {
                    if (UserIsOwnerOfProject)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                    return isVisable;
            }
        }
    }
}
