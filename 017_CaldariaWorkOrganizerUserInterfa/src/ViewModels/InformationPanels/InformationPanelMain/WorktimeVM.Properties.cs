/*
 * Holds the bindable state of the worktime panel: the day, month and year worktime and meeting
 * totals, the bookings of one day, the selected booking time type, the search text and the toggles
 * for the team day, month and year views. Each of these raises PropertyChanged through
 * OnPropertyChanged. Helper methods find the free day for a booking date and add to the booking's
 * tooltip, format a last-active duration, and build the list of teams the logged user leads, is
 * deputy in, or confirms vacations for. ViewLoaded subscribes to synchronization data, sizes the
 * columns and loads the user's worktime and the day's bookings, and ViewUnloaded ends that
 * subscription. Shared fields such as _freeDays, _freeDaysTemplate and _userCurrentTeams are
 * overwritten on each call, so they hold whatever the last call left there.
 */
using Microsoft.Win32;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums.UserUnits;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Synchronization.Interface;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMain;
using Caldaria.WorkOrganizer.UserInterface.Models.PresenceTiumeBooking;
using Caldaria.WorkOrganizer.UserInterface.Models.PresenceWorkttimeBooking;
using Caldaria.WorkOrganizer.UserInterface.Models.Team;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelMain
{
    internal partial class WorktimeVM : BaseMvvmViewModel, IWorktimeVM, IDataSynchronizationObserver
    {
        #region methods

        /// <summary>
        /// Returns true when bookkingDate falls on a free day of the given user, and adds free-day
        /// text to the booking's tooltip along the way. It first fills the shared _freeDays list:
        /// the user's own free days when there are any, otherwise the cached template list. The
        /// tooltip is changed in two separate steps, so a booking can get the "works on a free day"
        /// note even when the method returns false.
        /// </summary>
        private bool IsHolyDay(DateTime bookkingDate, PresenceTimeBookingModel presenceTimeBookingModel, long userID)
        {
            // Finds the user by ID in the cached _usersFromDatabase list. When no user matches,
            // userFromDatabase is null and the template branch below is used.
            var userFromDatabase = _usersFromDatabase.Where(x => x.ID == userID).FirstOrDefault();
            if (userFromDatabase != null && userFromDatabase.UserFreeDays != null && userFromDatabase.UserFreeDays.Count > 0)
            {
                // User-specific free days take the place of the shared list for this call. They
                // are copied into FreeDay objects so that the lookup below works on one type.
                _freeDays = GetFreeDays(userFromDatabase.UserFreeDays);
            }
            else
            {
                // The database is read only while the cached template is empty. The first such
                // call stores the result in _freeDaysTemplate, and later calls for users without
                // their own free days reuse it.
                if (_freeDaysTemplate?.Count == 0)
                {
                    // .Result waits for the asynchronous load to finish, so this call runs
                    // synchronously on the calling thread.
                    _freeDays = _manageDatabase.GetFreeDaysAsync().Result;
                    _freeDaysTemplate = _freeDays;
                }
                else
                {
                    _freeDays = _freeDaysTemplate;
                }
            }
            // The negated chain of != tests is true when PresenceType is Holiday, Vacation, Sick
            // or HomeOffice. Together with the BusinessTrip test, the note is added to a free-day
            // booking only for these five presence types.
            if (presenceTimeBookingModel.IsFreeDay && (!(presenceTimeBookingModel.PresenceType != PresenceType.Holiday && presenceTimeBookingModel.PresenceType != PresenceType.Vacation && presenceTimeBookingModel.PresenceType != PresenceType.Sick && presenceTimeBookingModel.PresenceType != PresenceType.HomeOffice) || presenceTimeBookingModel.PresenceType == PresenceType.BusinessTrip))
            {
                var holyDayButWorks = LanguageTranslator.Instance["Common.FreeDayButWorks"] ?? string.Empty;
                // The Contains check stops the same note from being added again when this method
                // runs more than once for the same booking model.
                if (!presenceTimeBookingModel.ToolTip.Contains(holyDayButWorks))
                    presenceTimeBookingModel.ToolTip = presenceTimeBookingModel.ToolTip + Environment.NewLine + holyDayButWorks;
            }

            // The free day's date is compared with the booking date's midnight, so the time of day
            // in the booking is ignored. For example, a booking at 14:30 matches a FreeDayDate of
            // 00:00 on the same day, but it does not match a FreeDayDate that carries a time of
            // its own.
            FreeDay? holyDay = _freeDays.Where(fd => fd.FreeDayDate.CompareTo(bookkingDate.Date) == 0).FirstOrDefault();
            if (holyDay != null)
            {
                // A description that is only whitespace is not added to the tooltip. The matching
                // day still counts as a holiday either way.
                if (!string.IsNullOrEmpty(holyDay.Description.Trim()))
                    presenceTimeBookingModel.ToolTip = presenceTimeBookingModel.ToolTip + Environment.NewLine + holyDay.Description;
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Builds a new list with one FreeDay for each UserFreeDay, copying Description,
        /// FreeDayDate and ID. An empty collection gives an empty list.
        /// </summary>
        private IList<FreeDay> GetFreeDays(ICollection<UserFreeDay> userFreeDays)
        {
            var result = new List<FreeDay>();
            foreach (var freeDay in userFreeDays)
            {
                var userFreeDay = new FreeDay()
                {
                    Description = freeDay.Description,
                    FreeDayDate = freeDay.FreeDayDate,
                    ID = freeDay.ID
                };
                result.Add(userFreeDay);
            }

            return result;
        }
        /// <summary>
        /// Turns a number of minutes into the localized "last active … ago" text, showing whole
        /// hours and the remaining whole minutes.
        /// </summary>
        private string GetConvertedLastActiveInMinutes(double lastActiveInMinutes)
        {
            // totalDays holds whole hours, despite its name. For example, 135.9 minutes gives
            // (int)(135.9 / 60) = 2.
            var totalDays = (int)(lastActiveInMinutes / 60);
            // The remainder is cut to whole minutes. For example, 135.9 % 60 = 15.9 becomes 15, so
            // the result reads "2 hours" followed directly by "15 minutes", each with its
            // localized word.
            var minutes = (int)(lastActiveInMinutes % 60);
            // A part that is zero is left out. 60 minutes shows only "1 hours" text, and anything
            // under one minute leaves both parts empty.
            var sTotalDays = totalDays > 0 ? $"{totalDays} " + LanguageTranslator.Instance["Common.hours"] : string.Empty;
            var sMinutes = minutes > 0 ? $"{minutes} " + LanguageTranslator.Instance["Common.minutes"] : string.Empty;
            // The two parts are joined without a separator and put into the {0} slot of the
            // translated template.
            return string.Format(LanguageTranslator.Instance["Common.LastActive{0}Ago:"], $"{sTotalDays + sMinutes}");

        }

        #endregion methods

        #region Commands

        public ICommand FindUsersCommand { get { return _findUsersCommand.Value; } }

        #endregion Commands

        #region Variables

        /// <summary>
        /// Search text bound to the view. SetAllActiveButtonsOnInactive sets it back to an empty
        /// string.
        /// </summary>
        public string FindTextBox
        {
            get { return _findTextBox; }
            set
            {
                // An equal value returns early, so bindings are not notified when nothing changed.
                if (value == _findTextBox)
                {
                    return;
                }

                _findTextBox = value;
                OnPropertyChanged(nameof(FindTextBox));
            }
        }

        #endregion Variables

        #region IsMyTeamDayButtonEnabled     

        /// <summary>
        /// This flag and the month and year flags below act as the team view selector. Each team
        /// command sets one of them to true and the other two to false, and
        /// SetAllActiveButtonsOnInactive clears all three.
        /// </summary>
        public bool IsMyTeamDayButtonEnabled
        {
            get
            {
                return _isMyTeamDayButtonEnabled;
            }
            set
            {
                if (value == _isMyTeamDayButtonEnabled)
                {
                    return;
                }

                _isMyTeamDayButtonEnabled = value;
                this.OnPropertyChanged(nameof(IsMyTeamDayButtonEnabled));
            }
        }
        #endregion IsMyTeamDayButtonEnabled     

        #region IsMyTeamMonthButtonEnabled     

        public bool IsMyTeamMonthButtonEnabled
        {
            get
            {
                return _isMyTeamMonthButtonEnabled;
            }
            set
            {
                if (value == _isMyTeamMonthButtonEnabled)
                {
                    return;
                }

                _isMyTeamMonthButtonEnabled = value;
                this.OnPropertyChanged(nameof(IsMyTeamMonthButtonEnabled));
            }
        }
        #endregion IsMyTeamMonthButtonEnabled     

        #region IsMyTeamYearButtonEnabled     

        public bool IsMyTeamYearButtonEnabled
        {
            get
            {
                return _isMyTeamYearButtonEnabled;
            }
            set
            {
                if (value == _isMyTeamYearButtonEnabled)
                {
                    return;
                }

                _isMyTeamYearButtonEnabled = value;
                this.OnPropertyChanged(nameof(IsMyTeamYearButtonEnabled));
            }
        }
        #endregion IsMyTeamYearButtonEnabled     

        #region CurrentWorktime

        /// <summary>
        /// This setter and every worktime, meeting and pause setter that follows up to the end of
        /// this region use the same guard. An equal value returns early, so PropertyChanged fires
        /// only on a real change.
        /// </summary>
        public int WorktimeDayShouldBe
        {
            get
            {
                return _worktimeDayShouldBe;
            }
            set
            {
                if (value == _worktimeDayShouldBe)
                {
                    return;
                }

                _worktimeDayShouldBe = value;
                this.OnPropertyChanged(nameof(WorktimeDayShouldBe));
            }
        }

        public int WorktimeDayIsAutomatic
        {
            get
            {
                return _worktimeDayIsAutomatic;
            }
            set
            {
                if (value == _worktimeDayIsAutomatic)
                {
                    return;
                }

                _worktimeDayIsAutomatic = value;
                this.OnPropertyChanged(nameof(WorktimeDayIsAutomatic));
            }
        }

        public int MeetingTimeDayManual
        {
            get
            {
                return _meetingTimeDayManual;
            }
            set
            {
                if (value == _meetingTimeDayManual)
                {
                    return;
                }

                _meetingTimeDayManual = value;
                this.OnPropertyChanged(nameof(MeetingTimeDayManual));
            }
        }

        public int PauseTimeDayManual
        {
            get
            {
                return _pauseTimeDayManual;
            }
            set
            {
                if (value == _pauseTimeDayManual)
                {
                    return;
                }

                _pauseTimeDayManual = value;
                this.OnPropertyChanged(nameof(PauseTimeDayManual));
            }
        }

        public int WorktimeDayIsManual
        {
            get
            {
                return _worktimeDayIsManual;
            }
            set
            {
                if (value == _worktimeDayIsManual)
                {
                    return;
                }

                _worktimeDayIsManual = value;
                this.OnPropertyChanged(nameof(WorktimeDayIsManual));
            }
        }

        public int MeetingTimeDayAutomatic
        {
            get
            {
                return _meetingTimeDayAutomatic;
            }
            set
            {
                if (value == _meetingTimeDayAutomatic)
                {
                    return;
                }

                _meetingTimeDayAutomatic = value;
                this.OnPropertyChanged(nameof(MeetingTimeDayAutomatic));
            }
        }

        /// <summary>
        /// Holds an enum value rather than a number of minutes. It follows the same early-return
        /// rule as the integer totals around it.
        /// </summary>
        public PresenceType PresenceTypeDayAutomatic
        {
            get
            {
                return _presenceTypeDayAutomatic;
            }
            set
            {
                if (value == _presenceTypeDayAutomatic)
                {
                    return;
                }

                _presenceTypeDayAutomatic = value;
                this.OnPropertyChanged(nameof(PresenceTypeDayAutomatic));
            }
        }

        public int WorktimeMonthShouldBe
        {
            get
            {
                return _worktimeMonthShouldBe;
            }
            set
            {
                if (value == _worktimeMonthShouldBe)
                {
                    return;
                }

                _worktimeMonthShouldBe = value;
                this.OnPropertyChanged(nameof(WorktimeMonthShouldBe));
            }
        }

        public int WorktimeMonthIsAutomatic
        {
            get
            {
                return _worktimeMonthIsAutomatic;
            }
            set
            {
                if (value == _worktimeMonthIsAutomatic)
                {
                    return;
                }

                _worktimeMonthIsAutomatic = value;
                this.OnPropertyChanged(nameof(WorktimeMonthIsAutomatic));
            }
        }

        public int WorktimeMonthIsManual
        {
            get
            {
                return _worktimeMonthIsManual;
            }
            set
            {
                if (value == _worktimeMonthIsManual)
                {
                    return;
                }

                _worktimeMonthIsManual = value;
                this.OnPropertyChanged(nameof(WorktimeMonthIsManual));
            }
        }

        public int MeetingTimeMonthAutomatic
        {
            get
            {
                return _meetingTimeMonthAutomatic;
            }
            set
            {
                if (value == _meetingTimeMonthAutomatic)
                {
                    return;
                }

                _meetingTimeMonthAutomatic = value;
                this.OnPropertyChanged(nameof(MeetingTimeMonthAutomatic));
            }
        }

        public int MeetingTimeMonthManual
        {
            get
            {
                return _meetingTimeMonthManual;
            }
            set
            {
                if (value == _meetingTimeMonthManual)
                {
                    return;
                }

                _meetingTimeMonthManual = value;
                this.OnPropertyChanged(nameof(MeetingTimeMonthManual));
            }
        }

        public int WorktimeYearShouldBe
        {
            get
            {
                return _worktimeYearShouldBe;
            }
            set
            {
                if (value == _worktimeYearShouldBe)
                {
                    return;
                }

                _worktimeYearShouldBe = value;
                this.OnPropertyChanged(nameof(WorktimeYearShouldBe));
            }
        }

        public int WorktimeYearIsAutomatic
        {
            get
            {
                return _worktimeYearIsAutomatic;
            }
            set
            {
                if (value == _worktimeYearIsAutomatic)
                {
                    return;
                }

                _worktimeYearIsAutomatic = value;
                this.OnPropertyChanged(nameof(WorktimeYearIsAutomatic));
            }
        }

        public int WorktimeYearIsManual
        {
            get
            {
                return _worktimeYearIsManual;
            }
            set
            {
                if (value == _worktimeYearIsManual)
                {
                    return;
                }

                _worktimeYearIsManual = value;
                this.OnPropertyChanged(nameof(WorktimeYearIsManual));
            }
        }

        public int MeetingTimeYearAutomatic
        {
            get
            {
                return _meetingTimeYearAutomatic;
            }
            set
            {
                if (value == _meetingTimeYearAutomatic)
                {
                    return;
                }

                _meetingTimeYearAutomatic = value;
                this.OnPropertyChanged(nameof(MeetingTimeYearAutomatic));
            }
        }

        public int MeetingTimeYearManual
        {
            get
            {
                return _meetingTimeYearManual;
            }
            set
            {
                if (value == _meetingTimeYearManual)
                {
                    return;
                }

                _meetingTimeYearManual = value;
                this.OnPropertyChanged(nameof(MeetingTimeYearManual));
            }
        }
        #endregion CurrentWorktime

        #region PresenceTime
        /// <summary>
        /// Each read replaces the backing collection with a new one sorted by ID, highest first,
        /// and renumbers the items. A view bound to an earlier instance therefore keeps that old
        /// instance until it reads the property again.
        /// </summary>
        public ObservableCollection<PresenceWorktimeBookingModel> PresenceWorktimeBookingOfOneDayModels
        {
            get
            {
                // The counter restarts at zero on every read. For example, items with IDs 3, 7 and
                // 5 come out in the order 7, 5, 3 with Index values 0, 1 and 2.
                int index = 0;
                _presenceWorktimeBookingOfOneDayModels = new ObservableCollection<PresenceWorktimeBookingModel>(_presenceWorktimeBookingOfOneDayModels.OrderByDescending(x => x.ID));
                foreach (var item in _presenceWorktimeBookingOfOneDayModels)
                {
                    item.Index = index++;
                }
                var result = _presenceWorktimeBookingOfOneDayModels;
                return result;
            }
        }
        #endregion Presence

        #region CurrentWorkTimeType

        /// <summary>
        /// Unlike most setters here, this one has no equality check. Every assignment, including
        /// one with the same member, raises PropertyChanged.
        /// </summary>
        public EnumEnumerationMember CurrentBookingWorktimeTypeMember
        {
            get
            {
                return _currentBookingWorktimeTypeMember;
            }
            set
            {
                _currentBookingWorktimeTypeMember = value;
                OnPropertyChanged(nameof(CurrentBookingWorktimeTypeMember));
            }
        }
        /// <summary>
        /// Exposes the selected member as a BookingTimeType value and treats "nothing selected" as
        /// Work.
        /// </summary>
        public BookingTimeType CurrentBookingWorktimeType
        {
            get
            {
                // A null member reads as BookingTimeType.Work, so callers never receive a missing
                // value.
                return CurrentBookingWorktimeTypeMember != null ? (BookingTimeType)CurrentBookingWorktimeTypeMember.Value : BookingTimeType.Work;
            }
            set
            {
                // Reading BookingWorktimeTypes first resets the member to Work, and the assignment
                // then selects the entry that matches value. When no member was selected before,
                // the requested value is ignored and Work is chosen.
                if (CurrentBookingWorktimeTypeMember != null)
                    CurrentBookingWorktimeTypeMember = BookingWorktimeTypes.FirstOrDefault(x => (BookingTimeType)x.Value == value);
                else
                    CurrentBookingWorktimeTypeMember = BookingWorktimeTypes.FirstOrDefault(x => (BookingTimeType)x.Value == BookingTimeType.Work);

                // Both properties are announced, because bindings may be attached either to the
                // enum value or to the member object.
                OnPropertyChanged(nameof(CurrentBookingWorktimeType));
                OnPropertyChanged(nameof(CurrentBookingWorktimeTypeMember));
            }
        }
        #endregion CurrentWorkTimeType

        #region CurrentWorkTime
        public int CurrentWorkTime
        {
            get
            {
                return _currentWorkTime;
            }
            set
            {
                if (value == _currentWorkTime)
                {
                    return;
                }

                _currentWorkTime = value;
                OnPropertyChanged(nameof(CurrentWorkTime));
            }
        }
        #endregion CurrentWorkTime

        #region Description
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                // The comparison uses the raw incoming text, before line breaks are removed. As a
                // result, text that contains line breaks always passes this check.
                if (value == _description)
                {
                    return;
                }

                // The stored description is kept on one line, because every line break is replaced
                // with a space.
                _description = RemoveNewLines(value);
                OnPropertyChanged(nameof(Description));
            }
        }

        /// <summary>
        /// Returns null unchanged. Otherwise it replaces each full Environment.NewLine sequence
        /// with a space; a lone line feed that is not part of that sequence stays in the text.
        /// </summary>
        private string RemoveNewLines(string value)
        {
            if (value != null)
            {
                value = value.Replace(Environment.NewLine, " ");
            }
            return value;
        }
        #endregion Description

        #region BookingWorktimeTypes

        /// <summary>
        /// Each read builds a new list of BookingTimeType members from Helper.GetEnumValues.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> BookingWorktimeTypes
        {
            get
            {
                var result = new ObservableCollection<EnumEnumerationMember>(Helper.GetEnumValues(typeof(BookingTimeType), false));
                // Reading the list also selects Work as the current member, so every read of this
                // property resets the selected type to Work. The CurrentBookingWorktimeType setter
                // relies on this order, because its own assignment comes after the read.
                CurrentBookingWorktimeTypeMember = result.FirstOrDefault(x => (BookingTimeType)x.Value == BookingTimeType.Work);
                return result;
            }
        }
        #endregion BookingWorktimeTypes


        #region IsGroupBoxVisible
        /// <summary>
        /// Derived from the add and edit flags and has no backing field. The box is visible while
        /// either of the two booking buttons is selected.
        /// </summary>
        public bool IsGroupBoxVisible
        {
            get { return IsAddPresenceWorktimeBookingButtonSelected || IsEditPresenceWorktimeBookingButtonSelected; }
        }
        #endregion IsGroupBoxVisible


        #region implemented methods
        /// <summary>
        /// Rebuilds _userCurrentTeams from the teams where the logged user is leader, deputy or
        /// vacation confirmator. It then picks the first team as UserCurrentTeam and sets the flags
        /// that tell whether the user is in one team or in several.
        /// </summary>
        private void InitializeCurrentTeamsFromUserWhereUSerIsLeaderOrDeputy()
        {
            // The flags and the list are reset first. A user with no such roles therefore ends
            // with an empty list and both flags false, while UserCurrentTeam keeps its previous
            // value.
            UserIsOnlyInOneTeam = false;
            UserIsInMOreThanOneTeam = false;
            _userCurrentTeams.Clear();
            if (CurrentLoggedUser?.TeamLeaderInTeams?.Count > 0 || CurrentLoggedUser?.TeamDeputyInTeams?.Count > 0 || CurrentLoggedUser?.VacationConfirmatorInTeams?.Count > 0)
            {
                foreach (var teamLeaderInTeam in CurrentLoggedUser.TeamLeaderInTeams)
                {
                    // Virtual and disabled teams are skipped in all three loops.
                    if (teamLeaderInTeam.IsVirtual || !teamLeaderInTeam.IsEnabled) continue;
                    var team = new EnumEnumerationMember();
                    team.Description = teamLeaderInTeam.Name;
                    team.ID = teamLeaderInTeam.ID;
                    team.Value = new TeamItem()
                    {
                        ID = teamLeaderInTeam.ID,
                        Description = teamLeaderInTeam.Description,
                        Name = teamLeaderInTeam.Name,
                        Members = teamLeaderInTeam.Members,
                        VacationConfirmators = teamLeaderInTeam.VacationConfirmators,
                        SicknessConfirmators = teamLeaderInTeam.SicknessConfirmators,
                        DocumantationFolderPath = teamLeaderInTeam.DocumantationFolderPath,
                        TeamDeputyId = teamLeaderInTeam.TeamDeputyId,
                        TeamLeaderId = teamLeaderInTeam.TeamLeaderId
                    };
                    // Teams are removed as duplicates by ID, and the first one found is kept. A
                    // team where the user is both leader and deputy therefore comes from the
                    // leader list. For example, leader of team 1 and deputy of teams 1 and 2 gives
                    // the list [1, 2].
                    if (_userCurrentTeams.FirstOrDefault(x => x.ID == team.ID) == null)
                    {
                        _userCurrentTeams.Add(team);
                    }
                }
                foreach (var teamDeputyInTeam in CurrentLoggedUser.TeamDeputyInTeams)
                {
                    if (teamDeputyInTeam.IsVirtual || !teamDeputyInTeam.IsEnabled) continue;
                    var team = new EnumEnumerationMember();
                    team.Description = teamDeputyInTeam.Name;
                    team.ID = teamDeputyInTeam.ID;
                    team.Value = new TeamItem()
                    {
                        ID = teamDeputyInTeam.ID,
                        Description = teamDeputyInTeam.Description,
                        Name = teamDeputyInTeam.Name,
                        Members = teamDeputyInTeam.Members,
                        VacationConfirmators = teamDeputyInTeam.VacationConfirmators,
                        SicknessConfirmators = teamDeputyInTeam.SicknessConfirmators,
                        DocumantationFolderPath = teamDeputyInTeam.DocumantationFolderPath,
                        TeamDeputyId = teamDeputyInTeam.TeamDeputyId,
                        TeamLeaderId = teamDeputyInTeam.TeamLeaderId
                    };
                    if (_userCurrentTeams.FirstOrDefault(x => x.ID == team.ID) == null)
                    {
                        _userCurrentTeams.Add(team);
                    }
                }
                foreach (var confirmatorInTeam in CurrentLoggedUser.VacationConfirmatorInTeams)
                {
                    if (confirmatorInTeam.IsVirtual || !confirmatorInTeam.IsEnabled) continue;
                    var team = new EnumEnumerationMember();
                    team.Description = confirmatorInTeam.Name;
                    team.ID = confirmatorInTeam.ID;
                    team.Value = new TeamItem()
                    {
                        ID = confirmatorInTeam.ID,
                        Description = confirmatorInTeam.Description,
                        Name = confirmatorInTeam.Name,
                        Members = confirmatorInTeam.Members,
                        VacationConfirmators = confirmatorInTeam.VacationConfirmators,
                        SicknessConfirmators = confirmatorInTeam.SicknessConfirmators,
                        DocumantationFolderPath = confirmatorInTeam.DocumantationFolderPath,
                        TeamDeputyId = confirmatorInTeam.TeamDeputyId,
                        TeamLeaderId = confirmatorInTeam.TeamLeaderId
                    };
                    if (_userCurrentTeams.FirstOrDefault(x => x.ID == team.ID) == null)
                    {
                        _userCurrentTeams.Add(team);
                    }
                }
                // The first entry, from leaders first, then deputies, then confirmators, becomes
                // the current team. In the example above that is team 1, and
                // UserIsInMOreThanOneTeam becomes true.
                if (_userCurrentTeams?.Count > 0)
                {
                    UserCurrentTeam = (TeamItem?)_userCurrentTeams[0]?.Value;
                }
                if (_userCurrentTeams?.Count == 1)
                {
                    UserIsOnlyInOneTeam = true;
                }
                else if (_userCurrentTeams?.Count > 1)
                {
                    UserIsInMOreThanOneTeam = true;
                }
                // The team list is announced only when at least one of the three role lists was
                // not empty.
                OnPropertyChanged(nameof(UserCurrentTeams));
            }
        }

        /// <summary>
        /// Switches the team view to days. It shows a wait cursor, selects only the day toggle,
        /// sets the day and year prefixes, and reloads the users through InitializeUsers.
        /// </summary>
        private void MyTeamDayEnabledCommandExecute(object obj)
        {
            Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            IsMyTeamDayButtonEnabled = true;
            IsMyTeamMonthButtonEnabled = false;
            IsMyTeamYearButtonEnabled = false;
            // Only the day view sets PrefixInDays, here to -5. The month and year commands leave
            // that field unchanged.
            PrefixInDays = -5;
            PrefixInYear = 0;

            InitializeUsers();
            // The wait cursor is cleared only after InitializeUsers has returned.
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Same sequence as the day command, but it selects the month toggle and resets only
        /// PrefixInYear before reloading the users.
        /// </summary>
        private void MyTeamMonthEnabledCommandExecute(object obj)
        {
            Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            IsMyTeamMonthButtonEnabled = true;
            IsMyTeamDayButtonEnabled = false;
            IsMyTeamYearButtonEnabled = false;
            PrefixInYear = 0;

            InitializeUsers();
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Same sequence again for the year view. PrefixInYear is reset to 0 and the users are
        /// reloaded.
        /// </summary>
        private void MyTeamYearEnabledCommandExecute(object obj)
        {
            Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            IsMyTeamYearButtonEnabled = true;
            IsMyTeamMonthButtonEnabled = false;
            IsMyTeamDayButtonEnabled = false;
            PrefixInYear = 0;

            InitializeUsers();
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Clears every button, group-box and team toggle and empties the search text. Each
        /// property setter still raises its own change only when the value was not already false or
        /// empty.
        /// </summary>
        private void SetAllActiveButtonsOnInactive()
        {
            IsMonthReportButtonActive = false;
            IsMonthReportGroupBoxVisible = false;
            IsMyTeamYearButtonEnabled = false;
            IsMyTeamMonthButtonEnabled = false;
            IsMyTeamDayButtonEnabled = false;
            IsMainButtonGroupBoxVisible = false;
            IsMainButtonForMyWorktimeGroupBoxVisible = false;
            IsUserTeamLeaderOrDeputy = false;
            IsMyTeamButtonActive = false;
            IsMeButtonActive = false;
            IsMyWorktimeButtonActive = false;
            IsAddPresenceWorktimeBookingButtonSelected = false;
            IsEditPresenceWorktimeBookingButtonSelected = false;
            FindTextBox = string.Empty;
        }


        #endregion implemented methods

        #region DrawableMethods
        /// <summary>
        /// Handles only view-size refreshes and ignores any other refresh type. Any exception while
        /// reading the panel sizes is swallowed, so the previous sizes stay in place.
        /// </summary>
        protected override void Refresh(RefreshType? refreshType = null)
        {
            try
            {
                if (refreshType == RefreshType.RefreshViewSize)
                {
                    // The edit and manage columns share the width left next to the command panel
                    // in a 65/35 split, using the two width helpers below.
                    WidthColumnEdit = GetWidthColumnEditTeam(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
                    WidthColumnManage = GetWidthColumnManageTeams(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
                    // The height available for the content is the information panel's height minus
                    // the fixed command panel height.
                    CurrentHeight = _applicationAgent.InformationPanel.ActualHeight - HEIGHT_OF_COMMANDPANEL;
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Runs when the view is shown. Any failure in these steps is logged as an error with the
        /// exception message instead of being rethrown.
        /// </summary>
        protected override void ViewLoaded(object presenceWindow)
        {
            try
            {
                // Subscribes before the data is loaded, so this view model is registered as an
                // observer while it is visible. ViewUnloaded removes the subscription.
                _manageSynchronizationData.Subscribe(this);
                WidthColumnEdit = GetWidthColumnEditTeam(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
                WidthColumnManage = GetWidthColumnManageTeams(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
                Mouse.OverrideCursor = null;
                // Loads the user's own worktime view first, and only then initializes the list of
                // bookings of one day.
                ManageMyWorktimeCommandExecute(null);
                InitializePresenceWorktimeBookingOfOneDayModels();
                // Announces IsCurrentMonthLocked so that bindings read the lock state after
                // loading.
                OnPropertyChanged(nameof(IsCurrentMonthLocked));
                // When the current month's report is locked, the user gets a warning that no time
                // can be booked on that month.
                if (IsCurrentMonthReportLocked)
                {
                    _log.Warning(LanguageTranslator.Instance["Worktime.TheMonthIsLockedYouCanNOtBookTimeOnItContactYourDeputy"],true);
                }
            }
            catch (Exception ex)
            {
                _log.Error("WorktimeVM.ViewLoaded 1005202320454 " + ex.Message, true);
            }
        }
        protected override void ViewUnloaded(object obj)
        {
            try
            {
                // Removes the observer that ViewLoaded registered. A failure here is ignored.
                _manageSynchronizationData.Unsubscribe(this);
            }
            catch
            {
            }
        }
        /// <summary>
        /// berechnet die breite depends auf die breite
        /// </summary>
        private double GetWidthColumnEditTeam(double actualWidth, double currentCommandPanelWidth)
        {

            // For example, with a navigation panel width of 1200 and a command panel width of 200,
            // the remaining 1000 gives 650 for the edit column.
            var result = (actualWidth - currentCommandPanelWidth) * 65.0 / 100;
            return result;
        }
        /// <summary>
        /// berechnet die breite von manage Teams depends auf die breite des fensters 
        /// </summary>
        private double GetWidthColumnManageTeams(double actualWidth, double currentCommandPanelWidth)
        {
            // With the same numbers, the remaining 1000 gives 350. The two columns together always
            // use the full width that is left.
            var result = (actualWidth - currentCommandPanelWidth) * 35.0 / 100;
            return result;
        }

        #endregion

        #region IDrawable

        /// <summary>
        /// Identifies this view model as the Worktime panel.
        /// </summary>
        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.Worktime;
        }
        /// <summary>
        /// The view title comes from the localized text table, so it follows the current language
        /// of LanguageTranslator.
        /// </summary>
        internal override string ReturnViewTitle()
        {
            return LanguageTranslator.Instance["Worktime.ViewTitle.NaviagtionPanelMainWorktime"];
        }
        #endregion IDrawable

        #region IDataSynchronizationObserver

        /// <summary>
        /// These three overloads receive the packets sent to the observer registered in ViewLoaded.
        /// Their bodies are empty, so no packet type changes anything in this view model.
        /// </summary>
        public void SynchronizeData(IDataSynchronizationMainPacket synchronizationMainDataPacket)
        {
        }

        public void SynchronizeData(IDataSynchronizationServerNotificationPacket synchronizationServerNotificationPacket)
        {
        }
        public void SynchronizeData(IDataSynchronisationEmptyPacket dataSynchronizationEmptyPacket)
        {
        }
        #endregion IDataSynchronizationObserver
    }
}
