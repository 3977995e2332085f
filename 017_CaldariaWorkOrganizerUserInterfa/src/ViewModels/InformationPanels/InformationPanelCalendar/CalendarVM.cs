/*
 * View-model logic for the calendar's planning grid, contact and room filter checks, mapping of
 * database users, contacts and rooms to UI models, and the task relations of the current meeting.
 * Loading the planning view picks a set of users, either from the current meeting's To list or
 * from the persons selected in the calendar. It then builds one day model per user, holding the
 * meetings that user accepted on the planning date. Choosing a meeting in that grid opens it
 * through MeetingModelWasSelected. Task relations are written to the database through
 * _manageDatabaseMeetingContext first and then mirrored into CurrentMeetingModel and
 * EmailTaskRelationModels. Most state changes run under _lock, and _planningViewWasLoaded decides
 * whether a date change rebuilds the grid.
 */
using GalaSoft.MvvmLight.CommandWpf;
using HtmlAgilityPack;
using Microsoft.Web.WebView2.Core;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization.Email;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;
using Caldaria.WorkOrganizer.UserInterface.Models.Calendar;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelCalendar
{
    internal partial class CalendarVM : BaseMvvmViewModel, ICalendarVM, IDataSynchronizationObserver
    {
        #region Sorting Function

        /// <summary>
        /// A contact passes when it matches at least one active visibility filter. With both the
        /// public and private filters active every contact passes, and with neither active every
        /// contact is rejected.
        /// </summary>
        private bool ContactIsIsPublicOrPrivate(ContactModel contact)
        {
            if (CurrentEmailContactFilter.IsPublicFilterActive)
            {
                if (contact.IsPublic)
                    return true;
            }
            if (CurrentEmailContactFilter.IsPrivateFilterActive)
            {
                if (!contact.IsPublic)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Applies the same rule to rooms on CanBookParallel. A room passes if the parallel filter
        /// is active and it can book in parallel, or if the not-parallel filter is active and it
        /// cannot. With no flag active every room is rejected.
        /// </summary>
        private bool ContactIsIsParallelOrNotParallel(RoomModel contact)
        {
            if (CurrentEmailContactFilter.IsParallelFilterActive)
            {
                if (contact.CanBookParallel)
                    return true;
            }
            if (CurrentEmailContactFilter.IsNotParallelFilterActive)
            {
                if (!contact.CanBookParallel)
                    return true;
            }
            return false;
        }

        #endregion Sorting Function

        #region Methods

        /// <summary>
        /// Builds a person contact from a user, with IsPublic always true and both ID and UserID
        /// set to user.ID. Name is first name, a space, then last name. Phone joins the mobile and
        /// office numbers with one space, so an empty number leaves a stray leading or trailing
        /// space.
        /// </summary>
        private ContactModel GetContactModelFromUser(User user)
        {
            var contactModel = new ContactModel
            {
                UserID = user.ID,
                ID = user.ID,
                ContactType = ContactType.Person,
                Name = user.FirstName + " " + user.LastName,
                Email = user.Email,
                Phone = user.PhoneNumberMobile + " " + user.PhoneNumberOffice,
                IsPublic = true,
                Emails = user.Email,
                Description = user.Description,
                FirstName = user.FirstName,
                LastName = user.LastName,
            };
            return contactModel;
        }

        /// <summary>
        /// CurrentUserId is read through .Value, so the contact must carry a user id; a contact
        /// without one makes this throw InvalidOperationException.
        /// </summary>
        private ContactModel GetContactModelFromContact(Contact report)
        {
            var contactModel = new ContactModel
            {
                ID = report.ID,
                UserID = report.CurrentUserId.Value,
                ContactType = report.ContactType,
                Name = report.Name,
                Email = report.Email,
                Phone = report.Phone,
                IsPublic = report.IsPublic,
                Emails = report.Emails,
                OwnsEmails = report.OwnsEmails,
                Description = report.Description,
                Guests = report.Guests,
            };
            return contactModel;
        }

        /// <summary>
        /// Copies the room's own fields, but takes the two guest counts from CurrentMeetingModel
        /// rather than from the room. CurrentMeetingModel must therefore be set, and every room
        /// mapped while the same meeting is current gets the same counts.
        /// </summary>
        private RoomModel GetRoomModelFromRoom(Room room)
        {
            var contactModel = new RoomModel
            {
                ID = room.ID,
                Name = room.Name,
                Capacity = room.Capacity,
                CanBookParallel = room.CanBookParallel,
                Key = room.Key,
                IsInactive = room.IsInactive,
                Email = room.Email,
                Phone = room.Phone,
                RoomMeetingRemoteLink = room.RoomMeetingRemoteLink,
                Description = room.Description,
                Meetings = room.Meetings,
                CountOfGuests = GetCountOfGuests(CurrentMeetingModel.ToListString),
                CountOfEmailGuestsd = GetCountOfEmailGuests(CurrentMeetingModel.CcListString),
            };
            return contactModel;
        }

        /// <summary>
        /// Splits the To list on ';' and ' ', drops blank tokens, removes duplicates, and counts
        /// the tokens that IsValidGuestFormat accepts. For example, "a_3; a_3 b_5" gives "a_3", "",
        /// "a_3", "b_5"; the blank is dropped and Distinct leaves two tokens to check. A null
        /// string gives 0.
        /// </summary>
        private int GetCountOfGuests(string toListStringGuests)
        {
            var i = 0;
            var nameList = toListStringGuests?.Split(new char[] { ';', ' ' }).ToList().Where(x => !string.IsNullOrWhiteSpace(x)).Distinct().ToList();
            if (nameList != null && nameList.Count() > 0)
            {
                foreach (var name in nameList)
                {
                    if (!string.IsNullOrEmpty(name))
                    {
                        if (IsValidGuestFormat(name))
                        {
                            i = i + 1;
                        }
                    }
                }
            }
            return i;
        }

        /// <summary>
        /// Mirrors GetCountOfGuests for the Cc list, counting the distinct tokens that IsValidEmail
        /// accepts. Repeated addresses count once, and a null or blank list gives 0.
        /// </summary>
        private int GetCountOfEmailGuests(string ccListStringEmail)
        {
            var i = 0;
            var nameList = ccListStringEmail?.Split(new char[] { ';', ' ' }).ToList().Where(x => !string.IsNullOrWhiteSpace(x)).Distinct().ToList();
            if (nameList != null && nameList.Count() > 0)
            {
                foreach (var name in nameList)
                {
                    if (!string.IsNullOrEmpty(name))
                    {
                        if (IsValidEmail(name))
                        {
                            i = i + 1;
                        }
                    }
                }
            }
            return i;
        }

        #endregion Methods

        #region Commands

        /// <summary>
        /// These two properties read .Value directly. The command properties below use ?. instead,
        /// so they yield null while their backing field is unset.
        /// </summary>
        public ICommand GoToCalendarDayViewFromPlanningViewCommand => _goToCalendarDayViewFromPlanningViewCommand.Value;

        public ICommand ReturnToCalendarMainViewFromPlanningCommand => _returnToCalendarMainViewFromPlanningCommand.Value;

        public ICommand AcceptMeetingCommand => _acceptMeetingCommand?.Value;

        public ICommand AddNewMeetingCommand => _addNewMeetingCommand?.Value;

        public ICommand ButtonCloseMeetingViewCommand => _buttonCloseMeetingViewCommand?.Value;

        public ICommand CalendarAddFirstLinkToMeetingDescriptionCommand => _calendarAddFirstLinkToMeetingDescriptionCommand?.Value;

        public ICommand CalendarAddSecondLinkToMeetingDescriptionCommand => _calendarAddSecondLinkToMeetingDescriptionCommand?.Value;

        public ICommand CalendarAddThirdLinkToMeetingDescriptionCommand => _calendarAddThirdLinkToMeetingDescriptionCommand?.Value;

        public ICommand CancelEmailCommand => _cancelEmailCommand?.Value;

        public ICommand CloseTaskCommand => _closeTaskCommand?.Value;

        public ICommand CopyAllDocumentCommand => _copyAllDocumentCommand?.Value;

        public ICommand CopyDocumentCommand => _copyDocumentCommand?.Value;

        public ICommand DeleteMeetingCommand => _deleteMeetingCommand?.Value;

        public ICommand DownloadDocumentCommand => _downloadDocumentCommand?.Value;

        public ICommand EditMeetingCommand => _editMeetingCommand?.Value;

        public ICommand ExportMeetingsToTextFileCommand => _exportMeetingsToTextFileCommand?.Value;

        public ICommand FilterCommand => _filterCommand?.Value;

        public ICommand FindDocumentsCommand => _findDocumentsCommand?.Value;

        public ICommand GeneralSettingsCommand => _generalSettingsCommand?.Value;

        public ICommand GoToCalendarViewCommand => _goToCalendarViewCommand?.Value;

        public ICommand LockUnlockDocumentCommand => _lockUnlockDocumentCommand?.Value;

        public ICommand MeetingDecisionTypeAcceptedCommand => _meetingDecisionTypeAcceptedCommand?.Value;

        public ICommand MeetingDecisionTypeAcceptedFilterCommand => _meetingDecisionTypeAcceptedFilterCommand?.Value;

        public ICommand MeetingDecisionTypeDeclinedCommand => _meetingDecisionTypeDeclinedCommand?.Value;

        public ICommand MeetingDecisionTypeDeclinedFilterCommand => _meetingDecisionTypeDeclinedFilterCommand?.Value;

        public ICommand MeetingDecisionTypeHistoryFilterCommand => _meetingDecisionTypeHistoryFilterCommand?.Value;

        public ICommand MeetingDecisionTypeInProgressCommand => _meetingDecisionTypeInProgressCommand?.Value;

        public ICommand MeetingHasAttachmentsFilterCommand => _meetingHasAttachmentsFilterCommand?.Value;

        public ICommand MeetingIsPrivateFilterButtonCommand => _meetingIsPrivateFilterButtonCommand?.Value;

        public ICommand MeetingIsSendOnlyToMeFilterButtonCommand => _meetingIsSendOnlyToMeFilterButtonCommand?.Value;

        public ICommand MeetingPriorityFilterbuttonCommand => _meetingPriorityFilterbuttonCommand?.Value;

        public ICommand MeetingSetPriorityChangedCommand => _meetingSetPriorityChangedCommand?.Value;

        public ICommand NoMeetingReminderCommand => _noMeetingReminderCommand?.Value;

        public ICommand OpenCalendarCommand => _openCalendarCommand?.Value;

        public ICommand PermissionSettingsCommand => _permissionSettingsCommand?.Value;

        public ICommand PrintEmailContentCommand => _printEmailContentCommand?.Value;

        public ICommand RefreshMeetingsCommand => _refreshMeetingsCommand?.Value;

        public ICommand RejectMeetingCommand => _rejectMeetingCommand?.Value;

        public ICommand RemoteMeetingCommand => _remoteMeetingCommand?.Value;

        public ICommand ReturnToCalendarMainViewCommand => _returnToCalendarMainViewCommand?.Value;

        public ICommand SelectCurrentDayForCurrenMeetingsCommand => _selectCurrentDayForCurrenMeetingsCommand?.Value;

        public ICommand SelectedMeetingModelChangedCommand => _selectedMeetingModelChangedCommand?.Value;

        public ICommand SelectedFreeTimeChangedCommand => _selectedFreeTimeChangedCommand?.Value;

        public ICommand SelectedRightMeetingModelChangedCommand => _selectedRightMeetingModelChangedCommand?.Value;

        public ICommand SelectedUserIsOrganizerFilterButtonCommand => _selectedUserIsOrganizerFilterButtonCommand?.Value;

        public ICommand SendEmailCommand => _sendEmailCommand?.Value;

        public ICommand ShowCalendarPlanningViewCommand => _showCalendarPlanningViewCommand?.Value;

        public ICommand SwitchTasksSortCommand => _switchTasksSortCommand?.Value;

        public ICommand UploadDocumentCommand => _uploadDocumentCommand?.Value;

        /// <summary>
        /// Finds the planning row of the user in SelectedPlanningUserID and looks the meeting up
        /// again in that row by ID. First throws if no row exists for that user. The found meeting
        /// is marked as coming from planning before it is passed to MeetingModelWasSelected.
        /// </summary>
        private void OnToCalendarDayViewFromPlanningViewCommanddExecute(object meetingObject)
        {
            lock (_lock)
            {
                if (meetingObject is MeetingModel meetingModel)
                {
                    var meetingID = Convert.ToInt64(meetingModel.ID);
                    CalendarDayModel currentCalendarDayModel = ListOfPlanningCalendarDaysModels.First(x => x.UserID == meetingModel.SelectedPlanningUserID);
                    var meeting = currentCalendarDayModel.Meetings.FirstOrDefault(x => x.ID == meetingID);
                    meeting.MeetingSourceType = MeetingSourceType.ComesFromCalendarPLanning;
                    MeetingModelWasSelected(meeting);                   
                }
            }
        }

        #endregion Commands

        /// <summary>
        /// One slider unit is two minutes of the day. The setter also announces the text property,
        /// because that text is derived from this value.
        /// </summary>
        public double SliderValue
        {
            get
            {
                return _sliderValue;
            }
            set
            {
                _sliderValue = value;
                OnPropertyChanged("SliderValue");
                OnPropertyChanged("SliderValueHourAndMinutesText");
            }
        }

        public string SliderValueHourAndMinutesText
        {
            get
            {
                // Worked example: a slider value of 285 gives 570 minutes, which is 9 h 30 min and
                // shows as "09:30". The int cast drops any fraction, so 285.9 shows the same.
                // Values of 10 or more are printed without padding.
                var totalMinutes = ((int)SliderValue) * 2;
                var hours = totalMinutes / 60;
                var minutes = totalMinutes % 60;
                var hoursText = hours < 10 ? $"0{hours}" : $"{hours}";
                var minutestext = minutes < 10 ? $"0{minutes}" : $"{minutes}";
                return $"{hoursText}:{minutestext}";
            }
        }

        /// <summary>
        /// Setting the date rebuilds the grid only after the planning view has loaded.
        /// CalendarPlanningViewParialLoaded clears that flag first, so the date it sets does not
        /// trigger a rebuild with the previous user list.
        /// </summary>
        public DateTime CurrentPlanningDate
        {
            get
            {
                return _currentPlanningDate;
            }
            set
            {
                _currentPlanningDate = value;
                OnPropertyChanged("CurrentPlanningDate");
                OnPropertyChanged("CurrentPlanningDateText");
                if (_planningViewWasLoaded)
                {
                    InitializeListOfPlaningCalendarDaysModels();
                }
            }
        }

        public string CurrentPlanningDateText
        {
            get
            {
                // Day and month names follow the current culture, because ToString is given only a
                // format.
                return CurrentPlanningDate.ToString("dddd, dd MMMM yyyy");
            }
        }

        /// <summary>
        /// Does nothing unless the planning button is active. Otherwise it disables
        /// rebuild-on-date-change and fills the date, slider and user list from one of two sources.
        /// It then builds the grid once and re-enables the rebuild.
        /// </summary>
        public void CalendarPlanningViewParialLoaded()
        {
            lock (_lock)
            {
                if (!IsButtonCalendarPlanningViewActive)
                {
                    return;
                }
                _planningViewWasLoaded = false;

                // When the flag is false, the date and time come from the meeting's From value.
                // For example, From at 14:07 is 847 minutes; integer division by 2 gives 423,
                // which displays as 14:06, so odd minutes round down.
                if (!ComesFromCalendarViewNotFromRightPanel)
                {
                    CurrentPlanningDate = CurrentMeetingModel.From;
                    SliderValue = ((CurrentMeetingModel.From.Hour * 60) + CurrentMeetingModel.From.Minute) / 2;
                    _selectedPlanningUsers.Clear();
                    // Tokenized like GetCountOfGuests. With the underscore rule below, "x_12; y_7"
                    // selects users 12 and 7, and a repeated token adds its user only once.
                    var peopleUserlList = CurrentMeetingModel.ToListString?.Split(new char[] { ';', ' ' }).ToList().Where(x => !string.IsNullOrWhiteSpace(x)).Distinct().ToList();
                    if (peopleUserlList != null && peopleUserlList.Count() > 0)
                    {
                        foreach (var item in peopleUserlList)
                        {
                            if (!string.IsNullOrEmpty(item))
                            {
                                // Each entry in the To list is expected to hold an underscore with
                                // the user ID after it. An entry without an underscore or with a
                                // non-numeric ID is skipped.
                                var splittedString = item.Split('_');
                                var userId = splittedString.Length > 1 ? splittedString[1] : null;
                                if (!string.IsNullOrEmpty(userId) && long.TryParse(userId, out var parsedUserId))
                                {
                                    // Whatever GetUser returns is added as is, one entry per
                                    // distinct token.
                                    var user = _manageDatabaseMeetingContext.GetUser(parsedUserId);
                                    _selectedPlanningUsers.Add(user);
                                }
                            }
                        }
                    }
                }
                // When the flag is true, the date is the calendar's SelectedDate, the slider shows
                // the current clock time, and the users are those marked WasSelected in
                // CalendarPersons.
                if (ComesFromCalendarViewNotFromRightPanel)
                {
                    CurrentPlanningDate = SelectedDate;
                    SliderValue = ((DateTime.Now.Hour * 60) + DateTime.Now.Minute) / 2;
                    _selectedPlanningUsers.Clear();
                    var selectedUser = CalendarPersons.Where(x => x.WasSelected).Select(y => y.UserID).ToList();
                    if (selectedUser != null && selectedUser.Count > 0)
                    {
                        foreach (var userId in selectedUser)
                        {
                            var user = _manageDatabaseMeetingContext.GetUser(userId);
                            _selectedPlanningUsers.Add(user);
                        }
                    }
                }
                // InitializeListOfPlaningCalendarDaysModels and the list getter take _lock again
                // while it is held here. Monitor locks are reentrant for the owning thread, so
                // this does not deadlock.
                InitializeListOfPlaningCalendarDaysModels();
                _planningViewWasLoaded = true;
            }
        }

        /// <summary>
        /// Creates one CalendarDayModel per selected user for CurrentPlanningDate, labelled
        /// "LastName FirstName". Clear goes through the property getter, which swaps the field for
        /// a sorted copy and returns it. The Clear and the later Adds on the field therefore hit
        /// the same instance, and the name sort takes effect on the next read, such as the one the
        /// notification causes.
        /// </summary>
        private void InitializeListOfPlaningCalendarDaysModels()
        {
            lock (_lock)
            {
                ListOfPlanningCalendarDaysModels.Clear();
                if (_selectedPlanningUsers != null && _selectedPlanningUsers.Count > 0)
                {
                    foreach (var user in _selectedPlanningUsers)
                    {
                        var model = new CalendarDayModel();
                        model.UserID = user.ID;
                        model.UserLastNAmeFirstName = user.LastName + " " + user.FirstName;
                        model.DayDateTime = CurrentPlanningDate;
                        model.PresenceTypeDay = GetPresenceTypeDay(user, CurrentPlanningDate);
                        model.Meetings = GetPlanningUserMeeting(user);
                        _listOfPlanningCalendarDaysModels.Add(model);
                    }
                }
                OnPropertyChanged("ListOfPlanningCalendarDaysModels");
            }
        }

        /// <summary>
        /// Keeps only NewMeeting or MeetingEdited meetings that start on the planning date and in
        /// which this user's guest entry is Accepted. A meeting with no guests, or where the user's
        /// entry is undecided or declined, is left out.
        /// </summary>
        private List<MeetingModel> GetPlanningUserMeeting(User selectedPlanningUser)
        {
            lock (_lock)
            {
                var planningMeetingList = new List<MeetingModel>();
                var meetingList = selectedPlanningUser.Meetings.Where(x => (x.MessageType == MeetingMessageType.NewMeeting || x.MessageType == MeetingMessageType.MeetingEdited) && x.From.Date == _currentPlanningDate.Date 
                && x.Guestsss.Count > 0 && x.Guestsss.Where(g => g.DecisionType == MeetingDecisionType.Accepted && g.UserID == selectedPlanningUser.ID).Count() > 0).ToList();
                if (meetingList != null && meetingList.Count > 0)
                {
                    foreach (var meeting in meetingList)
                    {
                        // Each meeting is tagged with its planning source and the user's ID. The
                        // day view command later uses that ID to find the right row. The result is
                        // ordered by start time.
                        var meetingModel = GetMeetingModelFromMeeting(meeting, MeetingSourceType.ComesFromCalendarPLanning, selectedPlanningUser);
                        meetingModel.MeetingSourceType = MeetingSourceType.ComesFromCalendarPLanning;
                        meetingModel.SelectedPlanningUserID = selectedPlanningUser.ID;
                        planningMeetingList.Add(meetingModel);
                    }
                }
                return planningMeetingList.OrderBy(x => x.From).ToList();
            }
        }

        /// <summary>
        /// The first read creates an empty collection. Each later read replaces the field with a
        /// new collection sorted by UserLastNAmeFirstName. A reference kept from an earlier read is
        /// then detached and does not see later changes.
        /// </summary>
        public ObservableCollection<CalendarDayModel> ListOfPlanningCalendarDaysModels 
        { 
            get 
            {
                lock (_lock)
                {
                    if (_listOfPlanningCalendarDaysModels == null)
                    {
                        _listOfPlanningCalendarDaysModels = new ObservableCollection<CalendarDayModel>();
                    }
                    else
                    {
                        _listOfPlanningCalendarDaysModels = new ObservableCollection<CalendarDayModel>(_listOfPlanningCalendarDaysModels.OrderBy(x => x.UserLastNAmeFirstName).ToList());
                    }                    
                    return _listOfPlanningCalendarDaysModels;
                }                 
            } 
        }

        #region Return To Calendar View Main Content

        /// <summary>
        /// Leaves the planning view. It goes back to the calendar view if planning was opened from
        /// there; otherwise it returns to the meeting panel on the right.
        /// </summary>
        private void OnReturnToCalendarMainViewFromPlanningCommandExecute(object obj)
        {
            if (ComesFromCalendarViewNotFromRightPanel)
            {
                SetAllActiveButtonsOnInactive();
                IsMainContentActive = true;
                SetAllActiveCommandButtonsOnInactive();
                _isButtonCalendarViewActive = true;
                OnPropertyChanged("IsButtonCalendarViewActive");

                // The stored partial calendar view is put back only if one exists; otherwise the
                // content control keeps what it shows.
                if (_calendarViewPartialUC != null)
                {
                    this._calendarUC.MainContentControl.Content = _calendarViewPartialUC;
                }                
            }
            else
            {
                // On the meeting side, the add, edit and show flags are re-announced so their
                // visibility is evaluated again. The calendar button is turned off, and the
                // meeting's relations expander is shown again.
                IsCalendarMainContentActive = true;
                IsMainContentActive = false;
                OnPropertyChanged("IsAddMeetingViewActive");
                OnPropertyChanged("IsEditMeetingViewActive");
                OnPropertyChanged("IsShowMeetingViewActive");
                _isButtonCalendarViewActive = false;
                OnPropertyChanged("IsButtonCalendarViewActive");
                if (CurrentMeetingModel != null) CurrentMeetingModel.MeetingRelationsExpanderIsVisible = true;
            }
        }

        #endregion

        #region TaskRelation

        /// <summary>
        /// Removes the relation whose TaskID matches obj, in order: from the stored meeting, from
        /// CurrentMeetingModel.TaskRelations, then from EmailTaskRelationModels. Any exception is
        /// logged through _log.Error and not rethrown, so the command always returns normally.
        /// </summary>
        private void DeleteTaskRelationCommandExecute(object obj)
        {
            lock (_lock)
            {
                CurrentEmailTaskRelationModel = obj as CalendarTaskRelationModel;
                try
                {
                    ResetAllActiveTaskRelationButtons();
                    // This blocks on the async load while holding the lock. The update below is
                    // waited on too, so the UI lists change only after the database write
                    // succeeds.
                    var currentMeeting = _manageDatabaseMeetingContext.GetMeetingAsync(CurrentMeetingModel.ID, false).Result;
                    var currentDbModel = currentMeeting.TaskRelations.FirstOrDefault(x => x.TaskID == CurrentEmailTaskRelationModel.TaskID);
                    currentMeeting.TaskRelations.Remove(currentDbModel);
                    currentMeeting.TaskRelations = currentMeeting.TaskRelations;
                    _manageDatabaseMeetingContext.UpdateMeetingAsync(currentMeeting).Wait();
                    var currentUIModel = CurrentMeetingModel.TaskRelations.FirstOrDefault(x => x.TaskID == CurrentEmailTaskRelationModel.TaskID);
                    CurrentMeetingModel.TaskRelations.Remove(currentUIModel);
                    var taskRelationModelToDelete = EmailTaskRelationModels.FirstOrDefault(x => x.TaskID == CurrentEmailTaskRelationModel.TaskID);
                    EmailTaskRelationModels.Remove(taskRelationModelToDelete);
                    OnPropertyChanged("EmailHasGotTaskRelations");
                    OnPropertyChanged("EmailTaskRelationModels");
                }
                catch (Exception ex)
                {
                    _log.Error(ex.Message, true);
                }
            }
        }

        /// <summary>
        /// A new instance never equals the current one by reference, so the setter always raises a
        /// change and bound editors show an empty relation.
        /// </summary>
        private void CancelTaskRelationCommandExecute()
        {
            lock (_lock)
            {
                ResetAllActiveTaskRelationButtons();
                CurrentEmailTaskRelationModel = new CalendarTaskRelationModel();
            }            
        }

        /// <summary>
        /// Opens the project module filtered to the chosen task; any other argument only logs an
        /// error. The cursor override is cleared in both cases.
        /// </summary>
        private void OnSelectedEmailTaskChangedChangedCommandExecute(object obj)
        {
            lock (_lock)
            {
                if (obj is CalendarTaskRelationModel calendarTaskRelationModel)
                {
                    var calendarTaskModelArg = new MyProjectsParameter
                    {
                        TaskID = calendarTaskRelationModel.TaskID,
                        NaviagtionParameterType = NaviagtionParameterType.FilterTask,
                    };
                    _navigationPanelVM.ProjectCommandExecute(calendarTaskModelArg);
                }
                else
                {
                    _log.Error("The task id could not be open try again please", true);
                }
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// The setter also announces IsGroupBoxTaskRelationsVisible, because that value is derived
        /// from this flag.
        /// </summary>
        public bool IsAddTaskRelationButtonEnabled
        {
            get
            {
                return _isAddTaskRelationButtonEnabled;
            }
            set
            {
                lock (_lock)
                {
                    _isAddTaskRelationButtonEnabled = value;
                    OnPropertyChanged("IsAddTaskRelationButtonEnabled");
                    OnPropertyChanged("IsGroupBoxTaskRelationsVisible");
                }
            }
        }

        /// <summary>
        /// Raises the same derived visibility notice as the add flag, so either mode keeps the
        /// relation box in step.
        /// </summary>
        public bool IsEditTaskRelationButtonEnabled
        {
            get
            {
                return _isEditTaskRelationButtonEnabled;
            }
            set
            {
                _isEditTaskRelationButtonEnabled = value;
                OnPropertyChanged("IsEditTaskRelationButtonEnabled");
                OnPropertyChanged("IsGroupBoxTaskRelationsVisible");
            }
        }

        public bool IsAddNewEmailTaskButtonEnabled
        {
            get
            {
                return _isAddNewEmailTaskButtonEnabled;
            }
            set
            {
                lock (_lock)
                {
                    _isAddNewEmailTaskButtonEnabled = value;
                    OnPropertyChanged("IsAddNewEmailTaskButtonEnabled");
                    OnPropertyChanged("IsGroupBoxAddTaskVisible");
                }
            }
        }

        /// <summary>
        /// Mirrors IsAddNewEmailTaskButtonEnabled; its change notice is raised from that property's
        /// setter.
        /// </summary>
        public bool IsGroupBoxAddTaskVisible
        {
            get
            {
                return IsAddNewEmailTaskButtonEnabled;
            }
        }

        public bool IsGroupBoxTaskRelationsVisible 
        { 
            get 
            {
                // The task relation box stays visible in both add and edit mode.
                return IsAddTaskRelationButtonEnabled || IsEditTaskRelationButtonEnabled;
            } 
        }

        public CalendarTaskRelationModel CurrentEmailTaskRelationModel
        {
            get
            {
                return _currentEmailTaskRelationModel;
            }
            set
            {
                lock (_lock)
                {
                    // The comparison is by reference. Assigning the same instance returns without
                    // a notice, while a different instance with equal values still replaces the
                    // field and notifies.
                    if (ReferenceEquals(value, _currentEmailTaskRelationModel))
                    {
                        return;
                    }

                    _currentEmailTaskRelationModel = value;
                    OnPropertyChanged("CurrentEmailTaskRelationModel");
                }
            }
        }

        public ICommand AddNewEmailTaskCommand => _addNewEmailTaskCommand?.Value;

        public ICommand CancelTaskRelationCommand => _cancelTaskRelationCommand?.Value;
        
        public ICommand AddTaskRelationCommand => _addTaskRelationCommand?.Value;

        public ICommand SaveTaskRelationCommand => _saveTaskRelationCommand?.Value;

        public ICommand DeleteTaskRelationCommand => _deleteTaskRelationCommand.Value;

        public ICommand CreateNewEmailTaskCommand => _createNewEmailTaskCommand?.Value;

        /// <summary>
        /// Checks run in order, and each failure logs and returns before anything is written. A
        /// TaskID of 0 is rejected, then a TaskID already in EmailTaskRelationModels, then a name
        /// longer than 27 characters (27 passes, 28 fails). A null or empty name passes.
        /// </summary>
        private void SaveTaskRelationCommandExecute(object userListView)
        {
            lock (_lock)
            {
                if (CurrentEmailTaskRelationModel.TaskID == 0)
                {
                    _log.Error(string.Format(LanguageEmailTranslator.Instance["Email.TheTaskNumberisEmpty"], 0), true);
                    return;
                }
                if (EmailTaskRelationModels.Any(x => x.TaskID == CurrentEmailTaskRelationModel.TaskID))
                {
                    _log.Error(string.Format(LanguageEmailTranslator.Instance["Email.TheTaskNumber{0}ExistsYet"], CurrentEmailTaskRelationModel.TaskID), true);
                    return;
                }
                if (!string.IsNullOrEmpty(CurrentEmailTaskRelationModel.TaskName))
                {
                    if (CurrentEmailTaskRelationModel.TaskName.Length > 27)
                    {
                        _log.Error(string.Format(LanguageEmailTranslator.Instance["Email.TheTaskRelationName{0}CanNotBelongerThan27Signs"], CurrentEmailTaskRelationModel.TaskID), true);
                        return;
                    }
                }
                // The write happens only while the add button is enabled, and a meeting must be
                // selected.
                if (IsAddTaskRelationButtonEnabled)
                {
                    if (CurrentMeetingModel == null)
                    {
                        _log.Error("Select a meeting before proceed", true);
                        return;
                    }

                    var currentEmailTaskRelation = new TaskRelationOfMeeting
                    {
                        TaskID = CurrentEmailTaskRelationModel.TaskID,
                        TaskName = CurrentEmailTaskRelationModel.TaskName,
                    };
                    // The meeting is reloaded from the database so the relation is appended to the
                    // stored list, and a null list is replaced by a new one. If UpdateMeetingAsync
                    // fails, the error is logged and the method returns before the in-memory
                    // meeting changes.
                    var currentmeeting = _manageDatabaseMeetingContext.GetMeetingAsync(CurrentMeetingModel.ID, false).Result;
                    if (currentmeeting.TaskRelations == null)
                    {
                        currentmeeting.TaskRelations = new List<TaskRelationOfMeeting>();
                    }
                    currentmeeting.TaskRelations.Add(currentEmailTaskRelation);
                    try
                    {
                        _manageDatabaseMeetingContext.UpdateMeetingAsync(currentmeeting).Wait();
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex.Message, true);
                        return;
                    }
                    if (CurrentMeetingModel.TaskRelations == null)
                    {
                        CurrentMeetingModel.TaskRelations = new List<TaskRelationOfMeeting>();
                    }
                    // The Contains check keeps the same relation object from being added to the
                    // in-memory list twice.
                    if (!CurrentMeetingModel.TaskRelations.Contains(currentEmailTaskRelation)) CurrentMeetingModel.TaskRelations.Add(currentEmailTaskRelation);                      
                    // Once the relation models are rebuilt, the change notices are raised and the
                    // relation buttons are reset, which ends add mode.
                    InitializeTaskRelationModels();
                    _log.Info($"The task relation:/{CurrentEmailTaskRelationModel.TaskID}/ was added", true);
                    OnPropertyChanged("EmailTaskRelationModels");
                    OnPropertyChanged("EmailHasGotTaskRelations");
                    ResetAllActiveTaskRelationButtons();                    
                }
            }
        }

        /// <summary>
        /// True only with a selected meeting and the project module enabled in the licence.
        /// </summary>
        public bool TaskRelationExpanderIsAvailable
        {
            get
            {
                return CurrentMeetingModel != null && _manageLicence.IsProjectModuleEnabled;
            }
        }

        public bool EmailHasGotTaskRelations
        {
            get
            {
                // Adds to TaskRelationExpanderIsAvailable's conditions a non-null relation list
                // with at least one entry.
                return EmailTaskRelationModels != null && EmailTaskRelationModels.Count > 0 && CurrentMeetingModel != null && _manageLicence.IsProjectModuleEnabled;
            }
        }

        #endregion
    }
}
