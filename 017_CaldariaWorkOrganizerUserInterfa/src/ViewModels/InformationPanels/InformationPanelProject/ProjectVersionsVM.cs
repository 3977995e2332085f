/*
 * A view model for a project's versions panel that lists the logged-in user's non-archived
 * projects, loads the chosen project's versions into a sorted list, and lets a project owner add,
 * edit or delete versions through bound commands. Selecting a project in
 * SelectedUserBinderListItem rebuilds VersionModels from that project's Versions. The Add and Edit
 * commands only switch the form into a mode and fill CurrentVersionModel.
 * SaveVersionCommandExecute then writes to the database along the path that
 * IsAddVersionButtonEnabled or IsEditVersionButtonEnabled chooses. Database calls block on their
 * tasks with Result or GetResult, and the view list is passed in as a command parameter so the
 * saved item can be selected and scrolled to.
 */
namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    #region using

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Drawing.Imaging;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
    using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
    using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
    using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
    using Caldaria.WorkOrganizer.Common.Enums;
    using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
    using Caldaria.WorkOrganizer.CommonLayout.Helpers;
    using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
    using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
    using Caldaria.WorkOrganizer.UserInterface.Common.Localization.Project;
    using Caldaria.WorkOrganizer.UserInterface.Common.Models;
    using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
    using Caldaria.WorkOrganizer.UserInterface.Models.ProjectVersion;
    using Caldaria.WorkOrganizer.UserInterface.Models.Verssion;

    using GalaSoft.MvvmLight.Command;

    using Caldaria.WorkOrganizer.UserInterface.Common.Commands;

    #endregion

    /// <summary>
    /// Holds the panel's state: the project list, the version list, the version shown in the form,
    /// and two flags that act both as the form's mode and as the group box's visibility.
    /// </summary>
    internal class ProjectVersionsVM : BaseMvvmViewModel, IProjectVersionsVM
    {
        /// <summary>
        /// The command fields are Lazy, so each RelayParameterCommand or RelayCommand is built on
        /// the first read of its public property and the same instance is returned after that.
        /// </summary>
        private Lazy<ICommand> _addVersionCommand;

        /// <summary>
        /// Add mode. When this is true, a save inserts a new version.
        /// </summary>
        private bool _isAddVersionButtonEnabled;
        /// <summary>
        /// Edit mode. When this is true and add mode is false, a save updates the version whose ID
        /// is in CurrentVersionModel.
        /// </summary>
        private bool _isEditVersionButtonEnabled;
        private ObservableCollection<ProjectVersionModel> _versionModels;
        private ProjectVersionModel _currentVersionModel;
        private Lazy<ICommand> _cancelVersionCommand;
        private Lazy<ICommand> _saveVersionCommand;
        private readonly Lazy<ICommand> _deleteVersionCommand;
        private Lazy<ICommand> _editVersionCommand;
        /// <summary>
        /// Backs UserProjectsList. InitializeUserProjects clears and refills it, then replaces it
        /// with a copy through the property setter.
        /// </summary>
        private List<EnumEnumerationMember> _userBinderList;
        private EnumEnumerationMember _selectedUserBinderListItem;
        private User _currentLoggedUser;
        private readonly IManageConfiguration _manageConfiguration;
        private readonly IManageDatabase _manageDatabase;
        private readonly ILog _log;
        private readonly IApplicationAgent _applicationAgent;

        #region constructor

        /// <summary>
        /// The current user is loaded synchronously by blocking on GetUserAsync. This requires
        /// CurrentUserID to hold a value, because reading Value on an empty nullable throws. Both
        /// modes start off, so the version group box is hidden until Add or Edit is used.
        /// </summary>
        public ProjectVersionsVM(
            IApplicationAgent applicationAgent,
            IManageObservableObject manageObservableObject,
            IManageDatabase managaDatabase,
            IManageConfiguration manageConfiguration,
            ILog log,
            IManageDatabase manageDatabase) : base(applicationAgent, manageObservableObject)
        {
            _log = log;
            _manageDatabase = manageDatabase;
            _applicationAgent = applicationAgent;
            _manageConfiguration = manageConfiguration;

            _addVersionCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddVersionCommandExecute, () => true));
            _saveVersionCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SaveVersionCommandExecute, () => true));
            _cancelVersionCommand = new Lazy<ICommand>(() => new RelayCommand(CancelCommandExecute, () => true));
            _editVersionCommand = new Lazy<ICommand>(() => new RelayParameterCommand(EditVersionCommandExecute, () => true));
            _deleteVersionCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteVersionCommandExecute, () => true));
            // The user must be loaded before ViewLoaded runs, because InitializeUserProjects reads
            // this user's project collections.
            CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;
            ResetAllActiveVersionsButtons();
        }

        public User CurrentLoggedUser
        {
            get { return _currentLoggedUser; }
            set
            {
                _currentLoggedUser = value;
                OnPropertyChanged(nameof(CurrentLoggedUser));
            }
        }

        /// <summary>
        /// Setting either mode flag also raises IsGroupBoxVersionsVisible, because that property is
        /// derived from both flags and would not otherwise refresh in the view.
        /// </summary>
        public bool IsAddVersionButtonEnabled
        {
            get
            { return _isAddVersionButtonEnabled; }
            set
            {
                _isAddVersionButtonEnabled = value;
                OnPropertyChanged(nameof(IsAddVersionButtonEnabled));
                OnPropertyChanged(nameof(IsGroupBoxVersionsVisible));
            }
        }

        public bool IsEditVersionButtonEnabled
        {
            get
            { return _isEditVersionButtonEnabled; }
            set
            {
                _isEditVersionButtonEnabled = value;
                OnPropertyChanged(nameof(IsEditVersionButtonEnabled));
                OnPropertyChanged(nameof(IsGroupBoxVersionsVisible));
            }
        }

        /// <summary>
        /// Each read replaces the backing collection with a new one sorted by Version in descending
        /// order and renumbers Index from 0. For versions 2.0, 1.5 and 1.0, the indexes are 0, 1
        /// and 2. Items added to the returned collection get their index on the next read. Because
        /// each read returns a new instance, the methods that change the list raise
        /// OnPropertyChanged(nameof(VersionModels)) so the view rebinds to the current collection.
        /// </summary>
        public ObservableCollection<ProjectVersionModel> VersionModels
        {
            get
            {
                if (_versionModels == null)
                { _versionModels = new ObservableCollection<ProjectVersionModel>(); }

                int index = 0;
                _versionModels = new ObservableCollection<ProjectVersionModel>(_versionModels.OrderByDescending(x => x.Version));
                foreach (var model in _versionModels)
                { model.Index = index++; }
                return _versionModels;
            }
        }
        /// <summary>
        /// Assigning the same reference does nothing and raises no change notification.
        /// </summary>
        public ProjectVersionModel CurrentVersionModel
        {
            get
            { return _currentVersionModel; }
            set
            {
                if (value == _currentVersionModel)
                { return; }
                _currentVersionModel = value;
                OnPropertyChanged(nameof(CurrentVersionModel));
            }
        }

        #endregion

        public bool IsGroupBoxVersionsVisible => IsAddVersionButtonEnabled || IsEditVersionButtonEnabled;
        /// <summary>
        /// The selected list entry carries its Project in Value, which InitializeUserProjects sets.
        /// With no entry selected, this is null, and the methods that use it return early.
        /// </summary>
        public Project SelectedProject => SelectedUserBinderListItem != null ? (Project)SelectedUserBinderListItem.Value : null;

        /// <summary>
        /// Each assignment, including re-selecting the same entry, rebuilds the version list for
        /// the new project.
        /// </summary>
        public EnumEnumerationMember SelectedUserBinderListItem
        {
            get
            { return _selectedUserBinderListItem; }
            set
            {
                _selectedUserBinderListItem = value;
                OnPropertyChanged(nameof(SelectedUserBinderListItem));
                InitializeVersionModels();
            }
        }

        public List<EnumEnumerationMember> UserProjectsList
        {
            get { return _userBinderList; }
            set
            {
                _userBinderList = value;
                OnPropertyChanged(nameof(UserProjectsList));
            }
        }

        /// <summary>
        /// Merges the projects the user owns, is a private member of and is a public member of. It
        /// orders them by LastUpdatedDate and then reverses them, so the most recently updated come
        /// first. Union drops repeated objects, and the ID check below also drops separate objects
        /// that share an ID. Archived projects are skipped. If the merged list is empty, the bound
        /// list is cleared but no change is raised.
        /// </summary>
        private void InitializeUserProjects(User currentUser)
        {
            if (currentUser == null)
            { return; }

            if (_userBinderList == null)
            { _userBinderList = new List<EnumEnumerationMember>(); }

            _userBinderList.Clear();

            var userProjects = currentUser.OwnsProjects.Union(currentUser.PrivateMemberInProjects).Union(currentUser.PublicMemberInProjects).OrderBy(x => x.LastUpdatedDate).Reverse().ToList();

            if (userProjects != null && userProjects.Count > 0)
            {
                foreach (var project in userProjects)
                {
                    if (!project.IsArchived)
                    {
                        var uesr = new EnumEnumerationMember();
                        // The label is the name followed by the trimmed-non-empty index in
                        // parentheses. Name "Alpha" with Index "A1" gives "Alpha (A1)". A blank
                        // Index leaves just "Alpha " with a trailing space.
                        string indexDescription = !string.IsNullOrEmpty(project.Index?.Trim()) ? "(" + project.Index + ")" : string.Empty;
                        uesr.Description = project.Name + " " + indexDescription;
                        uesr.ID = project.ID;
                        uesr.Value = project;
                        if (_userBinderList.FirstOrDefault(x => x.ID == project.ID) == null)
                        {
                            _userBinderList.Add(uesr);
                        }
                    }
                }
                UserProjectsList = _userBinderList.ToList();
                OnPropertyChanged(nameof(UserProjectsList));
            }
        }

        #region ICommand
        public ICommand AddFVersionCommand
        {
            get
            {
                return _addVersionCommand.Value;
            }
        }

        public ICommand CancelVersionCommand
        {
            get
            {
                return _cancelVersionCommand.Value;
            }
        }

        public ICommand SaveVersionCommand
        {
            get
            {
                return _saveVersionCommand.Value;
            }
        }

        public ICommand DeleteVersionCommand
        {
            get
            {
                return _deleteVersionCommand.Value;
            }
        }

        public ICommand EditVersionCommand
        {
            get
            {
                return _editVersionCommand.Value;
            }
        }

        #endregion ICommand

        #region commands

        /// <summary>
        /// Clears the list and adds one model per stored version of the selected project, copying
        /// ID, name, description and the active flag. Project is not set on these models.
        /// </summary>
        private void InitializeVersionModels()
        {
            if (SelectedProject == null)
            { return; }

            VersionModels.Clear();
            foreach (var sprint in SelectedProject?.Versions)
            {
                VersionModels.Add(new ProjectVersionModel()
                {
                    ID = sprint.ID,
                    VersionName = sprint.VersionName,
                    Description = sprint.Description,
                    IsCurrenVersion = sprint.IsActive
                });
            }
            OnPropertyChanged(nameof(VersionModels));
        }

        /// <summary>
        /// Takes the view's ListView as its parameter. It refuses with a panel error when no
        /// project is selected or the user does not own it. Otherwise it clears the item markers,
        /// gives the form an empty model and switches into add mode.
        /// </summary>
        private void AddVersionCommandExecute(object userListView)
        {
            if (SelectedProject == null)
            {
                _log.Error("There is no selected project. Select the projject.", isShownInTitlePanel: true);
                return;
            }

            // The project check above must come first, because UserIsProjectOwner dereferences
            // SelectedProject.
            if (!UserIsProjectOwner)
            {
                _log.Error("You must be project owner to add,remove or edit a sprint", isShownInTitlePanel: true);
                return;
            }

            ResetAllActiveVersionsButtons();
            ClearFocusOnCurrentUserListView(userListView);
            CurrentVersionModel = new ProjectVersionModel();
            IsAddVersionButtonEnabled = true;
        }

        /// <summary>
        /// True when any owner of the selected project has the logged-in user's ID. It requires
        /// SelectedProject to be non-null.
        /// </summary>
        public bool UserIsProjectOwner
        {
            get
            {
                return SelectedProject.Owners.Any(x => x.ID == CurrentLoggedUser.ID);
            }
        }

        /// <summary>
        /// Leaves both modes, which hides the form, and replaces the form's model with a blank one.
        /// In edit mode this discards the copy, so the list entry is unchanged.
        /// </summary>
        private void CancelCommandExecute()
        {
            ResetAllActiveVersionsButtons();
            CurrentVersionModel = new ProjectVersionModel();
        }

        #region private methods

        /// <summary>
        /// Clears the AllowDrop marker on every item container that has been generated.
        /// ContainerFromIndex returns null for items without a container, and those are skipped.
        /// The loop relies on each model's Index matching its position in the view.
        /// </summary>
        private void ClearFocusOnCurrentUserListView(object userListView)
        {
            ListView listView = (ListView)userListView;
            foreach (ProjectVersionModel model in listView.Items)
            {
                ListViewItem itemContainer = (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(model.Index);
                if (itemContainer != null)
                {
                    itemContainer.AllowDrop = false;
                }
            }
        }

        /// <summary>
        /// Rejects the entry unless StringOperationHelper.ParseVersion accepts the trimmed name,
        /// and reports the error with a localized message in the form 1.1.1. After that, the mode
        /// flags pick the insert path or the update path. With neither flag set, nothing more
        /// happens.
        /// </summary>
        private void SaveVersionCommandExecute(object userListView)
        {
            if (!StringOperationHelper.ParseVersion(CurrentVersionModel.VersionName?.Trim()))
            {
                string format = LanguageProjectTranslator.Instance["Binder.BindersMyBinders.TheVersionNameIsNotValidCheckItAndTryAgain{0}TheFormatIsLike:1.1.1"];
                _log.Error(string.Format(format, CurrentVersionModel?.VersionName?.Trim()), isShownInTitlePanel: true);
                return;
            }

            if (IsAddVersionButtonEnabled)
            {
                // Add path: any existing version whose name compares equal to the entered one
                // blocks the insert.
                var existVersionModel = VersionModels.FirstOrDefault(x => x.VersionName.CompareTo(CurrentVersionModel.VersionName) == 0);
                if (existVersionModel != null)
                {
                    _log.Error("The version " + CurrentVersionModel.VersionName + " exist yet ", isShownInTitlePanel: true);
                    return;
                }

                if (SelectedProject == null)
                {
                    _log.Error("There is no selected project. Select the projject.", isShownInTitlePanel: true);
                    return;
                }

                // A new current version first clears the current flag on every listed version, so
                // that at most one is marked current.
                if (CurrentVersionModel.IsCurrenVersion)
                {
                    ResetCurrentSprints(VersionModels);
                }

                ProjectVersion sprint = new ProjectVersion()
                {
                    VersionName = CurrentVersionModel.VersionName.Trim(),
                    Description = CurrentVersionModel.Description,
                    Project = SelectedProject,
                    IsActive = CurrentVersionModel.IsCurrenVersion,
                };

                // The insert blocks until the database returns the new ID. The new model is built
                // with that ID so that the list entry and the scroll target match the stored row.
                long sprintID = _manageDatabase.AddProjectVersionAsync(sprint).Result;
                VersionModels.Add(GetNewVersionModel(sprintID, CurrentVersionModel.VersionName.Trim(), sprint.Project, CurrentVersionModel.IsCurrenVersion, sprint.Description));
                _log.Info("The version:/" + CurrentVersionModel.VersionName + "/ was added", isShownInTitlePanel: true);
                OnPropertyChanged(nameof(VersionModels));
                ResetAllActiveVersionsButtons();
                // The list is renumbered when the view rebinds after the notification above, so
                // the new item's Index is known by the time this looks it up.
                ScrollToListViewIndex((ListView)userListView, sprintID);
                return;
            }

            if (IsEditVersionButtonEnabled)
            {
                // Edit path: the stored entity is reloaded by ID. If it no longer exists, the save
                // stops with an error and nothing changes.
                var sprint = _manageDatabase.GetProjectVersionAsync(CurrentVersionModel.ID, false).Result;
                if (sprint == null)
                {
                    _log.Error("The version " + CurrentVersionModel.VersionName + " was not saved", isShownInTitlePanel: true);
                    return;
                }
                // The edited version's own entry is left out by its ID, so any count above 0 means
                // another version has this name. Renaming "1.1.0" to an existing "1.0.0" gives 1
                // and is rejected.
                var allSprintsWithTheSameNameExceptCurrentOne = VersionModels.Where(x => x.ID != CurrentVersionModel.ID && x.VersionName.CompareTo(CurrentVersionModel.VersionName) == 0).Count();
                if (allSprintsWithTheSameNameExceptCurrentOne > 0)
                {
                    _log.Error("The version " + CurrentVersionModel.VersionName + " exist yet ", isShownInTitlePanel: true);
                    return;
                }

                if (CurrentVersionModel.IsCurrenVersion)
                {
                    // Clears the current flag on every other version, leaving the edited one to
                    // take the flag.
                    ResetCurrentSprints2(VersionModels, CurrentVersionModel.ID);

                }
                sprint.VersionName = CurrentVersionModel.VersionName;
                sprint.IsActive = CurrentVersionModel.IsCurrenVersion;
                sprint.Description = CurrentVersionModel.Description;
                // The list entry is updated only after the database update reports success. A
                // failed update leaves the entry as it was.
                if (!_manageDatabase.UpdateProjectVersionAsync(sprint).Result)
                {
                    _log.Error("The version " + CurrentVersionModel.VersionName + " was not saved", isShownInTitlePanel: true);
                    return;
                }
                var model = VersionModels.Where(x => x.ID == CurrentVersionModel.ID).FirstOrDefault();
                model.VersionName = CurrentVersionModel.VersionName;
                model.IsCurrenVersion = CurrentVersionModel.IsCurrenVersion;
                model.Description = CurrentVersionModel.Description;
                OnPropertyChanged(nameof(VersionModels));
                ResetAllActiveVersionsButtons();
                ScrollToListViewIndex((ListView)userListView, CurrentVersionModel.ID);
            }
        }

        /// <summary>
        /// Sets IsActive to false on each loaded entity that is active and clears IsCurrenVersion
        /// on its list model. The entities are not passed to an update call here.
        /// </summary>
        private void ResetCurrentSprints(ObservableCollection<ProjectVersionModel> versionModels)
        {
            if (versionModels != null && versionModels.Count > 0)
            {
                var currentSprints = versionModels.Where(x => x.IsCurrenVersion);
                foreach (var item in currentSprints)
                {
                    if (item != null && item.IsCurrenVersion)
                    {
                        var sprint = _manageDatabase.GetProjectVersionAsync(item.ID, false).Result;
                        if (sprint != null && sprint.IsActive)
                            sprint.IsActive = false;

                        item.IsCurrenVersion = false;
                    }
                }
            }
        }

        /// <summary>
        /// Works like ResetCurrentSprints, except that it skips the version with currentID, so the
        /// version being edited keeps its flag. Where never returns null, so the null check always
        /// passes.
        /// </summary>
        private void ResetCurrentSprints2(ObservableCollection<ProjectVersionModel> versionModels, long currentID)
        {
            var currentSprints = versionModels.Where(x => x.IsCurrenVersion && x.ID != currentID);
            if (currentSprints != null)
            {
                foreach (var item in currentSprints)
                {
                    var sprint = _manageDatabase.GetProjectVersionAsync(item.ID, false).Result;
                    if (sprint != null && sprint.IsActive)
                        sprint.IsActive = false;

                    item.IsCurrenVersion = false;
                }
            }
        }

        /// <summary>
        /// Builds a list model for a version that has just been saved. Index is left at its default
        /// until the next read of VersionModels renumbers the list.
        /// </summary>
        private ProjectVersionModel GetNewVersionModel(long versionID, string versionName, Project project, bool isCurrenVersion, string description)
        {
            var model = new ProjectVersionModel()
            {
                ID = versionID,
                VersionName = versionName,
                Project = project,
                IsCurrenVersion = isCurrenVersion,
                Description = description
            };
            return model;
        }
        /// <summary>
        /// Finds the item with the given ID, selects it by its Index, scrolls to it, and sets
        /// AllowDrop on its container as the marker that ClearFocusOnCurrentUserListView removes.
        /// If no item has that ID, nothing is selected.
        /// </summary>
        public void ScrollToListViewIndex(ListView listView, long versionID)
        {
            foreach (ProjectVersionModel item in listView.Items)
            {
                if (item.ID == versionID)
                {
                    listView.SelectedItem = listView.Items.GetItemAt(item.Index);
                    listView.ScrollIntoView(listView.Items[item.Index]);

                    ListViewItem itemContainer = listView.ItemContainerGenerator.ContainerFromItem(listView.SelectedItem) as ListViewItem;
                    if (itemContainer != null)
                    {
                        itemContainer.AllowDrop = true;
                    }
                    listView.ScrollIntoView(itemContainer);
                }
            }
        }

        /* EDIT */
        private void EditVersionCommandExecute(object versionObject)
        {
            // Edit only switches modes and loads a copy of the clicked entry. It does not check
            // project ownership, unlike Add.
            ResetAllActiveVersionsButtons();
            IsEditVersionButtonEnabled = true;
            // The form is bound to a copy of the list entry, so Cancel, or a save that fails,
            // leaves the entry as stored. Only a successful save copies the values onto it.
            CurrentVersionModel = versionObject is ProjectVersionModel model ? new ProjectVersionModel { ID = model.ID, VersionName = model.VersionName, Description = model.Description, IsCurrenVersion = model.IsCurrenVersion, ProjectId = model.ProjectId, Project = model.Project, Index = model.Index } : null;
        }

        /// <summary>
        /// Sets the AllowDrop marker on the item whose Index equals the form model's Index, clears
        /// it on the others, and scrolls to that item. It does nothing when the form has no model.
        /// </summary>
        private void SetFocusOnCurrentUserListViewItem(object userListView)
        {
            ListView listView = (ListView)userListView;

            if (CurrentVersionModel == null)
            { return; }

            foreach (VersionModel model in listView.Items)
            {
                if (model.Index != CurrentVersionModel.Index)
                {
                    ListViewItem itemContainer = (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(model.Index);
                    if (itemContainer != null)
                    {
                        itemContainer.AllowDrop = false;
                    }
                }
            }

            ListViewItem currentIemContainer = (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(CurrentVersionModel.Index);
            if (currentIemContainer != null)
            {
                currentIemContainer.AllowDrop = true;
            }
            listView.ScrollIntoView(currentIemContainer);
        }

        /* DELETE */
        private void DeleteVersionCommandExecute(object obj)
        {

            // The clicked entry itself becomes the form model, so Remove below finds it by
            // reference in the list. A parameter that is not a ProjectVersionModel leaves this
            // null, and the ID read then throws inside the try.
            CurrentVersionModel = obj as ProjectVersionModel;
            try
            {
                ResetAllActiveVersionsButtons();
                // The delete blocks until it completes. The entry is removed from the list only
                // after the delete returns without throwing.
                _manageDatabase.DeleteProjectVersionAsync(Convert.ToInt64(CurrentVersionModel.ID)).GetAwaiter().GetResult();
                _log.Info("The version /" + CurrentVersionModel.VersionName + "/ was deleted", isShownInTitlePanel: true);
                VersionModels.Remove(CurrentVersionModel);
                OnPropertyChanged(nameof(VersionModels));
            }
            catch (Exception ex)
            {
                // Exceptions, a failed delete's included, are shown in the panel log and are not
                // propagated.
                _log.Error(ex.Message, isShownInTitlePanel: true);
            }

        }

        /// <summary>
        /// Turning off both modes also hides the version group box, because its visibility is the
        /// OR of the two flags.
        /// </summary>
        private void ResetAllActiveVersionsButtons()
        {
            IsAddVersionButtonEnabled = false;
            IsEditVersionButtonEnabled = false;
        }

        #endregion privat emethods

        /// <summary>
        /// On load, the project list is filled and its first entry is selected. The selection
        /// setter then loads that project's versions. Any exception here is caught and ignored,
        /// which leaves the lists as they were.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {
            try
            {
                InitializeUserProjects(CurrentLoggedUser);
                SelectedUserBinderListItem = _userBinderList.FirstOrDefault();
            }
            catch
            {

            }
        }

        protected override void ViewUnloaded(object obj)
        {
        }

        /// <summary>
        /// Refresh requests are ignored, so the lists change only on load, on project selection and
        /// through the commands.
        /// </summary>
        protected override void Refresh(RefreshType? refreshType = null)
        { }

        #endregion

        #region Custome abstarct members
        /// <summary>
        /// The panel registers as an information panel, and its title comes from the localized
        /// resource for project versions.
        /// </summary>
        internal override PanelType ReturnPatternPanelType() => PanelType.InformationPanel;
        internal override string ReturnViewTitle() => LanguageTranslator.Instance["Projects.ProjectPlanning.Versions"];
        #endregion


    }
}
