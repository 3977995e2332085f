/*
 * Builds the day models shown by the worktime panel: either a six-day strip starting PrefixInDays
 * from today or, when IsMyWorktimeButtonActive is set, a full calendar month offset by
 * PrefixInMonths. GetPresenceTimeBookingModels creates one model per day. It fills the model from
 * the user's stored booking for that date or, when none exists, derives a presence type from
 * holidays and the weekly work-time template. IsFreeDay, IsHolyDay and IsNoWorkTime decide which
 * days are free, and IsFreeDay writes a changed free-day flag back to the database. The previous
 * and next commands switch to month mode and move SelectedPresenceTimeBookingModel across
 * PresenceTimeBookingModelsMonthDays, so they rely on that collection having been built first.
 */
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMain;
using Caldaria.WorkOrganizer.UserInterface.Models.PresenceTiumeBooking;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Localization = Caldaria.WorkOrganizer.UserInterface.Common.Localization;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelMain
{
    internal partial class WorktimeVM : BaseMvvmViewModel, IWorktimeVM, IDataSynchronizationObserver
    {
        /// <summary>
        /// Returns the day models for the current view and, in month mode, also publishes them as
        /// PresenceTimeBookingModelsMonthDays and picks a selected day. The start and length of the
        /// range are computed first, then month mode prepends hidden placeholders, then each day is
        /// filled in date order, so DateBetweenText can end with the last date the loop reached.
        /// </summary>
        private ObservableCollection<PresenceTimeBookingModel> GetPresenceTimeBookingModels(User user)
        {
            var returnCollection = new ObservableCollection<PresenceTimeBookingModel>();
            

            PresenceTimeBookingModel presenceTimeBookingModel;

            // Strip mode start is today shifted by PrefixInDays, so a value of -6 begins the strip
            // six days ago.
            DateTime presenceShouldBe = DateTime.Today.AddDays(PrefixInDays);

            if (IsMyWorktimeButtonActive)
            {
                var today = DateTime.Today;
                // Month mode starts at day 1 of the current month shifted by PrefixInMonths; this
                // first assignment is what lets DateBetweenText below show the month's first day.
                presenceShouldBe = new DateTime(today.Year, today.Month, 1);
                presenceShouldBe = presenceShouldBe.AddMonths(PrefixInMonths);
            }

            // The "m" format gives the culture's month-and-day pattern; the end date is appended
            // after the loop.
            DateBetweenText = presenceShouldBe.ToString("m");

            // Zero on the first pass, so the loop's first entry is the start date itself; the loop
            // sets it to 1 afterwards.
            var daysToAdd = 0;
            DateTime bookkingDate = presenceShouldBe;

            var i = 0;

            // Strip mode covers six days: with daysToAdd still 0 this is 6, and the loop yields
            // the start date plus the five following days.
            double evaluateDays = 6 - daysToAdd;


            if (IsMyWorktimeButtonActive)
            {
                var today = DateTime.Today;
                presenceShouldBe = new DateTime(today.Year, today.Month, 1);
                presenceShouldBe = presenceShouldBe.AddMonths(PrefixInMonths);
                bookkingDate = presenceShouldBe;

                var toDate = presenceShouldBe.AddMonths(1);

                // Length of the month in days, taken from the gap to the same day of the next
                // month; a 30-day month gives 30, so the loop yields days 1 to 30.
                evaluateDays = (toDate - presenceShouldBe).TotalDays;
            }

            if (IsMyWorktimeButtonActive)
            {
                // Number of hidden placeholders needed so that day 1 lands in its weekday column
                // of a Monday-first grid; a month starting on a Friday gets four.
                var shifty = GetShift(presenceShouldBe);

                for (int shift = 0; shift < shifty; shift++)
                {
                    presenceTimeBookingModel = new PresenceTimeBookingModel();
                    // Placeholders carry no date and stay invisible; the selection and navigation
                    // queries skip them by filtering on IsVisible.
                    presenceTimeBookingModel.IsVisible = false;
                    returnCollection.Add(presenceTimeBookingModel);
                }
            }

            while (i < evaluateDays)
            {
                presenceTimeBookingModel = new PresenceTimeBookingModel();
                presenceTimeBookingModel.IsVisible = true;
                presenceTimeBookingModel.PresenceModelType = PresenceModelType.NotSet;

                // Add another day
                bookkingDate = bookkingDate.AddDays(daysToAdd);
                // From here on every pass advances the date by one day; only the first pass keeps
                // the start date.
                daysToAdd = 1;

                presenceTimeBookingModel.DayNumber = bookkingDate.Day;

                // Rebuilt from year, month and day so that any time of day is dropped.
                presenceTimeBookingModel.DateToday = new DateTime(bookkingDate.Year, bookkingDate.Month, bookkingDate.Day);
                presenceTimeBookingModel.ToolTip = bookkingDate.ToLongDateString();
                presenceTimeBookingModel.ActiveTimeInMinutes = 0;
                presenceTimeBookingModel.FirstActiveDateTime = null;
                presenceTimeBookingModel.LastActiveDateTime = null;



                // Expected work time is set for every day, booked or not; the counters below start
                // at zero and are only recomputed when a stored booking exists.
                presenceTimeBookingModel.WorktimeDayShouldBe = GetWorktimeDayShouldBe(user, presenceTimeBookingModel);
                presenceTimeBookingModel.WorktimeDayIsAutomatic = 0;
                presenceTimeBookingModel.MeetingTimeDayAutomatic = 0;
                presenceTimeBookingModel.WorktimeDayIsManual = 0;
                presenceTimeBookingModel.WorktimeDayIsManualFreeDay = 0;
                presenceTimeBookingModel.MeetingTimeDayManualFreeDay = 0;
                presenceTimeBookingModel.MeetingTimeDayManual = 0;
                presenceTimeBookingModel.PauseTimeDayManual = 0;


                // The stored booking for this date is matched by exact DateTime equality, so a
                // stored DateToday carrying a time of day would not match.
                var presenceTimeBooking = user.PresenceTimeBookings.Where(ptb => ptb.DateToday == bookkingDate).FirstOrDefault();


                if (presenceTimeBooking != null)
                {
                    // WasPresent is copied only for today or earlier, so a future booking keeps
                    // the model's own value.
                    if (presenceTimeBooking.DateToday <= DateTime.Today)
                        presenceTimeBookingModel.WasPresent = presenceTimeBooking.WasPresent;


                    presenceTimeBookingModel.PresenceType = presenceTimeBooking.PresenceType;
                    presenceTimeBookingModel.DateToday = presenceTimeBooking.DateToday;
                    presenceTimeBookingModel.ActiveTimeInMinutes = presenceTimeBooking.ActiveTimeInMinutes;
                    // Start and end activity times are kept only when they fall on the booking's
                    // own date; otherwise they become null.
                    presenceTimeBookingModel.FirstActiveDateTime = GetActiveDate(presenceTimeBooking.FirstActiveDateTime, presenceTimeBooking.DateToday);
                    presenceTimeBookingModel.LastActiveDateTime = GetActiveDate(presenceTimeBooking.LastActiveDateTime, presenceTimeBooking.DateToday);
                    presenceTimeBookingModel.PresenceWorkTimeBookings = presenceTimeBooking.PresenceWorkTimeBookings;
                    presenceTimeBookingModel.PresenceTimeBooking = presenceTimeBooking;
                    presenceTimeBookingModel.StartWork = presenceTimeBooking.StartDateTime;

                    presenceTimeBookingModel.FinishWork = presenceTimeBooking.EndDateTime;

                    presenceTimeBookingModel.IsFreeDay = presenceTimeBooking.IsFreeDay;
                    presenceTimeBookingModel.AbsenceIsConfirmed = presenceTimeBooking.AbsenceIsConfirmed;


                    // These derived totals read the fields copied above from the booking, so they
                    // must stay after those assignments.
                    presenceTimeBookingModel.WorktimeDayIsAutomatic = GetWorktimeDayIsAutomatic(presenceTimeBookingModel);
                    presenceTimeBookingModel.MeetingTimeDayAutomatic = GetMeetingTimeDayAutomatic(presenceTimeBookingModel);


                    presenceTimeBookingModel.WorktimeDayIsManual = GetWorktimeDayIsManual(presenceTimeBookingModel);
                    presenceTimeBookingModel.WorktimeDayIsManualFreeDay = GetWorktimeDayIsManualFreeDay(presenceTimeBookingModel);

                    presenceTimeBookingModel.MeetingTimeDayManual = GetMeetingTimeDayManual(presenceTimeBookingModel);
                    presenceTimeBookingModel.MeetingTimeDayManualFreeDay = GetMeetingTimeDayManualFreeDayFreeDay(presenceTimeBookingModel);

                    presenceTimeBookingModel.PauseTimeDayManual = GetPauseTimeDayManual(presenceTimeBookingModel);

                    // Re-evaluates holiday and zero-work-time status and may persist a changed
                    // free-day flag. It also appends the weekday work line to the tooltip whenever
                    // IsNoWorkTime runs. The return value is not used here.
                    IsFreeDay(presenceTimeBookingModel.DateToday, presenceTimeBookingModel, user.ID);


                }
                else
                {
                    presenceTimeBookingModel.WasPresent = null;
                    // Without a booking, the type comes from the free-day check alone:
                    // RegularFreeDay on a free day, otherwise NotSet.
                    presenceTimeBookingModel.PresenceType = GetPresenceType(bookkingDate, presenceTimeBookingModel, user.ID);


                    // A past or current day with no booking counts as absent, while a future one
                    // keeps null, so the two cases stay distinguishable.
                    if (presenceTimeBookingModel.DateToday <= DateTime.Today)
                        presenceTimeBookingModel.WasPresent = false;
                }


                // Each visible day's tooltip ends with the description of its presence type,
                // placed after the long date and any work-time line.
                presenceTimeBookingModel.ToolTip += Environment.NewLine + Helper.GetDescriptionFromEnumValue(presenceTimeBookingModel.PresenceType, typeof(PresenceType));

                returnCollection.Add(presenceTimeBookingModel);
                i++;
            }

            // bookkingDate now holds the last generated day, so this closes the range with " - ",
            // the end date's month-and-day text and " | " followed by the end date's year.
            DateBetweenText += " - " + bookkingDate.ToString("m") + string.Format(" | {0}",  bookkingDate.Year);

            if (IsMyWorktimeButtonActive)
            {
                // Month mode replaces the range text with the localized month name and the year of
                // the displayed month.
                DateBetweenText = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(bookkingDate.Month) + string.Format(" {0}", bookkingDate.Year); 


                PresenceTimeBookingModelsMonthDays = returnCollection;

                // Selection preference: today's day if it is visible, marked present and has a
                // work-day type; then the first such day in the month; then the first visible day.
                // Since a month always yields at least 28 visible days, the last fallback always
                // finds one.
                SelectedPresenceTimeBookingModel = returnCollection.Where(
                p =>
                p.WasPresent == true && p.IsVisible &&
                this.IsWorkDayType(p.PresenceType) && p.DateToday.Date.CompareTo(DateTime.Today.Date) == 0).FirstOrDefault();

                if(SelectedPresenceTimeBookingModel == null)
                {
                    SelectedPresenceTimeBookingModel = returnCollection.Where(
                       p =>
                       p.IsVisible && p.WasPresent == true &&
                       this.IsWorkDayType(p.PresenceType)).FirstOrDefault();

                    if(SelectedPresenceTimeBookingModel == null)
                    {
                        SelectedPresenceTimeBookingModel = returnCollection.Where(x => x.IsVisible == true).FirstOrDefault();
                    }
                }



                // The auto-property raises no change notification itself, so this explicit call is
                // what refreshes bindings to the month list.
                OnPropertyChanged("PresenceTimeBookingModelsMonthDays");

            }
            return returnCollection;
        }

        /// <summary>
        /// Maps a date's weekday to its zero-based column in a Monday-first week, from Monday 0 to
        /// Sunday 6; the default branch is only reached for values outside the DayOfWeek range.
        /// </summary>
        public int GetShift(DateTime selectedDate)
        {
            int returnValue = 0;
            var weekDay = selectedDate.DayOfWeek;

            switch (weekDay)
            {
                case DayOfWeek.Monday:
                    returnValue = 0;
                    break;
                case DayOfWeek.Tuesday:
                    returnValue = 1;
                    break;
                case DayOfWeek.Wednesday:
                    returnValue = 2;
                    break;
                case DayOfWeek.Thursday:
                    returnValue = 3;
                    break;
                case DayOfWeek.Friday:
                    returnValue = 4;
                    break;
                case DayOfWeek.Saturday:
                    returnValue = 5;
                    break;
                case DayOfWeek.Sunday:
                    returnValue = 6;
                    break;
                default:
                    returnValue = 0;
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// The five listed types count as work days, including RegularFreeDay and Illness; month
        /// selection only picks days whose type is in this set.
        /// </summary>
        private bool IsWorkDayType(PresenceType presenceType)
        {
            if (presenceType == PresenceType.DatabaseCorrection ||
                presenceType == PresenceType.Illness ||
                presenceType == PresenceType.Officedomice ||
                presenceType == PresenceType.Work ||
                 presenceType == PresenceType.RegularFreeDay)
                 
                return true;

            return false;
        }

        /// <summary>
        /// Keeps an activity timestamp only when it lies on the same calendar date as the booking,
        /// comparing dates without their time; a timestamp from the evening before gives null.
        /// </summary>
        private DateTime? GetActiveDate(DateTime activeDateTime, DateTime dateToday)
        {
            if (dateToday.Date.CompareTo(activeDateTime.Date) == 0)
            {
                return activeDateTime;
            }

            return null;
        }

        /// <summary>
        /// True only for a non-null model dated strictly before today whose type is one of the five
        /// work-day types and which IsFreeDay does not mark free. Calling it runs IsFreeDay, so it
        /// can also change and persist the model's free-day flag and, with showToolTip true, extend
        /// the tooltip.
        /// </summary>
        private bool TimeBookingIsWorkDayInThePast(PresenceTimeBookingModel presenceTimeBookingModel, long userID, bool showToolTip = true)
        {
            if (presenceTimeBookingModel != null && presenceTimeBookingModel.DateToday < DateTime.Today ){
                if  (      presenceTimeBookingModel.PresenceType == PresenceType.RegularFreeDay ||
                    presenceTimeBookingModel.PresenceType == PresenceType.DatabaseCorrection ||
                    presenceTimeBookingModel.PresenceType == PresenceType.Illness ||
                    presenceTimeBookingModel.PresenceType == PresenceType.Officedomice ||
                    presenceTimeBookingModel.PresenceType == PresenceType.Work)
                {
                    if (!IsFreeDay(presenceTimeBookingModel.DateToday, presenceTimeBookingModel, userID, showToolTip))
                        return true;
                }
               
            }
            return false;
        }

        /// <summary>
        /// Month-mode day list, including the leading hidden placeholders; it is assigned and
        /// announced by GetPresenceTimeBookingModels and searched by the previous and next
        /// navigation.
        /// </summary>
        public ObservableCollection<PresenceTimeBookingModel> PresenceTimeBookingModelsMonthDays { get; set; }

        /// <summary>
        /// Switches to month mode and moves the selection to the nearest earlier visible day with
        /// WasPresent true; if there is none, the selection stays.
        /// </summary>
        private void PreviousCommandExecute(object obj)
        {
            long userID = _applicationAgent.CurrentUserID.Value;

            if(IsUserTeamLeaderOrDeputy)
            {
                userID = this.SelectedUserCurrentChildrenIfLeader.ID;
            }

            IsMyWorktimeButtonActive = true;


            SelectedPresenceTimeBookingModel = GetPreviousPresenceTimeBookingModel();
        }

        /// <summary>
        /// Switches to month mode and moves the selection to the nearest later visible day with
        /// WasPresent true, keeping the current one when none follows.
        /// </summary>
        private void NextCommandExecute(object obj)
        {
            long userID = _applicationAgent.CurrentUserID.Value;

            if (IsUserTeamLeaderOrDeputy)
            {
                userID = this.SelectedUserCurrentChildrenIfLeader.ID;
            }


            IsMyWorktimeButtonActive = true;


            SelectedPresenceTimeBookingModel = GetNextPresenceTimeBookingModel();
        }

        /// <summary>
        /// Walks day numbers down from the selected day toward 1 and returns the first visible
        /// model with WasPresent true. For example, selected day 10 with days 9 and 8 absent and
        /// day 7 present returns day 7. With no selection, or no earlier present day, it returns
        /// the current selection unchanged.
        /// </summary>
        private PresenceTimeBookingModel GetPreviousPresenceTimeBookingModel()
        {
            var presenceTimeBookingModel = SelectedPresenceTimeBookingModel;

            int previousDayNumber = 0;
            if (presenceTimeBookingModel != null)
            {
                previousDayNumber = presenceTimeBookingModel.DayNumber;
                // The walk stops at day 1, the lowest day number the month loop produces.
                while (previousDayNumber > 1)
                {
                    previousDayNumber--;
                    presenceTimeBookingModel = PresenceTimeBookingModelsMonthDays.Where(p => p.WasPresent == true && p.DayNumber == previousDayNumber && p.IsVisible == true).FirstOrDefault();

                    if (presenceTimeBookingModel != null)
                    {
                        break;
                    } 
                }
            }

            // presenceTimeBookingModel is null when the last probe failed, so this fallback keeps
            // the old selection.
            return (presenceTimeBookingModel == null) ? SelectedPresenceTimeBookingModel : presenceTimeBookingModel;
        }

        /// <summary>
        /// Walks day numbers up from the selected day and returns the first visible model with
        /// WasPresent true. With no selection it starts from 0, so the search begins at day 1.
        /// </summary>
        private PresenceTimeBookingModel GetNextPresenceTimeBookingModel()
        {
            var presenceTimeBookingModel = SelectedPresenceTimeBookingModel;

            int nextDayNumber = 0;
            if (presenceTimeBookingModel != null)
            {
                nextDayNumber = presenceTimeBookingModel.DayNumber;
                // The bound is the collection count, which includes the hidden placeholders, so it
                // is never below the month's length and the last day is always probed. For
                // example, a 31-day month with four placeholders probes up to day 36.
                while (!(nextDayNumber > PresenceTimeBookingModelsMonthDays.Count))
                {
                    nextDayNumber++;
                    presenceTimeBookingModel = PresenceTimeBookingModelsMonthDays.Where(p => p.WasPresent == true && p.DayNumber == nextDayNumber && p.IsVisible == true).FirstOrDefault();
                    if (presenceTimeBookingModel != null)
                    {
                        break;
                    }
                   
                }
            }
            else
            {
                while (!(nextDayNumber > PresenceTimeBookingModelsMonthDays.Count))
                {
                    nextDayNumber++;
                    presenceTimeBookingModel = PresenceTimeBookingModelsMonthDays.Where(p => p.WasPresent == true && p.DayNumber == nextDayNumber && p.IsVisible == true).FirstOrDefault();
                    if (presenceTimeBookingModel != null)
                    {
                        break;
                    }
                }
            }

            // Returns the current selection when no later present day exists, which is null if
            // nothing was selected.
            return (presenceTimeBookingModel == null) ? SelectedPresenceTimeBookingModel : presenceTimeBookingModel;
        }


        /// <summary>
        /// A day is free when IsHolyDay or IsNoWorkTime says so. The short-circuit skips
        /// IsNoWorkTime on a holiday, so no work-time tooltip line is added then. The model's
        /// IsFreeDay flag is brought in line with the result, and only when that flag actually
        /// changes is the user reloaded and the matching stored booking updated with the new value.
        /// </summary>
        private bool IsFreeDay(DateTime bookkingDate, PresenceTimeBookingModel presenceTimeBookingModel, long userID, bool showToolTip = true)
        {
            if (IsHolyDay(bookkingDate, presenceTimeBookingModel, userID) || IsNoWorkTime(bookkingDate, presenceTimeBookingModel, userID, showToolTip))
            {
                if (!presenceTimeBookingModel.IsFreeDay)
                {
                    presenceTimeBookingModel.IsFreeDay = true;

                    // GetUserAsync is waited on synchronously through Result, blocking the calling
                    // thread; the booking is matched by exact date, as in the day loop.
                    var presenceTimeBooking = _manageDatabase.GetUserAsync(userID).Result.PresenceTimeBookings.Where(ptb => ptb.DateToday == bookkingDate).FirstOrDefault();
                    if(presenceTimeBooking != null)
                    {
                        presenceTimeBooking.IsFreeDay = true;
                        _manageDatabase.UpdatePresenceTimeBookingAsync(presenceTimeBooking, userID);
                    }
                }

                return true;
            }
            else
            {
                if (presenceTimeBookingModel.IsFreeDay)
                {
                    presenceTimeBookingModel.IsFreeDay = false;
                    var presenceTimeBooking = _manageDatabase.GetUserAsync(userID).Result.PresenceTimeBookings.Where(ptb => ptb.DateToday == bookkingDate).FirstOrDefault();
                    if (presenceTimeBooking != null)
                    {
                        presenceTimeBooking.IsFreeDay = false;
                        _manageDatabase.UpdatePresenceTimeBookingAsync(presenceTimeBooking, userID);
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets whether no work time is set for the weekday of the given date.
        /// </summary>
        /// <param name="bookkingDate">Book date.</param>
        /// <returns>True if the work time of that weekday is zero.</returns>
        private bool IsNoWorkTime(DateTime bookkingDate, PresenceTimeBookingModel presenceTimeBookingModel, long userID, bool adjustToolTip = true)
        {
            // For team leaders or deputies, the passed userID is replaced by the selected
            // subordinate's ID, so the template checked is that user's.
            if (IsUserTeamLeaderOrDeputy)
            {
                userID = this.SelectedUserCurrentChildrenIfLeader.ID;
            }

            // _userLocalCache is reloaded only when it is empty or holds another user, so
            // consecutive days of the same user share one database read.
            if (_userLocalCache == null || _userLocalCache.ID != userID)
            {
                _userLocalCache = _manageDatabase.GetUserAsync(userID).Result;
            }

            if (_userLocalCache.WorkTimeTemplate == null)
            {
                // The fallback template is stored on the cached user, so later calls for the same
                // user reuse it without another lookup.
                _userLocalCache.WorkTimeTemplate = GetDefaultUserWorktimeTemplate();
            }

            switch (bookkingDate.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    // Zero minutes means no work on this weekday. Otherwise the formatted minutes
                    // are appended under the localized day-work label, and the method falls
                    // through to return false; the other weekdays follow the same pattern.
                    if (_userLocalCache.WorkTimeTemplate.MondayWorkTime == 0)
                        return true;
                    else
                    {
                        if (adjustToolTip)
                            presenceTimeBookingModel.ToolTip += Environment.NewLine + $"{Localization.LanguageTranslator.Instance["Common.DayWork:"]}" + " " + StringOperationHelper.GetTimeFormatFromMinutes(_userLocalCache.WorkTimeTemplate.MondayWorkTime, false);
                    }

                    break;
                case DayOfWeek.Tuesday:
                    if (_userLocalCache.WorkTimeTemplate.TuesdayWorkTime == 0)
                        return true;
                    else
                    {
                        if (adjustToolTip)
                            presenceTimeBookingModel.ToolTip += Environment.NewLine + $"{Localization.LanguageTranslator.Instance["Common.DayWork:"]}" + " " + StringOperationHelper.GetTimeFormatFromMinutes(_userLocalCache.WorkTimeTemplate.TuesdayWorkTime, false);
                    }
                    break;
                case DayOfWeek.Wednesday:
                    if (_userLocalCache.WorkTimeTemplate.WednesdayWorkTime == 0)
                        return true;
                    else
                    {
                        if (adjustToolTip)
                            presenceTimeBookingModel.ToolTip += Environment.NewLine + $"{Localization.LanguageTranslator.Instance["Common.DayWork:"]}" + " " + StringOperationHelper.GetTimeFormatFromMinutes(_userLocalCache.WorkTimeTemplate.WednesdayWorkTime, false);
                    }
                    break;
                case DayOfWeek.Thursday:
                    if (_userLocalCache.WorkTimeTemplate.ThursdayWorkTime == 0)
                        return true;
                    else
                    {
                        if (adjustToolTip)
                            presenceTimeBookingModel.ToolTip += Environment.NewLine + $"{Localization.LanguageTranslator.Instance["Common.DayWork:"]}" + " " + StringOperationHelper.GetTimeFormatFromMinutes(_userLocalCache.WorkTimeTemplate.ThursdayWorkTime, false);
                    }
                    break;
                case DayOfWeek.Friday:
                    if (_userLocalCache.WorkTimeTemplate.FridayWorkTime == 0)
                        return true;
                    else
                    {
                        if (adjustToolTip)
                            presenceTimeBookingModel.ToolTip += Environment.NewLine + $"{Localization.LanguageTranslator.Instance["Common.DayWork:"]}" + " " + StringOperationHelper.GetTimeFormatFromMinutes(_userLocalCache.WorkTimeTemplate.FridayWorkTime, false);
                    }
                    break;
                case DayOfWeek.Saturday:
                    if (_userLocalCache.WorkTimeTemplate.SaturdayWorkTime == 0)
                        return true;
                    else
                    {
                        if (adjustToolTip)
                            presenceTimeBookingModel.ToolTip += Environment.NewLine + $"{Localization.LanguageTranslator.Instance["Common.DayWork:"]}" + " " + StringOperationHelper.GetTimeFormatFromMinutes(_userLocalCache.WorkTimeTemplate.SaturdayWorkTime, false);
                    }
                    break;
                case DayOfWeek.Sunday:
                    if (_userLocalCache.WorkTimeTemplate.SundayWorkTime == 0)
                        return true;
                    else
                    {
                        if (adjustToolTip)
                            presenceTimeBookingModel.ToolTip += Environment.NewLine + $"{Localization.LanguageTranslator.Instance["Common.DayWork:"]}" + " " + StringOperationHelper.GetTimeFormatFromMinutes(_userLocalCache.WorkTimeTemplate.SundayWorkTime, false);
                    }
                    break;
                // Only reached for values outside DayOfWeek, which then count as working days.
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// Copies the seven work-time and pause pairs from the default template stored in the
        /// database into a user template; if none is stored, the result is a new, unfilled
        /// instance.
        /// </summary>
        private WorkTimeUserTemaplate GetDefaultUserWorktimeTemplate()
        {
            var returnValue = new WorkTimeUserTemaplate();
            // Waited on synchronously through Result.
            var workTimeTemplate = _manageDatabase.GetDefaultWorkTimeTemplateAsync().Result;

            if (workTimeTemplate != null)
            {
                returnValue = new WorkTimeUserTemaplate
                {
                    MondayWorkTime = workTimeTemplate.MondayWorkTime,
                    MondayPause = workTimeTemplate.MondayPause,
                    TuesdayWorkTime = workTimeTemplate.TuesdayWorkTime,
                    TuesdayPause = workTimeTemplate.TuesdayPause,
                    WednesdayWorkTime = workTimeTemplate.WednesdayWorkTime,
                    WednesdayPause = workTimeTemplate.WednesdayPause,
                    ThursdayWorkTime = workTimeTemplate.ThursdayWorkTime,
                    ThursdayPause = workTimeTemplate.ThursdayPause,
                    FridayWorkTime = workTimeTemplate.FridayWorkTime,
                    FridayPause = workTimeTemplate.FridayPause,
                    SaturdayWorkTime = workTimeTemplate.SaturdayWorkTime,
                    SaturdayPause = workTimeTemplate.SaturdayPause,
                    SundayWorkTime = workTimeTemplate.SundayWorkTime,
                    SundayPause = workTimeTemplate.SundayPause,
                };
            }

            return returnValue;
        }

        
      
        /// <summary>
        /// Turns the free-day check into a type for days without a booking: RegularFreeDay when
        /// free, otherwise NotSet. The check runs with tooltip text enabled, so a working weekday
        /// also gains its work-time line here.
        /// </summary>
        private PresenceType GetPresenceType(DateTime bookkingDate, PresenceTimeBookingModel presenceTimeBookingModel, long userID)
        {
            if (IsFreeDay(bookkingDate, presenceTimeBookingModel, userID))
            {
                return PresenceType.RegularFreeDay;
            }
            else return PresenceType.NotSet;
        }
        
    }
}
