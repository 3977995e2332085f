/*
 * A project panel view model that edits a project's support labels and prepares the user and
 * binder pick lists for that project. Adding, editing and deleting a label changes the database
 * first, then the SupportLabelModels list, then the label collection of BinderModel, so all three
 * stay in step. Two flags, add mode and edit mode, decide what SaveSupportLabelCommandExecute
 * does, and every command clears both before it sets its own. Commands that take a parameter
 * receive a ListView, which is cast directly, or the clicked label. Database calls block with
 * .Result until they finish, and most list getters rebuild their collection from a backing copy on
 * every read.
 */
using MvvmDialogs;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Permissions.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization.Binder;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Models.Binder;
using Caldaria.WorkOrganizer.UserInterface.Models.Project;
using Caldaria.WorkOrganizer.UserInterface.Models.SupportLabel;
using Caldaria.WorkOrganizer.UserInterface.Models.Team;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using DbBinder = Caldaria.WorkOrganizer.CommonLayout.Database.Models.Binder;
using DbProject = Caldaria.WorkOrganizer.CommonLayout.Database.Models.Project;
using DbSupportLabel = Caldaria.WorkOrganizer.CommonLayout.Database.Models.SupportLabel;
using DbUser = Caldaria.WorkOrganizer.CommonLayout.Database.Models.User;
using UserModel = Caldaria.WorkOrganizer.UserInterface.Models.User;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    internal partial class ProjectsProjectsVM : BaseMvvmViewModel, IProjectsProjectsVM
    {
        #region Private attributes
        /// <summary>
        /// Each command is wrapped in Lazy, so the command object is created on the first read of
        /// its property and that same instance is returned afterwards.
        /// </summary>
        private Lazy<ICommand> _addSupportLabelCommand;
        /// <summary>
        /// Add-mode and edit-mode flags for the label form. The label commands clear both before
        /// setting one, so after any of them at most one is true.
        /// </summary>
        private bool _isAddSupportLabelButtonEnabled;
        private bool _isEditSupportLabelButtonEnabled;
        /// <summary>
        /// Backing list of label entries. InitializeProjectSupportModels fills it from
        /// BinderModel.SupportLabels, and the SupportLabelModels getter replaces it with a
        /// re-sorted copy on every read.
        /// </summary>
        private ObservableCollection<SupportLabelModel> _supportLabelModels;
        /// <summary>
        /// Form state: a blank model when adding or cancelling, a copy of the entry when editing,
        /// and the list's own instance when deleting.
        /// </summary>
        private SupportLabelModel _currentSupportLabelModel;
        private Lazy<ICommand> _cancelSupportLabelCommand;
        private Lazy<ICommand> _saveSupportLabelCommand;
        private Lazy<ICommand> _deleteSupportLabelCommand;
        private Lazy<ICommand> _editSupportLabelCommand;
        private ObservableCollection<EnumEnumerationMember> _supportResponsibleUsers;
        private TreeView _treeViewTeams;
        private readonly IManageDatabase _manageDatabase;
        private readonly IApplicationAgent _applicationAgent;
        private readonly IManagePermissions _managePermission;
        private readonly ILog _log;
        private readonly IManageLicence _manageLicence;
        private readonly IDialogService _dialogService;
        private readonly IManageAlarm _manageAlarm;
        private readonly INavigationManager _navigationManager;
        private readonly Lazy<ICommand> _goToButtonCommand;
        private readonly Lazy<ICommand> _userFollowsOrUnfollowsBinderCommand;
        private readonly Lazy<ICommand> _addOrRemoveUserFromBinderCommand;
        private readonly Lazy<ICommand> _addBinderBookingCommand;
        private readonly Lazy<ICommand> _editBinderCommand;
        private readonly Lazy<ICommand> _deleteBinderCommand;
        private bool _isAddBinderButtonSelected;
        private bool _isEditBinderButtonSelected;
        /// <summary>
        /// The project being edited. While adding a project, an ID of 0 means it is not stored yet.
        /// </summary>
        private ProjectModel _binderModel;
        private DbUser _currentLoggedUser;
        private ObservableCollection<ProjectModel> _projectModels;
        private bool _isFilterButtonEnabled;
        private TeamItem _currentTeamItem;
        private IList<TeamItem> _selectedTeamItems;
        private bool _isAllTeamsActive;
        private string _findTextBox;
        private readonly Lazy<ICommand> _saveBinderCommand;
        private readonly Lazy<ICommand> _cancelBinderCommand;
        private readonly Lazy<ICommand> _filterCommand;
        private readonly Lazy<ICommand> _findProjectsCommand;
        private readonly Lazy<ICommand> _findOwnersCommand;
        private readonly Lazy<ICommand> _findBindersCommand;
        private readonly Lazy<ICommand> _findPrivateMembersCommand;
        private readonly Lazy<ICommand> _findPrivateEditorsCommand;
        private readonly Lazy<ICommand> _findPublicEditorsCommand;
        private readonly Lazy<ICommand> _findPublicMembersCommand;
        private TeamItem _userCurrentTeam;
        private bool _userIsOnlyInOneTeam;
        private bool _userIsInMOreThanOneTeam;
        private bool _userCanSetBinderTeam;
        private bool _binderIsArchivedFilter;
        private int? _binderYearFilter;
        private ObservableCollection<EnumEnumerationMember> _binderTypes;
        private ProjectType? _BinderTypeFilter;
        private ObservableCollection<EnumEnumerationMember> _binderTypesWithNull;
        /// <summary>
        /// Overwritten on each GetUserModels call; InitializeSupportResponsibleUsers reads the most
        /// recent load.
        /// </summary>
        private List<DbUser> _usersFromDatabase;
        private List<DbBinder> _bindersFromDatabase;
        private ObservableCollection<UserModel> _ownerModels;
        private ObservableCollection<BinderModel> _binderModels;
        /// <summary>
        /// Unfiltered full lists. The matching public properties build filtered and sorted views
        /// from these on each read.
        /// </summary>
        private ObservableCollection<UserModel> _ownerCopyModels;
        private ObservableCollection<BinderModel> _bindersCopyModels;
        private UserModel _selectedOwnerModel;
        private string _findOwnerTextBox;
        private readonly Lazy<ICommand> _addOwnerToBinderCommand;
        private readonly Lazy<ICommand> _deleteOwnerFromBinderCommand;
        private readonly Lazy<ICommand> _addBinderToProjectCommand;
        private readonly Lazy<ICommand> _deleteBinderFromProjectCommand;
        /// <summary>
        /// Each user role has a pair: a filtered view that is rebuilt on read and an unfiltered
        /// copy loaded from the database.
        /// </summary>
        private ObservableCollection<UserModel> _privateMembersModels;
        private ObservableCollection<UserModel> _privateMembersCopyModels;
        private UserModel _selectedPrivateMemberModel;
        private string _findPrivateMemberTextBox;
        private readonly Lazy<ICommand> _addPrivateMemberToBinderCommand;
        private readonly Lazy<ICommand> _deletePrivateMemberFromBinderCommand;
        private ObservableCollection<UserModel> _privateEditorsModels;
        private ObservableCollection<UserModel> _privateEditorsCopyModels;
        private UserModel _selectedPrivateEditorModel;
        private string _findPrivateEditorTextBox;
        private readonly Lazy<ICommand> _addPrivateEditorToBinderCommand;
        private readonly Lazy<ICommand> _deletePrivateEditorFromBinderCommand;
        private ObservableCollection<UserModel> _publicMembersModels;
        private ObservableCollection<UserModel> _publicMembersCopyModels;
        private UserModel _selectedPublicMemberModel;
        private string _findPublicMemberTextBox;
        private readonly Lazy<ICommand> _addPublicMemberToBinderCommand;
        private readonly Lazy<ICommand> _deletePublicMemberFromBinderCommand;
        private ObservableCollection<UserModel> _publicEditorsModels;
        private ObservableCollection<UserModel> _publicEditorsCopyModels;
        private UserModel _selectedPublicEditorModel;
        private string _findPublicEditorTextBox;
        private bool _currentUserIsMemberInABinderFilter;
        private bool _currentUserIsOwnerOfABinderFilter;
        private string _picturePathTextBox;
        private BinderModel _selectedBinderModel;
        private string _findBinderTextBox;
        private readonly Lazy<ICommand> _addPublicEditorToBinderCommand;
        private readonly Lazy<ICommand> _deletePublicEditorFromBinderCommand;
        private readonly Lazy<ICommand> _selectPicturePathCommand;
        private readonly ICommandPanelProjectVM _commandPanelProjectVM;
        private ObservableCollection<EnumEnumerationMember> _userCurrentTeams;
        private ObservableCollection<EnumEnumerationMember> _binderColorTypes;
        private TeamItem _teamTreeRoot;
        #endregion

        #region Constructor
        public ProjectsProjectsVM(IApplicationAgent applicationAgent, BusinessLayout.ObservableObject.Interfaces.IManageObservableObject manageObservableObject,
            IManageDatabase manageDatabase, IManagePermissions managePermission, ILog log, IManageLicence manageLicence, IDialogService dialogService,
            IManageAlarm manageAlarm, INavigationManager navigationManager, ICommandPanelProjectVM commandPanelProjectVM) : base(applicationAgent, manageObservableObject)
        {
            _applicationAgent = applicationAgent;
            _manageDatabase = manageDatabase;
            _managePermission = managePermission;
            _log = log;
            _manageLicence = manageLicence;
            _dialogService = dialogService;
            _manageAlarm = manageAlarm;
            _navigationManager = navigationManager;
            _commandPanelProjectVM = commandPanelProjectVM;

            // Needs a logged-in user, because reading Value on an empty nullable throws. The
            // thread waits here until the database returns the user.
            CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;
            BinderModel = new ProjectModel();

            // Parameter commands pass the binding's CommandParameter to the handler, and the plain
            // MvvmLight commands take none. Every can-execute returns true, so no button is ever
            // disabled by its command.
            _addSupportLabelCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddSupportLabelCommandExecute, () => true));
            _cancelSupportLabelCommand = new Lazy<ICommand>(() => new GalaSoft.MvvmLight.Command.RelayCommand(CancelSupportLabelCommandExecute, () => true));
            _saveSupportLabelCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SaveSupportLabelCommandExecute, () => true));
            _deleteSupportLabelCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteSupportLabelCommandExecute, () => true));
            _editSupportLabelCommand = new Lazy<ICommand>(() => new RelayParameterCommand(EditSupportLabelCommandExecute, () => true));
            _goToButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(GoToButtonExecute, () => true));
            _userFollowsOrUnfollowsBinderCommand = new Lazy<ICommand>(() => new RelayParameterCommand(UserFollowsOrUnfollowsBinderCommandExecute, () => true));
            _addOrRemoveUserFromBinderCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddOrRemoveUserFromBinderCommandExecute, () => true));
            _addBinderBookingCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddBinderBookingCommandExecute, () => true));
            _editBinderCommand = new Lazy<ICommand>(() => new RelayParameterCommand(EditBinderCommandExecute, () => true));
            _deleteBinderCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteBinderCommandExecute, () => true));
            _saveBinderCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SaveBinderCommandExecute, () => true));
            _cancelBinderCommand = new Lazy<ICommand>(() => new GalaSoft.MvvmLight.Command.RelayCommand(CancelBinderCommandExecute, () => true));
            _findProjectsCommand = new Lazy<ICommand>(() => new GalaSoft.MvvmLight.Command.RelayCommand(FindProjectsCommandExecute, () => true));
            _addPublicEditorToBinderCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddPublicEditorToBinderCommandExecute, () => true));
            _deletePublicEditorFromBinderCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeletePublicEditorFromBinderCommandExecute, () => true));
            _selectPicturePathCommand = new Lazy<ICommand>(() => new GalaSoft.MvvmLight.Command.RelayCommand(SelectPictureCommandExecute, () => true));
        }
        #endregion

        #region Properties
        /// <summary>
        /// IsGroupBoxSupportLabelsVisible derives from this flag, so its change is raised here too.
        /// </summary>
        public bool IsAddSupportLabelButtonEnabled
        {
            get { return _isAddSupportLabelButtonEnabled; }
            set
            {
                // No equality check, so every set raises both notifications even when the value is
                // unchanged.
                _isAddSupportLabelButtonEnabled = value;
                OnPropertyChanged(nameof(IsAddSupportLabelButtonEnabled));
                OnPropertyChanged(nameof(IsGroupBoxSupportLabelsVisible));
            }
        }

        /// <summary>
        /// Raises IsGroupBoxSupportLabelsVisible as well, for the same reason as
        /// IsAddSupportLabelButtonEnabled.
        /// </summary>
        public bool IsEditSupportLabelButtonEnabled
        {
            get { return _isEditSupportLabelButtonEnabled; }
            set
            {
                _isEditSupportLabelButtonEnabled = value;
                OnPropertyChanged(nameof(IsEditSupportLabelButtonEnabled));
                OnPropertyChanged(nameof(IsGroupBoxSupportLabelsVisible));
            }
        }

        /// <summary>
        /// The instance returned by a read is the one stored in the field, so Add or Remove on it
        /// reaches the backing list. A view bound to an earlier instance sees the change only after
        /// OnPropertyChanged for this property.
        /// </summary>
        public ObservableCollection<SupportLabelModel> SupportLabelModels
        {
            get
            {
                // Creating an empty list on the first read means callers never see null.
                if (_supportLabelModels == null)
                    _supportLabelModels = new ObservableCollection<SupportLabelModel>();

                int index = 0;
                // Every read builds a new collection sorted by Index and then renumbers Index from
                // 0, so the returned instance differs on each call but the order stays. Loaded
                // labels all start at 0 and keep the database order; an added label is numbered
                // after them and comes last.
                _supportLabelModels = new ObservableCollection<SupportLabelModel>(_supportLabelModels.OrderBy(x => x.Index));
                foreach (SupportLabelModel supportLabelModel in _supportLabelModels)
                {
                    supportLabelModel.Index = index++;
                }
                return _supportLabelModels;
            }
        }

        public SupportLabelModel CurrentSupportLabelModel
        {
            get { return _currentSupportLabelModel; }
            set
            {
                // Reference comparison, so assigning the same instance raises nothing, while an
                // equal copy still notifies.
                if (value == _currentSupportLabelModel)
                    return;
                _currentSupportLabelModel = value;
                OnPropertyChanged(nameof(CurrentSupportLabelModel));
            }
        }

        public bool IsGroupBoxSupportLabelsVisible
        {
            // Has no backing field. The two button setters raise its change.
            get { return IsAddSupportLabelButtonEnabled || IsEditSupportLabelButtonEnabled; }
        }

        /// <summary>
        /// Each command property returns the same lazily created instance on every read.
        /// </summary>
        public ICommand AddSupportLabelCommand
        {
            get { return _addSupportLabelCommand.Value; }
        }

        public ICommand CancelSupportLabelCommand
        {
            get { return _cancelSupportLabelCommand.Value; }
        }

        public ICommand SaveSupportLabelCommand
        {
            get { return _saveSupportLabelCommand.Value; }
        }

        public ICommand DeleteSupportLabelCommand
        {
            get { return _deleteSupportLabelCommand.Value; }
        }

        public ICommand EditSupportLabelCommand
        {
            get { return _editSupportLabelCommand.Value; }
        }

        public ICommand AddBinderBookingCommand
        {
            get { return _addBinderBookingCommand.Value; }
        }

        public ICommand AddOrRemoveUserFromBinderCommand
        {
            get { return _addOrRemoveUserFromBinderCommand.Value; }
        }

        public ICommand AddPublicEditorToBinderCommand
        {
            get { return _addPublicEditorToBinderCommand.Value; }
        }

        public ICommand CancelBinderCommand
        {
            get { return _cancelBinderCommand.Value; }
        }

        public ICommand DeleteBinderCommand
        {
            get { return _deleteBinderCommand.Value; }
        }

        public ICommand DeletePublicEditorFromBinderCommand
        {
            get { return _deletePublicEditorFromBinderCommand.Value; }
        }

        public ICommand EditBinderCommand
        {
            get { return _editBinderCommand.Value; }
        }

        public ICommand FindProjectsCommand
        {
            get { return _findProjectsCommand.Value; }
        }

        public ICommand GoToButtonCommand
        {
            get { return _goToButtonCommand.Value; }
        }

        public ICommand SaveBinderCommand
        {
            get { return _saveBinderCommand.Value; }
        }

        public ICommand SelectPicturePathCommand
        {
            get { return _selectPicturePathCommand.Value; }
        }

        public ICommand UserFollowsOrUnfollowsBinderCommand
        {
            get { return _userFollowsOrUnfollowsBinderCommand.Value; }
        }

        public ObservableCollection<EnumEnumerationMember> SupportResponsibleUsers
        {
            get
            {
                if (_supportResponsibleUsers == null)
                    _supportResponsibleUsers = new ObservableCollection<EnumEnumerationMember>();

                // Rebuilt and sorted by Description on every read.
                // InitializeSupportResponsibleUsers fills the source list.
                _supportResponsibleUsers = new ObservableCollection<EnumEnumerationMember>(_supportResponsibleUsers.OrderBy(x => x.Description));
                return _supportResponsibleUsers;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Switches the form to add mode with an empty model. The parameter must be the labels'
        /// ListView, because the cast throws for anything else.
        /// </summary>
        private void AddSupportLabelCommandExecute(object userListView)
        {
            ResetAllActiveSupportLabelButtons();
            ClearFocusOnCurrentSupportLabelListView(userListView);
            CurrentSupportLabelModel = new SupportLabelModel();
            IsAddSupportLabelButtonEnabled = true;
        }

        private void CancelSupportLabelCommandExecute()
        {
            ResetAllActiveSupportLabelButtons();
            CurrentSupportLabelModel = new SupportLabelModel();
        }

        /// <summary>
        /// Clears the row marker on every realised row. ScrollToSupportLabelListViewIndex later
        /// sets it on one row, so AllowDrop marks at most one row at a time.
        /// </summary>
        private void ClearFocusOnCurrentSupportLabelListView(object userListView)
        {
            ListView listView = (ListView)userListView;
            foreach (SupportLabelModel supportLabelModel in listView.Items)
            {
                // Uses the model's Index as the row position. This holds because the
                // SupportLabelModels getter renumbers Index to match list order. Rows that have
                // not been generated return null and are skipped.
                ListViewItem listViewItem = (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(supportLabelModel.Index);
                if (listViewItem != null)
                    listViewItem.AllowDrop = false;
            }
        }

        /// <summary>
        /// Chooses its path from the mode flags. If neither add nor edit mode is set and the name
        /// is not empty, nothing happens.
        /// </summary>
        private void SaveSupportLabelCommandExecute(object userListView)
        {
            // A null name gives null and a name of only spaces gives "", so both are rejected.
            // Example: "  " trims to "", the error is logged and nothing is saved.
            if (string.IsNullOrEmpty(CurrentSupportLabelModel.Name?.Trim()))
            {
                _log.Error(string.Format(LanguageBinderTranslator.Instance["Projectr.ProjectsProjects.TheNameCanNotBeEmpty"], ""), true);
            }
            else if (IsAddSupportLabelButtonEnabled)
            {
                // string.CompareTo is culture-sensitive and case-sensitive, so "Alpha" and "alpha"
                // count as different names.
                SupportLabelModel existingSupportLabelModel = SupportLabelModels.FirstOrDefault(x => x.Name.CompareTo(CurrentSupportLabelModel.Name) == 0);
                if (existingSupportLabelModel != null)
                {
                    _log.Error("The support label " + CurrentSupportLabelModel.Name + " exist yet ", true);
                    return;
                }

                // A label needs a stored project, so a new project that is still unsaved (ID 0) is
                // added first. If that fails, the label is not saved either.
                if (IsAddBinderButtonSelected && BinderModel.ID == 0L)
                {
                    if (!AddDefaultProjectToDatabaseAdjustStructureAndSetToDocumentEdit())
                        return;
                }

                // Both the project entity and its ID are set on the new label.
                DbSupportLabel supportLabel = new DbSupportLabel()
                {
                    Name = CurrentSupportLabelModel?.Name?.Trim(),
                    Description = CurrentSupportLabelModel?.Description?.Trim(),
                    Responsible = CurrentSupportLabelModel?.Responsible,
                    PathToImage = CurrentSupportLabelModel?.PathToImage?.Trim(),
                    Project = _manageDatabase.GetProjectAsync(BinderModel.ID, false)?.Result,
                    CurrentProjectId = BinderModel.ID
                };
                // Blocks until the new ID is returned. The ID is used for the list entry and for
                // the scroll lookup below.
                long supportLabelID = _manageDatabase.AddSupportLabelAsync(supportLabel).Result;
                // The getter runs before the new entry is built, so Index becomes the current
                // count. Example: three labels numbered 0 to 2 give the new one Index 3, which
                // places it last.
                SupportLabelModels.Add(GetNewSupportLabelModel(supportLabelID, supportLabel, supportLabel.Project));
                // The project's own collection gets the database entity, so the label is in step
                // there as well.
                BinderModel?.SupportLabels.Add(supportLabel);
                _log.Info("The suport label:/" + CurrentSupportLabelModel.Name + "/ was added", true);
                // Raised before scrolling so the ListView rebinds to the rebuilt collection and
                // its renumbered Index values; ScrollToSupportLabelListViewIndex then finds the new row by its
                // database ID.
                OnPropertyChanged(nameof(SupportLabelModels));
                ResetAllActiveSupportLabelButtons();
                ScrollToSupportLabelListViewIndex((ListView)userListView, supportLabelID);
            }
            else if (IsEditSupportLabelButtonEnabled)
            {
                // Reloads the stored label by ID. Null means it no longer exists, and the method
                // stops before any list is touched.
                DbSupportLabel supportLabel = _manageDatabase.GetSupportLabelAsync(CurrentSupportLabelModel.ID, false).Result;
                if (supportLabel == null)
                {
                    _log.Error("The support label " + CurrentSupportLabelModel.Name + " was not saved", true);
                    return;
                }
                // CurrentSupportLabelModel is a copy of the list entry (see
                // EditSupportLabelCommandExecute), so the entry with its ID is skipped. Any count
                // means another entry has the same name.
                long sameNameCount = SupportLabelModels.Where(x => x.ID != CurrentSupportLabelModel.ID && x.Name.CompareTo(CurrentSupportLabelModel.Name) == 0).Count();
                // Count of other entries with the same name. Example: renaming label 5 to the name
                // of label 2 gives 1, and the save is refused.
                if (sameNameCount > 0L)
                {
                    _log.Error("The support label " + CurrentSupportLabelModel.Name + " exist yet ", true);
                    return;
                }

                // Values are trimmed before they are written to the stored entity. If the update
                // returns false, the list and the project collection stay unchanged.
                supportLabel.Name = CurrentSupportLabelModel?.Name?.Trim();
                supportLabel.Description = CurrentSupportLabelModel?.Description?.Trim();
                supportLabel.Responsible = CurrentSupportLabelModel?.Responsible;
                supportLabel.PathToImage = CurrentSupportLabelModel?.PathToImage?.Trim();
                supportLabel.Project = _manageDatabase.GetProjectAsync(BinderModel.ID, false)?.Result;
                if (!_manageDatabase.UpdateSupportLabelAsync(supportLabel).Result)
                {
                    _log.Error("The support label " + CurrentSupportLabelModel.Name + " was not saved", true);
                    return;
                }

                // Only after the database update succeeds are the list entry and the project's
                // copy changed. FirstOrDefault is dereferenced directly, so both must contain this
                // ID.
                SupportLabelModel supportLabelModel = SupportLabelModels.Where(x => x.ID == CurrentSupportLabelModel.ID).FirstOrDefault();
                supportLabelModel.Name = CurrentSupportLabelModel.Name;
                supportLabelModel.Description = CurrentSupportLabelModel?.Description?.Trim();
                supportLabelModel.Responsible = CurrentSupportLabelModel?.Responsible;
                supportLabelModel.PathToImage = CurrentSupportLabelModel?.PathToImage?.Trim();
                supportLabelModel.Project = _manageDatabase.GetProjectAsync(BinderModel.ID, false)?.Result;

                // The project's collection is kept in step so that later reads of
                // BinderModel.SupportLabels, such as InitializeProjectSupportModels, show the
                // edit.
                DbSupportLabel binderSupportLabel = BinderModel?.SupportLabels.Where(x => x.ID == CurrentSupportLabelModel.ID).FirstOrDefault();
                binderSupportLabel.Name = CurrentSupportLabelModel.Name;
                binderSupportLabel.Description = CurrentSupportLabelModel?.Description?.Trim();
                binderSupportLabel.Responsible = CurrentSupportLabelModel?.Responsible;
                binderSupportLabel.PathToImage = CurrentSupportLabelModel?.PathToImage?.Trim();
                binderSupportLabel.Project = _manageDatabase.GetProjectAsync(BinderModel.ID, false)?.Result;

                OnPropertyChanged(nameof(SupportLabelModels));
                ResetAllActiveSupportLabelButtons();
                ScrollToSupportLabelListViewIndex((ListView)userListView, CurrentSupportLabelModel.ID);
            }
        }

        /// <summary>
        /// Stores BinderModel as a new project so labels can refer to it. Returns false when
        /// validation fails, when MapAddBinder gives null, or when any step throws. The wait cursor
        /// is cleared on every path.
        /// </summary>
        private bool AddDefaultProjectToDatabaseAdjustStructureAndSetToDocumentEdit()
        {
            if (string.IsNullOrEmpty(BinderModel.Name) || !ValidateBinder(BinderModel))
            {
                _log.Error(LanguageBinderTranslator.Instance["Binder.BindersMyBinders.TheProjectNameCanNotBeEmpty"], true);
                Mouse.OverrideCursor = null;
                return false;
            }

            try
            {
                // MapAddBinder turns BinderModel into a database project; null is treated as a
                // failure.
                DbProject project = MapAddBinder();
                if (project != null)
                {
                    long projectID = _manageDatabase.AddProjectAsync(project).Result;
                    project.ID = projectID;
                    // The new ID is written back to BinderModel, so later saves see a stored
                    // project instead of ID 0.
                    BinderModel.ID = projectID;
                    CreateBinderDirectoryAndUpdateIfExist(project);
                    _manageDatabase.UpdateProjectAsync(project);
                    _log.Info(LanguageTranslator.Instance["Binders.BindersBinders.NewProjectWasAdded"], true);
                    InitializeProjectModels();
                    // Switching from add mode to edit mode keeps a second label save from adding
                    // the project again.
                    IsAddBinderButtonSelected = false;
                    IsEditBinderButtonSelected = true;
                }
                else
                {
                    _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.NewProjectWasnotAdded"], true);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                // The exception is logged and becomes false, so the label save that called this
                // stops.
                _log.Error("AddingDocument12345" + ex.Message, true);
                return false;
            }
            finally
            {
                // Runs on success, on failure and on exception. The validation path above clears
                // the cursor itself because it returns before the try.
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Builds a list entry from the stored, trimmed values. Index is the current count of the
        /// backing list.
        /// </summary>
        private SupportLabelModel GetNewSupportLabelModel(long supportLabelID, DbSupportLabel supportLabel, DbProject project)
        {
            return new SupportLabelModel()
            {
                ID = supportLabelID,
                Index = _supportLabelModels.Count,
                Name = supportLabel.Name,
                Description = supportLabel.Description,
                Responsible = supportLabel.Responsible,
                PathToImage = supportLabel.PathToImage,
                Project = project
            };
        }

        /// <summary>
        /// Finds the entry by its database ID, selects it, scrolls to it and marks its row. Because
        /// Items position must equal Index, this must run after the list was rebuilt and raised.
        /// </summary>
        public void ScrollToSupportLabelListViewIndex(ListView listView, long supportLabelID)
        {
            foreach (SupportLabelModel supportLabelModel in listView.Items)
            {
                if (supportLabelModel.ID == supportLabelID)
                {
                    // Index is used as the position in Items, which matches after the getter
                    // renumbered the entries.
                    listView.SelectedItem = listView.Items.GetItemAt(supportLabelModel.Index);
                    listView.ScrollIntoView(listView.Items[supportLabelModel.Index]);
                    // The container exists only once the row has been generated, which
                    // ScrollIntoView just above may cause. If it has not been generated, the
                    // marker is skipped.
                    ListViewItem listViewItem = listView.ItemContainerGenerator.ContainerFromItem(listView.SelectedItem) as ListViewItem;
                    if (listViewItem != null)
                        listViewItem.AllowDrop = true;
                    listView.ScrollIntoView(listViewItem);
                }
            }
        }

        /// <summary>
        /// Takes a copy of the clicked list entry, so the form's edits reach the list only through
        /// a save. A non-SupportLabelModel argument yields null.
        /// </summary>
        private void EditSupportLabelCommandExecute(object supportLabelObject)
        {
            ResetAllActiveSupportLabelButtons();
            IsEditSupportLabelButtonEnabled = true;
            SupportLabelModel supportLabelModel = supportLabelObject as SupportLabelModel;
            CurrentSupportLabelModel = supportLabelModel == null ? null : new SupportLabelModel()
            {
                ID = supportLabelModel.ID,
                Index = supportLabelModel.Index,
                Name = supportLabelModel.Name,
                Description = supportLabelModel.Description,
                NeededInformnation = supportLabelModel.NeededInformnation,
                Responsible = supportLabelModel.Responsible,
                PathToImage = supportLabelModel.PathToImage,
                CurrentProjectId = supportLabelModel.CurrentProjectId,
                Project = supportLabelModel.Project
            };
        }

        /// <summary>
        /// Marks the row of CurrentSupportLabelModel and clears the marker on all other realised
        /// rows, matching rows by Index. With no current label it does nothing.
        /// </summary>
        private void SetFocusOnCurrentSupportLabelListViewItem(object userListView)
        {
            ListView listView = (ListView)userListView;
            if (CurrentSupportLabelModel == null)
                return;

            ListViewItem listViewItem;
            foreach (SupportLabelModel supportLabelModel in listView.Items)
            {
                if (supportLabelModel.Index != CurrentSupportLabelModel.Index)
                {
                    listViewItem = (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(supportLabelModel.Index);
                    if (listViewItem != null)
                        listViewItem.AllowDrop = false;
                }
            }
            listViewItem = (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(CurrentSupportLabelModel.Index);
            if (listViewItem != null)
                listViewItem.AllowDrop = true;
            listView.ScrollIntoView(listViewItem);
        }

        /// <summary>
        /// Receives the list's own instance, not a copy, so the reference-based Remove below finds
        /// it. If the parameter is not a label, the null model throws inside the try and the error
        /// is only logged.
        /// </summary>
        private void DeleteSupportLabelCommandExecute(object obj)
        {
            // Becomes the current model, which the lookups inside the try use.
            CurrentSupportLabelModel = obj as SupportLabelModel;
            try
            {
                ResetAllActiveSupportLabelButtons();
                // The database delete runs first. If it throws, the project collection and the
                // list are left as they are.
                _manageDatabase.DeleteSupportLabelAsync(Convert.ToInt64(CurrentSupportLabelModel.ID)).GetAwaiter().GetResult();
                _log.Info("The version /" + CurrentSupportLabelModel.Name + "/ was deleted", true);
                if (BinderModel != null)
                {
                    ICollection<DbSupportLabel> supportLabels = BinderModel.SupportLabels;
                    DbSupportLabel supportLabel = BinderModel?.SupportLabels.Where(x => x.ID == CurrentSupportLabelModel.ID).FirstOrDefault();
                    supportLabels.Remove(supportLabel);
                }
                // The rebuilt list still holds the same instances, so removal by reference works.
                SupportLabelModels.Remove(CurrentSupportLabelModel);
                OnPropertyChanged(nameof(SupportLabelModels));
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message, true);
            }
        }

        /// <summary>
        /// Clearing both flags also hides the label group box, because
        /// IsGroupBoxSupportLabelsVisible is raised in each setter.
        /// </summary>
        private void ResetAllActiveSupportLabelButtons()
        {
            IsAddSupportLabelButtonEnabled = false;
            IsEditSupportLabelButtonEnabled = false;
        }
        #endregion

        #region Initialize models
        public bool TestUser { get; set; }

        /// <summary>
        /// Shows active users whose doubled name matches the search text. Example: Ann Lee becomes
        /// "Ann Lee Ann", so both "Ann Lee" and "Lee Ann" match. Contains is case-sensitive.
        /// </summary>
        public ObservableCollection<UserModel> PublicMembersModels
        {
            get
            {
                // An empty copy list before the first load gives an empty view instead of null.
                if (_publicMembersCopyModels == null)
                {
                    _publicMembersCopyModels = new ObservableCollection<UserModel>();
                }

                // Filtered and sorted like OwnerModels: members first, then by last name.
                _publicMembersModels = new ObservableCollection<UserModel>(
                    _publicMembersCopyModels.Where(x => !x.IsInactive && (string.IsNullOrEmpty(FindPublicMemberTextBox) || (x.FirstName + " " + x.LastName + " " + x.FirstName).Contains(FindPublicMemberTextBox)))
                        .OrderBy(x => x.LastName).OrderByDescending(x => x.IsMember));
                return _publicMembersModels;
            }
        }

        /// <summary>
        /// The private members' picker, filtered and sorted like PublicMembersModels.
        /// </summary>
        public ObservableCollection<UserModel> PrivateMembersModels
        {
            get
            {
                if (_privateMembersCopyModels == null)
                {
                    _privateMembersCopyModels = new ObservableCollection<UserModel>();
                }

                // The second OrderBy becomes the main key, and because LINQ sorting is stable,
                // each IsMember group keeps its last-name order.
                _privateMembersModels = new ObservableCollection<UserModel>(
                    _privateMembersCopyModels.Where(x => !x.IsInactive && (string.IsNullOrEmpty(FindPrivateMemberTextBox) || (x.FirstName + " " + x.LastName + " " + x.FirstName).Contains(FindPrivateMemberTextBox)))
                        .OrderBy(x => x.LastName).OrderByDescending(x => x.IsMember));
                return _privateMembersModels;
            }
        }

        /// <summary>
        /// Same filter and sort as the member lists, using FindPublicEditorTextBox. IsMember here
        /// marks the project's public editors.
        /// </summary>
        public ObservableCollection<UserModel> PublicEditorsModels
        {
            get
            {
                if (_publicEditorsCopyModels == null)
                {
                    _publicEditorsCopyModels = new ObservableCollection<UserModel>();
                }

                // As with the other lists, a new instance is built on each read, so the view
                // refreshes only when this property is raised.
                _publicEditorsModels = new ObservableCollection<UserModel>(
                    _publicEditorsCopyModels.Where(x => !x.IsInactive && (string.IsNullOrEmpty(FindPublicEditorTextBox) || (x.FirstName + " " + x.LastName + " " + x.FirstName).Contains(FindPublicEditorTextBox)))
                        .OrderBy(x => x.LastName).OrderByDescending(x => x.IsMember));
                return _publicEditorsModels;
            }
        }

        /// <summary>
        /// Lists the projects of the selected teams (all teams when IsAllTeamsActive); archived
        /// projects only while the archive filter is on.
        /// </summary>
        private void InitializeProjectModels()
        {
            // Replaces the list as a whole. The single notification at the end rebinds the view.
            _projectModels = new ObservableCollection<ProjectModel>();
            foreach (DbProject project in _manageDatabase.GetProjectsAsync().Result)
            {
                if (project.IsArchived && !BinderIsArchivedFilter)
                {
                    continue;
                }

                // When no team is selected, this counts as all teams. Example: IsAllTeamsActive
                // false and an empty selection still list every project that passes the archive
                // rule.
                if (!IsAllTeamsActive && SelectedTeamItems.Count > 0 && !SelectedTeamItems.Any(team => team.ID == project.TeamId))
                {
                    continue;
                }

                // GetBinder maps the database project to a ProjectModel.
                _projectModels.Add(GetBinder(project, project.ProjectType, project.GUID));
            }

            OnPropertyChanged(nameof(ProjectModels));
        }

        /// <summary>
        /// Every user of the database as a pick list entry, IsMember set for those in the given
        /// collection of the project.
        /// </summary>
        private ObservableCollection<UserModel> GetUserModels(ICollection<DbUser> projectUsers)
        {
            // Reloads all users on each call. A null project collection leaves every IsMember
            // false.
            _usersFromDatabase = _manageDatabase.GetUsersAsync().Result.ToList();
            return new ObservableCollection<UserModel>(_usersFromDatabase.Select(user => new UserModel
            {
                ID = user.ID,
                FirstName = user.FirstName,
                LastName = user.LastName,
                Email = user.Email,
                PhoneNumberOffice = user.PhoneNumberOffice,
                PhoneNumberMobile = user.PhoneNumberMobile,
                IsExternalEmployee = user.IsExternalEmployee,
                IsInactive = user.IsInactive,
                IsMember = projectUsers != null && projectUsers.Any(projectUser => projectUser.ID == user.ID),
            }));
        }

        private void InitializeOwnerModels()
        {
            // Set before the copy list, so the OwnerModels getter does not replace the copy.
            if (_ownerModels == null)
            {
                _ownerModels = new ObservableCollection<UserModel>();
            }

            // The ticked owners come from BinderModel.Owners. This call also refreshes
            // _usersFromDatabase, which the next line reads, so the order of these two calls
            // matters.
            _ownerCopyModels = GetUserModels(BinderModel?.Owners);
            // Responsible users are derived from the owner copy just loaded.
            InitializeSupportResponsibleUsers();
            OnPropertyChanged(nameof(OwnerModels));
        }

        private void InitializePrivateMembersModels()
        {
            // Ticks the project's private members.
            _privateMembersCopyModels = GetUserModels(BinderModel?.PrivateMembers);
            OnPropertyChanged(nameof(PrivateMembersModels));
        }

        private void InitializePrivateEditorsModels()
        {
            // Ticks the project's private editors in the full copy list.
            _privateEditorsCopyModels = GetUserModels(BinderModel?.PrivateEditors);
        }

        private void InitializePublicMembersModels()
        {
            _publicMembersCopyModels = GetUserModels(BinderModel?.PublicMembers);
            OnPropertyChanged(nameof(PublicMembersModels));
        }

        /// <summary>
        /// Builds the full binder copy list. IsProjectMember marks binders that the project already
        /// contains.
        /// </summary>
        private void InitializeBinderModels()
        {
            if (_binderModels == null)
            {
                _binderModels = new ObservableCollection<BinderModel>();
            }

            // Blocks until every binder is loaded, whatever the current project.
            _bindersFromDatabase = _manageDatabase.GetBindersAsync().Result.ToList();
            _bindersCopyModels = new ObservableCollection<BinderModel>(_bindersFromDatabase.Select(binder => new BinderModel
            {
                ID = binder.ID,
                Name = binder.Name,
                Index = binder.Index,
                IsArchived = binder.IsArchived,
                IsProjectMember = BinderModel?.Binders != null && BinderModel.Binders.Any(projectBinder => projectBinder.ID == binder.ID),
            }));
            OnPropertyChanged(nameof(BinderModels));
        }

        private void InitializeProjectSupportModels()
        {
            // A project without a label collection gives an empty list. Index is not set here, so
            // the getter numbers the labels in database order.
            _supportLabelModels = new ObservableCollection<SupportLabelModel>((BinderModel?.SupportLabels ?? new List<DbSupportLabel>()).Select(label => new SupportLabelModel
            {
                ID = label.ID,
                Name = label.Name,
                Description = label.Description,
                NeededInformnation = label.NeededInformnation,
                PathToImage = label.PathToImage,
                Responsible = label.Responsible,
            }));
            OnPropertyChanged(nameof(SupportLabelModels));
        }

        /// <summary>
        /// The owners ticked in the owner list can be chosen as responsible of a support label.
        /// </summary>
        private void InitializeSupportResponsibleUsers()
        {
            // Only owners ticked in the owner list count. With no owner copy loaded, the list is
            // empty and no one can be picked as responsible.
            var ownerIDs = _ownerCopyModels?.Where(owner => owner.IsMember).Select(owner => owner.ID).ToList() ?? new List<long>();
            // Description is "First Last", which the SupportResponsibleUsers getter sorts by.
            // Value keeps the database user, and the label's Responsible field is set from that.
            _supportResponsibleUsers = new ObservableCollection<EnumEnumerationMember>((_usersFromDatabase ?? new List<DbUser>()).Where(user => ownerIDs.Contains(user.ID))
                .Select(user => new EnumEnumerationMember { ID = user.ID, Value = user, Description = user.FirstName + " " + user.LastName }));
            OnPropertyChanged(nameof(SupportResponsibleUsers));
        }
        #endregion
    }
}
