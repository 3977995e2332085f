/*
 * Backs a WPF contacts panel. It lists the logged-in user's own contacts plus the public person
 * and group contacts from the database, filtered by a search text, and lets the user add, edit or
 * delete a contact through a form that shows while the add or edit flag is set. Edits go into a
 * separate cache model copied from the selected row, and Save writes a new or updated Contact
 * through IManageDatabase and then reloads the list. A second list of active users serves as owner
 * candidates: marking one adds their address to the form's Emails text, and Save turns the marked
 * owners into the contact's OwnsEmails. Database calls block with Result or GetResult, the Add,
 * Edit and Save commands take the contacts ListView as their parameter, and the lists and type
 * choices are filled in ViewLoaded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Autofac;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;
using OwnerUser = Caldaria.WorkOrganizer.UserInterface.Models.User;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelEmail;

internal class EmailContactsVM : BaseMvvmViewModel, IEmailContactsVM
{
    public EmailContactsVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject,
        IManageDatabase manageDatabase, ILog log, MvvmDialogs.IDialogService dialogService, IComponentContext container
    ) : base(applicationAgent, manageObservableObject)
    {
        _applicationAgent = applicationAgent;
        _manageDatabase = manageDatabase;
        _log = log;
        _container = container;
        // Blocks on the task until the user is loaded, because IsAdminOrService reads this user as
        // soon as the view binds to it.
        CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value).Result;
        _contactModels = new ObservableCollection<ContactModel>();
        _contactModel = new ContactModel();

        // Edit buffer. EditCommandExecute copies the selected row into it and makes it the form's
        // ContactModel, so changes to scalar fields reach the row only when Save maps them back.
        _selectedContactModelCache = new ContactModel();
        ResetAllActiveButtons();

        // Each command is built on its first read, and its canExecute always returns true, so the
        // command itself never disables a button.
        _addCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddCommandExecute, () => true));
        _cancelCommand = new Lazy<ICommand>(() => new GalaSoft.MvvmLight.Command.RelayCommand(CancelCommandExecute, () => true));
        _saveCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SaveCommandExecute, () => true));
        _deleteCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteCommandExecute, () => true));
        _editCommand = new Lazy<ICommand>(() => new RelayParameterCommand(EditCommandExecute, () => true));

        // Loaded once and holds only active users. It is the source for the owner candidates, for
        // SystemUsers and for the User objects that AddOwnersToContact puts into OwnsEmails.
        _usersFromDatabase = _manageDatabase.GetUsers().Where(x => x.IsInactive == false).ToList();

        _addOwnerToBinderCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddOwnerToBinderCommandExecute, () => true));
        _deleteOwnerFromBinderCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteOwnerFromBinderCommandExecute, () => true));
        _findOwnersCommand = new Lazy<ICommand>(() => new GalaSoft.MvvmLight.Command.RelayCommand(FindOwnersCommandExecute, () => true));


        _findUsersCommand = new Lazy<ICommand>(() => new RelayParameterCommand(FindUsersCommandExecute, () => true));
    }


    public ICommand FindUsersCommand => _findUsersCommand.Value;



    public bool IsAdminOrService => CurrentLoggedUser.Role == UserRole.Administrator || CurrentLoggedUser.Role == UserRole.Service;

    /// <summary>
    /// The setter has no equality check, so every assignment raises both notifications, because
    /// IsAdminOrService is derived from this user's Role.
    /// </summary>
    public User CurrentLoggedUser
    {
        get => _currentLoggedUser;
        set
        {
            _currentLoggedUser = value;
            OnPropertyChanged("CurrentLoggedUser");
            OnPropertyChanged("IsAdminOrService");
        }
    }

    public double WidthColumnSecond
    {
        get { return _widthColumnSecond; }
        set
        {
            if (value == _widthColumnSecond) return;

            _widthColumnSecond = value;
            OnPropertyChanged("WidthColumnSecond");
        }
    }

    public double WidthFirstColumn
    {
        get { return _widthFirstColumn; }
        set
        {
            if (value == _widthFirstColumn) return;

            _widthFirstColumn = value;
            OnPropertyChanged("WidthFirstColumn");
        }
    }


    public string FindTextBox
    {
        get { return _findTextBox; }
        set
        {
            if (value == _findTextBox) return;

            _findTextBox = value;
            OnPropertyChanged("FindTextBox");
        }
    }

    public ContactModel ContactModel
    {
        get => _contactModel;
        set
        {
            _contactModel = value;
            OnPropertyChanged("ContactModel");
        }
    }

    public ICommand AddCommand => _addCommand.Value;

    /// <summary>
    /// The setters of both flags raise this property's change, so the form shows whenever either
    /// the add mode or the edit mode is active.
    /// </summary>
    public bool IsGroupBoxVisible => IsAddButtonSelected || IsEditButtonSelected;

    public ICommand CancelCommand => _cancelCommand.Value;

    public ICommand SaveCommand => _saveCommand.Value;

    public ICommand DeleteCommand => _deleteCommand.Value;

    public ICommand EditCommand => _editCommand.Value;

    public bool IsAddButtonSelected
    {
        get { return _isAddButtonSelected; }
        set
        {
            if (value == _isAddButtonSelected) return;

            _isAddButtonSelected = value;
            OnPropertyChanged("IsAddButtonSelected");
            OnPropertyChanged("IsGroupBoxVisible");
        }
    }

    public bool IsEditButtonSelected
    {
        get { return _isEditButtonSelected; }
        set
        {
            if (value == _isEditButtonSelected) return;

            _isEditButtonSelected = value;
            OnPropertyChanged("IsEditButtonSelected");
            OnPropertyChanged("IsGroupBoxVisible");
        }
    }

    public ContactModel SelectedContactModel
    {
        get { return _selectedContactModel; }
        set
        {
            if (value == _selectedContactModel) return;

            _selectedContactModel = value;
            OnPropertyChanged("SelectedContactModel");
        }
    }

    public ContactModel SelectedContactModelCache
    {
        get { return _selectedContactModelCache; }
        set
        {
            if (value == _selectedContactModelCache) return;

            _selectedContactModelCache = value;
            InitializeTeamModels();
            OnPropertyChanged("SelectedContactModelCache");
        }
    }




    /// <summary>
    /// The setter has no equality check, so every assignment, even of the same member, reloads the
    /// contact list from the database.
    /// </summary>
    public EnumEnumerationMember SelectedUserEmailAccountSignatureList
    {
        get => _selectedUserEmailPermissionAccount;
        set
        {
            _selectedUserEmailPermissionAccount = value;
            OnPropertyChanged("SelectedUserEmailAccountSignatureList");
            InitializeContactModels();
        }
    }



    private void SelectLastActiveUserEmailAccount()
    {
    }

    public ObservableCollection<ContactModel>? ContactModels
    {
        get
        {
            // Each read replaces the field with a freshly sorted copy. Because OrderBy is chained
            // instead of ThenBy, the last key is the primary one and the stable sort keeps the
            // earlier keys as tie-breakers. For example, a private person, a public person and a
            // group come out in that order: non-groups before groups, then non-persons before
            // persons, then private before public.
            _contactModels = new ObservableCollection<ContactModel>(_contactModels.OrderBy(x => x.IsPublic).OrderBy(x => x.ContactType == ContactType.Person).OrderBy(x => x.ContactType == ContactType.Group));
            return _contactModels;
        }
    }




    private void ResetAllActiveButtons()
    {
        IsAddButtonSelected = false;
        IsEditButtonSelected = false;
    }

    /// <summary>
    /// Leaves the form without saving. The fresh ContactModel drops whatever was typed, and the
    /// owner search text is cleared.
    /// </summary>
    private void CancelCommandExecute()
    {
        IsAddButtonSelected = false;
        IsEditButtonSelected = false;
        ContactModel = new ContactModel();
        FindOwnerTextBox = string.Empty;
    }

    /// <summary>
    /// Resets both flags before setting the add flag, so only one mode is active. The owner list is
    /// built with nobody marked, because InitializeOwnerModels marks owners only in edit mode.
    /// </summary>
    private void AddCommandExecute(object? userListView)
    {
        ResetAllActiveButtons();
        ContactModel = new ContactModel();
        IsAddButtonSelected = true;
        ClearFocusOnCurrentUserListView(userListView);


        InitializeOwnerModels();
    }

    /// <summary>
    /// Does nothing when no row is selected. The edit flag must be set before InitializeOwnerModels
    /// runs, because that method marks the selected contact's existing owners only in edit mode.
    /// </summary>
    private void EditCommandExecute(object? userListView)
    {
        if (SelectedContactModel == null) return;
        ResetAllActiveButtons();
        IsEditButtonSelected = true;
        ContactModel = new ContactModel();
        MapData(SelectedContactModelCache, SelectedContactModel);
        ContactModel = SelectedContactModelCache;
        SetFocusOnCurrentUserListViewItem(userListView);
        InitializeTeamModels();
        InitializeOwnerModels();
    }


    private void MapData(ContactModel? target, ContactModel? source)
    {
#pragma warning disable CS8602 // Dereference of a possibly null reference.
        target!.UserID = source.UserID;
        target.Index = source.Index;
        target.ContactType = source.ContactType;
        target.Name = source.Name;
        target.Email = source.Email;
        target.Email = source.Email;
        target.Phone = source.Phone;
        target.IsPublic = source.IsPublic;
        target.Emails = source.Emails;
        target.OwnsEmails = source.OwnsEmails;
        target.Description = source.Description;
        // Always cleared, matching InitializeContactModels, which lists only contacts that are not
        // meeting contacts.
        target.IsMeetingContact = false;
#pragma warning restore CS8602 // Dereference of a possibly null reference.


    }

    /// <summary>
    /// Uses AllowDrop on the row containers as a marker: it is false for every row except the
    /// selected one, which gets true. Each model's Index is taken as its row position in the
    /// ListView.
    /// </summary>
    private void SetFocusOnCurrentUserListViewItem(object? userListView)
    {
        var listView = (ListView)userListView!;
        if (SelectedContactModel == null) return;

#pragma warning disable CS8602 // Dereference of a possibly null reference.
        foreach (ContactModel uv in listView.Items)
        {
            if (uv.Index == SelectedContactModel.Index) continue;

            // ContainerFromIndex returns null for rows whose containers have not been generated,
            // for example rows scrolled out of a virtualized list, so those rows are skipped.
            var item = (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(uv.Index);
            if (item != null) item.AllowDrop = false;
        }

        var selectedContainer = (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(SelectedContactModel.Index);
        if (selectedContainer != null) selectedContainer.AllowDrop = true;

        listView.ScrollIntoView(SelectedContactModel);
#pragma warning restore CS8602 // Dereference of a possibly null reference.
    }

    /// <summary>
    /// Any exception, including the one raised when no row is selected, is caught and logged
    /// instead of propagating to the command.
    /// </summary>
    private void DeleteCommandExecute(object? obj)
    {
        try
        {
            ResetAllActiveButtons();
            var res = SelectedContactModel!.UserID;
            _manageDatabase.DeleteContactAsync(SelectedContactModel.UserID);
            _log.Info($"The email signature with id /{SelectedContactModel.UserID}/ was deleted", true);
            // Removes the row from the collection that the last ContactModels read created. The
            // notification then makes the getter re-sort what is left.
            _contactModels.Remove(SelectedContactModel);
            OnPropertyChanged("ContactModels");
        }
        catch (Exception e)
        {
            _log.Error(e.Message, true);
        }
    }

    /// <summary>
    /// Only one branch runs, chosen by the active mode. Either way, the owner search text is
    /// cleared and the list is reloaded afterwards.
    /// </summary>
    private void SaveCommandExecute(object? userListView)
    {
        if (IsAddButtonSelected)
        {
            // The name must be unique only among the rows currently loaded, which
            // InitializeContactModels has already narrowed by the search text.
            var checkIfCompanyNameIsAlreadyInListModels =
                _contactModels.FirstOrDefault(x => x.Name == ContactModel!.Name);
            if (checkIfCompanyNameIsAlreadyInListModels != null)
            {
                _log.Error("The email account with the user " + ContactModel!.Name + " exist yet ", true);
                return;
            }

            // The argument is null at this point and is read only in edit mode, so validation here
            // works on ContactModel directly.
            if (ValidateContactEmails(checkIfCompanyNameIsAlreadyInListModels) == false) return;



            var user = _manageDatabase.GetUserAsync(CurrentLoggedUser.ID).Result;

            var newContact = new Contact()
            {
                ContactType = ContactModel!.ContactType,
                Name = ContactModel.Name,
                Email = ContactModel.Email,
                Phone = ContactModel.Phone,
                IsPublic = ContactModel.IsPublic,
                Emails = ContactModel.Emails,
                OwnsEmails = ContactModel.OwnsEmails,
                Description = ContactModel.Description,
                CurrentUserId = CurrentLoggedUser.ID,
                GUID = Guid.NewGuid(),

            };

            AddOwnersToContact(newContact, _ownerCopyModels);

            

            // The id returned by the database becomes the model's UserID, which the log message
            // and the scroll use.
            var res = _manageDatabase.AddContactAsync(newContact).Result;
            ContactModel.UserID = res;
            _contactModels.Add(ContactModel);
            _log.Info($"The contact with the id:/{ContactModel.UserID}/ was added", true);
            OnPropertyChanged("ContactModels");
            ResetAllActiveButtons();
            // Throws InvalidCastException if the command parameter is not a ListView.
            ScrollToListViewIndex((ListView)userListView, res);
        }
        else if (IsEditButtonSelected)
        {
            // In edit mode the form's ContactModel is the cache itself, so validation rewrites the
            // cache's Emails.
            if (ValidateContactEmails(SelectedContactModelCache) == false) return;

            var contact = _manageDatabase.GetContactAsync(SelectedContactModelCache.UserID).Result;
            // Returns without resetting the flags, so the form stays open when the contact no
            // longer exists.
            if (contact == null) return;

            contact.ContactType = SelectedContactModelCache.ContactType;
            contact.Name = SelectedContactModelCache.Name;
            contact.Email = SelectedContactModelCache.Email;
            contact.Phone = SelectedContactModelCache.Phone;
            contact.IsPublic = SelectedContactModelCache.IsPublic;
            contact.Emails = SelectedContactModelCache.Emails;
            contact.OwnsEmails = SelectedContactModelCache.OwnsEmails;
            contact.Description = SelectedContactModelCache.Description;

            AddOwnersToContact(contact, _ownerCopyModels);


            _manageDatabase.UpdateContactAsync(contact).GetAwaiter().GetResult();
            // Finds the list row by UserID and copies the edited cache back onto it. MapData needs
            // that row to exist.
            var model = _contactModels
                .Where(x => x.UserID == ContactModel!.UserID).FirstOrDefault();
            MapData(model, ContactModel);
            _log.Info(
                $"The email signature with id :/{ContactModel!.UserID}/ was updated",
                true);
            OnPropertyChanged("ContactModels");

            ResetAllActiveButtons();
            ScrollToListViewIndex((ListView)userListView, ContactModel.UserID);

        }
        FindOwnerTextBox = String.Empty;
        // Rebuilds the list from the database, which replaces the rows that were just added or
        // updated.
        InitializeContactModels();
    }
    /// <summary>
    /// Rebuilds contact.OwnsEmails from the owner candidates marked IsMember. The candidate IDs
    /// come from _usersFromDatabase through InitializeOwnerModels, so each lookup finds the same
    /// User object, and Contains keeps a user from being added twice.
    /// </summary>
    private void AddOwnersToContact(Contact contact, ObservableCollection<OwnerUser?> ownerModels)
    {
        contact.OwnsEmails.Clear();
        foreach (var owner in ownerModels)
        {
            if (owner.IsMember)
            {
                var user = _usersFromDatabase.Where(x => x.ID == owner.ID).FirstOrDefault();
                if (!contact.OwnsEmails.Contains(user)) contact.OwnsEmails.Add(user);
            }
        }
    }
    /// <summary>
    /// Ensures the main email accounts directory exists and then the per-account folder under it,
    /// discarding the returned path. An IOException is logged and not rethrown.
    /// </summary>
    private void CreateAFolderInPathToEmailAccountsOfTheEmailAccountIfNotExtst(EmailAccount emailAccount)
    {
        //get path to the email accounts main directory
        var pathToEmailAccountsMainDirectoryName = _applicationAgent.PathToEmailAccountsMainDirectoryName("");
        //check if the directory exists
        try
        {
            //if the main directory does not exist, create it
            if (!Directory.Exists(pathToEmailAccountsMainDirectoryName))
            {
                DirectoryInfo info = Directory.CreateDirectory(pathToEmailAccountsMainDirectoryName);
                var newFolder = GetPathToEmailAccountDirectory(pathToEmailAccountsMainDirectoryName, emailAccount.ID);
            }
            else
            {
                var newFolder = GetPathToEmailAccountDirectory(pathToEmailAccountsMainDirectoryName, emailAccount.ID);
            }


        }
        catch (IOException e)
        {
            _log.Error(e.Message, true);
        }
    }

    /// <summary>
    /// Returns the combined path once the folder exists, or null after an IOException. Other
    /// exception types, such as UnauthorizedAccessException, propagate to the caller.
    /// </summary>
    private string? GetPathToEmailAccountDirectory(string pathToEmailAccountMainDirectoryName, long emailAccountID)
    {
        string? newPathEmailAccountFolder = null;
        try
        {           
            var lastPartPathToEmailAccount = _applicationAgent.EmailAccountFolderName(emailAccountID);
            newPathEmailAccountFolder = Path.Combine(pathToEmailAccountMainDirectoryName, lastPartPathToEmailAccount);
            if (!Directory.Exists(newPathEmailAccountFolder))
            {
                DirectoryInfo info = Directory.CreateDirectory(newPathEmailAccountFolder);
            }
        }
        catch (IOException e)
        {
            _log.Error(e.Message, true);
            return null;
        }
        return newPathEmailAccountFolder;
    }


    /// <summary>
    /// For the row whose UserID matches, it selects and scrolls to the row at that model's Index,
    /// marks the row's container with AllowDrop, and then clears the selection. For example,
    /// contactID 42 on a row with Index 3 selects Items[3], scrolls to it, marks it and deselects
    /// it.
    /// </summary>
    public void ScrollToListViewIndex(ListView listView, long contactID)
    {
        //scroll to selected Item in listView
        foreach (var item in listView.Items)
        {
            var contactModel = (ContactModel)item;
            if (contactModel.UserID != contactID) continue;

            listView.SelectedItem = listView.Items.GetItemAt(contactModel.Index);
            listView.ScrollIntoView(listView.Items[contactModel.Index]);
            var listViewItem = listView.ItemContainerGenerator.ContainerFromItem(listView.SelectedItem) as ListViewItem;
            if (listViewItem != null) listViewItem.AllowDrop = true;


            listView.SelectedItem = null;
            listView.ScrollIntoView(listViewItem);
        }
    }

    /// <summary>
    /// Clears the AllowDrop marker on every generated row container, so no row looks selected while
    /// a new contact is being added.
    /// </summary>
    private void ClearFocusOnCurrentUserListView(object? userListView)
    {
        var listView = (ListView)userListView!;
        foreach (ContactModel uv in listView.Items)
        {
            var item = (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(uv.Index);
            if (item != null) item.AllowDrop = false;
        }
    }

    /// <summary>
    /// Recomputes the column widths only for ReloadView refreshes and ignores every other refresh
    /// type.
    /// </summary>
    protected override void Refresh(RefreshType? refreshType = null)
    {
        if (refreshType != RefreshType.ReloadView) return;

        WidthColumnSecond = GetWidthColumnEditUser(_applicationAgent.NavigationPanel.ActualWidth,
            _applicationAgent.CurrentCommandPanelWidth);
        WidthFirstColumn = GetWidthColumnManageUsers(_applicationAgent.NavigationPanel.ActualWidth,
            _applicationAgent.CurrentCommandPanelWidth);
    }

    /// <summary>
    /// The current user is reloaded first because InitializeContactModels reads that user's
    /// Contacts. If any step throws, the later steps are skipped and the error is logged.
    /// </summary>
    protected override void ViewLoaded(object? obj)
    {
        try
        {
            CurrentLoggedUser =
                _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value).Result;
            WidthColumnSecond = GetWidthColumnEditUser(_applicationAgent.NavigationPanel.ActualWidth,
                _applicationAgent.CurrentCommandPanelWidth);
            WidthFirstColumn = GetWidthColumnManageUsers(_applicationAgent.NavigationPanel.ActualWidth,
                _applicationAgent.CurrentCommandPanelWidth);
            // Setting OverrideCursor to null brings back the normal cursor for the application.
            Mouse.OverrideCursor = null;
            InitializeResponsibleUsersForSignaturess();
            InitializeEmailSignatureType();
            InitializeContactModels();
            
            
        }
        catch (Exception e)
        {
            _log.Error("EmailContactsVM.ViewLoaded 10052023221212154 " + e.Message, true);
        }
    }

    /// <summary>
    /// Uses 65% of the width left beside the command panel. For example, 1200 minus 200 gives 1000,
    /// so this column gets 650 and the edit column 340, which leaves 10 unallocated.
    /// </summary>
    private double GetWidthColumnManageUsers(double actualWidth, double currentCommandPanelWidth)
    {
        return (actualWidth - currentCommandPanelWidth) * 65 / 100;
    }

    private double GetWidthColumnEditUser(double actualWidth, double currentCommandPanelWidth)
    {
        return (actualWidth - currentCommandPanelWidth) * 34 / 100;
    }




    private void FindUsersCommandExecute(object? obj)
    {
        InitializeContactModels();
    }

    /// <summary>
    /// Runs again on FindUsersCommand, because changing FindTextBox alone does not reload the list.
    /// </summary>
    private void InitializeContactModels()
    {
        _contactModels.Clear();

        // Combines the user's own contacts with the public ones from the database. Union and
        // Distinct drop duplicates according to the equality that Contact defines.
        var contacts = CurrentLoggedUser.Contacts.Where(y => y.IsMeetingContact == false).Union(
                _manageDatabase.GetContactsAsync().Result.Where(x => x.IsMeetingContact == false && x.IsPublic && (x.ContactType == ContactType.Group || x.ContactType == ContactType.Person)))
            .Distinct()
            .ToList();

        if (contacts is {Count: > 0})
        {
            foreach (var contact in contacts)
            {
                // The search ignores case and surrounding spaces. For example, " ann " becomes
                // "ann" and matches the name "Joanna".
                var searchStr = FindTextBox?.Trim();
                if (!string.IsNullOrEmpty(searchStr))
                {
                    // A contact is skipped only when none of its name, email and phone contains
                    // the text. A null field counts as no match.
                    if(contact.Name == null || contact.Name.ToLower().Contains(searchStr.ToLower()) == false )
                        if(contact.Email == null ||  contact.Email.ToLower().Contains(searchStr.ToLower()) == false)
                            if (contact.Phone == null ||  contact.Phone.ToLower().Contains(searchStr.ToLower()) == false)
                                continue;
                }

                _contactModels.Add(
                    new ContactModel()
                    {
                        UserID = contact.ID,
                        ContactType = contact.ContactType,
                        Name = contact.Name,
                        Email = contact.Email,
                        Phone = contact.Phone,
                        IsPublic = contact.IsPublic,
                        Emails = contact.Emails,
                        OwnsEmails = contact.OwnsEmails,
                        Description = contact.Description
                    });
            }
        }
        // Raising the change makes the ContactModels getter re-sort the rebuilt rows.
        OnPropertyChanged("ContactModels");


    }

    private bool ValidateContactEmails(ContactModel? contactModel)
    {
        var result = true;
        // In add mode the list comes from the form's ContactModel. In edit mode it comes from the
        // argument, which is the same cache object.
        var emailsTo = ContactModel?.Emails?.Split(new char[] { ';', ' ' }).ToList().Distinct();
        if (IsEditButtonSelected)
        {
            emailsTo = contactModel?.Emails?.Split(new char[] { ';', ' ' }).ToList().Distinct();
        }
        string recoveredEmails = "";
        if (emailsTo != null && emailsTo.Count() > 0)
        {
            foreach (var emailTo in emailsTo)
            {
                if (!string.IsNullOrEmpty(emailTo))
                {
                    if (IsValidEmail(emailTo))
                    {
                        recoveredEmails += " " + emailTo + " ";
                    }
                    else
                    { 
                        recoveredEmails += " /*"+ emailTo + "*/ ";
                        _log.Error("The email TO: is wrong:" + emailTo + " ", true);
                        result = false;
                    }
                }
            }
        }
        // Always overwrites the form's Emails, even on success, so the separators become spaces
        // and duplicates disappear.
        ContactModel.Emails = recoveredEmails ?? "";
        return result;
    }

    public bool IsValidEmail(string email)
    {
        //crude implementation, add sanity validations as needed
        if (email.IndexOf("@") <= 0) return false;
        try
        {
            var a = new MailAddress(email);
            return a.Address == email;
        }
        catch
        {
            return false;
        }
    }








    protected override void ViewUnloaded(object? obj)
    {
    }

    internal override PanelType ReturnPatternPanelType()
    {
        return PanelType.InformationPanel;
    }

    internal override string ReturnViewTitle()
    {
        // Looks the title up in the current language through LanguageTranslator.
        return LanguageTranslator.Instance["Organisation.ViewTitle.NaviagtionPanelMaintainCosttragers"];
    }

    private readonly IManageDatabase _manageDatabase;
    private readonly IApplicationAgent _applicationAgent;
    private readonly Lazy<ICommand> _addCommand;
    private readonly Lazy<ICommand> _cancelCommand;
    private readonly Lazy<ICommand> _saveCommand;
    private readonly Lazy<ICommand> _deleteCommand;
    private readonly Lazy<ICommand> _editCommand;
    private readonly ILog _log;
    private readonly IComponentContext _container;
    /// <summary>
    /// Replaced by a new sorted instance on each ContactModels read, so code that adds or removes
    /// rows works on the most recent copy.
    /// </summary>
    private ObservableCollection<ContactModel> _contactModels;
    private List<User> _usersFromDatabase;
    private double _widthFirstColumn;
    private double _widthColumnSecond;
    private ObservableCollection<EnumEnumerationMember> _emailContactDisplayTypes = default!;
    private ContactModel _contactModel;
    private bool _isAddButtonSelected;
    private bool _isEditButtonSelected;
    private ContactModel _selectedContactModel;
    private ContactModel _selectedContactModelCache;
    private ObservableCollection<ContactModel> _teamModels;
    private EmailAccountPermission _selectedTeamModel;

    /// <summary>
    /// Creates an empty list on first read. InitializeEmailSignatureType later replaces the field
    /// and raises the change, so bindings pick up the new instance.
    /// </summary>
    public ObservableCollection<EnumEnumerationMember> EmailContactDisplayTypes
    {
        get
        {
            if (_emailContactDisplayTypes == null!)
                _emailContactDisplayTypes = new ObservableCollection<EnumEnumerationMember>();
            return _emailContactDisplayTypes;
        }
    }



    /// <summary>
    /// Fills the type choices with every ContactType value and sets the form's type to the default.
    /// </summary>
    private void InitializeEmailSignatureType()
    {
        _emailContactDisplayTypes?.Clear();
        ObservableCollection<EnumEnumerationMember> columnTypes =
            new ObservableCollection<EnumEnumerationMember>(
                Helper.GetEnumValues(typeof(ContactType)));
        _emailContactDisplayTypes = columnTypes;
        // Sets the form's default type to Person. This throws if the listed types hold no Person
        // member.
        ContactModel.ContactType = (ContactType)_emailContactDisplayTypes.FirstOrDefault(x => (ContactType)x.Value == ContactType.Person)!.Value!;

        OnPropertyChanged("EmailContactDisplayTypes");
    }

    /// <summary>
    /// Each read replaces the field with a copy sorted by Description. Code that reads SystemUsers
    /// and then uses _systemUsers therefore works on the same instance.
    /// </summary>
    public ObservableCollection<EnumEnumerationMember> SystemUsers
    {
        get
        {
            if (_systemUsers == null)
            {
                _systemUsers = new ObservableCollection<EnumEnumerationMember>();
            }
            _systemUsers = new ObservableCollection<EnumEnumerationMember>(_systemUsers.OrderBy(x => x.Description));
            return _systemUsers;
        }
    }

    /// <summary>
    /// Builds one entry per active user, labelled by last name and then first name, with the User
    /// object as its Value. An entry whose ID is already listed is skipped.
    /// </summary>
    private void InitializeResponsibleUsersForSignaturess()
    {
        SystemUsers.Clear();
        if (_usersFromDatabase != null)
        {
            foreach (var user in _usersFromDatabase)
            {
                if (!user.IsInactive)
                {
                    var enumerationMember = new EnumEnumerationMember
                    {
                        Description = user.LastName + " " + user.FirstName + " " + (user.IsExternalEmployee ? "(o.)" : ""),
                        ID = user.ID,
                        Value = _usersFromDatabase?.FirstOrDefault(x => x.ID == user.ID)
                    };
                    if (_systemUsers.FirstOrDefault(x => x.ID == user.ID) == null)
                    {
                        _systemUsers.Add(enumerationMember);
                    }
                }
            }
        }

        OnPropertyChanged("SystemUsers");
    }


    private EnumEnumerationMember _selectedUserEmailPermissionAccount;

    private void InitializeTeamModels()
    {
    }
    private string _findOwnerTextBox;
    private readonly Lazy<ICommand> _addOwnerToBinderCommand;
    private readonly Lazy<ICommand> _deleteOwnerFromBinderCommand;
    private readonly Lazy<ICommand> _findOwnersCommand;
    private readonly Lazy<ICommand> _findUsersCommand;
    private string _findTextBox;
    private ObservableCollection<EnumEnumerationMember> _systemUsers;
    private User _currentLoggedUser;
    private List<EnumEnumerationMember> _userEmailAccountsSignatureList;

    public string FindOwnerTextBox
    {
        get { return _findOwnerTextBox; }
        set
        {
            if (value == _findOwnerTextBox) return;

            _findOwnerTextBox = value;
            OnPropertyChanged("FindOwnerTextBox");
        }
    }

    /// <summary>
    /// Only raises the change, so the binding re-reads OwnerModels, whose getter applies the
    /// current FindOwnerTextBox filter.
    /// </summary>
    private void FindOwnersCommandExecute()
    {
        OnPropertyChanged("OwnerModels");
    }


    /// <summary>
    /// On first read this creates both the shown list and the full candidate list that
    /// InitializeOwnerModels and AddOwnersToContact need. Every read then rebuilds the shown list
    /// from the full one, keeping active users only, with members first and each group ordered by
    /// last name.
    /// </summary>
    public ObservableCollection<OwnerUser?>? OwnerModels
    {
        get
        {
            if (_ownerModels == null)
            {
                _ownerModels = new ObservableCollection<OwnerUser?>();
                _ownerCopyModels = new ObservableCollection<OwnerUser?>();
            }
            {
                if (!string.IsNullOrEmpty(FindOwnerTextBox))
                {
                    // The match is case-sensitive and runs over "First Last First", so a search
                    // can also cross a name boundary. For example, "Smith Anna" matches Anna
                    // Smith, but "anna" does not.
                    _ownerModels = new ObservableCollection<OwnerUser?>(_ownerCopyModels.Where(x =>
                            (x.IsInactive == false) &&
                            (x.FirstName + " " + x.LastName + " " + x.FirstName).Contains(FindOwnerTextBox))
                        .OrderBy(x => x.LastName)
                        .OrderByDescending(x => x.IsMember));
                }
                else
                {
                    _ownerModels = new ObservableCollection<OwnerUser?>(_ownerCopyModels
                        .Where(x => (x.IsInactive == false)).OrderBy(x => x.LastName)
                        .OrderByDescending(x => x.IsMember));
                    
                }
            }
            
            return _ownerModels;
        }
    }
    /// <summary>
    /// Filtered, sorted copy that the view binds to. It is rebuilt on each read.
    /// </summary>
    private ObservableCollection<OwnerUser?> _ownerModels;
    /// <summary>
    /// Full candidate list that holds the IsMember marks that Save reads.
    /// </summary>
    private ObservableCollection<OwnerUser?> _ownerCopyModels;
    private OwnerUser? _selectedOwnerModel;

    /// <summary>
    /// Rebuilds the owner candidates from the active users, marking the users who already own the
    /// selected contact when in edit mode.
    /// </summary>
    private void InitializeOwnerModels()
    {
        // The collection exists only after the OwnerModels getter has been read once, normally by
        // the view's binding.
        _ownerCopyModels.Clear();
        foreach (var user in _usersFromDatabase)
        {
            var ownerModel = new OwnerUser
            {
                ID = user.ID,
                FirstName = user.FirstName,
                LastName = user.LastName,
                Email = user.Email,
                PhoneNumberOffice = user.PhoneNumberOffice,
                PhoneNumberMobile = user.PhoneNumberMobile,
                IsExternalEmployee = user.IsExternalEmployee,
                IsMember = false
            };

            // In edit mode, a user is marked as an owner when their ID appears in the selected
            // contact's OwnsEmails.
            if (IsEditButtonSelected && SelectedContactModel?.OwnsEmails != null)
            {
                foreach (var owner in SelectedContactModel?.OwnsEmails)
                {
                    if (owner.ID == ownerModel.ID)
                    {
                        ownerModel.IsMember = true;
                        break;
                    }
                }
            }
            
            _ownerCopyModels.Add(ownerModel);
            // Raised once for each added user, so the bound list refreshes as the candidates are
            // added.
            OnPropertyChanged("OwnerModels");
        }
    }

    public OwnerUser? SelectedOwnerModel
    {
        get { return _selectedOwnerModel; }
        set
        {
            if (value == _selectedOwnerModel) return;

            _selectedOwnerModel = value;
            OnPropertyChanged("SelectedOwnerModel");
        }
    }
    public ICommand AddOwnerToBinderCommand => _addOwnerToBinderCommand.Value;

    /// <summary>
    /// Marks the candidate passed as the parameter as an owner and appends its address plus a space
    /// to the form's Emails. Re-reading OwnerModels moves the candidate into the members group.
    /// </summary>
    private void AddOwnerToBinderCommandExecute(object? obj)
    {

        SelectedOwnerModel = obj as OwnerUser;
        if (SelectedOwnerModel != null)
        {
            SelectedOwnerModel.IsMember = true;
            // When Emails is null, concatenation treats it as empty, so the result is just the
            // address and a space.
            ContactModel.Emails += SelectedOwnerModel.Email + " ";
            OnPropertyChanged("OwnerModels");
        }
    }
    public ICommand DeleteOwnerFromBinderCommand => _deleteOwnerFromBinderCommand.Value;
    public ICommand FindOwnersCommand => _findOwnersCommand.Value;

    /// <summary>
    /// Unmarks the candidate passed as the parameter. The OwnerModels change moves it out of the
    /// members group.
    /// </summary>
    private void DeleteOwnerFromBinderCommandExecute(object? obj)
    {
        SelectedOwnerModel = obj as OwnerUser;
        if (SelectedOwnerModel != null)
        {
            SelectedOwnerModel.IsMember = false;
            if (SelectedOwnerModel.Email != null)
            {
                // Removes every entry equal to the address and joins the rest with spaces.
                // Validation ignores any empty entries left behind.
                ContactModel.Emails = string.Join(" ", (ContactModel.Emails ?? "")
                    .Split(new char[] { ';', ' ' }).Where(x => x != SelectedOwnerModel.Email));
            }
            OnPropertyChanged("OwnerModels");
        }
    }
}
