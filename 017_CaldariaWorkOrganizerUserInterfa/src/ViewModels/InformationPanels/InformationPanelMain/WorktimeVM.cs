/*
 * Drives the worktime information panel: it moves the viewed period backwards, checks team roles,
 * and rebuilds the list of displayed users with their booking collections. Navigation changes
 * PrefixInDays, PrefixInMonths or PrefixInYear and then calls InitializeUsers. InitializeUsers
 * picks the source users from the active view button and calls AddUserToSelectedList for each one.
 * That method asks the Get...Models helpers to build each user's collections from the stored
 * MonthReports. Selecting a month-report entry toggles its lock in the database and reloads
 * everything the same way; shared state is guarded by _locker, and because C# locks are re-entrant
 * the nested lock taken by InitializeUsers on the same thread does not block.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMain;
using Caldaria.WorkOrganizer.UserInterface.Models;
using Caldaria.WorkOrganizer.UserInterface.Models.PresenceTiumeBooking;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelMain;
using CommandPanelMainVM = Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelMain.CommandPanelMainVM;
using User = Caldaria.WorkOrganizer.UserInterface.Models.User;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelMain
{
    internal partial class WorktimeVM : BaseMvvmViewModel, IWorktimeVM, IDataSynchronizationObserver
    {
        #region -- Commands -----
        /// <summary>
        /// Handles the previous arrow, and the branch depends on the active view. Month,
        /// month-report and year views step one year back. Otherwise the day and month offsets move
        /// back, and the list is reloaded only if the new day offset is not in the future and the
        /// user may see it.
        /// </summary>
        private void ManagePreviousCalendarArrowCommandExecute(object obj)
        {
            lock (_locker)
            {
                // Month view (team or me) and the month report each show a whole year, so one step
                // back is one year; e.g. PrefixInYear 0 becomes -1 and the models are rebuilt for
                // the previous year.
                if ((IsMyTeamButtonActive && IsMyTeamMonthButtonEnabled) 
                    || IsMonthReportButtonActive 
                    || (IsMeButtonActive && IsMyTeamMonthButtonEnabled))
                {
                    PrefixInYear--;
                    // The wait cursor covers the synchronous reload; InitializeUsers also clears
                    // it at its end.
                    Mouse.OverrideCursor = Cursors.Wait;
                    InitializeUsers();
                    Mouse.OverrideCursor = null;
                }
                else if ((IsMyTeamButtonActive && IsMyTeamYearButtonEnabled) || (IsMeButtonActive && IsMyTeamYearButtonEnabled))
                {
                    // The year view shows a four-year window ending at today's year plus
                    // PrefixInYear, so this decrement shifts that window back by one year.
                    PrefixInYear--;
                    Mouse.OverrideCursor = Cursors.Wait;
                    InitializeUsers();
                    Mouse.OverrideCursor = null;
                }
                else
                {
                    // The day view moves five days back and the month offset one month back,
                    // together.
                    PrefixInDays -= 5;

                    PrefixInMonths--;

                    // This is true whenever PrefixInDays is zero or negative. E.g. from 10 the
                    // offset becomes 5, the date is in the future and no reload happens, although
                    // both offsets have already moved. From 0 it becomes -5 and the permission
                    // checks below run.
                    if (DateTime.Today.AddDays(PrefixInDays) <= DateTime.Today)
                    {
                        // The team view of past days needs the current user to be leader, deputy
                        // or a sickness confirmator of UserCurrentTeam.
                        if (IsMyTeamButtonActive &&
                            UserIsLeaderOrDeputyOrVacationConfirmator(_applicationAgent.CurrentUserID))
                        {
                            Mouse.OverrideCursor = Cursors.Wait;
                            InitializeUsers();
                            Mouse.OverrideCursor = null;
                        }
                        else if (IsMyWorktimeButtonActive || IsMeButtonActive)
                        {
                            Mouse.OverrideCursor = Cursors.Wait;
                            InitializeUsers();
                            Mouse.OverrideCursor = null;
                        }
                        else
                        {
                            // Without permission both offsets are restored, so the view stays on
                            // the period it showed, and an error is logged.
                            PrefixInDays += 5;

                            PrefixInMonths++;
                            _log.Error(LanguageTranslator.Instance["Worktime.YouHaveNoPermissionToSeePreviousWorktimeItems"]);
                        }
                    }
                }

                // Raised after every branch so bindings re-read the lock state for the period just
                // selected.
                OnPropertyChanged(nameof(IsCurrentMonthLocked));

                // Outside the month-report view a locked month only produces a warning; the
                // navigation itself has already happened.
                if (IsCurrentMonthReportLocked && !IsMonthReportButtonActive)
                {
                    _log.Warning(LanguageTranslator.Instance["Worktime.TheMonthIsLockedYouCanNOtBookTimeOnItContactYourDeputy"]);
                }
            }
        }


        /// <summary>
        /// Returns true when the id equals the deputy or leader id of CurrentTeamItem, or matches
        /// an entry in its SicknessConfirmators. It reads the team selected in the panel rather
        /// than the user's own team.
        /// </summary>
        private bool UserIsLeaderOrDeputyOrVacationConfirmatorOfSelectedTeam(long? currentUserID)
        {
            if (currentUserID == CurrentTeamItem?.TeamDeputyId ||
                currentUserID == CurrentTeamItem?.TeamLeaderId)
            {
                return true;
            }

            foreach (var confirmator in CurrentTeamItem.SicknessConfirmators)
            {
                if (confirmator.ID == currentUserID)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same role test against UserCurrentTeam. Leader and deputy are compared through
        /// null-conditional access, and the confirmator loop runs only when the team exists. A team
        /// with no matching entry yields false.
        /// </summary>
        private bool UserIsLeaderOrDeputyOrVacationConfirmator(long? currentUserID)
        {
            if (currentUserID == UserCurrentTeam?.TeamDeputyId ||
                currentUserID == UserCurrentTeam?.TeamLeaderId)
            {
                return true;
            }

            if (UserCurrentTeam == null)
            {
                return false;
            }

            foreach (var confirmator in UserCurrentTeam.SicknessConfirmators)
            {
                if (confirmator.ID == currentUserID)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region -- Private Helper member -----

        /// <summary>
        /// Rebuilds _users for the active view. The source list starts as all database users. Team
        /// or month-report mode narrows it to the active members of UserCurrentTeam, or an empty
        /// list when there is no team. Me mode is checked last, so it takes precedence and narrows
        /// the list to the logged-in user. Each remaining user then passes a per-mode filter before
        /// being added.
        /// </summary>
        private void InitializeUsers()
        {
            lock (_locker)
            {
                // A null image path becomes empty, and a relative path is resolved against the
                // executing directory, e.g. images becomes a folder named images beside the
                // executable.
                var pathToUserImages = _applicationAgent.PathToUserImages(_manageConfiguration.PathToDatabase)??"";

                if (!Path.IsPathRooted(pathToUserImages))
                {
                    pathToUserImages = Path.GetFullPath(Path.Combine(_applicationAgent.CurrentExecutingDirectory, pathToUserImages));
                } 

                // Cleared before refilling so the list holds only users matching the current mode
                // and period; every model is rebuilt from scratch.
                _users.Clear();
                IList<CommonLayout.Database.Models.User> users;
                users = _usersFromDatabase;

                if (IsMyTeamButtonActive || IsMonthReportButtonActive)
                {
                    users = UserCurrentTeam?.Members.Where(x => !x.IsInactive).ToList() ?? new List<CommonLayout.Database.Models.User>();
                }
                if (IsMeButtonActive)
                {
                    users = _usersFromDatabase.Where(x => x.ID == CurrentLoggedUser.ID).ToList();
                }

                foreach (var user in users)
                {
                    if (IsMyTeamButtonActive || IsMeButtonActive)
                    {
                        AddUserToSelectedList(pathToUserImages, user);
                    }
                    else if (IsMonthReportButtonActive)
                    {
                        // Search is a case-insensitive substring match on first or last name after
                        // trimming; e.g. ' ann ' becomes 'ann' and matches any name containing Ann
                        // or ANN. Blank search text adds every team member.
                        var findTextBox = FindTextBox?.Trim();

                        if (!string.IsNullOrEmpty(findTextBox))
                        {
                            if ((user.FirstName != null && user.FirstName.ToLower().Contains(findTextBox.ToLower()))
                                || user.LastName != null && user.LastName.ToLower().Contains(findTextBox.ToLower()))
                            {
                                AddUserToSelectedList(pathToUserImages, user);
                            }
                        }
                        else
                        {
                            AddUserToSelectedList(pathToUserImages, user);
                        }
                    }
                    else if (IsMyWorktimeButtonActive)
                    {
                        // In my-worktime mode a leader or deputy sees exactly one user, the
                        // selected child, which defaults to CurrentUser the first time. Anyone
                        // else sees only themselves.
                        if (IsUserTeamLeaderOrDeputy)
                        {

                            //use it in case that the leader logged in the Worktime page 
                            if (SelectedUserCurrentChildrenIfLeader == null)
                            {
                                SelectedUserCurrentChildrenIfLeader = CurrentUser;

                            }

                            if (user.ID == SelectedUserCurrentChildrenIfLeader.ID)
                            {
                                AddUserToSelectedList(pathToUserImages, user);
                            }
                        }
                        else
                        {
                            if (user.ID == CurrentUser.ID)
                            {
                                AddUserToSelectedList(pathToUserImages, user);
                            }
                        }
                    }
                }

                // Users is raised once after the whole loop, and CountOfMembers is taken from it,
                // so the counter equals the number of users added.
                OnPropertyChanged(nameof(Users));
                CountOfMembers = Users.Count();

                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Copies the database user into the UI User model and builds its booking collections for
        /// the current offsets. The month, year and month-report helpers return an empty collection
        /// when their view is not enabled, so only the active view's data is computed.
        /// </summary>
        private void AddUserToSelectedList(string pathToUserImages, CommonLayout.Database.Models.User user)
        {
            var userToView = new User()
            {
                Id = user.ID.ToString(),
                ID = user.ID,
                Login = user.Login,
                FirstName = user.FirstName,
                LastName = user.LastName,
                UserRole = user.Role,
                Role = user.RoleInTeam,
                Email = user.Email,
                PhoneNumberOffice = user.PhoneNumberOffice,
                PhoneNumberMobile = user.PhoneNumberMobile,
                PathToImage = !string.IsNullOrEmpty(user.PathToImage) ? Path.Combine(pathToUserImages, user.PathToImage??"") : Path.Combine(pathToUserImages, @"default_user_image.png"),
                PresenceTimeBookingModels = GetPresenceTimeBookingModels(user),
                PresenceTimeBookingMonthModels = GetPresenceTimeBookingMonthModels(user),
                PresenceTimeBookingYearModels = GetPresenceTimeBookingYearModels(user),
                PresenceTimeBookingMonthReportModels = GetPresenceTimeBookingMonthReportModels(user),
            };

            // Image fallback has two stages. A missing image name uses default_user_image.png in
            // the image folder. If the resulting file does not exist on disk, the copy embedded in
            // the application resources is used.
            if (!File.Exists(userToView.PathToImage))
            {
                userToView.PathToImage = "pack://application:,,,/Caldaria.WorkOrganizer.UserInterface;;component/Common/Images/Modules/Main/default_user_image.png";
            }

            _users.Add(userToView);
        }

        /// <summary>
        /// When the month-report view is active, returns exactly twelve entries, January to
        /// December, for today's year plus PrefixInYear; otherwise it returns an empty collection.
        /// Months with a stored report carry its ID and lock flag. Months without one get IsLocked
        /// null, which LockUnclockMOnthReport treats as a report that does not exist yet. Every
        /// date uses day 13, so only the year and month matter.
        /// </summary>
        private ObservableCollection<PresenceTimeBookingMonthReportModel> GetPresenceTimeBookingMonthReportModels(CommonLayout.Database.Models.User userFromDatabase)
        {
            var reports = new ObservableCollection<PresenceTimeBookingMonthReportModel>();

            if (!IsMonthReportButtonActive) return reports;

            var year = DateTime.Today.AddYears(PrefixInYear).Year;

            if (IsMonthReportButtonActive)
            {
                // The header text is set as a side effect while building each user's models; with
                // PrefixInYear -1 it shows last year's number.
                DateBetweenText = year.ToString();
            }

            var monthReports = userFromDatabase.MonthReports.Where(x => x.Year == DateTime.Today.AddYears(PrefixInYear).Year).OrderBy(x => x.Month).ToList();

            for (int i = 1; i < 13; i++)
            {
                var monthReportExist = ReportExist(monthReports, i);
                PresenceTimeBookingMonthReportModel model;

                if (monthReportExist != null)
                {
                    model = new PresenceTimeBookingMonthReportModel
                    {
                        Date = new DateTime(monthReportExist.Year, monthReportExist.Month, 13),
                        ID = monthReportExist.ID,
                        IsLocked = monthReportExist.IsLocked,
                    };

                    reports.Add(model);

                }
                else
                {
                    model = new PresenceTimeBookingMonthReportModel()
                    {
                        Date = new DateTime(year, i, 13),
                        IsLocked = null
                    };

                    reports.Add(model);
                }
            }

            return reports;
        }

        /// <summary>
        /// Every assignment, including null or the same item again, runs the lock toggle before
        /// notifying, so selecting a month-report cell is itself the action that locks or unlocks
        /// it.
        /// </summary>
        public PresenceTimeBookingMonthReportModel SelectedPresenceTimeBookingMonthReportModel 
        {
            get => _selectedPresenceTimeBookingMonthReportModel; set
            {
                _selectedPresenceTimeBookingMonthReportModel = value;
                LockUnclockMOnthReport(_selectedPresenceTimeBookingMonthReportModel);
                                
                OnPropertyChanged(nameof(SelectedPresenceTimeBookingMonthReportModel));
            }
        }

        /// <summary>
        /// Toggles the stored lock flag of the selected report. The report is reloaded by ID and
        /// updated by waiting on the async calls. A null model or IsLocked null only logs that the
        /// report does not exist yet. In every case the users are rebuilt afterwards so the grid
        /// shows the new state.
        /// </summary>
        private void LockUnclockMOnthReport( PresenceTimeBookingMonthReportModel presenceTimeBookingMonthReportModel)
        {
            Mouse.OverrideCursor = Cursors.Wait;

            if (presenceTimeBookingMonthReportModel?.IsLocked != null)
            {
                var report = _manageDatabase.GetMonthReportAsync(presenceTimeBookingMonthReportModel.ID).Result;

                if (presenceTimeBookingMonthReportModel.IsLocked == true)
                {
                    report.IsLocked = false;
                    _log.Info(string.Format(LanguageTranslator.Instance["Worktime.TheMonth{0}wasUnlocked"],
                        presenceTimeBookingMonthReportModel.Month));
                    _manageDatabase.UpdateMonthReportAsync(report).Wait();

                        // An alarm is sent only when the logged-in user unlocks someone else's
                        // report; locking sends none.
                        if (CurrentLoggedUser.ID != report.User.ID)
                        {
                            _manageAlarm.SendAlarmToUser(
                                createdBy: report.User,
                                user: report.User,
                                alarmEventType: AlarmEventType.MonthReportUnlocked,
                                affectedViewType: typeof(WorktimeUC),
                                affectedCommandViewModelType: typeof(CommandPanelMainVM),
                                description: $"Month {report.Month} was unlocked",
                                alarmType: AlarmType.Both);
                        }
                }
                else
                {
                    report.IsLocked = true;
                    _log.Info(string.Format(LanguageTranslator.Instance["Worktime.TheMonth{0}wasLocked"],
                        presenceTimeBookingMonthReportModel.Month));
                    _manageDatabase.UpdateMonthReportAsync(report).Wait();
                }

                // Bindings to the current month's lock state are refreshed only when a report was
                // actually changed.
                OnPropertyChanged(nameof(IsCurrentMonthLocked));
            }
            else
            {
                _log.Info(LanguageTranslator.Instance["Worktime.TheMonthRaportNotExistYet"]);
            }

            InitializeUsers();
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Returns the first report whose Month equals i (1 to 12), or null when the list is null,
        /// empty or has no such month.
        /// </summary>
        private MonthReport ReportExist(List<MonthReport> monthReports, int i)
        {

            if (monthReports != null && monthReports.Count > 0)
            {
                return monthReports.FirstOrDefault(x => x.Month == i);
            }

            return null;
        }

        /// <summary>
        /// When the month view is enabled, builds one entry per stored report of the selected year,
        /// in month order. If the selected year is the current one and no report exists for the
        /// current month, a placeholder for that month is appended last. The placeholder is dated
        /// the 1st, with WorktimeShouldBe 1 and all other times 0.
        /// </summary>
        private ObservableCollection<PresenceTimeBookingMonthModel> GetPresenceTimeBookingMonthModels(CommonLayout.Database.Models.User userFromDatabase)
        {
            var presenceTimeBookingMonthModels = new ObservableCollection<PresenceTimeBookingMonthModel>();

            if (!IsMyTeamMonthButtonEnabled) return presenceTimeBookingMonthModels;

            var year = DateTime.Today.AddYears(PrefixInYear).Year;

            if (IsMyTeamButtonActive && IsMyTeamMonthButtonEnabled)
            {
                DateBetweenText = year.ToString();
            }


            var monthReports = userFromDatabase.MonthReports.Where(x => x.Year == DateTime.Today.AddYears(PrefixInYear).Year).OrderBy(x => x.Month).ToList();

            if (monthReports != null && monthReports.Count > 0)
            {
                foreach (var monthReport in monthReports)
                {
                    var model = new PresenceTimeBookingMonthModel
                    {
                        DateToday = new DateTime(monthReport.Year, monthReport.Month, 13),
                        WorktimeShouldBe = monthReport.ShouldWorkTime,
                        WorktimeIsAutomatic = monthReport.IsWorkTimeAutomat,
                        WorktimeIsManual = monthReport.IsWorkTimeManual,
                        MeetingTimeManual = monthReport.MeetingTimeManual,
                        MeetingTimeAutomatic = monthReport.MeetingTimeAutomat,
                    };
                    presenceTimeBookingMonthModels.Add(model);
                }
            }

            // Checked against today's year and month, not the selected year, so the placeholder
            // appears only while viewing the current year.
            var monthReportCurrent =
                userFromDatabase.MonthReports.Where(x => x.Year == DateTime.Today.Year && x.Month == DateTime.Today.Month);

            if (DateTime.Today.Year == year && !monthReportCurrent.Any())
            {
                var model = new PresenceTimeBookingMonthModel
                {
                    DateToday = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1),
                    WorktimeShouldBe = 1,
                    WorktimeIsAutomatic = 0,
                    WorktimeIsManual = 0,
                    MeetingTimeManual = 0,
                    MeetingTimeAutomatic = 0,
                };
                presenceTimeBookingMonthModels.Add(model);
            }

            return presenceTimeBookingMonthModels;
        }

        /// <summary>
        /// When the year view is enabled, builds exactly four entries, one per year from the
        /// selected year minus three up to the selected year, each dated 13 January. Each entry
        /// sums ShouldWorkTime, automatic and manual work time and both meeting times over all
        /// stored reports of that year. E.g. PrefixInYear 0 covers the current year and the three
        /// before it.
        /// </summary>
        private ObservableCollection<PresenceTimeBookingMonthModel> GetPresenceTimeBookingYearModels(CommonLayout.Database.Models.User userFromDatabase)
        {
            var presenceTimeBookingMonthModels = new ObservableCollection<PresenceTimeBookingMonthModel>();

            if (!IsMyTeamYearButtonEnabled) return presenceTimeBookingMonthModels;

            var year = DateTime.Today.AddYears(PrefixInYear).Year;

            if (IsMyTeamButtonActive && IsMyTeamYearButtonEnabled)
            {
                // In the team year view the header shows the window as first year - last year.
                DateBetweenText = $"{year - 3} - " + year;
            }

            for (int i = year - 3; i <= year; i++)
            {
                var model = new PresenceTimeBookingMonthModel
                {
                    DateToday = new DateTime(i, 1, 13),
                };

                var monthReports = userFromDatabase.MonthReports.Where(x => x.Year == i).OrderBy(x => x.Year).ToList();

                if (monthReports != null && monthReports.Count > 0)
                {
                    foreach (var monthReport in monthReports)
                    {
                        model.WorktimeShouldBe += monthReport.ShouldWorkTime;
                        model.WorktimeIsAutomatic += monthReport.IsWorkTimeAutomat;
                        model.WorktimeIsManual += monthReport.IsWorkTimeManual;
                        model.MeetingTimeManual += monthReport.MeetingTimeManual;
                        model.MeetingTimeAutomatic += monthReport.MeetingTimeAutomat;
                    }
                }

                presenceTimeBookingMonthModels.Add(model);
            }

            return presenceTimeBookingMonthModels;
        }

        #endregion
    }
}
