/*
 * Saves the meeting being edited in the calendar panel, then mails it to its Cc recipients, and
 * also handles deleting a meeting, under the shared _lock. The send command first validates the
 * model, then inserts new meetings (add mode) or updates the stored one and inserts repeat copies
 * (edit mode), with extra copies for repeats and following days. It then adds the entered Cc and
 * To entries to the selected user's two autocomplete lists and persists them. Finally it rebuilds
 * the day list and sets the panel's visibility flags, and in some paths forwards an email request
 * to the navigation panel. Delete marks the stored meeting Removed instead of erasing it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Question;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;
using Caldaria.WorkOrganizer.UserInterface.Models.Attachment;
using Caldaria.WorkOrganizer.UserInterface.Models.Calendar;
using MvvmDialogs;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelCalendar
{
    internal partial class CalendarVM : BaseMvvmViewModel, ICalendarVM, IDataSynchronizationObserver
    {
        #region Private Methods
        
        /// <summary>
        /// Command handler for saving a meeting. Each validation failure logs, resets the wait
        /// cursor and returns early; those returns sit outside the try, so its finally block would
        /// not clear the cursor for them.
        /// </summary>
        private void OnSendEmailCommandExecute(object obj)
        {
            // Serializes this handler with the delete handler and any other code locking _lock.
            // Monitor locks are reentrant on the same thread.
            lock (_lock)
            {
                // Shows the wait cursor while all later steps run synchronously; every exit path
                // sets it back to null.
                Mouse.OverrideCursor = Cursors.Wait;
                // A subject that is null, empty or only whitespace is rejected, since Trim turns "
                // " into an empty string.
                if (CurrentMeetingModel.Subject == null || string.IsNullOrEmpty(CurrentMeetingModel.Subject.Trim()))
                {
                    _log.Error(LanguageTranslator.Instance["Meeting.SubjectCanNotBeEmpty"], true);
                    Mouse.OverrideCursor = null;
                    return;
                }

                if (!CurrentMeetingModel.DurationIsBiggerThanZero)
                {
                    _log.Error("Duration must be bigger than 0", true);
                    Mouse.OverrideCursor = null;
                    return;
                }

                // From must not be later than To, and both must fall on the same calendar day. For
                // example 23:00 to 01:00 on the next day fails the Day comparison even though From
                // < To.
                if (CurrentMeetingModel.From > CurrentMeetingModel.To 
                    || CurrentMeetingModel.From.Year != CurrentMeetingModel.To.Year
                    || CurrentMeetingModel.From.Month != CurrentMeetingModel.To.Month
                    || CurrentMeetingModel.From.Day != CurrentMeetingModel.To.Day)
                {
                    _log.Error(
                        LanguageTranslator.Instance[
                            "Meeting.DateFromMustBeSmalleThanToOrSelectedDayFromAndToAreNotEqual"], true);
                    Mouse.OverrideCursor = null;
                    return;
                }

                if (!ValidateEmailMessage(CurrentMeetingModel))
                {
                    _log.Error("Check emails... the format is wrong", true);
                    Mouse.OverrideCursor = null;
                    return;
                }

                if (!MeetingHasAtLeasOneGuest(CurrentMeetingModel))
                {
                    _log.Error("Meeting has to have at least one guest", true);
                    Mouse.OverrideCursor = null;
                    return;
                }

                if (!ValidateGuestsMessage(CurrentMeetingModel))
                {
                    _log.Error("Check guests... the format is wrong", true);
                    Mouse.OverrideCursor = null;
                    return;
                }
                
                try
                {
                    // The add flag chooses inserting brand-new rows; the edit flag chooses
                    // updating the existing row. If neither is set, nothing is written, but the
                    // autocomplete and view-state steps below still run.
                    if (IsAddTaskButtonActive)
                    {
                        var itemFrom = CurrentMeetingModel.From;
                        var itemTo = CurrentMeetingModel.To;

                        // Counts the inserts done by the do-while. The loop runs RepeatWeeklyCount
                        // + 1 times, so at least once even when the count is 0.
                        var recurence = 0;

                        do
                        {
                            // Each pass inserts one row at the current shifted dates and
                            // overwrites CurrentMeetingModel.ID. After the loop the model holds
                            // the ID of the last row inserted.
                            var meetingID = AddNewMeetingIntoDatabase(CurrentMeetingModel, itemFrom, itemTo);
                            CurrentMeetingModel.ID = meetingID;
                            _log.Info(string.Format(LanguageTranslator.Instance["Calendar.TheNewMeetingWasAdded"], CurrentMeetingModel.ID), true);
                            
                            // Weekly example: RepeatWeeklyCount = 2 starting Monday 10:00 inserts
                            // Monday, Monday+7 and Monday+14. If RepeatMeetingType is none of the
                            // three handled types, the dates stay the same and every pass inserts
                            // at the same times.
                            if (CurrentMeetingModel.RepeatMeetingType == RepeatMeetingType.Weekly)
                            {
                                itemFrom = itemFrom.AddDays(7);
                                itemTo = itemTo.AddDays(7);
                            }

                            if (CurrentMeetingModel.RepeatMeetingType == RepeatMeetingType.Monthly)
                            {
                                // AddMonths clamps to the month's last day, and the shifts build
                                // on the previous result. So Jan 31 becomes Feb 28 (or 29), and
                                // the next step gives Mar 28, not Mar 31.
                                itemFrom = itemFrom.AddMonths(1);
                                itemTo = itemTo.AddMonths(1);
                            }

                            if (CurrentMeetingModel.RepeatMeetingType == RepeatMeetingType.Yearly)
                            {
                                itemFrom = itemFrom.AddYears(1);
                                itemTo = itemTo.AddYears(1);
                            }

                            recurence += 1;
                        }
                        while (recurence < CurrentMeetingModel.RepeatWeeklyCount + 1);

                        // Following-day copies restart from the original dates rather than the
                        // last repeat. With NextDaysCount = 3 they land on From+1, From+2 and
                        // From+3; the original day itself is not inserted again here.
                        itemFrom = CurrentMeetingModel.From;
                        itemTo = CurrentMeetingModel.To;
                        for (int dayItemIndex = 0; dayItemIndex < CurrentMeetingModel.NextDaysCount; dayItemIndex++)
                        {
                            itemFrom = itemFrom.AddDays(1);
                            itemTo = itemTo.AddDays(1);
                            var meetingID = AddNewMeetingIntoDatabase(CurrentMeetingModel, itemFrom, itemTo);
                            CurrentMeetingModel.ID = meetingID;
                            _log.Info(string.Format(LanguageTranslator.Instance["Calendar.TheNewMeetingWasAdded"], CurrentMeetingModel.ID), true);
                        }
                    }
                    else if (IsEditTaskButtonEnabled)
                    {
                        // Loads the stored entity and blocks on it synchronously, then copies the
                        // edited model's values onto it before the update is awaited with Wait.
                        var meetingItem = GetMeetingAsyncSave(CurrentMeetingModel.ID).Result;
                        meetingItem = MapUpdateMeeting(meetingItem, CurrentMeetingModel);
                        _manageDatabaseMeetingContext.UpdateMeetingAsync(meetingItem).Wait();
                        _log.Info(string.Format(LanguageTranslator.Instance["Calendar.TheMeetingWasUpdated"], CurrentMeetingModel.ID), true);
                        var itemFrom = CurrentMeetingModel.From;
                        var itemTo = CurrentMeetingModel.To;
                        // In edit mode the existing row already covers the first date, so this
                        // loop inserts only RepeatWeeklyCount copies. It shifts before inserting,
                        // so the first copy is one period after From.
                        for (int index = 0; index < CurrentMeetingModel.RepeatWeeklyCount; index++)
                        {
                            if (CurrentMeetingModel.RepeatMeetingType == RepeatMeetingType.Weekly)
                            {
                                itemFrom = itemFrom.AddDays(7);
                                itemTo = itemTo.AddDays(7);
                            }

                            if (CurrentMeetingModel.RepeatMeetingType == RepeatMeetingType.Monthly)
                            {
                                itemFrom = itemFrom.AddMonths(1);
                                itemTo = itemTo.AddMonths(1);
                            }

                            if (CurrentMeetingModel.RepeatMeetingType == RepeatMeetingType.Yearly)
                            {
                                itemFrom = itemFrom.AddYears(1);
                                itemTo = itemTo.AddYears(1);
                            }

                            var meetingID = AddNewMeetingIntoDatabase(CurrentMeetingModel, itemFrom, itemTo);
                            CurrentMeetingModel.ID = meetingID;
                            _log.Info(string.Format(LanguageTranslator.Instance["Calendar.TheNewMeetingWasAdded"], CurrentMeetingModel.ID), true);
                        }
                        
                        itemFrom = CurrentMeetingModel.From;
                        itemTo = CurrentMeetingModel.To;
                        for (int dayItemIndex = 0; dayItemIndex < CurrentMeetingModel.NextDaysCount; dayItemIndex++)
                        {
                            itemFrom = itemFrom.AddDays(1);
                            itemTo = itemTo.AddDays(1);
                            var meetingID = AddNewMeetingIntoDatabase(CurrentMeetingModel, itemFrom, itemTo);
                            CurrentMeetingModel.ID = meetingID;
                            _log.Info(string.Format(LanguageTranslator.Instance["Calendar.TheNewMeetingWasAdded"], CurrentMeetingModel.ID), true);
                        }
                    }

                    var ccList = CurrentMeetingModel.CcListString?.Split(new []{';', ' '}).ToList().Where(x => !string.IsNullOrWhiteSpace(x)).Distinct().ToList();
                    if (ccList != null && ccList.Count() > 0)
                    {
                        foreach (var itemCc in ccList)
                        {
                            if(!string.IsNullOrEmpty(itemCc)) AddEmailsToEmailsAutocompleteList(itemCc);
                        }
                    }
                    // Writes the user record only if an add call above actually appended a new
                    // address, as tracked by the shared flag.
                    SaveEmailsToEmailsAutocompleteList();

                    // To entries go to the separate guests autocomplete list, not the email one.
                    var toList = CurrentMeetingModel.ToListString?.Split(new []{';', ' '}).ToList().Where(x => !string.IsNullOrWhiteSpace(x)).Distinct().ToList();
                    if (toList != null && toList.Count() > 0)
                    {
                        foreach (var itemTo in toList)
                        {
                            if(!string.IsNullOrEmpty(itemTo)) AddEmailsToEmailsAutocompleteListGuests(itemTo);
                        }
                    }
                    SaveEmailsToEmailsAutocompleteListGuests();

                    IsTaskShowViewActive = true;
                    IsEmailToContactsButtonActive = false;
                    IsEmailCcContactsButtonActive = false;
                    IsEmailBccContactsButtonActive = false;
                    if (CurrentMeetingModel != null)
                    {
                        // Detaches the change handler from the current model before the day list
                        // is rebuilt.
                        CurrentMeetingModel.OnGuestsOrEmailsOrFromOrToOrLocalisationChanged -= CurrentMeetingModel_OnGuestsOrEmailsOrFromOrToOrLocalisationChanged;
                    }

                    // Keeps the meeting ID from before the list refresh, so it can be found again
                    // in the rebuilt list in the edit branch.
                    var curenMeetingModelID = CurrentMeetingModel.ID;
                    InitializeListOfCurrentDayPLusOneMeetingModels();
                        // Reads the changed-fields flag before the branches below, which may
                        // select another model. The edit branch uses this value to decide whether
                        // to send the email.
                        var emailFromToLocalisationChanged = CurrentMeetingModel.EmailsFromToLocalisationChanged;

                    if (IsAddTaskButtonActive)
                    {
                        #region Add

                        // Add-mode follow-up: the flags are switched off first, then the new
                        // meeting is reloaded to decide which views stay visible.
                        SetAllActiveButtonsOnInactive();
                        IsEditTaskButtonEnabled = false;
                        IsAddTaskButtonActive = false;
                        
                        // Reloads the last inserted meeting by the ID left on CurrentMeetingModel
                        // and maps it as a right-panel item.
                        var result = _manageDatabaseMeetingContext.GetMeetingAsync(CurrentMeetingModel.ID, false).Result;
                        var updatedMeetingModel = GetMeetingModelFromMeeting(result, MeetingSourceType.ComesFromRightPanel);
                        // The new meeting is selected and shown only when it maps to a model,
                        // passes the history-type check, is Accepted, and lists the selected
                        // calendar user as a guest. Otherwise all meeting views are hidden.
                        if (updatedMeetingModel != null
                            && ValidHistoryMeetingType(updatedMeetingModel)
                            && updatedMeetingModel.DecisionType == MeetingDecisionType.Accepted
                            && updatedMeetingModel.Guests.Any(x => x.UserID == SelectedCalendarUser.ID))
                        {
                            OnSelectedRightColumnMeetingModelChangedCommandExecute(updatedMeetingModel);
                            if(updatedMeetingModel != null) updatedMeetingModel.IsItemSelected = true;
                            SetAllActiveButtonsOnInactive();
                            IsEditTaskButtonEnabled = false;
                            IsAddTaskButtonActive = false;
                            IsTaskShowViewActive = true;
                            IsShowMeetingViewActive = true;
                            IsCalendarMainContentActive = true;
                        }
                        else
                        {
                            SetAllActiveButtonsOnInactive();
                            IsEditTaskButtonEnabled = false;
                            IsAddTaskButtonActive = false;
                            IsTaskShowViewActive = false;
                            IsShowMeetingViewActive = false;
                            IsCalendarMainContentActive = false;
                        }
                        // In add mode the email step is always attempted; inside it, nothing is
                        // sent when there are no Cc recipients.
                        SendMeetingToEmailGuests();

                        #endregion
                    }
                    else if (!LeftColumnMeetingmodelWasSelected && (RightColumnMeetingmodelWasSelected || IsEditTaskButtonEnabled))
                    {
                        #region EditRight

                        // Edit from the right column or edit mode: finds the saved meeting in the
                        // refreshed list by the ID kept earlier and selects it. If it is not
                        // found, null is passed on and IsItemSelected is not set.
                        var updatedMeetingModel = ListOfCurrentDayPLusOneMeetingModels.FirstOrDefault(x => x.ID == curenMeetingModelID);
                        
                        OnSelectedRightColumnMeetingModelChangedCommandExecute(updatedMeetingModel);
                        if(updatedMeetingModel != null) updatedMeetingModel.IsItemSelected = true;
                        SetAllActiveButtonsOnInactive();
                        IsEditTaskButtonEnabled = false;
                        IsAddTaskButtonActive = false;

                        // This split keeps empty pieces, unlike the earlier ones, so each entry is
                        // trimmed in the comparison below.
                        var toItems = CurrentMeetingModel.ToListString.Split(new []{' ', ';'}).Distinct().ToList();
                        if (toItems != null && toItems.Count > 0)
                        {
                            // Builds the selected user's guest token as LastName.FirstName_ID,
                            // with spaces turned into dots. For example LastName "van Dyke",
                            // FirstName "Anna" and ID 7 give "van.Dyke.Anna_7".
                            var guestName = $"{SelectedCalendarUser.LastName.Replace(" ", ".")}.{SelectedCalendarUser.FirstName.Replace(" ", ".")}_{SelectedCalendarUser.ID}".Trim();
                            // Only an exact token match counts, so "van.Dyke.Anna_71" does not
                            // match "van.Dyke.Anna_7". On a match, the add-me-as-guest button and
                            // the meeting views are turned on.
                            if (toItems.Any(x => x.Trim().Length == guestName.Length && x.Trim() == guestName))
                            {
                                if (CurrentMeetingModel.ToListString.Contains(guestName))
                                {
                                    IsAddMeAsGastButtonActive = true;
                                    IsCalendarMainContentActive = true;
                                    IsTaskShowViewActive = true;
                                    IsShowMeetingViewActive = true;
                                }
                            }
                        }
                        
                        // In the edit path, the meeting is mailed again only when emails, times or
                        // location changed.
                        if (emailFromToLocalisationChanged)
                        {
                            SendMeetingToEmailGuests();
                        }
                        #endregion
                    }
                    else if (LeftColumnMeetingmodelWasSelected)
                    {
                        // Left-column selection and the fallback case both reset to a hidden
                        // state: no meeting view, main calendar content off.
                        SetAllActiveButtonsOnInactive();
                        IsEditTaskButtonEnabled = false;
                        IsAddTaskButtonActive = false;
                        IsTaskShowViewActive = false;
                        IsShowMeetingViewActive = false;
                        IsCalendarMainContentActive = false;
                    }
                    else
                    {
                        SetAllActiveButtonsOnInactive();
                        IsEditTaskButtonEnabled = false;
                        IsAddTaskButtonActive = false;
                        IsTaskShowViewActive = false;
                        IsShowMeetingViewActive = false;
                        IsCalendarMainContentActive = false;
                    }
                }
                catch (Exception error)
                {
                    // Any failure is logged. Rows inserted before the exception stay in the
                    // database; nothing here rolls them back.
                    _log.Error("SaveEditMeeting" + error.Message, true);
                }
                finally
                {
                    Mouse.OverrideCursor = null;
                }
            }
        }

        /// <summary>
        /// Builds an email request for the current meeting's Cc recipients and passes it to the
        /// navigation panel. The To list is not used as recipients.
        /// </summary>
        private void SendMeetingToEmailGuests()
        {
            string guestAsEmailAddress = "";
            var guests = CurrentMeetingModel.CcListString?.Split(new[] {';', ' '}).ToList().Where(x => !string.IsNullOrWhiteSpace(x)).Distinct().ToList();
            if (guests != null && guests.Count() > 0)
            {
                foreach (var itemCc in guests)
                {
                    if (!string.IsNullOrEmpty(itemCc))
                        guestAsEmailAddress = guestAsEmailAddress + " " + itemCc;
                }
            }

            if (!string.IsNullOrEmpty(guestAsEmailAddress))
            {
                // Without the email licence module, the method only warns and sends nothing.
                if (!_manageLicence.IsEmailModuleEnabled)
                {
                    _log.Warning($"You have no email licene. You are not allowed to use the functionality. Can not response as an email", true);
                }
                else if (CurrentMeetingModel != null)
                {
                    // The subject packs the meeting's date and times on one line. The body lists
                    // subject, From date, To date and description on separate lines. TaskID links
                    // the email to the meeting ID.
                    var emailParameter = new MyEmailParameter()
                    {
                        Subject =
                            $"Meeting: {CurrentMeetingModel.Subject} {CurrentMeetingModel.From.ToLongDateString()} From:{CurrentMeetingModel.From.ToShortTimeString()} To: {CurrentMeetingModel.To.ToShortTimeString()}",
                        DescriptionSolution =
                            $"Meeting:{CurrentMeetingModel.Subject}{Environment.NewLine}" +
                            $"From:{CurrentMeetingModel.From.ToLongDateString()}{Environment.NewLine}" +
                            $"To: {CurrentMeetingModel.To.ToLongDateString()}{Environment.NewLine}" +
                            $"{CurrentMeetingModel.Description}",
                        ToEmail = guestAsEmailAddress,
                        AttachmentPaths = GetAttachmentPathsResponse(AtachmentModelsOfCurrentDocument),
                        TaskID = CurrentMeetingModel.ID,
                        NaviagtionParameterType = NaviagtionParameterType.ResponseEmailFromCalendar
                    };
                    // Hands off to the navigation panel, which acts according to the
                    // ResponseEmailFromCalendar parameter type.
                    _navigationPanelVM.EmailCommandExecute(emailParameter);
                }
                else
                {
                    _log.Error("The meeting must be selected open meeting and try again", true);
                }
            }
        }

        /// <summary>
        /// Turns each attachment into one string, its absolute path then a space then its name. A
        /// null or empty collection gives an empty list, never null.
        /// </summary>
        private List<string> GetAttachmentPathsResponse(ObservableCollection<AttachmentEmailModel> atachmentModelsOfCurrentDocument)
        {
            var result = new List<string>();
            if (atachmentModelsOfCurrentDocument != null && atachmentModelsOfCurrentDocument.Count > 0)
            {
                foreach (var itItem in atachmentModelsOfCurrentDocument)
                {
                    result.Add(itItem.AbsolutePath + " " + $"{ itItem.Name}");
                }
            }

            return result;
        }

        /// <summary>
        /// After confirmation, the meeting is marked with MessageType Removed and updated, not
        /// removed. The selected user's own guest entry becomes Accept and every other guest
        /// becomes Undefined.
        /// </summary>
        private void OnDeleteMeetingCommandExecute(object obj)
        {
            // Runs under the same _lock as the save handler, so a delete cannot overlap a save.
            lock (_lock)
            {
                var informationDialogViewModel = new QuestionDialogViewModel(
                    LanguageTranslator.Instance["Calendar.DeleteMeeting"],
                    string.Format(string.Format(
                        LanguageTranslator.Instance[
                            "Calendar.DoYouReallyWantToDeleteTheMeeting"],
                        ""), $"text else TEST"));
                // dialogResult is a nullable bool; only an explicit true proceeds. Cancel or
                // closing the dialog leaves the meeting untouched.
                var dialogResult =
                    _dialogService.ShowCustomDialog<QuestionDialog>(this, informationDialogViewModel);
    
                if (dialogResult == true)
                {
                    // Loads the stored entity synchronously. The change is made by setting
                    // MessageType and then updating the row.
                    var meetingItem = GetMeetingAsyncSave(CurrentMeetingModel.ID).Result;
                    meetingItem.MessageType = MeetingMessageType.Removed;
                    // Each guest is changed both on the stored entity and on the in-memory model,
                    // so the open view and the database agree. The selected user's entry becomes
                    // Accepted; each other guest's entry becomes InProgress.
                    foreach (var guest in CurrentMeetingModel.Guests)
                    {
                        if (guest.UserID == SelectedCalendarUser.ID)
                        {
                            meetingItem.Guestsss.FirstOrDefault(x => x.UserID == guest.UserID).DecisionType = MeetingDecisionType.Accepted;
                            guest.DecisionType = MeetingDecisionType.Accepted;
                        }
                        else
                        {
                            meetingItem.Guestsss.FirstOrDefault(x => x.UserID == guest.UserID).DecisionType = MeetingDecisionType.InProgress;
                            guest.DecisionType = MeetingDecisionType.InProgress;
                        }
                    }
                    
                    // Persists the change and then rebuilds the day list, so it reflects the
                    // Removed state.
                    _manageDatabaseMeetingContext.UpdateMeetingAsync(meetingItem).Wait();
                    
                    InitializeListOfCurrentDayPLusOneMeetingModels();
                    // Logged before CurrentMeetingModel is replaced on the next line, so the
                    // message carries the deleted meeting's ID.
                    _log.Info(string.Format(LanguageTranslator.Instance["Calendar.TheMeetingWasDeleted"], CurrentMeetingModel.ID), true);
                    // Clears the editor with an empty model and switches off the add, edit and
                    // show views, leaving the main calendar content visible.
                    CurrentMeetingModel = new MeetingModel();
                    SetAllActiveButtonsOnInactive();
                    IsCalendarMainContentActive = true;
                    IsMainContentActive = false;
                    IsEditTaskButtonEnabled = false;
                    IsAddTaskButtonActive = false;
                    IsAddMeetingViewActive = false;
                    IsEditMeetingViewActive = false;
                    IsShowMeetingViewActive = false;
                }
            }
        }

        /// <summary>
        /// Thin wrapper that fetches a meeting without reload. The callers in this class block on
        /// its Result.
        /// </summary>
        private async System.Threading.Tasks.Task<Meeting> GetMeetingAsyncSave(long meetingID)
        {
            return await _manageDatabaseMeetingContext.GetMeetingAsync(meetingID, reload: false);
        }

        /// <summary>
        /// Runs only when an add call set the flag. It prunes and saves, then clears the flag, so
        /// repeated calls without new addresses do not write.
        /// </summary>
        private void SaveEmailsToEmailsAutocompleteList()
        {
            if (_newEmailAutocompleteAddressWasAdded)
            {
                // Keeps entries created within the last 13 months that have a non-empty email.
                // ToList copies them before Clear runs, so clearing the old list does not empty
                // temp.
                var temp = SelectedCalendarUser.CalendarEmailAutoCompleteList.Where(x =>  x.CreatedDate > DateTime.Now.AddMonths(-13) && !string.IsNullOrEmpty(x.Email)).ToList();
                SelectedCalendarUser.CalendarEmailAutoCompleteList.Clear();
                SelectedCalendarUser.CalendarEmailAutoCompleteList = temp;
                _manageDatabaseMeetingContext.UpdateUser(SelectedCalendarUser);
                _newEmailAutocompleteAddressWasAdded = false;
            }
        }

        /// <summary>
        /// Adds one trimmed address to the user's email autocomplete list, creating the list if it
        /// is null. Addresses already present (compared after trimming) and empty strings are
        /// ignored. Only a real insert sets the pending-save flag.
        /// </summary>
        private void AddEmailsToEmailsAutocompleteList(string email)
        {
            email = email?.Trim();
            if (SelectedCalendarUser.CalendarEmailAutoCompleteList == null)
            {
                SelectedCalendarUser.CalendarEmailAutoCompleteList = new List<EmailAutocompleteAddress>();
            }
            var itemExisitst = SelectedCalendarUser.CalendarEmailAutoCompleteList.Any(x => x.Email.Trim() == email);
            if (!itemExisitst)
            {
                if (!string.IsNullOrEmpty(email))
                {
                    _newEmailAutocompleteAddressWasAdded = true;
                    SelectedCalendarUser.CalendarEmailAutoCompleteList.Add(new EmailAutocompleteAddress()
                    {
                        Email = email,
                        CreatedDate = DateTime.Now,
                        DisplayName = email
                    });
                }
            }
        }

        
        /// <summary>
        /// Same prune-and-save step as the email list but for the guests list, keyed on the Guest
        /// field, using its own flag.
        /// </summary>
        private void SaveEmailsToEmailsAutocompleteListGuests()
        {
            if (_newEmailAutocompleteAddressWasAddedGuests)
            {
                // Entries older than 13 months or with an empty Guest value are dropped. The
                // ToList copy is taken before the original list is cleared.
                var temp = SelectedCalendarUser.CalendarEmailAutoCompleteListGuests.Where(x =>  x.CreatedDate > DateTime.Now.AddMonths(-13) && !string.IsNullOrEmpty(x.Guest)).ToList();
                SelectedCalendarUser.CalendarEmailAutoCompleteListGuests.Clear();
                SelectedCalendarUser.CalendarEmailAutoCompleteListGuests = temp;
                _manageDatabaseMeetingContext.UpdateUser(SelectedCalendarUser);
                _newEmailAutocompleteAddressWasAddedGuests = false;
            }
        }
        /// <summary>
        /// Guest counterpart of the email add. It trims the value, creates the list if null, skips
        /// duplicates and empty values, and marks the guests list as needing a save.
        /// </summary>
        private void AddEmailsToEmailsAutocompleteListGuests(string guest)
        {
            guest = guest?.Trim();
            if (SelectedCalendarUser.CalendarEmailAutoCompleteListGuests == null)
            {
                SelectedCalendarUser.CalendarEmailAutoCompleteListGuests = new List<EmailAutocompleteAddress>();
            }
            // Duplicate check compares stored Guest values after trimming them against the trimmed
            // input.
            var itemExisitst = SelectedCalendarUser.CalendarEmailAutoCompleteListGuests.Any(x => x.Guest.Trim() == guest);
            if (!itemExisitst)
            {
                if (!string.IsNullOrEmpty(guest))
                {
                    _newEmailAutocompleteAddressWasAddedGuests = true;
                    SelectedCalendarUser.CalendarEmailAutoCompleteListGuests.Add(new EmailAutocompleteAddress()
                    {
                        Guest = guest,
                        CreatedDate = DateTime.Now,
                        DisplayName = guest
                    });
                }
            }
        }
        #endregion
    }
}
