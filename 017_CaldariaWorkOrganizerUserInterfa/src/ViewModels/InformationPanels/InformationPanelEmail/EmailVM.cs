/*
 * Builds the contact list for the email panel's search. It merges the logged-in user's contacts
 * and public person or group contacts with active system users, converts each to a ContactModel,
 * and keeps it only if it passes the text filter, the person/group filter and the public/private
 * filter. For each system user it works out today's presence, first from a booking and otherwise
 * from free days and the weekly work-time template, and decides whether the absence reason must be
 * hidden from the viewer. The free-day lists and the last user checked are kept in shared fields
 * between calls. It also holds the flags and commands that link an email to tasks: opening the
 * add-task form, creating a task that carries the document's attachments, and opening a selected
 * task in the projects module.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Permissions.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail;
using Caldaria.WorkOrganizer.UserInterface.Models.Attachment;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;
using Caldaria.WorkOrganizer.UserInterface.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Path = System.IO.Path;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelEmail
{
    partial class EmailVM : BaseMvvmViewModel, IEmailVM, IDataSynchronizationObserver
    {
        #region Manage Contacts

        #region FindEmailContacts
        /// <summary>
        /// Se lleva la Lista de usuarios y contactos....
        /// </summary>
        private void FindEmailContacts()
        {
            // Counts only the entries that pass every filter; the count is shown as a prefix in
            // the search box at the end.
            int amountContacts = 0;

            // The search text is read once here, so both loops filter against the same value.
            string FindRaportTextBoxTemp = GetNewFindTextBox(FindRaportTextBox);
            // The result list is cleared first, so every call rebuilds it from scratch and no
            // earlier results are left over.
            FoundRaportsFilter.Clear();

           
            // Reloads the logged-in user from the database, so the user's Contacts collection is
            // the stored one and not the cached CurrentLoggedUser object.
            User currentLoggedUserSource = _manageDatabase.GetUserAsync(CurrentLoggedUser.ID).Result;
             
            // Union joins the user's own contacts with the public Person and Group contacts and
            // drops duplicates by Contact equality. A public contact that is also in the user's
            // list therefore appears only once.
            var contactsOfCurrentLoggedUser = currentLoggedUserSource.Contacts.Union(_manageDatabase.GetContactsAsync().Result.Where(x => x.IsPublic &&
                (x.ContactType == ContactType.Person || x.ContactType == ContactType.Group))).Distinct().ToList();


            if (contactsOfCurrentLoggedUser != null && contactsOfCurrentLoggedUser.Count > 0)
            {
                foreach (var contact in contactsOfCurrentLoggedUser)
                {
                    // An empty search text skips the name test, so every contact goes on to the
                    // type and visibility filters.
                    if (!string.IsNullOrEmpty(FindRaportTextBoxTemp))
                    {
                        // string.Contains is ordinal and case-sensitive. For example, the search
                        // "ann" does not match "Anna".
                        if (!contact.Name.Contains(FindRaportTextBoxTemp))
                        {
                            continue;
                        }
                    }

                    // The contact is converted first because both filter methods work on
                    // ContactModel and not on Contact.
                    ContactModel singleContactModel = GetContactModelFromContact(contact);

                    // If neither the person filter nor the group filter is active, this is false
                    // for every contact, and the list ends up empty.
                    bool contactIsInPersonOrGroup = ContactIsIsPersonOrGroup(CurrentEmailContactFilter, singleContactModel);

                    if (!contactIsInPersonOrGroup)
                    {
                        continue;
                    }

                    bool contactIsInPublicOrPrivate = ContactIsIsPublicOrPrivate(singleContactModel);

                    if (!contactIsInPublicOrPrivate)
                    {
                        continue;
                    }
                    amountContacts++;

                    FoundRaportsFilter.Add(singleContactModel);
                }

            }

            // Inactive users are dropped before the loop, so they never show as contacts, even
            // when their name matches the search.
            List<User> users = _manageDatabase.GetUsers().Where(x => !x.IsInactive).ToList();

            if (users != null && users.Count > 0)
            {
                foreach (var user in users)
                {
                    // The name is built in the same "First Last" form that GetContactModelFromUser
                    // uses, so the search matches the name the list shows.
                    string userName = user.FirstName + " " + user.LastName;

                    if (!string.IsNullOrEmpty(FindRaportTextBoxTemp))
                    {
                        if (!userName.Contains(FindRaportTextBoxTemp))
                        {
                            continue;
                        }
                    }
                                       
                    // Converting a user also works out today's presence type. This can read free
                    // days and the work-time template from the database for each user.
                    ContactModel singleContactModel = GetContactModelFromUser(user);

                    bool contactIsInPersonOrGroup = ContactIsIsPersonOrGroup(CurrentEmailContactFilter, singleContactModel);

                    if (!contactIsInPersonOrGroup)
                    {
                        continue;
                    }

                    // Every user model is marked public, so when only the private filter is active
                    // no system user passes.
                    bool contactIsInPublicOrPrivate = ContactIsIsPublicOrPrivate(singleContactModel);

                    if (!contactIsInPublicOrPrivate)
                    {
                        continue;
                    }

                    amountContacts++;
                    FoundRaportsFilter.Add(singleContactModel);
                }
            }


            // FoundRaportsFilter was changed in place, so the change is raised explicitly for its
            // binding.
            OnPropertyChanged(nameof(FoundRaportsFilter));

            string newFindRaportTextBox = GetNewFindTextBox(FindRaportTextBox);
            // The result count is put in front of the value from GetNewFindTextBox. For example, 3
            // matches for "Mai" give "(3) " followed by that value.
            FindRaportTextBox = $"({amountContacts}) " + newFindRaportTextBox;
        }
        #endregion

        #region ContactIsIsPersonOrGroup
        /// <summary>
        /// Returns true only when the contact's type matches a filter that is switched on. For
        /// example, with only the group filter on, a Person contact returns false.
        /// </summary>
        internal static bool ContactIsIsPersonOrGroup(EmailContactFilter filter, ContactModel contact)
        {
            if (filter.IsEmailFilterOnlyGroupActive)
            {
                if (contact.ContactType == ContactType.Group)
                    return true;
            }

            if (filter.IsEmailFilterOnlyPersonnActive)
            {
                if (contact.ContactType == ContactType.Person)
                    return true;
            }

            return false;
        }
        #endregion

        #region ContactIsIsPublicOrPrivate
        /// <summary>
        /// Works the same way as the person/group check, but on IsPublic. With both the public and
        /// private filters on, every contact passes; with both off, none does.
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
        #endregion

        #region GetContactModelFromUser
        /// <summary>
        /// Turns a system user into a ContactModel. IsFromSystem marks it apart from stored
        /// contacts. The mobile and office numbers are joined with a space into one Phone string.
        /// </summary>
        private ContactModel GetContactModelFromUser(User user)
        {

            // Presence is always worked out for DateTime.Today, whatever date the panel is
            // showing.
            PresenceType presenceType = GetPresenceTypeDay(user, DateTime.Today);

            ContactModel userModel = new ContactModel()
            {
                ContactType = ContactType.Person,
                Name = user.FirstName + " " + user.LastName,
                Email = user.Email,
                Phone = user.PhoneNumberMobile + " " + user.PhoneNumberOffice,
                IsPublic = true,
                Emails = user.Email,
                Description = user.Description,
                PresenceType = presenceType,
                UpsanceTypeIsNotVisible = GetAbsenceTypeIsNotVisible(user,
                                                                    presenceType,
                                                                    _managePermissions.UserUpsenceTypeIsVisible,
                                                                    UserCurrentChildrenIfLeader.ToList()),

                IsFromSystem = true

            };

            return userModel;
        }
        #endregion

        #region GetAbsenceTypeIsNotVisible
        /// <summary>
        /// Returns true only when all of these hold: the viewer is neither a leader nor an
        /// administrator, the user is not the viewer, the user is not in the list passed in, the
        /// visibility permission is off, and the presence is one of the nine listed absence kinds.
        /// </summary>
        private bool GetAbsenceTypeIsNotVisible(User user, 
                                                PresenceType presenceType,
                                                bool userUpsenceTypeIsVisible, 
                                                List<EnumEnumerationMember> enumEnumerationMembers)
        {
            // Leaders and administrators always see the absence reason.
            if(CurrentLoggedUser?.Role == UserRole.Leader
                || CurrentLoggedUser?.Role == UserRole.Administrator)
            {
                return false;
            }


            // If both IDs are null because both references are null, they compare equal and the
            // reason stays visible.
            if(user?.ID == CurrentLoggedUser?.ID)
            {
                return false;
            }


            // Users whose ID appears in the list passed in, which the caller takes from
            // UserCurrentChildrenIfLeader, keep their absence reason visible.
            if (enumEnumerationMembers.FirstOrDefault(x => x.ID == user?.ID) != null)
            {
                return false;
            }

            if(!userUpsenceTypeIsVisible)
            {
                // Only these presence kinds are hidden. A FreeDay, or the default presence type,
                // stays visible even without the permission.
                if (presenceType == PresenceType.Vacation
                || presenceType == PresenceType.Sick
                || presenceType == PresenceType.SpecialLeave
                || presenceType == PresenceType.Meeting
                || presenceType == PresenceType.BusinessTrip
                || presenceType == PresenceType.DayHasNotBeenConfirmed
                || presenceType == PresenceType.Illness
                || presenceType == PresenceType.OvertimeVacation
                || presenceType == PresenceType.CallOfDutyMilitare)
                {
                    return true;
                }
            }
            
            return false;
        }
        #endregion
        #region GetPresenceTypeDay
        private PresenceType GetPresenceTypeDay(User selectedCalendarPerson, DateTime dateToday)
        {
            // A booking for the same calendar day wins over anything computed. The time of day is
            // ignored because both sides are compared by .Date.
            PresenceTimeBooking presenceTimeBooking = selectedCalendarPerson.PresenceTimeBookings.FirstOrDefault(x => x.DateToday.Date == dateToday.Date);

            if (presenceTimeBooking != null)
            {
                return presenceTimeBooking.PresenceType;
            }
            else
            {

                // With no booking, the day is treated as a free day or as the default presence
                // type.
                return GetPresenceType(dateToday, selectedCalendarPerson);
            }
            
        }
        #endregion

        #region GetContactModelFromContact
        /// <summary>
        /// Copies a stored contact into a ContactModel. PresenceType is left null and IsFromSystem
        /// is false, which marks it apart from contacts built from users.
        /// </summary>
        private ContactModel GetContactModelFromContact(Contact report)
        {
            ContactModel reportModel = new ContactModel()
            {
                ContactType = report.ContactType,

                Name = report.Name,
                Email = report.Email,
                Phone = report.Phone,
                IsPublic = report.IsPublic,
                Emails = report.Emails,
                OwnsEmails = report.OwnsEmails,
                Description = report.Description,
                PresenceType = null,

                IsFromSystem = false

            };

            return reportModel;
        }
        #endregion

        #region GetPresenceType

        private PresenceType GetPresenceType(DateTime bookkingDate, User user)
        {

            // A day counts as free if it is a holiday or a day with zero planned work time for
            // this user.
            if (IsFreeDay(bookkingDate, user))
            {
                return PresenceType.FreeDay;
            }

            // Any day that is not free gets the default value of PresenceType.
            return new PresenceType();
        }


        private bool IsFreeDay(DateTime bookkingDate, User user)
        {

            // The holiday check runs first. The work-time check is skipped when the day is already
            // a holiday.
            if (IsHolyDay(bookkingDate, user) || IsNoWorkTime(bookkingDate, user))
            {
                return true;
            }

            return false;
        }

        private bool IsHolyDay(DateTime bookkingDate, User user)
        {

            FreeDay freeDay;

            // A user's own free-day list, when it is not empty, replaces the shared list
            // completely for this check.
            if (user != null && user.UserFreeDays != null && user.UserFreeDays.Count > 0)
            {
                _freeDays = GetFreeDays(user.UserFreeDays);
            }
            else
            {
                // The shared free-day list is read from the database only while the cached
                // template is empty. Later calls reuse _freeDaysTemplate.
                if (_freeDaysTemplate?.Count == 0)
                {
                    _freeDays = _manageDatabase.GetFreeDaysAsync().Result;
                    _freeDaysTemplate = _freeDays;
                }
                else
                {
                    _freeDays = _freeDaysTemplate;
                }
            }

            // The stored free-day date must equal the date part of the booking day exactly. A
            // stored value with a time part would not match.
            freeDay = _freeDays.Where(fd => fd.FreeDayDate.CompareTo(bookkingDate.Date) == 0).FirstOrDefault();

            if (freeDay != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Copies each UserFreeDay into a new FreeDay with the same ID, date and description, so
        /// both sources can be searched the same way.
        /// </summary>
        private IList<FreeDay> GetFreeDays(ICollection<UserFreeDay> userFreeDays)
        {
            var tmp = new List<FreeDay>();



            foreach (var freeDayINT in userFreeDays)
            {
                FreeDay freeDayEXT = new FreeDay();

                freeDayEXT.Description = freeDayINT.Description;
                freeDayEXT.FreeDayDate = freeDayINT.FreeDayDate;
                freeDayEXT.ID = freeDayINT.ID;

                tmp.Add(freeDayEXT);
            }

            return tmp;
        }


        private bool IsNoWorkTime(DateTime bookkingDate, User user)
        {
            // _userLocalCache keeps the last user checked. It is replaced only when the user ID
            // changes, so the same user in a row reuses the template set below.
            if (_userLocalCache == null)
            {
                _userLocalCache = user;
            }
            else if (_userLocalCache.ID != user.ID)
            {
                _userLocalCache = user;
            }

            if (_userLocalCache.WorkTimeTemplate == null)
            {
                // A user with no template gets the default one. It is written onto the cached user
                // object itself, so the database is not read again for that object.
                _userLocalCache.WorkTimeTemplate = GetDefaultUserWorktimeTemplate();
            }

            // A weekday whose planned work time is zero counts as non-working. For example,
            // SaturdayWorkTime = 0 makes every Saturday a free day.
            switch (bookkingDate.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    if (_userLocalCache.WorkTimeTemplate.MondayWorkTime == 0)
                    {
                        return true;
                    }
                    break;
                case DayOfWeek.Tuesday:
                    if (_userLocalCache.WorkTimeTemplate.TuesdayWorkTime == 0)
                    {
                        return true;
                    }
                    break;
                case DayOfWeek.Wednesday:
                    if (_userLocalCache.WorkTimeTemplate.WednesdayWorkTime == 0)
                    {
                        return true;
                    }
                    break;
                case DayOfWeek.Thursday:
                    if (_userLocalCache.WorkTimeTemplate.ThursdayWorkTime == 0)
                    {
                        return true;
                    }
                    break;
                case DayOfWeek.Friday:
                    if (_userLocalCache.WorkTimeTemplate.FridayWorkTime == 0)
                    {
                        return true;
                    }
                    break;
                case DayOfWeek.Saturday:
                    if (_userLocalCache.WorkTimeTemplate.SaturdayWorkTime == 0)
                    {
                        return true;
                    }
                    break;
                case DayOfWeek.Sunday:
                    if (_userLocalCache.WorkTimeTemplate.SundayWorkTime == 0)
                    {
                        return true;
                    }
                    break;
            }

            return false;
        }

        private WorkTimeUserTemaplate GetDefaultUserWorktimeTemplate()
        {
            WorkTimeUserTemaplate userTemplate = new WorkTimeUserTemaplate();
            // If no default template exists in the database, the newly constructed
            // WorkTimeUserTemaplate is returned unchanged.
            WorkTimeTemplate workTimeTemplate = _manageDatabase.GetDefaultWorkTimeTemplateAsync().Result;

            if (workTimeTemplate != null)
            {

                // Work time and pause are copied for all seven days. Only the work-time fields are
                // read later by IsNoWorkTime.
                userTemplate = new WorkTimeUserTemaplate()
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
                    SundayPause = workTimeTemplate.SundayPause
                };
            }

            return userTemplate;
        }
        #endregion


        #endregion

        #region ProjectModuleIsEnabled
        /// <summary>
        /// Passes the licence state through to the view.
        /// </summary>
        public bool ProjectModuleIsEnabled 
        { 
            get
            {
                return _manageLicence.IsProjectModuleEnabled;
            }
        }
        #endregion

        #region OnSelectedEmailTaskChangedChangedCommandExecute

        private void OnSelectedEmailTaskChangedChangedCommandExecute(object obj)
        {
            // Only an EmailTaskRelationModel can be opened. Any other parameter is logged as an
            // error.
            if (obj is EmailTaskRelationModel emailTaskRelationModel)
            {
                // The projects module is opened with a task filter for the selected relation's
                // TaskID.
                MyProjectsParameter newNavInfoForProjects = new MyProjectsParameter()
                {
                    TaskID = emailTaskRelationModel.TaskID,
                    NaviagtionParameterType = NaviagtionParameterType.FilterTask
                };

                _navigationPanelVM.ProjectCommandExecute(newNavInfoForProjects);
            }
            else
            {
                _log.Error("The task mid could not be open try again please", true);
            }

            

            // The cursor override is cleared on both paths, so a wait cursor set elsewhere does
            // not stay on after a failed navigation.
            Mouse.OverrideCursor = null;
        }

        #endregion

        #region IsAddAcceptanceCriteriaButtonEnabled
        public bool IsAddAcceptanceCriteriaButtonEnabled
        {
            get
            {
                return _isAddAcceptanceCriteriaButtonEnabled;
            }

            set
            {
                _isAddAcceptanceCriteriaButtonEnabled = value;
                // The group-box visibility depends on this flag, so its change is raised too.
                OnPropertyChanged(nameof(IsAddAcceptanceCriteriaButtonEnabled));
                OnPropertyChanged(nameof(IsGroupBoxAcceptanceCriteriasVisible));
            }
        }
        #endregion

        #region IsEditAcceptanceCriteriaButtonEnabled
        public bool IsEditAcceptanceCriteriaButtonEnabled
        {
            get
            {
                return _isEditAcceptanceCriteriaButtonEnabled;
            }

            set
            {
                _isEditAcceptanceCriteriaButtonEnabled = value;
                // The same reason as the add flag: the group box is shown while either
                // acceptance-criteria flag is set.
                OnPropertyChanged(nameof(IsEditAcceptanceCriteriaButtonEnabled));
                OnPropertyChanged(nameof(IsGroupBoxAcceptanceCriteriasVisible));
            }
        }
        #endregion

        #region IsAddNewEmailTaskButtonEnabled
        public bool IsAddNewEmailTaskButtonEnabled
        {
            get
            {
                return _isAddNewEmailTaskButtonEnabled;
            }

            set
            {
                _isAddNewEmailTaskButtonEnabled = value;
                OnPropertyChanged(nameof(IsAddNewEmailTaskButtonEnabled));
                // IsGroupBoxAddTaskVisible just mirrors this flag and has no setter, so it is
                // refreshed here.
                OnPropertyChanged(nameof(IsGroupBoxAddTaskVisible));
            }
        }
        #endregion

        #region EmailMessageModel



        #region CurrentEmailTaskRelationModel

        public EmailTaskRelationModel CurrentEmailTaskRelationModel
        {
            get
            {
                return _currentEmailTaskRelationModel;
            }
            set
            {
                // Setting the same reference again raises no change notification.
                if (value == _currentEmailTaskRelationModel)
                    return;

                _currentEmailTaskRelationModel = value;
                OnPropertyChanged(nameof(CurrentEmailTaskRelationModel));

            }
        }
        #endregion




        #endregion

        #region IsGroupBoxAcceptanceCriteriasVisible
        public bool IsGroupBoxAcceptanceCriteriasVisible
        {
            get
            {
                // True while adding or editing an acceptance criterion.
                return (IsAddAcceptanceCriteriaButtonEnabled || IsEditAcceptanceCriteriaButtonEnabled);
            }
        }
        #endregion

        #region IsGroupBoxAddTaskVisible

        public bool IsGroupBoxAddTaskVisible
        {
            get
            {
                return IsAddNewEmailTaskButtonEnabled;
            }
        }
        #endregion

        #region Commands

        #region AddNewAcceptanceCriteriaCommand

        public ICommand AddAcceptanceCriteriaCommand => _addAcceptanceCriteriaCommand.Value;

        #endregion

        #region AddNewEmailTaskCommand

        public ICommand AddNewEmailTaskCommand => _addNewEmailTaskCommand.Value;

        #endregion

        #region CreateNewEmailTaskCommand

        public ICommand CreateNewEmailTaskCommand => _createNewEmailTaskCommand.Value;

        #endregion

        #region CancelAcceptanceCriteriaCommand
        public ICommand CancelAcceptanceCriteriaCommand => _cancelAcceptanceCriteriaCommand.Value;
        #endregion

        #region SaveAcceptanceCriteriaCommand
        public ICommand SaveAcceptanceCriteriaCommand => _saveAcceptanceCriteriaCommand.Value;
        #endregion

        #region DeleteAcceptanceCriteriaCommand
        public ICommand DeleteAcceptanceCriteriaCommand => _deleteAcceptanceCriteriaCommand.Value;
        #endregion

        #region SelectedEmailTaskChangedCommand
        public ICommand SelectedEmailTaskChangedCommand => _selectedEmailTaskChangedCommand.Value;
        #endregion
        #endregion

        #region TaskRelationExpanderIsAvailable
        public bool TaskRelationExpanderIsAvailable
        {
            get
            {
                // The expander needs a loaded email that exists, and a licensed project module.
                return CurrentEmailMessageModel != null
                    && _manageLicence.IsProjectModuleEnabled
                    && CurrentEmailMessageModelExists;
            }
        }
        #endregion
        #region EmailHasGotTaskRelations

        public bool EmailHasGotTaskRelations
        {
            get
            {
                // Reading EmailTaskRelationModels here also re-sorts the relation collection as a
                // side effect.
                return EmailTaskRelationModels != null
                    && EmailTaskRelationModels.Count > 0
                    && CurrentEmailMessageModel != null
                    && _manageLicence.IsProjectModuleEnabled;
            }
        }
        #endregion

        #region Acceptance criteria management

        /// <summary>
        /// Each read builds a new collection ordered by TaskID, descending, and stores it in the
        /// field. For example, IDs 3, 7, 5 become 7, 5, 3. Items added to a returned instance are
        /// kept, because the field now holds that instance.
        /// </summary>
        public ObservableCollection<EmailTaskRelationModel> EmailTaskRelationModels
        {
            get
            {
                if (_emailTaskRelationModels == null)
                {
                    _emailTaskRelationModels = new ObservableCollection<EmailTaskRelationModel>();
                }
                else
                {
                    _emailTaskRelationModels = new ObservableCollection<EmailTaskRelationModel>(_emailTaskRelationModels.OrderByDescending(x => x.TaskID));
                }

                return _emailTaskRelationModels;
            }
        }

        /// <summary>
        /// Copies only the task ID and name of a stored relation into the view model.
        /// </summary>
        private EmailTaskRelationModel GetTaskRelationOfEmailModel(TaskRelationOfEmail taskRelation)
        {
            EmailTaskRelationModel taskRelationO = new EmailTaskRelationModel()
            {
                TaskID = taskRelation.TaskID,
                TaskName = taskRelation.TaskName
            };

            return taskRelationO;
        }

        #endregion

        #region Commandos executes
        #region AddNewEmailTaskCommandExecute

        private void AddNewEmailTaskCommandExecute(object obj)
        {
            // Users without edit rights get a warning and the form stays closed.
            if(!UserCanEditMail)
            {
                _log.Warning("You have no permission to add new email task", true);
                return;
            }

            // Other acceptance-criteria buttons are reset first, so only the add-task form is
            // active.
            ResetAllActiveAcceptanceCriteriasButtons();
            IsAddNewEmailTaskButtonEnabled = true;
        }

        #endregion

        #region CreateNewEmailTaskCommandExecute

        private void CreateNewEmailTaskCommandExecute(object obj)
        {
            // The task is created first; the attachments and the relation below all refer to its
            // ID.
            long taskID = AddNewEmailTaskIntoDatabase();
            Taask aime = _manageDatabase.GetTaskAsync(taskID).Result;
            
            // The logged-in user is reloaded from the database and set as both creator and updater
            // of each attachment.
            User mitarbeiter = _manageDatabase.GetUserAsync(CurrentLoggedUser.ID).Result;

            if (AtachmentModelsOfCurrentDocument != null && AtachmentModelsOfCurrentDocument.Count > 0)
            {
                foreach (var attachmentModel in AtachmentModelsOfCurrentDocument)
                {

                    // The attachment name is the file name without its extension, and its type
                    // comes from the extension and the path. Path holds the absolute source path
                    // until the copy step below.
                    AttachmentTask attachment = new AttachmentTask()
                    {
                        Name = Path.GetFileNameWithoutExtension(attachmentModel.AbsolutePath),
                        FileType = UserInterface.Common.Helper.GetFileType(Path.GetExtension(attachmentModel.AbsolutePath), attachmentModel.AbsolutePath),
                        UpdateddBy = mitarbeiter,
                        CreatedBy = mitarbeiter,

                        CreatedDate = DateTime.Now,
                        UpdatedDate = DateTime.Now,
                        CurrentTask = aime,
                        IsVisibleForPublicForHelpDesk = false,
                        IsEnabled = true,
                        Path = attachmentModel.AbsolutePath,
                        WwwAddress = "",
                    };

                    // The attachment is saved before the folder steps, so they and the update
                    // below work on a stored record.
                    long attachmentId = _manageDatabase.AddTaskAttachmentAsync(attachment).Result;

                    
                    SaveAttachmentInBinderFolderStructure(aime, attachment.ID);
                    CopyAttachmentToFolderAndWriteRelativePathToDatabase(aime, attachment);

                    _manageDatabase.UpdateTaskAttachmentAsync(attachment);

                }
            }

            // The relation's display name is made from the new ID. For example, task 42 gets
            // "TaskEmail42".
            CurrentEmailTaskRelationModel = new EmailTaskRelationModel();
            CurrentEmailTaskRelationModel.TaskID = taskID;
            CurrentEmailTaskRelationModel.TaskName = $"TaskEmail{taskID}";

            // SaveAcceptanceCriteriaCommandExecute runs while IsAddAcceptanceCriteriaButtonEnabled
            // is true. The flag is cleared right after, so the acceptance-criteria group box is
            // not left open by this call.
            IsAddAcceptanceCriteriaButtonEnabled = true;
            SaveAcceptanceCriteriaCommandExecute(null);
            IsAddAcceptanceCriteriaButtonEnabled = false;

            _log.Info($"New email task was added", true);
        }

        #endregion
        #endregion
    }
}
