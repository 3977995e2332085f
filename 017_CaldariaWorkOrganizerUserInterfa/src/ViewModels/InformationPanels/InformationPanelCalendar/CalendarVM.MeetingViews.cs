/*
 * Builds the calendar panel's meeting lists and handles picking a meeting from either column. The
 * right-panel list holds meetings on the filter day or the day after, and the day list holds
 * meetings on the same day as the open meeting. Both are filtered by the logged user's decision
 * toggles and the history toggle. Selecting a meeting checks privacy and calendar permissions,
 * makes it CurrentMeetingModel, switches the view into show mode and rebuilds the day list from
 * it. The builders and the selection handlers share _lock, the backing collections and
 * _allMeetingsCache.
 */
using Autofac;
using Microsoft.WindowsAPICodePack.Shell;
using MimeKit;
using Gma.System.MouseKeyHook;
using HtmlAgilityPack;
using Newtonsoft.Json;
using OpenPop.Mime;
using OpenPop.Pop3;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail;
using Caldaria.WorkOrganizer.UserInterface.Models.Calendar;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelCalendar;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelCalendar
{
    internal partial class CalendarVM : BaseMvvmViewModel, ICalendarVM, IDataSynchronizationObserver
    {
        /// <summary>
        /// Rebuilds the right-panel list from the database, then rebuilds the day list of the open
        /// meeting, so both lists reflect one fresh load.
        /// </summary>
        private void InitializeListOfCurrentDayPLusOneMeetingModels()
        {
            try
            {
                // C# lock is reentrant on one thread, so the nested lock taken by
                // InitializeListOfCalendarUserControlMeetings from a selection handler does not
                // deadlock.
                lock (_lock)
                {
                    ListOfCurrentDayPLusOneMeetingModels.Clear();
                    var selectedDay = CurrentDayDateFilter;
                    var dateTomorrow = CurrentDayDateFilter.AddDays(1);

                    // Result blocks the calling thread until the async load completes; the full
                    // unfiltered list is kept in _allMeetingsCache.
                    var allMeetings = _manageDatabaseMeetingContext.GetMeetingsAsync(false).Result.ToList();
                    _allMeetingsCache = allMeetings;
                    // Keeps new or edited meetings on the filter day or the next one where the
                    // selected calendar user has a guest row marked Accepted or Declined. With the
                    // filter on 10 March, a meeting on 11 March passes and one on 12 March does
                    // not; a guest row for another user does not count.
                    var results = allMeetings.Where(x => (x.MessageType == MeetingMessageType.NewMeeting || x.MessageType == MeetingMessageType.MeetingEdited) && (x.From.Date == selectedDay.Date || x.From.Date == dateTomorrow.Date) && x.Guestsss.Count > 0 && x.Guestsss.Where(g => (g.DecisionType == MeetingDecisionType.Accepted || g.DecisionType == MeetingDecisionType.Declined) && g.UserID == SelectedCalendarUser.ID).Count() > 0).ToList();

                    // If no meeting falls today or tomorrow, the
                    // list then stays empty.
                    var firstResult = results.ToList().FirstOrDefault();

                    if (firstResult != null)
                    {
                        List<Meeting> tempList = new List<Meeting>();
                        if (results != null)
                            tempList = results.ToList();
                        if (tempList != null && tempList.Count > 0)
                        {
                            foreach (Meeting meeting in tempList)
                            {
                                // Two further gates apply in order: the decision toggles on the
                                // raw meeting, then the history toggle on the built model, which
                                // needs the model's past flag.
                                if (!ValidUserDecisionType(meeting, MeetingSourceType.ComesFromRightPanel))
                                    continue;
                                var newMeeting = GetMeetingModelFromMeeting(meeting, MeetingSourceType.ComesFromRightPanel);
                                if (!ValidHistoryMeetingType(newMeeting))
                                    continue;
                                _listOfCurrentDayPLusOneMeetingModels.Add(newMeeting);
                            }
                        }
                    }
                }

                // Raised after the lock is released, so bound views read the list only once it is
                // complete.
                OnPropertyChanged(nameof(ListOfCurrentDayPLusOneMeetingModels));

                // Called outside the lock; it takes the lock itself and does nothing while no
                // meeting is open.
                InitializeListOfCalendarUserControlMeetings();
            }
            catch (Exception)
            {
                // Any failure in loading, filtering or building models only logs this code, so the
                // list can be left partly filled.
                _log.Error("CalendarView.InitializeListOfCurrentDayPLusOneMeetingModels 161220231228124", true);
            }
        }
        /// <summary>
        /// Lists the meetings on the open meeting's day for the selected calendar user, sorted on
        /// read by the property getter, and refreshes the day's presence type.
        /// </summary>
        private void InitializeListOfCalendarUserControlMeetings()
        {
            lock (_lock)
            {
                // Without an open meeting there is no day to list, and the previous list is kept
                // as it is.
                if (CurrentMeetingModel == null)
                    return;

                ListOfCurrentDayMeetingModels.Clear();
                var meetingDay = CurrentMeetingModel.From;


                // Looked up from the open meeting's planning user ID and passed on, though with
                // ComesFromRightPanel ValidUserDecisionType reads SelectedCalendarUser instead.
                User selectedUser = _manageDatabaseMeetingContext.GetUser(CurrentMeetingModel.SelectedPlanningUserID);

                var allMeetings = _manageDatabaseMeetingContext.GetMeetingsAsync(false).Result.ToList();
                _allMeetingsCache = allMeetings;
                List<Meeting> results = new List<Meeting>();
                // For a meeting opened from the planning view the list stays cleared and its
                // change is not raised.
                if (CurrentMeetingModel.MeetingSourceType != MeetingSourceType.ComesFromCalendarPLanning)
                {
                    // Same filter as the right-panel list, but limited to the single day of the
                    // open meeting.
                    results = allMeetings.Where(x => (x.MessageType == MeetingMessageType.NewMeeting || x.MessageType == MeetingMessageType.MeetingEdited) && x.From.Date == meetingDay.Date && x.Guestsss.Count > 0 &&
                                                  x.Guestsss.Where(g => (g.DecisionType == MeetingDecisionType.Accepted || g.DecisionType == MeetingDecisionType.Declined) && g.UserID == SelectedCalendarUser.ID)
                                                  .Count() > 0).ToList();

                    // Non-null exactly when results is non-empty, since each result already has
                    // the meeting's date.
                    var firstResult = results.ToList().FirstOrDefault(x => x.From.Date == meetingDay.Date);

                    if (firstResult != null)
                    {
                        List<Meeting> tempList = new List<Meeting>();
                        if (results != null)
                            tempList = results.ToList();
                        if (tempList != null && tempList.Count > 0)
                        {
                            foreach (Meeting meeting in tempList)
                            {
                                if (!ValidUserDecisionType(meeting, MeetingSourceType.ComesFromRightPanel, selectedUser))
                                    continue;
                                var newMeeting = GetMeetingModelFromMeeting(meeting, MeetingSourceType.ComesFromRightPanel, selectedUser);
                                if (!ValidHistoryMeetingType(newMeeting))
                                    continue;
                                _listOfCurrentDayMeetingModels.Add(newMeeting);
                            }
                        }
                    }

                    OnPropertyChanged(nameof(ListOfCurrentDayMeetingModels));
                }

                // Raised on every call, also when the planning branch is skipped.
                OnPropertyChanged(nameof(ListOfCurrentDayPLusOneMeetings));

                // Recomputed after each rebuild so the day's presence matches the current meeting.
                CurrentMeetingModel.PresenceTypeDay = GetPresenceTypeOfMeetingDay();
            }
        }

        /// <summary>
        /// Each read builds a new collection sorted by From and stores it in the field. So Clear()
        /// empties that copy, the builder adds to the same object through the field, and the next
        /// read re-sorts: adding 14:00 then 09:00 reads back as 09:00, 14:00.
        /// </summary>
        public ObservableCollection<MeetingModel> ListOfCurrentDayMeetingModels
        {
            get
            {
                if (_listOfCurrentDayMeetingModels == null)
                    _listOfCurrentDayMeetingModels = new ObservableCollection<MeetingModel>();
                else
                    _listOfCurrentDayMeetingModels = new ObservableCollection<MeetingModel>((_listOfCurrentDayMeetingModels.ToList().OrderBy(x => x.From).ToList()));
                return _listOfCurrentDayMeetingModels;
            }
        }

        /// <summary>
        /// Picks the user whose decision counts from the source: the right panel uses
        /// SelectedCalendarUser, the calendar uses SelectedCalendarPerson, and planning uses the
        /// passed user. Any other source leaves the ID at 0. The meeting passes if an enabled
        /// toggle matches that user's decision; with both toggles off nothing passes.
        /// </summary>
        private bool ValidUserDecisionType(Meeting meeting, MeetingSourceType meetingSourceType, User selectedPlanningUser = null)
        {
            long userId = 0;
            if (meetingSourceType == MeetingSourceType.ComesFromRightPanel)
            {
                userId = SelectedCalendarUser.ID;
            }
            else if (meetingSourceType == MeetingSourceType.ComesFromCalendar)
            {
                userId = SelectedCalendarPerson.ID;
            }
            else if (meetingSourceType == MeetingSourceType.ComesFromCalendarPLanning)
            {
                // Callers with the planning source must pass selectedPlanningUser, because its ID
                // is read without a null check.
                userId = selectedPlanningUser.ID;
            }


            if (IsMeetingDecisionTypeFilterAccepted)
            {
                var acceptedDecisionTypeList = meeting.Guestsss.Where(g => g.DecisionType == MeetingDecisionType.Accepted && g.UserID == userId).ToList();
                if (acceptedDecisionTypeList != null && acceptedDecisionTypeList.Count > 0)
                    return true;
            }
            if (IsMeetingDecisionTypeFilterDeclined)
            {
                var declinedDecisionTypeList = meeting.Guestsss.Where(g => g.DecisionType == MeetingDecisionType.Declined && g.UserID == userId).ToList();
                if (declinedDecisionTypeList != null && declinedDecisionTypeList.Count > 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// With the history toggle on, meetings the model marks as past (gray) are dropped; with it
        /// off every meeting passes.
        /// </summary>
        private bool ValidHistoryMeetingType(MeetingModel meetingModel)
        {
            if (IsMeetingDecisionTypeFilterHistory)
            {
                if (meetingModel.MeetingIsInPastColorGray)
                    return false;
            }
            return true;
        }


        /// <summary>
        /// Each of the three mode setters ignores an unchanged value and raises the combined
        /// properties that depend on it, so bindings on the combinations stay current.
        /// </summary>
        public bool IsShowMeetingViewActive
        {
            get { return _isShowMeetingViewActive; }
            set
            {
                if (value == _isShowMeetingViewActive)
                    return;
                _isShowMeetingViewActive = value;
                OnPropertyChanged(nameof(IsShowMeetingViewActive));
                OnPropertyChanged(nameof(IsEditOrShowMeetingViewActive));
                OnPropertyChanged(nameof(IsEditOrAddOrShowMeetingViewActive));
            }
        }
        /// <summary>
        /// Edit takes part in all three combinations, so all three are raised.
        /// </summary>
        public bool IsEditMeetingViewActive
        {
            get { return _isEditMeetingViewActive; }
            set
            {
                if (value == _isEditMeetingViewActive)
                    return;
                _isEditMeetingViewActive = value;
                OnPropertyChanged(nameof(IsEditMeetingViewActive));
                OnPropertyChanged(nameof(IsEditOrAddMeetingViewActive));
                OnPropertyChanged(nameof(IsEditOrShowMeetingViewActive));
                OnPropertyChanged(nameof(IsEditOrAddOrShowMeetingViewActive));
            }
        }

        /// <summary>
        /// Add is not part of IsEditOrShowMeetingViewActive, so that one is not raised here.
        /// </summary>
        public bool IsAddMeetingViewActive
        {
            get { return _isAddMeetingViewActive; }
            set
            {
                if (value == _isAddMeetingViewActive)
                    return;
                _isAddMeetingViewActive = value;
                OnPropertyChanged(nameof(IsAddMeetingViewActive));
                OnPropertyChanged(nameof(IsEditOrAddMeetingViewActive));
                OnPropertyChanged(nameof(IsEditOrAddOrShowMeetingViewActive));
            }
        }


        /// <summary>
        /// Read-only combinations with no field of their own; they refresh only through the
        /// notifications raised by the three setters.
        /// </summary>
        public bool IsEditOrAddMeetingViewActive
        {
            get { return IsEditMeetingViewActive || IsAddMeetingViewActive; }
        }
        public bool IsEditOrShowMeetingViewActive
        {
            get { return IsEditMeetingViewActive || IsShowMeetingViewActive; }
        }
        public bool IsEditOrAddOrShowMeetingViewActive
        {
            get { return (IsEditMeetingViewActive || IsShowMeetingViewActive) || IsAddMeetingViewActive; }
        }


        /// <summary>
        /// Set together with RightColumnMeetingmodelWasSelected by the two selection handlers,
        /// which keep at most one of them true.
        /// </summary>
        public bool LeftColumnMeetingmodelWasSelected
        {
            get { return _leftColumnMeetingmodelWasSelected; }
            set
            {
                if (value == _leftColumnMeetingmodelWasSelected)
                    return;
                _leftColumnMeetingmodelWasSelected = value;
                OnPropertyChanged(nameof(LeftColumnMeetingmodelWasSelected));

            }
        }


        public bool RightColumnMeetingmodelWasSelected
        {
            get { return _rightColumnMeetingmodelWasSelected; }
            set
            {
                if (value == _rightColumnMeetingmodelWasSelected)
                    return;
                _rightColumnMeetingmodelWasSelected = value;
                OnPropertyChanged(nameof(RightColumnMeetingmodelWasSelected));

            }
        }

        /// <summary>
        /// Handles a pick in the right-panel list and clears the selection marks in the other list
        /// before opening the meeting.
        /// </summary>
        private void OnSelectedRightColumnMeetingModelChangedCommandExecute(object obj)
        {
            lock (_lock)
            {
                var meetingModel = obj as MeetingModel;
                if (meetingModel != null)
                {
                    // Tagging the model makes owner and permission checks use
                    // SelectedCalendarUser.
                    meetingModel.MeetingSourceType = MeetingSourceType.ComesFromRightPanel;
                }
                LeftColumnMeetingmodelWasSelected = false;
                RightColumnMeetingmodelWasSelected = true;
                // Clears the marks in the other column so only one item looks selected across both
                // lists.
                ListWithMeetingModels.ToList().ForEach(x => x.IsItemSelected = false);
                OnPropertyChanged(nameof(ListWithMeetingModels));

                MeetingModelWasSelected(meetingModel);
            }
        }

        /// <summary>
        /// Handles a pick in ListWithMeetingModels; the model keeps whatever source type it already
        /// had.
        /// </summary>
        private void OnSelectedMeetingModelChangedCommandExecute(object obj)
        {
            lock (_lock)
            {
                var meetingModel = obj as MeetingModel;

                LeftColumnMeetingmodelWasSelected = true;
                RightColumnMeetingmodelWasSelected = false;
                // Unmarks every right-panel item; the notification makes bindings re-read the
                // list.
                ListOfCurrentDayPLusOneMeetingModels.ToList().ForEach(x => x.IsItemSelected = false);
                OnPropertyChanged(nameof(ListOfCurrentDayPLusOneMeetingModels));

                MeetingModelWasSelected(meetingModel);
            }
        }


        /// <summary>
        /// Unlike the mode flags, both owner setters raise a change even when the value is the
        /// same.
        /// </summary>
        public string CalendarOwner
        {
            get { return _calendarOwner; }
            set
            {
                _calendarOwner = value;
                OnPropertyChanged(nameof(CalendarOwner));
            }
        }
        public string CalendarOwnerToolTip
        {
            get { return _calendarOwnerToolTip; }
            set
            {
                _calendarOwnerToolTip = value;
                OnPropertyChanged(nameof(CalendarOwnerToolTip));
            }
        }


        /// <summary>
        /// Opens a meeting in show mode once the privacy and permission checks pass. On each early
        /// exit an error is logged, the current meeting is left as it was, and only the cursor
        /// override is cleared.
        /// </summary>
        private void MeetingModelWasSelected(object obj)
        {
            var meetingModel = obj as MeetingModel;

            if (meetingModel != null)
            {
                // A private meeting is visible only to its guests, whoever owns the calendar.
                if (meetingModel.Private)
                {
                    if (!UserIsGuestOfTheMeeting(meetingModel.Guests))
                    {
                        _log.Error(LanguageTranslator.Instance["Calendar.MeetingIsPrivateAndYouAreNotGuestOfTheMeetingCanNotSeeIt"], true);
                        Mouse.OverrideCursor = null;
                        return;
                    }

                }

                // Falls back to SelectedCalendarUser when the source is none of the three known
                // ones.
                long userWhoOwnsCalendarID = SelectedCalendarUser.ID;
                if (meetingModel.MeetingSourceType == MeetingSourceType.ComesFromRightPanel)
                {
                    userWhoOwnsCalendarID = SelectedCalendarUser.ID;
                    CalendarOwner = SelectedCalendarUser.LastName + " " + SelectedCalendarUser.FirstName;
                    // Parts are joined with single spaces, so an empty phone or email field leaves
                    // a double space in the tooltip.
                    CalendarOwnerToolTip = SelectedCalendarUser.LastName + " " + SelectedCalendarUser.FirstName + " " + SelectedCalendarUser.PhoneNumberMobile + " " + SelectedCalendarUser.PhoneNumberOffice + " " + SelectedCalendarUser.Email;

                }
                else if (meetingModel.MeetingSourceType == MeetingSourceType.ComesFromCalendar)
                {
                    userWhoOwnsCalendarID = SelectedCalendarPerson.ID;
                    CalendarOwner = SelectedCalendarPerson.LastName + " " + SelectedCalendarPerson.FirstName;
                    CalendarOwnerToolTip = SelectedCalendarPerson.LastName + " " + SelectedCalendarPerson.FirstName + " " + SelectedCalendarPerson.Phone + " " + SelectedCalendarPerson.Email;
                }
                else if (meetingModel.MeetingSourceType == MeetingSourceType.ComesFromCalendarPLanning)
                {
                    userWhoOwnsCalendarID = meetingModel.SelectedPlanningUserID;
                    var selectedPlanningUser = _manageDatabaseMeetingContext.GetUser(meetingModel.SelectedPlanningUserID);
                    CalendarOwner = selectedPlanningUser.LastName + " " + selectedPlanningUser.FirstName;
                    CalendarOwnerToolTip = selectedPlanningUser.LastName + " " + selectedPlanningUser.FirstName + " " + selectedPlanningUser.PhoneNumberMobile + " " + selectedPlanningUser.PhoneNumberOffice + " " + selectedPlanningUser.Email;
                }

                // Private meetings skip the permission check, since reaching here means the user
                // is a guest.
                if (!meetingModel.Private)
                {
                    if (CurrentLoggedUser.ID != userWhoOwnsCalendarID)
                    {
                        // Rows where the owner granted the logged user access; if
                        // CalendarPermissions is null this is null and the else branch applies.
                        var calendarPermissionsOfAnotherUser = CurrentLoggedUser.CalendarPermissions?.Where(x => x.Creator.ID == userWhoOwnsCalendarID && x.User.ID == CurrentLoggedUser.ID).OrderBy(x => x.ID).ToList();
                        if (calendarPermissionsOfAnotherUser != null && calendarPermissionsOfAnotherUser.Count > 0)
                        {
                            // None or CREATOR in any matching row blocks viewing unless the
                            // logged user is a guest, even when other rows grant more. With no
                            // matching row at all, the same guest rule applies.
                            if (calendarPermissionsOfAnotherUser.Any(x => x.CalendarPermissionType == CalendarPermissionType.None || x.CalendarPermissionType == CalendarPermissionType.CREATOR))
                            {
                                if (!UserIsGuestOfTheMeeting(meetingModel.Guests))
                                {
                                    _log.Error(LanguageTranslator.Instance["Calendar.YouHaveNoPermissionToSeeTheContentOfTheMeetingCoantactTheCalendarOwnerAndAskForPermissions"], true);
                                    Mouse.OverrideCursor = null;
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // No row at all means no grant, so only guests of the meeting may open
                            // it.
                            if (!UserIsGuestOfTheMeeting(meetingModel.Guests))
                            {
                                _log.Error(LanguageTranslator.Instance["Calendar.YouHaveNoPermissionToSeeTheContentOfTheMeetingCoantactTheCalendarOwnerAndAskForPermissions"], true);
                                Mouse.OverrideCursor = null;
                                return;
                            }
                        }
                    }
                }


                // Task buttons are turned off while a meeting is shown.
                IsAddTaskButtonActive = false;
                IsEditTaskButtonEnabled = false;

                // Must be set before the calls below, which read CurrentMeetingModel, and before
                // the day-list rebuild, which returns early on null.
                CurrentMeetingModel = meetingModel;

                CurrentMeetingModel.MeetingRelationsExpanderIsVisible = true;
                CurrentMeetingModel.IsProjectModuleEnabled = _manageLicence.IsProjectModuleEnabled;
                IsBusinessTravelsButtonActive = CurrentMeetingModel.IsBusinessTravel;

                // Syncs the color box with the meeting's brush, then subscribes to the model's
                // change events so edits reach this view model.
                _calendarUC.LiveBoxColorMeeting.SelectedIndex = GetBackgroundBrushIndexWithNull(CurrentMeetingModel.BackgroundEmailBrush);
                CurrentMeetingModel.OnBackgroundEmailBrushChanged += CurrentEmailMessageModel_OnBackgroundEmailBrushChanged;
                CurrentMeetingModel.OnReminderInMinutesChanged += NewMeetingModel_OnReminderInMinutesChanged;
                CurrentMeetingModel.OnAnswerToOrganizatorChanged += NewMeetingModel_OnAnswerToOrganizatorChanged;


                SetAllActiveButtonsOnInactive();

                IsCalendarMainContentActive = true;
                IsMainContentActive = false;

                // Add and Edit are cleared before Show is set, so the combined flags end in the
                // pure show state.
                IsAddMeetingViewActive = false;
                IsEditMeetingViewActive = false;
                IsShowMeetingViewActive = true;

                IsButtonCalendarViewActive = false;
                IsButtonCalendarPlanningViewActive = false;

                InitializeAtachmentModelsOfCurrentDocument();
                InitializeListOfGuestsOfCurrentMeetingModels(meetingModel.Guests, meetingModel.CcListString);
                // Rebuilds the day list from the new meeting's date and refreshes its presence
                // type.
                InitializeListOfCalendarUserControlMeetings();
                CurrentMeetingModel.PropertyChangedTrigger(nameof(CurrentMeetingModel.From));
                // Scrolls the day grid two hours before the start: a 09:00 meeting gives 7, and a
                // 01:00 meeting gives -1.
                CurrentMeetingModel.StartHourShift = CurrentMeetingModel.From.Hour - 2;

                InitializeTaskRelationModels();
            }
            // Clears any cursor override on the normal path and also when obj is not a
            // MeetingModel.
            Mouse.OverrideCursor = null;
        }
    }
}
