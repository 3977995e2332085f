/*
 * Partial view-model logic for the calendar's meeting list, account selector and settings buttons.
 * InitializeEmailAccounts builds the selector list, with the user's own calendar first and then
 * calendars shared with them. It then selects the first entry. That selection feeds
 * SelectedUserEmailAccountList, which clears the meeting list, picks the calendar user and reloads
 * their meetings. Guest lookups choose whose answer to read from the MeetingSourceType, and the
 * filter and search helpers check meetings against the selected calendar user. A BackgroundWorker
 * handler drives the progress bar, while the refresh and permission commands reset shared filter
 * and button state before loading new content.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Autofac;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.Common;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;
using Caldaria.WorkOrganizer.UserInterface.Models.Calendar;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelCalendar;
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;
using Caldaria.WorkOrganizer.BusinessLayout;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;
using DocumentFormat.OpenXml.Wordprocessing;
using System.Threading;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Drawing;
using Color = System.Windows.Media.Color;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelCalendar
{
    internal partial class CalendarVM : BaseMvvmViewModel, ICalendarVM, IDataSynchronizationObserver
    {
        /// <summary>
        /// Picks the user ID by source: right panel uses SelectedCalendarUser, calendar uses
        /// SelectedCalendarPerson, planning uses planningViewUser, which must be non-null for that
        /// source. Any other source leaves the ID at 0. Returns the first guest with that ID, or
        /// null when none matches.
        /// </summary>
        private GuestMeeting GetCurrentMeetingGuest(List<GuestMeeting> meetingGuests,
            MeetingSourceType meetingSourceType, User planningViewUser = null)
        {
            long userID = 0;
            if (meetingSourceType == MeetingSourceType.ComesFromRightPanel)
            {
                userID = SelectedCalendarUser.ID;
            }
            else if (meetingSourceType == MeetingSourceType.ComesFromCalendar)
            {
                userID = SelectedCalendarPerson.ID;
            }
            else if (meetingSourceType == MeetingSourceType.ComesFromCalendarPLanning)
            {
                userID = planningViewUser.ID;
            }
            return meetingGuests.FirstOrDefault(g => g.UserID == userID);
        }
        /// <summary>
        /// Same user selection as GetCurrentMeetingGuest. The matched guest's DecisionType is read
        /// with no null check, so the chosen user must be present in meetingGuests.
        /// </summary>
        private MeetingDecisionType GetDecisionType(List<GuestMeeting> meetingGuests,
            MeetingSourceType meetingSourceType, User planningViewUser = null)
        {
            long userID = 0;
            if (meetingSourceType == MeetingSourceType.ComesFromRightPanel)
            {
                userID = SelectedCalendarUser.ID;
            }
            else if (meetingSourceType == MeetingSourceType.ComesFromCalendar)
            {
                userID = SelectedCalendarPerson.ID;
            }
            else if (meetingSourceType == MeetingSourceType.ComesFromCalendarPLanning)
            {
                userID = planningViewUser.ID;
            }
            // With an unlisted source type the ID stays 0, so only a guest with UserID 0 can match
            // here.
            var result = meetingGuests.FirstOrDefault(g => g.UserID == userID);
            return result.DecisionType;
        }

        public String GetAnswerToOrganizer( List<GuestMeeting> meetingGuests,
            MeetingSourceType meetingSourceType, User planningViewUser = null)
        {
            GuestMeeting guestMeeting = GetCurrentMeetingGuest(meetingGuests, meetingSourceType, planningViewUser);
            // Falls back to an empty string when the chosen user is not among the guests.
            if (guestMeeting != null) return guestMeeting.AnswerToOrganizator;
            return "";
        }
        /// <summary>
        /// Every read rebuilds and replaces the backing collection in sorted order, so the returned
        /// instance is the one stored in the field.
        /// </summary>
        public ObservableCollection<MeetingModel> ListWithMeetingModels
        {
            get
            {

                if (_listWithMeetingModels == null)
                {
                    _listWithMeetingModels = new ObservableCollection<MeetingModel>();
                }
                else
                {
                    if (!IsAscendingEnabled)
                    {
                        // LINQ OrderBy is stable, so the second OrderBy makes CreatedDate the main
                        // key and keeps priority order only among equal dates. Reverse then gives
                        // newest first, with ties in reverse priority order. Example: dates 1, 2,
                        // 2 with priorities Low and High on the two 2s come out as (2, High), (2,
                        // Low), (1).
                        _listWithMeetingModels = new ObservableCollection<MeetingModel>(_listWithMeetingModels
                            .OrderBy(p => p.MeetingPriority)
                            .OrderBy(x => x.CreatedDate)
                            .Reverse()
                            .ToList());
                    }
                    else
                    {
                        // Ascending variant: oldest CreatedDate first, with equal dates ordered by
                        // MeetingPriority.
                        _listWithMeetingModels = new ObservableCollection<MeetingModel>(_listWithMeetingModels
                            .OrderBy(p => p.MeetingPriority)
                            .OrderBy(x => x.CreatedDate)
                            .ToList());
                    }
                }

                return _listWithMeetingModels;
            }
        }

        public MeetingFilter CurrentEmailFilter
        {
            get
            {
                return _currentEmailFilter;
            }
            set
            {
                // Skips the change notification when the same filter is assigned again.
                if (value == _currentEmailFilter) return;

                _currentEmailFilter = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// True when any enabled decision flag matches the selected calendar user's own guest entry
        /// in the meeting. The flags act as an OR. With all three flags off, every meeting is
        /// rejected.
        /// </summary>
        private bool MeetingDecissionTypeIsValid(Meeting meeting)
        {
            if (CurrentEmailFilter.IsMeetingDecisionTypeInProgress)
            {
                List<GuestMeeting> meetingGuesstsss = meeting.Guestsss
                    .Where(g => g.DecisionType == MeetingDecisionType.InProgress && g.UserID == SelectedCalendarUser.ID)
                    .ToList();
                if (meetingGuesstsss != null && meetingGuesstsss.Count > 0) return true;
            }

            if (CurrentEmailFilter.IsMeetingDecisionTypeAccepted)
            {
                List<GuestMeeting> meetingGuesstsss = meeting.Guestsss
                    .Where(g => g.DecisionType == MeetingDecisionType.Accepted && g.UserID == SelectedCalendarUser.ID)
                    .ToList();
                if (meetingGuesstsss != null && meetingGuesstsss.Count > 0) return true;
            }

            if (CurrentEmailFilter.IsMeetingDecisionTypeDeclined)
            {
                List<GuestMeeting> meetingGuesstsss = meeting.Guestsss
                    .Where(g => g.DecisionType == MeetingDecisionType.Declined && g.UserID == SelectedCalendarUser.ID)
                    .ToList();
                if (meetingGuesstsss != null && meetingGuesstsss.Count > 0) return true;
            }

            return false;
        }

        /// <summary>
        /// Strips a leading "(...) " prefix from the search text. Example: "(Ann) budget" gives
        /// firstIndex 4 and length 12, so FindTextBoxLenth is 8 and Substring(6, 6) yields
        /// "budget". A null input returns an empty string.
        /// </summary>
        private string GetNewFindTextBox(string FindTextBox)
        {
            if (FindTextBox != null)
            {
                string newToSearchString = FindTextBox;
                if (FindTextBox.StartsWith("("))
                {
                    // If ") " is absent, IndexOf returns -1 and the Substring below only drops the
                    // leading "(". For example, "(abc" becomes "abc".
                    int firstIndex = FindTextBox.IndexOf(") ");

                    int FindTextBoxLenth = FindTextBox.Length - firstIndex;
                    newToSearchString = FindTextBox.Substring(firstIndex + 2, FindTextBoxLenth - 2);
                }

                return newToSearchString;
            }

            return "";
        }
        /// <summary>
        /// Clears all seven settings/view button flags so the caller can then mark exactly one as
        /// active.
        /// </summary>
        private void SetAllActiveCommandButtonsOnInactive()
        {
            IsButtonPermissionsSettingsActive = false;
            IsButtonGeneralSettingsActive = false;
            IsButtonContactsSettingsActive = false;
            IsButtonNotesSettingsActive = false;
            IsButtonRoomsSettingsActive = false;
            IsButtonCalendarViewActive = false;
            IsButtonCalendarPlanningViewActive = false;
        }

        public bool IsProgressBarVisible

        {
            get
            {
                return _isProgressBarVisible;
            }

            set
            {
                // Notifies only on an actual change, unlike ProgressBarValue, which notifies on
                // every assignment.
                if (_isProgressBarVisible == value) return;

                _isProgressBarVisible = value;
                OnPropertyChanged();
            }
        }

        public  double  ProgressBarValue 
        { 
            get
            {
                return  _progressBarValue ;
            }
            set
            {
                _progressBarValue = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Runs on the worker thread and only reports progress; it does no other work per item. The
        /// sender must be a BackgroundWorker, otherwise worker is null and the first ReportProgress
        /// call lands in the outer catch.
        /// </summary>
        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {

                BackgroundWorker worker = sender as BackgroundWorker;
                _userMeetingsCache.Reverse();
                int processCount = _userMeetingsCache.Count;
                // Every branch below ends with partToProcess set to 1, so the modulo check reports
                // on each iteration. Only procentRate differs: it is 100 / count for fewer than
                // 100 items and 0 otherwise.
                int partToProcess = processCount / 100;

                int procentRate = 0;
                if (partToProcess == 0)
                {
                    if (processCount > 0)
                    {
                        // Integer division. With 7 meetings procentRate is 14, and the loop
                        // reports 15, 16 … 21.
                        procentRate = 100 / processCount;
                        partToProcess = 1;
                    }
                    else
                    {
                        partToProcess = 1;
                    }
                }
                else
                {
                    partToProcess = 1;
                }

                int procentValue = 0;
                int i = 0;

                worker.ReportProgress(0);
                if (_userMeetingsCache != null)
                {
                    if (processCount > 0)
                    {
                        i = 0;
                        while (i < processCount)
                        {
                            try
                            {
                                if (i % (partToProcess) == 0)
                                {
                                    // procentValue is checked before it is incremented, so at most
                                    // 101 reports are sent. With 200 meetings the values run from
                                    // 1 to 101, and the remaining iterations report nothing.
                                    if (procentValue <= 100)
                                    {
                                        // Each report pauses the worker for 333 ms in total, so
                                        // the bar advances visibly instead of jumping.
                                        Thread.Sleep(222);
                                        worker.ReportProgress(procentRate + (++procentValue));
                                        Thread.Sleep(111);
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                            i++;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // Hiding the bar and logging are queued on the UI dispatcher because this handler
                // runs off the UI thread.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsProgressBarVisible = false;
                    _log.Error("Check internet connection. " + exp.Message, true);
                }), DispatcherPriority.Background);
            }
            finally
            {
                // Runs whether or not the work failed, so the bar is always hidden when the
                // handler ends.
                IsProgressBarVisible = false;
            }
        }

        private void RefreshMeetingsCommandExecute(object obj)
        {
            try
            {
                // The filter is reset to its defaults before meetings are reloaded. The alarm
                // flags are cleared only when both calls succeed, since an exception skips them.
                InitializeEmailFilter();
                LoadMeetingsOfSelectedCalendarUser();
                IsRefreshMeetingsAlarmOn = false;
                _navigationPanelVM.IsCalendarRedAlarmOn = false;
            }
            catch (Exception exp)
            {
                _log.Error("Refresh error. " + exp.Message, true);
            }
            finally
            {
                // The cursor override is cleared even after a failed refresh.
                Mouse.OverrideCursor = null;
            }
        }
        /// <summary>
        /// Default filter: show only meetings where the user's decision is in progress, with read
        /// and unread both allowed. All other criteria are off, null or empty. CurrentEmailFilter
        /// must already exist.
        /// </summary>
        private void InitializeEmailFilter()
        {
            CurrentEmailFilter.FindTextBox = "";
            CurrentEmailFilter.IsMeetingDecisionTypeInProgress = true;
            CurrentEmailFilter.IsMeetingDecisionTypeDeclined = false;
            CurrentEmailFilter.IsMeetingDecisionTypeAccepted = false;
            CurrentEmailFilter.IsEmailReadenButtonActive = true;
            CurrentEmailFilter.IsEmailUnReadenButtonActive = true;
            CurrentEmailFilter.HasAttachments = null;
            CurrentEmailFilter.IsMeetingSendOnlyToMeButtonActive = false;
            CurrentEmailFilter.IsPrivateFilter = false;
            CurrentEmailFilter.SelectedUserIsOrganizer = false;
            CurrentEmailFilter.MeetingPriorityFilter = MeetingPriority.None;
            CurrentEmailFilter.IsOpenStateFilterActive = false;
            CurrentEmailFilter.IsInWorkStateFilterActive = false;
            CurrentEmailFilter.IsLatrerStateFilterActive = false;
            CurrentEmailFilter.IsCloseStateFilterActive = false;
            CurrentEmailFilter.EmailRulesFolderFilterType = null;
            CurrentEmailFilter.BackgroundEmailBrushFilter = null;
            CurrentEmailFilter.NumberCommonKeyFilterType = null;
            CurrentEmailFilter.EmailYoungerThanDateTime = null;
            CurrentEmailFilter.FindTextMeetingCreatorBox = "";
            CurrentEmailFilter.FindTextMeetingLocationBox = "";
        }

        public bool IsButtonPermissionsSettingsActive
        {
            get
            {
                return _isButtonPermissionsSettingsActive;
            }

            set
            {
                if (value == _isButtonPermissionsSettingsActive) return;

                _isButtonPermissionsSettingsActive = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Resets both button groups, marks the permissions button active and places a new
        /// permissions control in the main content area.
        /// </summary>
        private void OnPermissionSettingsCommandExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsMainContentActive = true;
            SetAllActiveCommandButtonsOnInactive();
            IsButtonPermissionsSettingsActive = true;
            ICalendarPermissionsVM calendarPermissionsVM = null;
            // Without a container the control is created with a null view-model.
            if (_container != null)
            {
                calendarPermissionsVM = _container.Resolve<ICalendarPermissionsVM>();
            }

            var calendarPermissionsUC = new CalendarPermissionsUC(calendarPermissionsVM);
            _calendarUC.MainContentControl.Content = calendarPermissionsUC;
        }

        public User SelectedCalendarUser
        {
            get
            {
                return _selectedCalendarUser;
            }
            set
            {
                _selectedCalendarUser = value;
                OnPropertyChanged();
                // The organizer flag depends on the selected user, so bindings to it are refreshed
                // as well.
                OnPropertyChanged(nameof(SelectedCalendarUserIsOrganizerOfTheMeeting));
            }
        }

        public EnumEnumerationMember SelectedUserEmailAccountList
        {
            get
            {
                return _selectedUserEmailAccount;
            }

            // Switching accounts runs in a fixed order under _lock: clear the shown meetings, set
            // the calendar user from the permission's Creator, reload meetings, then rebuild the
            // current-day-plus-one list. Because Monitor locks are reentrant, the nested set
            // coming from SelectedUserEmailAccount on the same thread does not block.
            set
            {
                lock (_lock)
                {
                    _selectedUserEmailAccount = value;
                    OnPropertyChanged();
                    // Reading the property re-sorts and replaces the collection first; Clear then
                    // empties that new instance, and the notification rebinds the view to it.
                    ListWithMeetingModels.Clear();
                    OnPropertyChanged(nameof(ListWithMeetingModels));
                    // A null selection leaves SelectedCalendarUser unchanged.
                    if (value != null) SelectedCalendarUser = ((CalendarPermission)value?.Value)?.Creator;
                    InitialiseViewEmailsList(value != null ? (CalendarPermission)value.Value : null);

                    InitializeListOfCurrentDayPLusOneMeetingModels();
                    // Button state is only touched once the view has loaded. After that, a switch
                    // always returns to the calendar view.
                    if (_viewIsLoaded)
                    {
                        SetAllActiveButtonsOnInactive();
                        IsMainContentActive = true;
                        SetAllActiveCommandButtonsOnInactive();
                        IsButtonCalendarViewActive = true;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the selected user's meetings, then switches the content flags to the main list and
        /// hides the task view.
        /// </summary>
        private void InitialiseViewEmailsList(CalendarPermission emailAccount)
        {
            LoadMeetingsOfSelectedCalendarUser();
            SetAllActiveButtonsOnInactive();
            IsEmailMainContentActive = true;
            IsTaskShowViewActive = false;
        }

        /// <summary>
        /// Maps between the raw permission and its entry in UserEmailAccountsList by ID.
        /// </summary>
        public CalendarPermission SelectedUserEmailAccount
        {
            get
            {
                return SelectedUserEmailAccountList != null
                    ? (CalendarPermission)SelectedUserEmailAccountList.Value
                    : null;
            }

            set
            {

                // The user is set before the list entry. The entry's own setter then sets the same
                // Creator again and reloads meetings. When no entry has a matching ID, the list
                // selection becomes null.
                SelectedCalendarUser = value?.Creator;
                SelectedUserEmailAccountList = UserEmailAccountsList?.FirstOrDefault(x => x.ID == value?.ID);
                OnPropertyChanged(nameof(SelectedUserEmailAccount));
            }
        }

        public List<EnumEnumerationMember> UserEmailAccountsList
        {
            get
            {
                return _userEmailAccountsList;
            }

            set
            {
                _userEmailAccountsList = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Rebuilds the account selector. Entry 0 is the user's own calendar, backed by a
        /// CalendarPermission created here and not loaded from the database. After it come the
        /// permissions stored on the user record that were created by someone other than the
        /// logged-in user, limited to type ReadTitleAndContent and ordered by ID. Errors are
        /// logged, not rethrown.
        /// </summary>
        public void InitializeEmailAccounts(User currentUser)
        {
            try
            {
                // With no user the list is emptied in place and no change notification is raised.
                if (currentUser == null)
                {
                    if (_userEmailAccountsList == null)
                    {
                        _userEmailAccountsList = new List<EnumEnumerationMember>();
                    }

                    UserEmailAccountsList.Clear();
                    return;
                }

                if (_userEmailAccountsList == null)
                {
                    _userEmailAccountsList = new List<EnumEnumerationMember>();
                }

                UserEmailAccountsList.Clear();
                var firstEnumerationMember = new EnumEnumerationMember();
                firstEnumerationMember.Description = currentUser.FirstName + " " + currentUser.LastName;
                firstEnumerationMember.ID = 0;
                firstEnumerationMember.Value = new CalendarPermission()
                {
                    Creator = currentUser,
                    User = currentUser,
                    CalendarPermissionType = CalendarPermissionType.ReadTitleAndContent
                };
                UserEmailAccountsList.Add(firstEnumerationMember);
                // The user is reloaded from the database so that its CalendarPermissions are
                // current. If the reload returns null, the null-conditional chain yields null and
                // no shared calendars are added.
                currentUser = _manageDatabaseMeetingContext.GetUser(currentUser.ID);

                var userCalendarPermisions = currentUser
                    ?.CalendarPermissions
                    ?.Where(x => x.Creator.ID != CurrentLoggedUser.ID &&
                                x.CalendarPermissionType == CalendarPermissionType.ReadTitleAndContent)
                    .OrderBy(x => x.ID)
                    .ToList();

                if (userCalendarPermisions != null && userCalendarPermisions.Count > 0)
                {
                    foreach (var userCalendarPermision in userCalendarPermisions)
                    {
                        var enumerationMember = new EnumEnumerationMember();
                        enumerationMember.Description = userCalendarPermision.Creator.FirstName + " " +
                                                        userCalendarPermision.Creator.LastName;
                        enumerationMember.ID = userCalendarPermision.ID;
                        enumerationMember.Value = userCalendarPermision;
                        // Entries are skipped by ID, which also skips any permission whose ID is 0
                        // because the own-calendar entry already uses that ID.
                        if (_userEmailAccountsList.FirstOrDefault(x => x.ID == userCalendarPermision.ID) == null)
                        {
                            UserEmailAccountsList.Add(enumerationMember);
                        }
                    }

                    // Assigning a copy through the property replaces the list instance and raises
                    // the notification that the in-place Adds do not.
                    UserEmailAccountsList = _userEmailAccountsList.ToList();
                }

                if (UserEmailAccountsList != null && UserEmailAccountsList.Count > 0)
                {

                    // Any non-empty list has the own-calendar entry first, so this selects the
                    // user's own calendar and triggers the meeting reload through the selection
                    // setters.
                    SelectLastActiveUserEmailAccount();
                    OnPropertyChanged(nameof(UserEmailAccountsList));
                }
            }
            catch (Exception exp)
            {
                _log.Error(" CalendarVM.InitializeEmailAccounts " + exp.Message + " ", false);
            }
        }

        private void SelectLastActiveUserEmailAccount()
        {
            // Takes the first list entry, or null when the list is empty, which clears the
            // selection.
            SelectedUserEmailAccount = (CalendarPermission)_userEmailAccountsList.FirstOrDefault()?.Value;
        }
        private void FindMeetingsCommandExecute()
        {
            InitializeListWithFoundMeetingModels();
        }
    }
}
