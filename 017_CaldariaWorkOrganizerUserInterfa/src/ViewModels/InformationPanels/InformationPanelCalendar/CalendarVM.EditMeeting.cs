/*
 * Runs the calendar's add-meeting and edit-meeting forms, checks their guest and room lists, finds
 * shared free time and stores the meeting's attachments. The add and edit commands reset or
 * prefill CurrentMeetingModel, subscribe its change event and load attachments. The change handler
 * then revalidates guests and rooms and reruns the free-time search on every relevant edit. The
 * free-time search builds a per-minute busy table for each guest (from ToListString) and each room
 * (from BccListString) on the meeting's day, then collects the minute ranges where enough of them
 * are free. Attachments are copied under GUID file names into a per-meeting folder and recorded by
 * that relative name. Methods that touch shared view state take _lock, and because C# locks are
 * re-entrant they can call one another while holding it on the same thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;
using Caldaria.WorkOrganizer.CommonLayout.Constants;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;
using Caldaria.WorkOrganizer.UserInterface.Models.Calendar;
using Caldaria.WorkOrganizer.Common.Plugins;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelCalendar
{
    internal partial class CalendarVM : BaseMvvmViewModel, ICalendarVM, IDataSynchronizationObserver
    {
        #region methods

        #region business logic Programmerstunden, synchronizuion
        #region ICalendarVM members (helper methods)
        /// <summary>
        /// Replaces the meeting's attachment list with a fresh copy of every file in
        /// EmailAttachmentModels; earlier attachment records on the meeting are dropped, not
        /// merged. Any exception, including a failed copy part way through, is shown to the user and
        /// leaves the list holding only the files added before the failure.
        /// </summary>
        private void CopyMeetingAttachmentsToFolderAndWriteRelativePathToDatabase(Meeting meeting)
        {
            try
            {
                // The new list is assigned before any folder work, so if the meeting folder cannot
                // be made the meeting ends up with no attachments rather than its old ones.
                meeting.Attachments = new List<AttachmentMeeting>();

                // The returned value becomes the parent folder under which each meeting's own
                // folder is created.
                var pathToCalendarMeetingMainDirectoryName = _applicationAgent.PathToCalendarMeetingMainDirectoryName("");
                var meetingGuid = meeting.ID.ToString();
                // A null result means an IOException was logged while creating the folder; the
                // loop below is then skipped and the attachment list stays empty.
                var pathToCalendarMeetingDirectory = GetPathToCalendarMeetingDirectory(pathToCalendarMeetingMainDirectoryName, meeting.ID);
                if (pathToCalendarMeetingDirectory != null)
                {
                    //create attachments folder if not exists
                    var pathToAttachmentFolder = Path.Combine(pathToCalendarMeetingDirectory, Constants.CALENDARMEETINGS_FOLDER_ATTACHMENTS);
                    // If this creation fails it is only logged, and the first File.Copy below then
                    // throws into the outer catch.
                    CreateDocumentsDirectory(pathToAttachmentFolder);
                    var guid = "";
                    var pathToAttachment = "";
                    var extensionHtmlFile = ".html";
                    int counterNewAttachments = 0;
                    foreach (var emailAttachmentModel in EmailAttachmentModels)
                    {
                        // The ".html" start value is overwritten for every file, so each copy
                        // keeps its source extension, e.g. C:\in\report.pdf becomes <guid>.pdf.
                        extensionHtmlFile = Path.GetExtension(emailAttachmentModel.Path);
                        guid = Guid.NewGuid().ToString();
                        counterNewAttachments += 1;
                        var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(emailAttachmentModel.Path);
                        // The GUID name keeps two sources with the same file name from colliding
                        // in the shared attachments folder.
                        pathToAttachment = Path.Combine(pathToAttachmentFolder, guid + extensionHtmlFile);

                        // File.Copy without the overwrite flag throws if the target exists, which
                        // the fresh GUID name makes unlikely.
                        File.Copy(emailAttachmentModel.Path, pathToAttachment);

                        // Path stores only the GUID file name, not the full path, so the location
                        // can be rebuilt from the meeting's folder; Name keeps the original file
                        // name for display.
                        var attachmentMeeting = new AttachmentMeeting()
                        {
                            Name = Path.GetFileName(emailAttachmentModel.Path),
                            FileType = GetDefaultFileTypeIfFileTypeIsAnother(pathToAttachment),
                            Path = guid + extensionHtmlFile,
                            CurrentMeeting = meeting,
                            CurrentMeetingId = meeting.ID,
                            CreatedDate = DateTime.Now,
                            UpdatedDate = DateTime.Now
                        };
                        meeting.Attachments.Add(attachmentMeeting);
                    }
                }
            }
            catch (Exception e)
            {
                // Only the message is logged, so the exception type and stack are lost here.
                _log.Error(e.Message, true);
            }
        }

        /// <summary>
        /// Builds the meeting's folder path from the main folder and the folder name the
        /// application agent gives for this meeting ID, creating the folder if needed. Only
        /// IOException is caught and turned into null; other exceptions, such as
        /// UnauthorizedAccessException, go to the caller.
        /// </summary>
        private string GetPathToCalendarMeetingDirectory(string pathToCalendarMeetingMainDirectoryName, long meetingID)
        {
            string path = null;
            try
            {
                var guid = _applicationAgent.CalendarMeetingFolderName(meetingID);
                path = Path.Combine(pathToCalendarMeetingMainDirectoryName, guid);
                // Directory.CreateDirectory also succeeds on an existing folder; the check just
                // skips the call in the common case.
                if (!Directory.Exists(path))
                {
                    DirectoryInfo di = Directory.CreateDirectory(path);
                }
            }
            catch (IOException e)
            {
                _log.Error(e.Message, true);
                return null;
            }
            return path;
        }
        /// <summary>
        /// Ensures the given folder exists. An IOException is logged and swallowed, so callers get
        /// no signal of failure and meet it later when they write into the folder.
        /// </summary>
        private void CreateDocumentsDirectory(string pathToDirectory)
        {
            try
            {
                if (!Directory.Exists(pathToDirectory))
                {
                    DirectoryInfo di = Directory.CreateDirectory(pathToDirectory);
                }
            }
            catch (IOException e)
            {
                _log.Error(e.Message, true);
            }
        }
        /// <summary>
        /// Maps a file's extension to the first matching FileType in the order checked, so if an
        /// extension matched more than one group, the earlier check wins. Anything unmatched
        /// becomes FileType.Unknown.
        /// </summary>
        public FileType GetDefaultFileTypeIfFileTypeIsAnother(string path)
        {
            // Path.GetExtension keeps the leading dot, e.g. ".pdf", and returns an empty string
            // for a name with no extension.
            var ext = Path.GetExtension(path);
            if (Common.Helper.FileIs(ext, FileType.PDF)) { return FileType.PDF; }
            if (Common.Helper.FileIs(ext, FileType.Text)) { return FileType.Text; }
            if (Common.Helper.FileIs(ext, FileType.Word)) { return FileType.Word; }
            if (Common.Helper.FileIs(ext, FileType.Excel)) { return FileType.Excel; }
            if (Common.Helper.FileIs(ext, FileType.PowerPoint)) { return FileType.PowerPoint; }
            if (Common.Helper.FileIs(ext, FileType.Image)) { return FileType.Image; }
            if (Common.Helper.FileIs(ext, FileType.WWW)) { return FileType.WWW; }
            if (Common.Helper.FileIs(ext, FileType.MsuhAssign)) { return FileType.MsuhAssign; }
            if (Common.Helper.FileIs(ext, FileType.MsuhDevice)) { return FileType.MsuhDevice; }
            if (Common.Helper.FileIs(ext, FileType.MsuhUser)) { return FileType.MsuhUser; }
            else { return FileType.Unknown; }
        }
        /// <summary>
        /// Accepts a token of the form Name_ID: split on '_', there must be exactly two parts and
        /// the second must parse as a long. "Smith.John_42" passes; "Room_A" fails on the number;
        /// "Van_Dijk_7" fails on having three parts. It is used for guest tokens as well as room
        /// tokens. A null argument throws at Split, so callers filter blank entries first.
        /// </summary>
        public bool IsValidRoomFormat(string roomFormatt)
        {
            var result = false;
            var roomArray = roomFormatt.Split('_');
            if (roomArray.Length == 2)
            {
                string roomID = roomArray[1];
                if (!string.IsNullOrEmpty(roomID))
                {
                    // long.TryParse with default styles also accepts a sign and surrounding
                    // whitespace, so "Smith_-5" passes.
                    result = long.TryParse(roomID, out long numericRoomID);
                    return result;
                }
            }
            return false;
        }
        #endregion
        #region Meeting ViewModel (meeting commands execute methods)
        /// <summary>
        /// Opens a blank add-meeting form. It resets the contact buttons, reloads both autocomplete
        /// lists, fills a new MeetingModel with defaults, adds the selected calendar user as a
        /// guest and clears attachments. Any exception is logged with a fixed text instead of its
        /// message.
        /// </summary>
        private void OnAddNewMeetingCommandExecute(object obj)
        {
            try
            {
                lock (_lock)
                {
                    //online email contacts
                    ListOfGuestRoomModels.Clear();
                    IsEmailToContactsButtonActive = false;
                    IsEmailCcContactsButtonActive = false;
                    IsEmailBccContactsButtonActive = false;
                    EmailAutocompleteList = GetEmailAutocompleteList();
                    OnPropertyChanged(nameof(EmailAutocompleteList));
                    //online meeting contacts
                    EmailAutocompleteListGuests = GetEmailAutocompleteListGuests();
                    OnPropertyChanged(nameof(EmailAutocompleteListGuests));

                    // The wait cursor is cleared at the end of the try block only.
                    Mouse.OverrideCursor = Cursors.Wait;
                    SetAllActiveButtonsOnInactive();
                    IsCalendarMainContentActive = true;
                    IsEditTaskButtonEnabled = false;
                    IsAddTaskButtonActive = true;
                    IsAddMeetingViewActive = true;
                    // A new model replaces any meeting that was being edited, so handlers on the
                    // old instance are not carried over; the event is subscribed again below.
                    CurrentMeetingModel = new MeetingModel();
                    CurrentMeetingModel.ResetChangesFromProperties();
                    CurrentMeetingModel.AddNewMeeting = true;
                    CurrentMeetingModel.MessageType = MeetingMessageType.NewMeeting;
                    CurrentMeetingModel.Private = false;
                    CurrentMeetingModel.IsRemoteMeeting = false;
                    CurrentMeetingModel.MeetingPriority = MeetingPriority.Low;
                    CurrentMeetingModel.ReminderInMinutes = 15;
                    CurrentMeetingModel.IsBusinessTravel = false;
                    CurrentMeetingModel.CcListString = string.Empty;
                    CurrentMeetingModel.ToListString = string.Empty;
                    CurrentMeetingModel.BccListString = string.Empty;
                    CurrentMeetingModel.RepeatMeetingType = default(RepeatMeetingType);
                    CurrentMeetingModel.MeetingValidationError = false;
                    CurrentMeetingModel.MeetingValidationWarning = false;
                    CurrentMeetingModel.MeetingValidationCorrect = true;
                    RefreshAddMeAsGuestButton();
                    var dateTimeNow = DateTime.Now;
                    var fromMinute = dateTimeNow.Minute;
                    // Rounds the start down to a multiple of five minutes and zeroes the seconds,
                    // e.g. 10:37:42 gives From 10:35:00 and To 11:35:00.
                    if (fromMinute % 5 != 0)
                    {
                        var rest = fromMinute % 5;
                        fromMinute = fromMinute - rest;
                    }
                    var from = new DateTime(dateTimeNow.Year, dateTimeNow.Month, dateTimeNow.Day, dateTimeNow.Hour, fromMinute, 0);
                    CurrentMeetingModel.From = from;
                    CurrentMeetingModel.To = from.AddHours(1);
                    // Removing the handler before adding it keeps it from being attached twice
                    // when the same model is reused.
                    CurrentMeetingModel.OnGuestsOrEmailsOrFromOrToOrLocalisationChanged -= CurrentMeetingModel_OnGuestsOrEmailsOrFromOrToOrLocalisationChanged;
                    CurrentMeetingModel.OnGuestsOrEmailsOrFromOrToOrLocalisationChanged += CurrentMeetingModel_OnGuestsOrEmailsOrFromOrToOrLocalisationChanged;
                    // Produces the guest token for the current user: spaces become dots and "_ID"
                    // is appended, e.g. last name "Van Dijk", first name "Anna Maria", ID 7 gives
                    // " Van.Dijk.Anna.Maria_7". The leading space becomes an empty entry when the
                    // list is split, and later steps discard it.
                    CurrentMeetingModel.ToListString += $" {SelectedCalendarUser.LastName.Replace(" ", ".")}.{SelectedCalendarUser.FirstName.Replace(" ", ".")}_{SelectedCalendarUser.ID}";
                    // The token is appended with +=, so the change is announced explicitly so the
                    // view updates.
                    CurrentMeetingModel.PropertyChangedTrigger(nameof(CurrentMeetingModel.ToListString));
                    IsAddMeAsGastButtonActive = true;
                    // Attachments from a previously opened meeting must not carry over into the
                    // new one.
                    EmailAttachmentModels.Clear();
                    OnPropertyChanged(nameof(EmailAttachmentModels));
                    InitializeListOfCalendarUserControlMeetings();
                    // The backing fields are written directly, so each change is followed by its
                    // own notification.
                    _isButtonCalendarViewActive = false;
                    OnPropertyChanged(nameof(IsButtonCalendarViewActive));
                    _isButtonCalendarPlanningViewActive = false;
                    OnPropertyChanged(nameof(IsButtonCalendarPlanningViewActive));
                    Mouse.OverrideCursor = null;
                }
            }
            catch (Exception)
            {
                _log.Error("CalendarVM.OnAddNewMeetingCommandExecute.16122023123312188", true);
            }
        }
        /// <summary>
        /// Opens the edit form for the meeting already in CurrentMeetingModel, which must be
        /// non-null. Unlike the add command it has no try/catch, so exceptions reach the command's
        /// caller. It revalidates the model, rebuilds the attachment list from saved records and
        /// refreshes free times.
        /// </summary>
        private void OnEditMeetingCommandExecute(object obj)
        {
            lock (_lock)
            {
                //online email contacts
                ListOfGuestRoomModels.Clear();
                IsEmailToContactsButtonActive = false;
                IsEmailCcContactsButtonActive = false;
                IsEmailBccContactsButtonActive = false;
                EmailAutocompleteList = GetEmailAutocompleteList();
                OnPropertyChanged(nameof(EmailAutocompleteList));
                //online meeting contacts
                EmailAutocompleteListGuests = GetEmailAutocompleteListGuests();
                OnPropertyChanged(nameof(EmailAutocompleteListGuests));

                Mouse.OverrideCursor = Cursors.Wait;
                SetAllActiveButtonsOnInactive();
                IsCalendarMainContentActive = true;
                // IsEditTaskButtonEnabled doubles as the edit-mode flag:
                // RefreshFindFreeTimesOfSelectedGuestsAndRooms uses it to leave this meeting's own
                // ID out of the busy tables, so the meeting does not block its own slot.
                IsEditTaskButtonEnabled = true;
                IsAddTaskButtonActive = false;
                IsAddMeetingViewActive = false;
                IsEditMeetingViewActive = true;
                // The model is reset before the handler is resubscribed and revalidated, so stale
                // change flags do not leak into this edit session.
                CurrentMeetingModel.ResetChangesFromProperties();
                CurrentMeetingModel.OnGuestsOrEmailsOrFromOrToOrLocalisationChanged -= CurrentMeetingModel_OnGuestsOrEmailsOrFromOrToOrLocalisationChanged;
                CurrentMeetingModel.OnGuestsOrEmailsOrFromOrToOrLocalisationChanged += CurrentMeetingModel_OnGuestsOrEmailsOrFromOrToOrLocalisationChanged;
                CurrentMeetingModel.AddNewMeeting = false;
                CurrentMeetingModel.RepeatMeetingType = default(RepeatMeetingType);
                CurrentMeetingModel.MeetingValidationError = false;
                CurrentMeetingModel.MeetingValidationWarning = false;
                CurrentMeetingModel.MeetingValidationCorrect = true;

                //add me as guest button
                var currentMeetingGuesList = CurrentMeetingModel.ToListString.Split(new[] { ' ', ';' }).ToList().Distinct().ToList();
                if (currentMeetingGuesList != null && currentMeetingGuesList.Count > 0)
                {
                    // The current user counts as a guest only when a whole token equals their
                    // token exactly; a substring inside another name does not match. This block
                    // only switches the button on and never switches it off.
                    var guestName = $"{SelectedCalendarUser.LastName.Replace(" ", ".")}.{SelectedCalendarUser.FirstName.Replace(" ", ".")}_{SelectedCalendarUser.ID}".Trim();
                    if (currentMeetingGuesList.Any(x => x.Trim().Length == guestName.Length && x.Trim() == guestName))
                    {
                        if (CurrentMeetingModel.ToListString.Contains(guestName))
                        {
                            IsAddMeAsGastButtonActive = true;
                        }
                    }
                }

                //initialize attachments
                CurrentMeetingModel.CallOnGuestsOrEmailsOrFromOrToOrLocalisationChanged();
                // The attachment list is cleared before it is refilled from the saved records,
                // because InitializeAttachmentOfSelectedMeetingModel only appends.
                EmailAttachmentModels.Clear();
                OnPropertyChanged(nameof(EmailAttachmentModels));
                InitializeAttachmentOfSelectedMeetingModel();
                // The search runs with edit mode already on, so the meeting's own time is not
                // shown as busy.
                RefreshFindFreeTimesOfSelectedGuestsAndRooms();
                Mouse.OverrideCursor = null;
            }
        }

        #endregion
        #region Meeting ViewModel (meeting changed methods)
        /// <summary>
        /// Reacts to changes in guests, e-mails, times or location. e is expected to be a
        /// MeetingEventConfiguration whose MeetingEventValueType selects the follow-up. Validation
        /// runs for every call, even when e is null or of another type. GuestsValue and
        /// LocalizationValue update the conflict control and rerun the free-time search. FromValue
        /// and ToValue rebuild the calendar meetings, toggle Refresh, warn on a non-positive
        /// duration and rerun the search.
        /// </summary>
        private void CurrentMeetingModel_OnGuestsOrEmailsOrFromOrToOrLocalisationChanged(object sender, object e)
        {
            lock (_lock)
            {
                var meetingEventConfiguration = e as MeetingEventConfiguration;
                // Contact and room lookup is skipped for location edits and for calls without a
                // MeetingEventConfiguration.
                if (meetingEventConfiguration != null && meetingEventConfiguration.MeetingEventValueType != MeetingEventValueType.LocalizationValue)
                {
                    FindEmailContactsRooms();
                }

                //clear room model view
                ListOfGuestRoomModels.Clear();

                //room target
                var roomError = string.Empty;
                // Both checks run before any flag is set, so the three branches below cover all
                // four valid/invalid pairs and exactly one of them applies.
                var roomIsbValid = ValidateRooms(ref roomError);
                //guest target
                var guestError = string.Empty;
                var guestIsbValid = ValidateGuests(ref guestError);

                // Exactly one check failed: this is a warning, with the room message before the
                // guest message in the tooltip. Because the passing check's text is included too,
                // the tooltip may contain an empty line.
                if ((roomIsbValid == true && guestIsbValid == false) || (roomIsbValid == false && guestIsbValid == true))
                {
                    CurrentMeetingModel.MeetingValidationError = false;
                    CurrentMeetingModel.MeetingValidationWarning = true;
                    CurrentMeetingModel.MeetingValidationCorrect = false;
                    CurrentMeetingModel.MeetingValidationToolTip = roomError + Environment.NewLine;
                    CurrentMeetingModel.MeetingValidationToolTip += guestError;
                    OnPropertyChanged("ListOfGuestRoomModels");
                }

                // Both checks failed: this is an error, with the guest message listed first.
                if (roomIsbValid == false && guestIsbValid == false)
                {
                    CurrentMeetingModel.MeetingValidationError = true;
                    CurrentMeetingModel.MeetingValidationWarning = false;
                    CurrentMeetingModel.MeetingValidationCorrect = false;
                    CurrentMeetingModel.MeetingValidationToolTip = guestError + Environment.NewLine;
                    CurrentMeetingModel.MeetingValidationToolTip += roomError;
                    OnPropertyChanged("ListOfGuestRoomModels");
                }
                if (roomIsbValid == true && guestIsbValid == true)
                {
                    CurrentMeetingModel.MeetingValidationError = false;
                    CurrentMeetingModel.MeetingValidationWarning = false;
                    CurrentMeetingModel.MeetingValidationCorrect = true;
                    CurrentMeetingModel.MeetingValidationToolTip = "Rooms and guests are correct." + Environment.NewLine;
                    OnPropertyChanged("ListOfGuestRoomModels");
                }

                // When the room list holds at least one valid room token, the allowed conflict
                // count goes back to 0 and its control is hidden. Without rooms the control is
                // shown so the user can allow conflicts among guests.
                if (e is MeetingEventConfiguration meetingEvent && (meetingEvent.MeetingEventValueType == MeetingEventValueType.LocalizationValue
                        || meetingEvent.MeetingEventValueType == MeetingEventValueType.GuestsValue))
                {
                    // Rooms are read from BccListString; the same Name_ID rule filters out blanks
                    // and other entries.
                    var validRoomModels = CurrentMeetingModel.BccListString?.Split(new char[] { ';', ' ' }).ToList().Where(x => !string.IsNullOrWhiteSpace(x) && IsValidRoomFormat(x)).ToList().Distinct().ToList();
                    if (validRoomModels != null && validRoomModels.Count() > 0)
                    {
                        CountOfFreeTimeConflicts = 0;
                        IsCountOfFreeTimeConflictsControlVisible = false;
                    }
                    else
                    {
                        IsCountOfFreeTimeConflictsControlVisible = true;
                    }

                    RefreshFindFreeTimesOfSelectedGuestsAndRooms();
                }
                if (e is MeetingEventConfiguration meetingFromToEvent && (meetingFromToEvent.MeetingEventValueType == MeetingEventValueType.FromValue
                        || meetingFromToEvent.MeetingEventValueType == MeetingEventValueType.ToValue))
                {
                    // A time change moves the meeting, so the calendar user-control meetings are
                    // rebuilt for the new range.
                    InitializeListOfCalendarUserControlMeetings();
                }
                // Same exact-token check as in the edit command, repeated so that adding the
                // current user by hand also turns the button on.
                if (e is MeetingEventConfiguration meetingEventTestForGuest && meetingEventTestForGuest.MeetingEventValueType == MeetingEventValueType.GuestsValue)
                {
                    var currentMeetingGuesList = CurrentMeetingModel.ToListString.Split(new[] { ' ', ';' }).ToList().Distinct().ToList();
                    if (currentMeetingGuesList != null && currentMeetingGuesList.Count > 0)
                    {
                        var guestName = $"{SelectedCalendarUser.LastName.Replace(" ", ".")}.{SelectedCalendarUser.FirstName.Replace(" ", ".")}_{SelectedCalendarUser.ID}".Trim();
                        if (currentMeetingGuesList.Any(x => x.Trim().Length == guestName.Length && x.Trim() == guestName))
                        {
                            if (CurrentMeetingModel.ToListString.Contains(guestName))
                            {
                                IsAddMeAsGastButtonActive = true;
                            }
                        }
                    }
                }
                if (e is MeetingEventConfiguration meetingFromToEventConfiguration && (meetingFromToEventConfiguration.MeetingEventValueType == MeetingEventValueType.FromValue
                        || meetingFromToEventConfiguration.MeetingEventValueType == MeetingEventValueType.ToValue))
                {
                    if (CurrentMeetingModel != null)
                    {
                        // Flipping Refresh changes its value on every time edit, whatever it was
                        // before.
                        CurrentMeetingModel.Refresh = !CurrentMeetingModel.Refresh;
                        // A zero or negative duration is only logged as a warning; the values are
                        // kept and the search below still runs.
                        if (!CurrentMeetingModel.DurationIsBiggerThanZero)
                        {
                            _log.Warning("Duration must be bigger than 0", true);
                        }
                    }
                    RefreshFindFreeTimesOfSelectedGuestsAndRooms();
                }
            }
        }
        #endregion
        #region Meeting ViewModel (FindFreeTime methods in meeting)
        /// <summary>
        /// Builds one busy-minute table per guest and room, then recomputes free intervals with the
        /// current allowed conflict count. Guests come from ToListString and rooms from
        /// BccListString; only distinct Name_ID tokens are used. Only meetings whose From falls on
        /// the same date as the current meeting's From, and that are not marked Removed, count.
        /// </summary>
        private void RefreshFindFreeTimesOfSelectedGuestsAndRooms()
        {
            lock (_lock)
            {
                // Keys are FreeTimeUserRoom(id, flag): true marks a guest and false a room, so the
                // same numeric ID can appear once as each.
                Dictionary<FreeTimeUserRoom, bool[]> userroomWithMeetings = new Dictionary<FreeTimeUserRoom, bool[]>();

                var validGuestModels = CurrentMeetingModel.ToListString?.Split(new char[] { ';', ' ' }).ToList().Where(x => !string.IsNullOrWhiteSpace(x) && IsValidRoomFormat(x)).ToList().Distinct().ToList();
                if (validGuestModels != null && validGuestModels.Count() > 0)
                {
                    foreach (var guest in validGuestModels)
                    {
                        if (!string.IsNullOrEmpty(guest))
                        {
                            string guestName = guest;
                            var guestArray = guestName.Split('_');
                            string guestID = guestArray[1];
                            // Indexing [1] before the length check cannot fail here, because
                            // IsValidRoomFormat already required exactly two parts.
                            if (guestArray.Length == 2)
                            {
                                // A token whose ID matches no user in the database is silently
                                // left out of the search.
                                var user = _manageDatabaseMeetingContext.GetUser(Convert.ToInt64(guestID));
                                if (user != null)
                                {
                                    List<Meeting> userFromDBMeetings = new List<Meeting>();
                                    // In edit mode the meeting being edited is left out so its
                                    // stored time is not counted as a conflict with itself.
                                    if (IsEditTaskButtonEnabled)
                                    {
                                        // As with the rooms below, only the guest's meetings on
                                        // the meeting's date mark minutes busy.
                                        userFromDBMeetings = user.Meetings.Where(x => x.From.Date == CurrentMeetingModel.From.Date && x.MessageType != MeetingMessageType.Removed && x.ID != CurrentMeetingModel.ID).ToList();
                                    }
                                    else
                                    {
                                        userFromDBMeetings = user.Meetings.Where(x => x.From.Date == CurrentMeetingModel.From.Date && x.MessageType != MeetingMessageType.Removed).ToList();
                                    }
                                    userroomWithMeetings.Add(new FreeTimeUserRoom(guestID, true), GetMeetingsTable(userFromDBMeetings));
                                }
                            }
                        }
                    }
                }
                var validRoomModels = CurrentMeetingModel.BccListString?.Split(new char[] { ';', ' ' }).ToList().Where(x => !string.IsNullOrWhiteSpace(x) && IsValidRoomFormat(x)).ToList().Distinct().ToList();
                if (validRoomModels != null && validRoomModels.Count() > 0)
                {
                    foreach (var room in validRoomModels)
                    {
                        if (!string.IsNullOrEmpty(room))
                        {
                            string roomName = room;
                            var roomArray = roomName.Split('_');
                            string roomID = roomArray[1];
                            if (roomArray.Length == 2)
                            {
                                // .Result blocks this thread, while it holds _lock, until the room
                                // lookup finishes.
                                var dbRoom = _manageDatabaseMeetingContext.GetRoomAsync(Convert.ToInt64(roomID), false).Result;
                                if (dbRoom != null)
                                {
                                    List<Meeting> roomFromDBMeetings = new List<Meeting>();
                                    if (IsEditTaskButtonEnabled)
                                    {
                                        roomFromDBMeetings = dbRoom.Meetings.Where(x => x.From.Date == CurrentMeetingModel.From.Date && x.MessageType != MeetingMessageType.Removed && x.ID != CurrentMeetingModel.ID).ToList();
                                    }
                                    else
                                    {
                                        roomFromDBMeetings = dbRoom.Meetings.Where(x => x.From.Date == CurrentMeetingModel.From.Date && x.MessageType != MeetingMessageType.Removed).ToList();
                                    }
                                    // Rooms with no meetings that day still get an all-free table,
                                    // so they count towards the total.
                                    userroomWithMeetings.Add(new FreeTimeUserRoom(roomID, false), GetMeetingsTable(roomFromDBMeetings));
                                }
                            }
                        }
                    }
                }

                // This is the number of guests and rooms actually found, and so the upper limit
                // the user can choose for allowed conflicts.
                MaximalCountOfFreeTimeConflicts = userroomWithMeetings.Count();
                var findFreeTimes = GetFindFreeTimes(userroomWithMeetings, CountOfFreeTimeConflicts);
                // With an empty result InitializeListOfFindFreeTimeModels is not called, so the
                // previously shown intervals are not replaced here.
                if (findFreeTimes != null && findFreeTimes.Count > 0)
                {
                    InitializeListOfFindFreeTimeModels(findFreeTimes);
                }
            }
        }
        /// <summary>
        /// Scans minutes 1 to 1440 of the day and returns each maximal run of minutes in which
        /// enough guests and rooms are free, each tagged with the allowed conflict count. Minute 0
        /// is never checked.
        /// </summary>
        private List<FindFreeTime> GetFindFreeTimes(Dictionary<FreeTimeUserRoom, bool[]> userroomWithMeetings, int countOfFreeTimeConflicts)
        {
            var resultTiemIntervals = new List<FindFreeTime>();
            var count = countOfFreeTimeConflicts;
            var allTimes = userroomWithMeetings.Count;
            // The required number of free entries is the total minus the allowed conflicts, but
            // only when the total is larger; otherwise all entries must be free. E.g. 3 entries
            // with 1 allowed conflict need 2 free, while 2 entries with 2 allowed still need 2
            // free.
            if (allTimes > count)
            {
                allTimes = allTimes - count;
            }
            // 0 is used as "no run open", which works because minutes start at 1.
            int startFrom = 0;
            int endTo = 0;
            for (var minuteCounter = 1; minuteCounter < 1441; minuteCounter++)
            {
                int counterWithoutMeeting = 0;
                // The inner loop stops early once enough free entries are found, since the count
                // only matters up to the threshold.
                foreach (var minuteTableWithMeeringsFalseValue in userroomWithMeetings.Values)
                {
                    if (!minuteTableWithMeeringsFalseValue[minuteCounter])
                        counterWithoutMeeting++;

                    if (counterWithoutMeeting >= allTimes)
                    {
                        break;
                    }
                }
                // With an empty dictionary the threshold is 0 and every minute qualifies, giving
                // one interval from 1 to 1440.
                if (counterWithoutMeeting >= allTimes)
                {
                    if (startFrom == 0)
                        startFrom = minuteCounter;

                    // A run still open at the last minute is closed here, because no later busy
                    // minute will close it.
                    if (minuteCounter == 1440)
                    {
                        endTo = minuteCounter;
                        resultTiemIntervals.Add(new FindFreeTime(startFrom, endTo, count));
                    }
                }
                else
                {
                    // The first busy minute after a run closes it at the previous minute. E.g. if
                    // a single guest is busy from 0 to 600, the run starts at 601 and is closed at
                    // 1440 by the branch above, giving (601, 1440).
                    if (startFrom > 0)
                    {
                        if (endTo == 0)
                            endTo = minuteCounter - 1;

                        if (startFrom > 0 && endTo > 0)
                        {
                            resultTiemIntervals.Add(new FindFreeTime(startFrom, endTo, count));
                            startFrom = 0;
                            endTo = 0;
                        }
                    }


                }
            }
            return resultTiemIntervals;
        }
        /// <summary>
        /// Turns meetings into a 1441-slot table indexed by minutes since midnight, where true
        /// means busy. Each meeting marks every minute from its start through its end, end
        /// included, so 09:30–10:00 marks slots 570 to 600, 31 in all.
        /// </summary>
        private bool[] GetMeetingsTable(List<Meeting> userFromDBMeetings)
        {
            bool[] tableWithMeetings = new bool[1441];
            //user data from database
            if (userFromDBMeetings != null && userFromDBMeetings.Count > 0)
            {
                int valueFrom = 0;
                int valueTo = 0;
                foreach (var m in userFromDBMeetings)
                {
                    // Both branches give hour * 60 + minute, because the hour part is 0 in the
                    // first case.
                    if (m.From.Hour == 0)
                    {
                        valueFrom = m.From.Minute;
                    }
                    else
                    {
                        valueFrom = m.From.Hour * 60 + m.From.Minute;
                    }

                    if (m.To.Hour == 0)
                    {
                        if (m.To.Hour == 0)
                            valueTo = m.To.Minute;
                    }
                    else
                    {
                        valueTo = m.To.Hour * 60 + m.To.Minute;
                    }
                    // The do-while always marks the start minute, even when the end is not after
                    // the start.
                    do
                    {
                        tableWithMeetings[valueFrom] = true;
                        valueFrom = valueFrom + 1;
                    }
                    while (valueFrom <= valueTo);
                }
            }
            return tableWithMeetings;
        }
        #endregion
        #region Meeting ViewModel (attachement methods in meeting)
        /// <summary>
        /// Appends one EmailAttachmentModel per saved attachment of the current meeting, marked as
        /// not new so it is not copied again. The list is not cleared here, so callers clear it
        /// first.
        /// </summary>
        private void InitializeAttachmentOfSelectedMeetingModel()
        {
            lock (_lock)
            {
                if (CurrentMeetingModel.Attachments != null && CurrentMeetingModel.Attachments.Count() > 0)
                {
                    foreach (var attachmentMeeting in CurrentMeetingModel.Attachments)
                    {
                        EmailAttachmentModel model = new EmailAttachmentModel();
                        model.ID = attachmentMeeting.ID;
                        model.Name = attachmentMeeting.Name;
                        model.Path = attachmentMeeting.Path;
                        model.IsNewAttachment = false;
                        // Both Path and PathWithGuid receive the stored GUID file name relative to
                        // the meeting's attachments folder, not a full path.
                        model.PathWithGuid = attachmentMeeting.Path;

                        EmailAttachmentModels.Add(model);
                    }
                }
                // The notification is raised even when there are no attachments, so a cleared list
                // still refreshes the view.
                OnPropertyChanged(nameof(EmailAttachmentModels));
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
