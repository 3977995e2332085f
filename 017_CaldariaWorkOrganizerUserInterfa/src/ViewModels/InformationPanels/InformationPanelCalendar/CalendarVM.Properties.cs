/*
 * Part of the calendar view model: it builds the filtered meeting list for the selected calendar
 * user, handles the toolbar commands, and holds the bindable state the calendar panels read.
 * InitializeListWithFoundMeetingModels loads every meeting into _allMeetingsCache, keeps those
 * where the selected user is a guest, runs each one through a chain of filter predicates driven by
 * CurrentEmailFilter, and maps the survivors to MeetingModel objects. Button handlers flip flags,
 * write some of them into the logged-in user's settings through
 * _manageDatabaseMeetingContext.UpdateUser, and swap the control shown in
 * _calendarUC.MainContentControl. Handlers that change the day filters run under _lock and then
 * reload the current-day list. Most property setters raise PropertyChanged on every assignment, so
 * bindings refresh even when the value is unchanged.
 */
using Autofac;
using Caldaria.WorkOrganizer.Common;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.UserControls.DateTimePickerr;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;
using Caldaria.WorkOrganizer.UserInterface.Models.Calendar;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelCalendar;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelCalendar
{
    internal partial class CalendarVM : BaseMvvmViewModel, ICalendarVM
    {
        /// <summary>
        /// Rebuilds the right-panel result list from scratch. The order matters: the list is
        /// cleared first, then the full meeting set is reloaded, filtered and mapped, and only then
        /// is the change announced and the find box rewritten with the new count.
        /// </summary>
        private void InitializeListWithFoundMeetingModels()
        {
            ListWithMeetingModels.Clear();
            // Blocks on the asynchronous load until it finishes, and keeps the full result in
            // _allMeetingsCache. Only the filtered subset below reaches the UI.
            _allMeetingsCache = _manageDatabaseMeetingContext.GetMeetingsAsync(false).Result.ToList();

            // Keeps only meetings whose guest list has an entry whose UserID matches the selected
            // calendar user. A meeting with no guests is dropped before any other filter runs.
            var listWithMeetings = _allMeetingsCache.Where(x => x.Guestsss.Count > 0 && x.Guestsss.Where(g => g.UserID == SelectedCalendarUser.ID).Count() > 0).ToList();

            if (listWithMeetings != null && listWithMeetings.Count > 0)
            {
                foreach (var meeting in listWithMeetings)
                {
                    // The predicates short-circuit through continue, so a meeting is added only if
                    // all ten return true. Each predicate returns true when its own filter is
                    // switched off or empty, which means a filter that is not set never removes
                    // anything.
                    if (!IsValid(meeting)) continue;
                    if (!MeetingDecissionTypeIsValid(meeting)) continue;
                    if (!HasAttachments(meeting)) continue;
                    if (!EmailIsSendOnlyToMe(meeting)) continue;
                    if (!EmailPriorityIsValid(meeting)) continue;
                    if (!MeetingIsPrivate(meeting)) continue;
                    if (!SelecteeUserIsOrganizerOfTheMeeting(meeting)) continue;
                    if (!MeetingYoungerThan(meeting)) continue;
                    if (!IsValidMeetingCreatorFilter(meeting)) continue;
                    if (!IsValidMeetingRoomOrLocationFilter(meeting)) continue;

                    // The models are tagged as coming from the right panel.
                    // ListOfCurrentDayPLusOneMeetings uses this tag later to decide which source
                    // list to read.
                    var newMeetingModel = GetMeetingModelFromMeeting(meeting, MeetingSourceType.ComesFromRightPanel);
                    _listWithMeetingModels.Add(newMeetingModel);
                }
            }

            // The change is raised once, after all items are added, rather than once per item.
            OnPropertyChanged("ListWithMeetingModels");
            SetAllActiveCommandButtonsOnInactive();
            var editedFindTextBox = GetNewFindTextBox(CurrentEmailFilter.FindTextBox);
            // The find box becomes the match count in parentheses, a space, and the text that
            // GetNewFindTextBox returns. For example, three matches and returned text "budget"
            // give "(3) budget". IsValid and GotFocus also pass the box through GetNewFindTextBox
            // before using it.
            CurrentEmailFilter.FindTextBox = $"({ListWithMeetingModels?.Count})" + " " + editedFindTextBox;
        }

        /// <summary>
        /// Free-text filter. When the search text is non-empty, a meeting passes if its ID, as a
        /// string, equals the text, or if its subject contains the text case-insensitively. For
        /// example, "42" matches meeting 42 and also any subject containing "42". An empty search
        /// text lets every meeting through.
        /// </summary>
        private bool IsValid(Meeting x)
        {
            // The box may hold the "(count) " prefix written by
            // InitializeListWithFoundMeetingModels, so the text is taken from GetNewFindTextBox
            // rather than read directly.
            var searchText = GetNewFindTextBox(CurrentEmailFilter.FindTextBox).Trim();

            return !string.IsNullOrEmpty(searchText) ? x.ID.ToString() == searchText.Trim() || (x.Subject != null && x.Subject.ToLower().Contains(searchText.ToLower())) : true;
        }

        /// <summary>
        /// Matches the organizer's name, built as "first last", lowercased and trimmed. The test is
        /// a case-insensitive substring match, so "ann" matches "Anna Smith". The equality check is
        /// covered by Contains. An empty filter passes every meeting.
        /// </summary>
        private bool IsValidMeetingCreatorFilter(Meeting x)
        {
            var searchText = CurrentEmailFilter.FindTextMeetingCreatorBox.Trim().ToLower();
            // A null first or last name becomes an empty string in the concatenation, so a missing
            // first name leaves a leading space, as in " smith".
            var metingCreator = (x.Organizer.FirstName?.Trim().ToLower() + " " + x.Organizer.LastName?.Trim().ToLower());

            return !string.IsNullOrEmpty(searchText) ? (metingCreator == searchText || metingCreator.Contains(searchText.ToLower())) : true;
        }
        /// <summary>
        /// Case-insensitive substring match on RoomOrLocation. A meeting with no location fails any
        /// non-empty filter, and an empty filter passes every meeting.
        /// </summary>
        private bool IsValidMeetingRoomOrLocationFilter(Meeting x)
        {
            var searchText = CurrentEmailFilter.FindTextMeetingLocationBox.Trim().ToLower();
            var metingRoomOrLocation = x.RoomOrLocation?.Trim().ToLower();

            return !string.IsNullOrEmpty(searchText) ? (metingRoomOrLocation == searchText || (metingRoomOrLocation != null && metingRoomOrLocation.Contains(searchText.ToLower()))) : true;
        }

        /// <summary>
        /// MeetingPriority.None means no priority filter. Any other value requires an exact match
        /// on the meeting's priority.
        /// </summary>
        private bool EmailPriorityIsValid(Meeting x)
        {
            if (CurrentEmailFilter.MeetingPriorityFilter == MeetingPriority.None) return true;

            if (CurrentEmailFilter.MeetingPriorityFilter == x.MeetingPriority)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A null filter value passes every meeting. Otherwise, a meeting passes only if it has at
        /// least one attachment and the filter value is true.
        /// </summary>
        private bool HasAttachments(Meeting x)
        {
            var hasAttachment = CurrentEmailFilter.HasAttachments;

            return hasAttachment != null ? (x.Attachments != null && x.Attachments.Count > 0 && hasAttachment.Value == true) : true;
        }

        /// <summary>
        /// Applies only while the "sent only to me" button is active. In that case the decision is
        /// delegated to GetMeetingWasSentOnlyToMe.
        /// </summary>
        private bool EmailIsSendOnlyToMe(Meeting meeting)
        {
            if (CurrentEmailFilter.IsMeetingSendOnlyToMeButtonActive)
            {
                if(GetMeetingWasSentOnlyToMe(SelectedCalendarUser, meeting.Guestsss.ToList(), meeting.ToEmails))
                    return true; //There is only me

                return false;
            }

            return true;

        }

        /// <summary>
        /// While the private filter is on, only meetings marked Private pass. When the filter is
        /// off, every meeting passes.
        /// </summary>
        private bool MeetingIsPrivate(Meeting meeting)
        {
            if (CurrentEmailFilter.IsPrivateFilter)
            {
                if (meeting.Private) return true;
                return false;
            }
            return true;
        }
        /// <summary>
        /// While this filter is on, a meeting passes only if its organizer's ID equals the selected
        /// calendar user's ID.
        /// </summary>
        private bool SelecteeUserIsOrganizerOfTheMeeting(Meeting meeting)
        {
            if (CurrentEmailFilter.SelectedUserIsOrganizer)
            {
                if (meeting.Organizer.ID == SelectedCalendarUser.ID) return true;
                return false;
            }

            return true;
        }
        /// <summary>
        /// A null date passes every meeting. Otherwise the date part of the meeting start must be
        /// on or after the filter value. For example, a filter of 10 March 00:00 and a meeting
        /// starting 10 March 15:00 compare as 10 March &gt;= 10 March, so the meeting passes.
        /// </summary>
        private bool MeetingYoungerThan(Meeting x)
        {
            var meetingDateFilter = CurrentEmailFilter.EmailYoungerThanDateTime;
            return meetingDateFilter == null || x.From.Date >= meetingDateFilter.GetValueOrDefault();
        }

        /// <summary>
        /// Returns true only when the guest list has exactly two entries and toEmails is null or
        /// empty. The check counts guest entries and does not look at which users they are.
        /// </summary>
        private bool GetMeetingWasSentOnlyToMe(User selectedUserEmailAccount, List<GuestMeeting> toList, string toEmails)
        {
            if (toList != null && toList.Count == 2 && string.IsNullOrEmpty(toEmails))
            {
                if (toEmails != null && !string.IsNullOrEmpty(toEmails.Trim()))
                    return false;

                return true;
            }

            return false;
        }

        /// <summary>
        /// When the find box gets focus, its content is replaced by GetNewFindTextBox's result,
        /// which is the same text the filters search on.
        /// </summary>
        public void GotFocus(object sender, RoutedEventArgs routedEventArgs)
        {
            CurrentEmailFilter.FindTextBox = GetNewFindTextBox(CurrentEmailFilter.FindTextBox);
        }
        public void LostFocusCurrentMeetingFromDate(object sender, RoutedEventArgs routedEventArgs)
        {
            var dateTimePicker = sender as Common.UserControls.DateTimePickerr.DatePicker;
            // Raises a change for the current model's To property, so bindings on it re-read the
            // value after the date picker loses focus.
            CurrentMeetingModel.PropertyChangedTrigger("To");
        }

        /// <summary>
        /// Flips Private on the current meeting model. The handlers from here to
        /// RemoteMeetingCommandExecute assume CurrentMeetingModel is not null.
        /// </summary>
        private void LockUnlockDocumentCommandExecute(object obj)
        {
            CurrentMeetingModel.Private = !CurrentMeetingModel.Private;
        }

        private void RemoteMeetingCommandExecute(object obj)
        {
            CurrentMeetingModel.IsRemoteMeeting = !CurrentMeetingModel.IsRemoteMeeting;
        }

        /// <summary>
        /// Flips the sort direction and raises a change for ListWithMeetingModels, so bindings
        /// re-read that property after the flip.
        /// </summary>
        private void SwitchTasksSortCommandExecute(object obj)
        {
            IsAscendingEnabled = !IsAscendingEnabled;
            OnPropertyChanged("ListWithMeetingModels");
        }

        public void List_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Stores where the left button was pressed, for use as the drag start point. Passing
            // null gives no reference element to GetPosition.
            _dragStartPoint = e.GetPosition(null);
        }

        private void FilterCommandExecute()
        {
            // Shows or hides the filter area and clears any wait cursor that an earlier handler
            // left in place.
            IsFilterButtonEnabled = !IsFilterButtonEnabled;
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Yields null while the backing field is unset, because of the null-conditional access.
        /// </summary>
        public System.Windows.Input.ICommand MeetingGuestsToButtonCommand => _meetingGuestsToButtonCommand?.Value;

        /// <summary>
        /// Flips the "to" button state and stores it in the logged-in user's settings. The settings
        /// are read, changed, written back with SetUserSettings and then saved with UpdateUser, so
        /// the state persists for that user.
        /// </summary>
        private void OnMeetingGuestsToButtonCommandExecute(object obj)
        {
            IsButtonMeetingEmailsToActive = !IsButtonMeetingEmailsToActive;

            var settings = CurrentLoggedUser.GetUserSettings();
            settings.IsButtonMeetingEmailsActive = IsButtonMeetingEmailsToActive;
            CurrentLoggedUser.SetUserSettings(settings);
            _manageDatabaseMeetingContext.UpdateUser(CurrentLoggedUser);
        }

        public System.Windows.Input.ICommand MeetingLocationButtonCommand => _meetingLocationButtonCommand?.Value;

        public System.Windows.Input.ICommand BusinessTravelsButtonCommand => _businessTravelsButtonCommand?.Value;

        /// <summary>
        /// Flips the meeting-location button state and persists it in IsButtonMeetingLocationActive
        /// of the user settings, using the same read-modify-save sequence as the "to" button.
        /// </summary>
        private void OnEmailBCCbuttonCommandExecute(object obj)
        {
            IsButtonMeetingLocationActive = !IsButtonMeetingLocationActive;
            var settings = CurrentLoggedUser.GetUserSettings();
            settings.IsButtonMeetingLocationActive = IsButtonMeetingLocationActive;
            CurrentLoggedUser.SetUserSettings(settings);
            _manageDatabaseMeetingContext.UpdateUser(CurrentLoggedUser);
        }

        /// <summary>
        /// Toggles the business-travel flag for the selected user's guest entry on the current
        /// meeting and saves it. If the selected user is not a guest, nothing changes and the
        /// button state is not flipped.
        /// </summary>
        private void OnBusinessTravelsButtonCommandExecute(object obj)
        {
            var guestMeeting = CurrentMeetingModel.Guests.Where(g => g.UserID == SelectedCalendarUser.ID).FirstOrDefault();
            if (guestMeeting == null) return;

            IsBusinessTravelsButtonActive = !IsBusinessTravelsButtonActive;

            // Blocks until the stored meeting is loaded. Its guest list is then replaced by the
            // model's list, so the flag set below is written with it.
            var meetingForEdit = _manageDatabaseMeetingContext.GetMeetingAsync(CurrentMeetingModel.ID, false).Result;
            // The reminder handler is detached for the duration of the save and reattached
            // afterwards, so it is not attached while the guest flag and guest list are written
            // back.
            CurrentMeetingModel.OnReminderInMinutesChanged -= NewMeetingModel_OnReminderInMinutesChanged;
            guestMeeting.IsBusinessTravel = IsBusinessTravelsButtonActive;
            meetingForEdit.Guestsss = CurrentMeetingModel.Guests;

            _manageDatabaseMeetingContext.UpdateMeetingAsync(meetingForEdit).Wait();
            CurrentMeetingModel.OnReminderInMinutesChanged += NewMeetingModel_OnReminderInMinutesChanged;

            CurrentMeetingModel.IsBusinessTravel = IsBusinessTravelsButtonActive;
            // Reloads the current-day list so it reflects the new business-travel flag.
            InitializeListOfCurrentDayPLusOneMeetingModels();
        }

        /// <summary>
        /// Unlike most flags here, this setter ignores an unchanged value. That means no database
        /// save and no notification happen when the value is reassigned as is.
        /// </summary>
        public bool IsMeetingAttachmentAreaActive
        {
            get
            {
                return _isMeetingAttachmentAreaActive;
            }
            set
            {
                if (value == _isMeetingAttachmentAreaActive)
                {
                    return;
                }
                _isMeetingAttachmentAreaActive = value;
                SetIsMeetingAttachmentExpanderActive(value);
                OnPropertyChanged(nameof(IsMeetingAttachmentAreaActive));
            }
        }

        /// <summary>
        /// Persists the attachment-area state to the logged-in user's settings and saves the user,
        /// once for every real change of the property.
        /// </summary>
        private void SetIsMeetingAttachmentExpanderActive(bool value)
        {
            var settings = CurrentLoggedUser.GetUserSettings();
            settings.IsMeetingAttachmentAreaActive = value;
            CurrentLoggedUser.SetUserSettings(settings);
            _manageDatabaseMeetingContext.UpdateUser(CurrentLoggedUser);
        }

        /// <summary>
        /// These command properties read .Value without a null check, so the backing fields must be
        /// set before a binding reads them.
        /// </summary>
        public System.Windows.Input.ICommand ContactsButtonCommand => _contactsButtonCommand.Value;

        public System.Windows.Input.ICommand NotesButtonCommand => _notesButtonCommand.Value;

        public System.Windows.Input.ICommand CalendarViewButtonCommand => _calendarViewButtonCommand.Value;

        /// <summary>
        /// Shows the contacts panel. All buttons are reset first and the contacts button is
        /// activated last, because activating it before the reset would clear it again.
        /// </summary>
        private void OnContactsButtonCommandExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsMainContentActive = true;
            SetAllActiveCommandButtonsOnInactive();
            IsButtonContactsSettingsActive = true;
            ICalendarContactsVM centralHubVmNew = null;

            if (_container != null)
            {
                // The view model is resolved from the Autofac container when one is present.
                // Without a container, the control is built with null.
                centralHubVmNew = _container.Resolve<ICalendarContactsVM>();
            }

            // A new contacts control is created on every click and replaces whatever the main
            // content area held.
            CalendarContactsUC calendarContactsUC = new CalendarContactsUC(centralHubVmNew);
            _calendarUC.MainContentControl.Content = calendarContactsUC;
        }

        /// <summary>
        /// Shows the notes panel, using the same reset-then-activate sequence and a new control on
        /// every click.
        /// </summary>
        private void OnNotesButtonCommandExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsMainContentActive = true;
            SetAllActiveCommandButtonsOnInactive();
            IsButtonNotesSettingsActive = true;
            ICalendarNotesVM centralHubVmNew = null;

            if (_container != null)
            {
                centralHubVmNew = _container.Resolve<ICalendarNotesVM>();
            }

            CalendarNotesUC calendarNotesUC = new CalendarNotesUC(centralHubVmNew);
            _calendarUC.MainContentControl.Content = calendarNotesUC;
        }

        /// <summary>
        /// Shows the calendar view under _lock with a wait cursor. Setting
        /// IsButtonCalendarViewActive to true also triggers CalendarViewParialLoaded through that
        /// property's setter.
        /// </summary>
        private void OnCalendarViewButtonCommandExecute(object obj)
        {
            try
            {
                lock (_lock)
                {

                    Mouse.OverrideCursor = Cursors.Wait;
                    SetAllActiveButtonsOnInactive();
                    
                    
                    IsMainContentActive = true;
                    SetAllActiveCommandButtonsOnInactive();
                    IsButtonCalendarViewActive = true;
    

                    
                    ICalendarVM centralHubVmNew = null;

                    if (_container != null)
                    {
                        // Resolved on every call, but it is used only the first time, when the
                        // partial view is created.
                        centralHubVmNew = _container.Resolve<ICalendarVM>();
                    }
                    // The calendar view control is created once and reused on later clicks, so the
                    // control and its view model persist between visits.
                    if (_calendarViewPartialUC == null)
                    {
                        _calendarViewPartialUC = new CalendarViewPartialUC(centralHubVmNew);
                    }
                    _calendarUC.MainContentControl.Content = _calendarViewPartialUC;
                    Mouse.OverrideCursor = null;
                }
            }
            catch (Exception)
            {
                // Any exception in the block is logged with this fixed identifier and is not
                // rethrown.
                _log.Error($"CalendarView.OnCalendarViewButtonCommandExecute 1612202312281", true);
            }
        }

        /// <summary>
        /// Each assignment raises a change, even when the value is the same.
        /// </summary>
        public bool IsButtonContactsSettingsActive
        {
            get
            {
                return _isButtonContactsSettingsActive;
            }
            set
            {
                _isButtonContactsSettingsActive = value;
                OnPropertyChanged(nameof(IsButtonContactsSettingsActive));
            }
        }

        public bool IsButtonNotesSettingsActive
        {
            get
            {
                return _isButtonNotesSettingsActive;
            }
            set
            {
                _isButtonNotesSettingsActive = value;
                OnPropertyChanged(nameof(IsButtonNotesSettingsActive));
            }
        }

        /// <summary>
        /// Each assignment raises a change and updates the current meeting model. The relations
        /// expander is hidden while the calendar view is active and shown otherwise, and the
        /// project-module flag is copied from the licence. Assigning true also loads the calendar
        /// view data.
        /// </summary>
        public bool IsButtonCalendarViewActive
        {
            get
            {
                return _isButtonCalendarViewActive;
            }
            set
            {
                _isButtonCalendarViewActive = value;
                OnPropertyChanged(nameof(IsButtonCalendarViewActive));
                if (CurrentMeetingModel != null)
                {
                    if (value)
                        CurrentMeetingModel.MeetingRelationsExpanderIsVisible = false;
                    else
                        CurrentMeetingModel.MeetingRelationsExpanderIsVisible = true;
                }
                // Skipped when there is no current meeting, so this setter can run before any
                // meeting is selected.
                if(CurrentMeetingModel != null)
                    CurrentMeetingModel.IsProjectModuleEnabled = this._manageLicence.IsProjectModuleEnabled;
                
                if (value == true)
                    CalendarViewParialLoaded();
            }
        }

        /// <summary>
        /// Mirrors IsButtonCalendarViewActive for the planning view. Assigning true loads the
        /// planning view data instead.
        /// </summary>
        public bool IsButtonCalendarPlanningViewActive
        {
            get
            {
                return _isButtonCalendarPlanningViewActive;
            }
            set
            {
                _isButtonCalendarPlanningViewActive = value;
                OnPropertyChanged(nameof(IsButtonCalendarPlanningViewActive));
                if (CurrentMeetingModel != null)
                {
                    if (value)
                        CurrentMeetingModel.MeetingRelationsExpanderIsVisible = false;
                    else
                        CurrentMeetingModel.MeetingRelationsExpanderIsVisible = true;
                }
                if (CurrentMeetingModel != null)
                    CurrentMeetingModel.IsProjectModuleEnabled = this._manageLicence.IsProjectModuleEnabled;

                if (value == true)
                    CalendarPlanningViewParialLoaded();
            }
        }

        public ICommand RoomsButtonCommand => _roomsButtonCommand.Value;

        /// <summary>
        /// Shows the rooms panel, using the same reset-then-activate sequence and a new control on
        /// every click.
        /// </summary>
        private void OnRoomsButtonCommandExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsMainContentActive = true;
            SetAllActiveCommandButtonsOnInactive();
            IsButtonRoomsSettingsActive = true;
            ICalendarRoomsVM centralHubVmNew = null;

            if (_container != null)
            {
                centralHubVmNew = _container.Resolve<ICalendarRoomsVM>();
            }

            CalendarRoomsUC calendarRoomsUC = new CalendarRoomsUC(centralHubVmNew);
            _calendarUC.MainContentControl.Content = calendarRoomsUC;
        }

        /// <summary>
        /// Ignores unchanged values, so re-setting the same value raises no notification.
        /// </summary>
        public bool IsButtonRoomsSettingsActive
        {
            get
            {
                return _isButtonRoomsSettingsActive;
            }
            set
            {
                if (value == _isButtonRoomsSettingsActive)
                {
                    return;
                }
                _isButtonRoomsSettingsActive = value;
                OnPropertyChanged(nameof(IsButtonRoomsSettingsActive));
            }
        }

        /// <summary>
        /// Creates an empty collection on first read, so bindings never receive null.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> RepeatMeetingTypes
        {
            get
            {
                if (_repeaMeetingTypes == null)
                {
                    _repeaMeetingTypes = new ObservableCollection<EnumEnumerationMember>();
                }
                return _repeaMeetingTypes;
            }
        }

        /// <summary>
        /// Clears the old collection, then swaps in a new one filled from the RepeatMeetingType
        /// enum. The change notification makes bindings pick up the new instance.
        /// </summary>
        private void InitializeRepeatMeetingTypes()
        {
            _repeaMeetingTypes?.Clear();

            var editedList = new ObservableCollection<Common.Models.EnumEnumerationMember>(Helper.GetEnumValues(typeof(RepeatMeetingType), false));
            _repeaMeetingTypes = editedList;
            OnPropertyChanged(nameof(RepeatMeetingTypes));
        }

        /// <summary>
        /// Resets the day filter to today and restores the decision-type filters. Declined and
        /// history come from the user's settings, while accepted is always switched on and is not
        /// read from the settings.
        /// </summary>
        private void InitializeCurrentDayMeetingsFilter()
        {
            try
            {
                lock (_lock)
                {
                    // Setting the date runs the CurrentDayDateFilter setter, which reloads the
                    // current-day meetings and the birthday string.
                    CurrentDayDateFilter = DateTime.Today;
                    OnPropertyChanged(nameof(CurrentDayForCurrenMeetingsIsSelected));

                    var settings = CurrentLoggedUser.GetUserSettings();
                    IsMeetingDecisionTypeFilterDeclined = settings.IsMeetingDecisionTypeFilterDeclined;
                    IsMeetingDecisionTypeFilterAccepted = true;
                    IsMeetingDecisionTypeFilterHistory = settings.IsMeetingDecisionTypeFilterHistory;
                }
            }
            catch (Exception)
            {
                // Exceptions are logged with this fixed identifier and are not rethrown.
                _log.Error($"CalendarView.InitializeCurrentDayMeetingsFilter 161220231228123", true);
            }
        }

        /// <summary>
        /// Flips the declined filter, persists it to the user's settings, and reloads the
        /// current-day list, all under _lock.
        /// </summary>
        private void OnMeetingDecisionTypeDeclinedFilterCommandExecute()
        {
            lock (_lock)
            {
                IsMeetingDecisionTypeFilterDeclined = !IsMeetingDecisionTypeFilterDeclined;
                var settings = CurrentLoggedUser.GetUserSettings();
                settings.IsMeetingDecisionTypeFilterDeclined = IsMeetingDecisionTypeFilterDeclined;
                CurrentLoggedUser.SetUserSettings(settings);
                _manageDatabaseMeetingContext.UpdateUser(CurrentLoggedUser);
                InitializeListOfCurrentDayPLusOneMeetingModels();
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Flips the accepted filter and reloads the list. Unlike the declined and history filters,
        /// this value is not saved to the user's settings.
        /// </summary>
        private void OnMeetingDecisionTypeAcceptedFilterCommandExecute()
        {
            lock (_lock)
            {
                IsMeetingDecisionTypeFilterAccepted = !IsMeetingDecisionTypeFilterAccepted;
                InitializeListOfCurrentDayPLusOneMeetingModels();
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Flips the history filter, persists it, and reloads the current-day list under _lock.
        /// </summary>
        private void OnMeetingDecisionTypeHistoryFilterCommandExecute()
        {
            lock (_lock)
            {
                IsMeetingDecisionTypeFilterHistory = !IsMeetingDecisionTypeFilterHistory;
                var settings = CurrentLoggedUser.GetUserSettings();
                settings.IsMeetingDecisionTypeFilterHistory = IsMeetingDecisionTypeFilterHistory;
                CurrentLoggedUser.SetUserSettings(settings);
                _manageDatabaseMeetingContext.UpdateUser(CurrentLoggedUser);
                InitializeListOfCurrentDayPLusOneMeetingModels();
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Jumps the day filter back to today. Through the setter, this reloads the current-day
        /// list.
        /// </summary>
        private void OnSelectCurrentDayForCurrenMeetingsCommandExecute(object obj)
        {
            CurrentDayDateFilter = DateTime.Today;
            OnPropertyChanged(nameof(CurrentDayForCurrenMeetingsIsSelected));
        }

        /// <summary>
        /// Compares the whole DateTime with today's midnight. A filter value that carries a time of
        /// day, such as today at 09:00, reads as false.
        /// </summary>
        public bool CurrentDayForCurrenMeetingsIsSelected => CurrentDayDateFilter == DateTime.Today;

        /// <summary>
        /// There is no equality guard: every assignment notifies and reloads both the current-day
        /// meeting list and the birthday string.
        /// </summary>
        public DateTime CurrentDayDateFilter
        {
            get { return _currentDayDateFilter; }
            set
            {
                _currentDayDateFilter = value;
                OnPropertyChanged(nameof(CurrentDayDateFilter));
                OnPropertyChanged(nameof(CurrentDayForCurrenMeetingsIsSelected));
                InitializeListOfCurrentDayPLusOneMeetingModels();
                InitializeAllCelebretiansPersonsBirthdayEtcString();
            }
        }

        /// <summary>
        /// After the first read, every read replaces the backing field with a new collection sorted
        /// by From. Callers therefore always get the list in start-time order, but a new instance
        /// each time.
        /// </summary>
        public ObservableCollection<MeetingModel> ListOfCurrentDayPLusOneMeetingModels
        {
            get
            {
                if (_listOfCurrentDayPLusOneMeetingModels == null)
                {
                    _listOfCurrentDayPLusOneMeetingModels = new ObservableCollection<MeetingModel>();
                }
                else
                {
                    _listOfCurrentDayPLusOneMeetingModels = new ObservableCollection<MeetingModel>(_listOfCurrentDayPLusOneMeetingModels.OrderBy(x => x.From).ToList());
                }
                return _listOfCurrentDayPLusOneMeetingModels;
            }
        }

        /// <summary>
        /// Picks the list that matches where the current meeting came from: the current-day models
        /// for the right panel, the person calendar models for the calendar, and otherwise the
        /// planning day of the user stored on the meeting. CurrentMeetingModel must be set. In the
        /// planning case, First throws if no planning model has that UserID.
        /// </summary>
        public List<MeetingModel> ListOfCurrentDayPLusOneMeetings
        {
            get
            {
                if (CurrentMeetingModel.MeetingSourceType == MeetingSourceType.ComesFromRightPanel)
                {
                    // ToList returns a copy, so changes to the returned list do not affect the
                    // source collection.
                    return ListOfCurrentDayMeetingModels.ToList();
                }
                else if (CurrentMeetingModel.MeetingSourceType == MeetingSourceType.ComesFromCalendar)
                {
                    return ListOfCalendarPersonMeetingModels.ToList();
                }
                else
                {
                    var selectedPlanningModel = ListOfPlanningCalendarDaysModels.First(x => x.UserID == CurrentMeetingModel.SelectedPlanningUserID);
                    return selectedPlanningModel.Meetings.ToList();
                }
            }
        }

        /// <summary>
        /// Backing fields for the notifying properties below. The two collections are created here
        /// and exposed read-only, so their instances never change.
        /// </summary>
        private MeetingModel _currentMeetingModel;
        private User _currentLoggedUser;
        private Models.Attachment.AttachmentEmailModel _currentAttachementToShow;
        private Models.Email.EmailContactFilter _currentEmailContactFilter;
        private string _downloadPath;
        private string _cachePath;
        private bool _isEditTaskButtonEnabled;
        private bool _isAddTaskButtonActive;
        private bool _isCalendarMainContentActive;
        private bool _isMainContentActive;
        private bool _isEmailMainContentActive;
        private bool _isTaskShowViewActive;
        private bool _isMeetingDecisionTypeFilterHistory;
        private bool _isMeetingDecisionTypeFilterDeclined;
        private bool _isMeetingDecisionTypeFilterAccepted;
        private bool _isFilterButtonEnabled;
        private bool _isBusinessTravelsButtonActive;
        private bool _isButtonMeetingLocationActive;
        private bool _isButtonMeetingEmailsToActive;
        private bool _isAddMeAsGastButtonActive;
        private bool _comesFromCalendarViewNotFromRightPanel;
        private bool _isEmailToContactsButtonActive;
        private bool _isEmailCcContactsButtonActive;
        private bool _isEmailBccContactsButtonActive;
        private bool _isAscendingEnabled;
        private bool _isDocumentViewerEnabled;
        private bool _isButtonGeneralSettingsActive;
        private ObservableCollection<Models.Email.EmailAttachmentModel> _emailAttachmentModels = new ObservableCollection<Models.Email.EmailAttachmentModel>();
        private ObservableCollection<Models.Attachment.AttachmentEmailModel> _atachmentModelsOfCurrentDocument = new ObservableCollection<Models.Attachment.AttachmentEmailModel>();

        public MeetingModel CurrentMeetingModel
        {
            get
            {
                return _currentMeetingModel;
            }
            set
            {
                _currentMeetingModel = value;
                OnPropertyChanged(nameof(CurrentMeetingModel));
            }
        }

        /// <summary>
        /// The settings-persisting handlers above read and save this user, so they require it to be
        /// set.
        /// </summary>
        public User CurrentLoggedUser
        {
            get
            {
                return _currentLoggedUser;
            }
            set
            {
                _currentLoggedUser = value;
                OnPropertyChanged(nameof(CurrentLoggedUser));
            }
        }

        public Models.Attachment.AttachmentEmailModel CurrentAttachementToShow
        {
            get
            {
                return _currentAttachementToShow;
            }
            set
            {
                _currentAttachementToShow = value;
                OnPropertyChanged(nameof(CurrentAttachementToShow));
            }
        }

        public Models.Email.EmailContactFilter CurrentEmailContactFilter
        {
            get
            {
                return _currentEmailContactFilter;
            }
            set
            {
                _currentEmailContactFilter = value;
                OnPropertyChanged(nameof(CurrentEmailContactFilter));
            }
        }

        public string DownloadPath
        {
            get
            {
                return _downloadPath;
            }
            set
            {
                _downloadPath = value;
                OnPropertyChanged(nameof(DownloadPath));
            }
        }

        public string CachePath
        {
            get
            {
                return _cachePath;
            }
            set
            {
                _cachePath = value;
                OnPropertyChanged(nameof(CachePath));
            }
        }

        public bool IsEditTaskButtonEnabled
        {
            get
            {
                return _isEditTaskButtonEnabled;
            }
            set
            {
                _isEditTaskButtonEnabled = value;
                OnPropertyChanged(nameof(IsEditTaskButtonEnabled));
            }
        }

        public bool IsAddTaskButtonActive
        {
            get
            {
                return _isAddTaskButtonActive;
            }
            set
            {
                _isAddTaskButtonActive = value;
                OnPropertyChanged(nameof(IsAddTaskButtonActive));
            }
        }

        public bool IsCalendarMainContentActive
        {
            get
            {
                return _isCalendarMainContentActive;
            }
            set
            {
                _isCalendarMainContentActive = value;
                OnPropertyChanged(nameof(IsCalendarMainContentActive));
            }
        }

        public bool IsMainContentActive
        {
            get
            {
                return _isMainContentActive;
            }
            set
            {
                _isMainContentActive = value;
                OnPropertyChanged(nameof(IsMainContentActive));
            }
        }

        public bool IsEmailMainContentActive
        {
            get
            {
                return _isEmailMainContentActive;
            }
            set
            {
                _isEmailMainContentActive = value;
                OnPropertyChanged(nameof(IsEmailMainContentActive));
            }
        }

        public bool IsTaskShowViewActive
        {
            get
            {
                return _isTaskShowViewActive;
            }
            set
            {
                _isTaskShowViewActive = value;
                OnPropertyChanged(nameof(IsTaskShowViewActive));
            }
        }

        public bool IsMeetingDecisionTypeFilterHistory
        {
            get
            {
                return _isMeetingDecisionTypeFilterHistory;
            }
            set
            {
                _isMeetingDecisionTypeFilterHistory = value;
                OnPropertyChanged(nameof(IsMeetingDecisionTypeFilterHistory));
            }
        }

        public bool IsMeetingDecisionTypeFilterDeclined
        {
            get
            {
                return _isMeetingDecisionTypeFilterDeclined;
            }
            set
            {
                _isMeetingDecisionTypeFilterDeclined = value;
                OnPropertyChanged(nameof(IsMeetingDecisionTypeFilterDeclined));
            }
        }

        public bool IsMeetingDecisionTypeFilterAccepted
        {
            get
            {
                return _isMeetingDecisionTypeFilterAccepted;
            }
            set
            {
                _isMeetingDecisionTypeFilterAccepted = value;
                OnPropertyChanged(nameof(IsMeetingDecisionTypeFilterAccepted));
            }
        }

        public bool IsFilterButtonEnabled
        {
            get
            {
                return _isFilterButtonEnabled;
            }
            set
            {
                _isFilterButtonEnabled = value;
                OnPropertyChanged(nameof(IsFilterButtonEnabled));
            }
        }

        public bool IsBusinessTravelsButtonActive
        {
            get
            {
                return _isBusinessTravelsButtonActive;
            }
            set
            {
                _isBusinessTravelsButtonActive = value;
                OnPropertyChanged(nameof(IsBusinessTravelsButtonActive));
            }
        }

        public bool IsButtonMeetingLocationActive
        {
            get
            {
                return _isButtonMeetingLocationActive;
            }
            set
            {
                _isButtonMeetingLocationActive = value;
                OnPropertyChanged(nameof(IsButtonMeetingLocationActive));
            }
        }

        public bool IsButtonMeetingEmailsToActive
        {
            get
            {
                return _isButtonMeetingEmailsToActive;
            }
            set
            {
                _isButtonMeetingEmailsToActive = value;
                OnPropertyChanged(nameof(IsButtonMeetingEmailsToActive));
            }
        }

        public bool IsAddMeAsGastButtonActive
        {
            get
            {
                return _isAddMeAsGastButtonActive;
            }
            set
            {
                _isAddMeAsGastButtonActive = value;
                OnPropertyChanged(nameof(IsAddMeAsGastButtonActive));
            }
        }

        public bool ComesFromCalendarViewNotFromRightPanel
        {
            get
            {
                return _comesFromCalendarViewNotFromRightPanel;
            }
            set
            {
                _comesFromCalendarViewNotFromRightPanel = value;
                OnPropertyChanged(nameof(ComesFromCalendarViewNotFromRightPanel));
            }
        }

        public bool IsEmailToContactsButtonActive
        {
            get
            {
                return _isEmailToContactsButtonActive;
            }
            set
            {
                _isEmailToContactsButtonActive = value;
                OnPropertyChanged(nameof(IsEmailToContactsButtonActive));
            }
        }

        public bool IsEmailCcContactsButtonActive
        {
            get
            {
                return _isEmailCcContactsButtonActive;
            }
            set
            {
                _isEmailCcContactsButtonActive = value;
                OnPropertyChanged(nameof(IsEmailCcContactsButtonActive));
            }
        }

        public bool IsEmailBccContactsButtonActive
        {
            get
            {
                return _isEmailBccContactsButtonActive;
            }
            set
            {
                _isEmailBccContactsButtonActive = value;
                OnPropertyChanged(nameof(IsEmailBccContactsButtonActive));
            }
        }

        public bool IsAscendingEnabled
        {
            get
            {
                return _isAscendingEnabled;
            }
            set
            {
                _isAscendingEnabled = value;
                OnPropertyChanged(nameof(IsAscendingEnabled));
            }
        }

        public bool IsDocumentViewerEnabled
        {
            get
            {
                return _isDocumentViewerEnabled;
            }
            set
            {
                _isDocumentViewerEnabled = value;
                OnPropertyChanged(nameof(IsDocumentViewerEnabled));
            }
        }

        public bool IsButtonGeneralSettingsActive
        {
            get
            {
                return _isButtonGeneralSettingsActive;
            }
            set
            {
                _isButtonGeneralSettingsActive = value;
                OnPropertyChanged(nameof(IsButtonGeneralSettingsActive));
            }
        }

        /// <summary>
        /// Always the same instance created with the field. Bindings see content changes through
        /// the collection's own notifications, not through a property change.
        /// </summary>
        public ObservableCollection<Models.Email.EmailAttachmentModel> EmailAttachmentModels
        {
            get
            {
                return _emailAttachmentModels;
            }
        }

        /// <summary>
        /// Same pattern as EmailAttachmentModels: a get-only property over a collection created
        /// once with the field.
        /// </summary>
        public ObservableCollection<Models.Attachment.AttachmentEmailModel> AtachmentModelsOfCurrentDocument
        {
            get
            {
                return _atachmentModelsOfCurrentDocument;
            }
        }
    }
}
