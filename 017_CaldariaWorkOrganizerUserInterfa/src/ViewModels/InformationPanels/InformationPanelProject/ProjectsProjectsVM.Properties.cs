/*
 * Maps database project records into ProjectModel display objects, builds notification text from
 * recent project history, and exposes the bindable state of a project panel: search boxes, filter
 * flags, selections and lookup lists. Most setters store the value and raise OnPropertyChanged
 * only when it changes. CurrentLoggedUser, BinderModel and IsAllTeamsActive notify on every
 * assignment. Several collection getters build a new ObservableCollection on every read, filtered
 * or reordered from a backing or copy collection. Setting IsAllTeamsActive reloads the project
 * list, and reading OwnerModels also runs InitializeSupportResponsibleUsers, so both have side
 * effects beyond returning a value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Caldaria.WorkOrganizer.BusinessLayout.Permissions.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Models;
using Caldaria.WorkOrganizer.UserInterface.Models.Binder;
using Caldaria.WorkOrganizer.UserInterface.Models.Project;
using Caldaria.WorkOrganizer.UserInterface.Models.Team;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    internal partial class ProjectsProjectsVM : BaseMvvmViewModel, IProjectsProjectsVM
    {
        /// <summary>
        /// Builds one display model from a database project; guid becomes the model's GUID, and
        /// projectType sets IsPublicBinder. ProjectType is first set from the parameter but
        /// replaced later from project.ProjectType, so after return the parameter survives only in
        /// IsPublicBinder. Team lookup searches _teamTreeRoot, so the team tree must already be
        /// built whenever the project has a team.
        /// </summary>
        private ProjectModel GetBinder(CommonLayout.Database.Models.Project project, ProjectType projectType, Guid guid)
        {
            var newBinder = new ProjectModel
            {
                ID = project.ID,
                IdNumber = project.ID,
                GUID = guid,
                ProjectType = projectType,
                IsPublicBinder = projectType == ProjectType.Public,
                Name = project.Name,
                Index = project.Index,
                Email = project.Email,
                PhoneNumber = project.PhoneNumber,
                IsArchived = project.IsArchived,
                Year = project.Year,
                CreatedDate = project.CreatedDate,
                LastUpdatedDate = project.LastUpdatedDate,
                IsVisibleOnlyForMembers = project.IsVisibleOnlyForMembers,
                SupportIsEnabled = project.SupportIsEnabled
            };
            // A null LogoPath stays null through the null-conditional Trim, and GetBinderLogo
            // returns its argument unchanged. The absolute path is derived from this trimmed value
            // together with the model ID.
            newBinder.LogoPath = GetBinderLogo(project.LogoPath?.Trim());
            newBinder.AbsolutePathToLogo = GetAbsolutePathToLogo(newBinder.LogoPath, newBinder.ID);
            // Only the display text swaps a null description for an empty string; Description
            // itself keeps the raw value, which may be null.
            var description = project.Description != null ? project.Description : string.Empty;
            // Four parts joined by newlines: responsible owners, creator with short creation date,
            // team name with ID, then the description. Example: owners Ann Lee and Bo Kim give
            // "Responsible: Ann Lee, Bo Kim". With no creator the line is "Created by:" plus two
            // spaces and the date, and with no team it reads "Team:  ()".
            var descriptionToShow =
                $"Responsible: {GetBinderResponsible(project.Owners)}" + Environment.NewLine +
                "Created by:" + project.CreatedBy?.FirstName + " " + project.CreatedBy?.LastName + " " +
                project.CreatedDate.ToShortDateString() + Environment.NewLine +
                $"Team: {project.Team?.Name} ({project.Team?.ID})" + Environment.NewLine +
                description;
            newBinder.DescriptionToShow = descriptionToShow;
            newBinder.Description = project.Description;
            if (project.Team != null) newBinder.UserCurrentTeam = GetTeamItemFromTree(project.Team.ID, _teamTreeRoot);
            newBinder.ColorProjectType = project.ColorProjectType;
            newBinder.ProjectType = project.ProjectType;
            // Copies the current user at build time; assigning this view model's CurrentLoggedUser
            // later does not touch models that were already built.
            newBinder.CurrentLoggedUser = CurrentLoggedUser;
            newBinder.Owners = project.Owners;
            newBinder.PrivateMembers = project.PrivateMembers;
            newBinder.PublicMembers = project.PublicMembers;
            newBinder.PrivateEditors = project.PrivateEditors;
            newBinder.PublicEditors = project.PublicEditors;
            newBinder.PrivateFollowers = project.PrivateFollowers;
            newBinder.PublicFollowers = project.PublicFollowers;
            newBinder.SupportLabels = project.SupportLabels;
            newBinder.Binders = project.Binders;
            return newBinder;
        }

        /// <summary>
        /// Produces one line per history entry from the last 32 days, newest first, as "relative
        /// time, first name, last name, what", each ending in a newline. It returns an empty string
        /// when the project is null or its history is null or empty. The ref argument is only ever
        /// moved forward, so after the call it holds the later of its incoming value and the newest
        /// entry time inside the window.
        /// </summary>
        private string GetNotificationDescriptionToShow(CommonLayout.Database.Models.Project project,
            ref DateTime lastUpdateInMinutesToCompare)
        {
            var notificationDescrptionToSHow = string.Empty;
            if (project != null && project.History != null && project.History.Count() > 0)
            {
                // The comparison is strict, so an entry stamped exactly 32 days before now is left
                // out.
                var time = DateTime.Now.AddDays(-32);
                var histories = project.History.Where(x => x.When > time).OrderByDescending(x => x.When);
                foreach (var history in histories)
                {
                    if (history == null) continue;
                    // Worked example: an entry written 90.7 minutes ago gives 90.7 here, and the
                    // int cast below truncates it to 90 before formatting.
                    var differenceInMinutes = (DateTime.Now - history.When).TotalMinutes;
                    // Because entries arrive newest first, the first non-null entry sets the
                    // maximum when it is newer than the incoming value, and later ones cannot
                    // exceed it.
                    if (lastUpdateInMinutesToCompare < history.When)
                    {
                        lastUpdateInMinutesToCompare = history.When;
                    }

                    var stringTime = StringOperationHelper.GetTimeFormatFromMinutes((int) differenceInMinutes, false);
                    notificationDescrptionToSHow += $"{stringTime} {history.Who.FirstName} {history.Who.LastName} {history.What}{Environment.NewLine}";
                }
            }

            return notificationDescrptionToSHow;
        }

        /// <summary>
        /// Returns the owners' names as "First Last" joined by ", ", or an empty string when the
        /// collection is null or empty. The declared return type is object, but both paths return a
        /// string.
        /// </summary>
        private object GetBinderResponsible(ICollection<CommonLayout.Database.Models.User> owners)
        {
            if (owners != null && owners.Count > 0)
                return string.Join(", ", owners.Select(x => x.FirstName + " " + x.LastName));
            return string.Empty;
        }

        private string GetBinderLogo(string pathToBinderLogo)
        {
            return pathToBinderLogo;
        }

        /// <summary>
        /// Every read replaces _projectModels with a freshly sorted copy, so each read returns a
        /// new instance. Handlers attached to an earlier instance do not see later reads, while
        /// items added to the returned instance remain because the field now points to it. LINQ
        /// ordering is stable, so the last OrderByDescending is the primary key. The result is
        /// projects with notifications first, then newest LastUpdatedDate, then descending GUID for
        /// ties.
        /// </summary>
        public ObservableCollection<ProjectModel> ProjectModels
        {
            get
            {
                if (_projectModels != null)
                {
                    _projectModels = new ObservableCollection<ProjectModel>(_projectModels?.OrderByDescending(x => x.GUID).OrderByDescending(x => x.LastUpdatedDate).OrderByDescending(x => x.HasNotifications));
                }
                else
                {
                    _projectModels = new ObservableCollection<ProjectModel>();
                }

                return _projectModels;
            }
        }

        /// <summary>
        /// No equality guard, so assigning the same user still raises a change notification.
        /// </summary>
        public CommonLayout.Database.Models.User CurrentLoggedUser
        {
            get { return _currentLoggedUser; }
            set
            {
                _currentLoggedUser = value;
                OnPropertyChanged(nameof(CurrentLoggedUser));
            }
        }

        public ProjectModel BinderModel
        {
            get { return _binderModel; }
            set
            {
                _binderModel = value;
                OnPropertyChanged(nameof(BinderModel));
            }
        }

        /// <summary>
        /// Read-only; the backing _managePermission is assigned elsewhere in the class.
        /// </summary>
        public IManagePermissions ManagePermissions
        {
            get { return _managePermission; }
        }

        public bool IsAddBinderButtonSelected
        {
            get { return _isAddBinderButtonSelected; }
            set
            {
                // Assigning the current value is ignored and raises no notification; most setters
                // below use the same guard.
                if (value == _isAddBinderButtonSelected) return;
                _isAddBinderButtonSelected = value;
                OnPropertyChanged(nameof(IsAddBinderButtonSelected));
            }
        }

        public bool IsFilterButtonEnabled
        {
            get { return _isFilterButtonEnabled; }
            set
            {
                if (value == _isFilterButtonEnabled) return;
                _isFilterButtonEnabled = value;
                OnPropertyChanged(nameof(IsFilterButtonEnabled));
            }
        }

        /// <summary>
        /// There is no equality guard, so every assignment notifies and reloads the project models,
        /// even when the value is the same. Switching to all teams replaces FindTextBox via
        /// GetNewFindTextBox and collapses the team tree root; switching back expands it. Both
        /// updates happen before InitializeProjectModels, so the reload sees the new search text
        /// and tree state. _teamTreeRoot must be non-null whenever this setter runs.
        /// </summary>
        public bool IsAllTeamsActive
        {
            get { return _isAllTeamsActive; }
            set
            {
                _isAllTeamsActive = value;
                OnPropertyChanged(nameof(IsAllTeamsActive));
                if (value == true)
                {
                    FindTextBox = GetNewFindTextBox(FindTextBox);
                    _teamTreeRoot.IsExpanded = false;
                }
                else
                {
                    _teamTreeRoot.IsExpanded = true;
                }

                InitializeProjectModels();
            }
        }

        public bool IsEditBinderButtonSelected
        {
            get { return _isEditBinderButtonSelected; }
            set
            {
                if (value == _isEditBinderButtonSelected) return;
                _isEditBinderButtonSelected = value;
                OnPropertyChanged(nameof(IsEditBinderButtonSelected));
            }
        }

        /// <summary>
        /// Setting the text only notifies; nothing here re-filters a list.
        /// </summary>
        public string FindTextBox
        {
            get { return _findTextBox; }
            set
            {
                if (value == _findTextBox) return;
                _findTextBox = value;
                OnPropertyChanged(nameof(FindTextBox));
            }
        }

        public string PicturePathTextBox
        {
            get { return _picturePathTextBox; }
            set
            {
                if (_picturePathTextBox == value) return;
                _picturePathTextBox = value;
                OnPropertyChanged(nameof(PicturePathTextBox));
            }
        }

        /// <summary>
        /// Setting the text only notifies; OwnerModels applies it on its next read.
        /// </summary>
        public string FindOwnerTextBox
        {
            get { return _findOwnerTextBox; }
            set
            {
                if (value == _findOwnerTextBox) return;
                _findOwnerTextBox = value;
                OnPropertyChanged(nameof(FindOwnerTextBox));
            }
        }

        /// <summary>
        /// Setting the text only notifies; BinderModels applies it on its next read.
        /// </summary>
        public string FindBinderTextBox
        {
            get { return _findBinderTextBox; }
            set
            {
                if (value == _findBinderTextBox) return;
                _findBinderTextBox = value;
                OnPropertyChanged(nameof(FindBinderTextBox));
            }
        }

        public string FindPrivateMemberTextBox
        {
            get { return _findPrivateMemberTextBox; }
            set
            {
                if (value == _findPrivateMemberTextBox) return;
                _findPrivateMemberTextBox = value;
                OnPropertyChanged(nameof(FindPrivateMemberTextBox));
            }
        }

        public string FindPrivateEditorTextBox
        {
            get { return _findPrivateEditorTextBox; }
            set
            {
                if (value == _findPrivateEditorTextBox) return;
                _findPrivateEditorTextBox = value;
                OnPropertyChanged(nameof(FindPrivateEditorTextBox));
            }
        }

        public string FindPublicEditorTextBox
        {
            get { return _findPublicEditorTextBox; }
            set
            {
                if (value == _findPublicEditorTextBox) return;
                _findPublicEditorTextBox = value;
                OnPropertyChanged(nameof(FindPublicEditorTextBox));
            }
        }

        public string FindPublicMemberTextBox
        {
            get { return _findPublicMemberTextBox; }
            set
            {
                if (value == _findPublicMemberTextBox) return;
                _findPublicMemberTextBox = value;
                OnPropertyChanged(nameof(FindPublicMemberTextBox));
            }
        }

        /// <summary>
        /// Private and raises no notification, so bindings never observe changes to it.
        /// </summary>
        private TeamItem CurrentTeamItem
        {
            get { return _currentTeamItem; }
            set
            {
                if (value == _currentTeamItem) return;
                _currentTeamItem = value;
            }
        }

        /// <summary>
        /// Each read creates an empty collection if needed, then replaces it with a new copy sorted
        /// by Description, so every read returns a new instance.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> UserCurrentTeams
        {
            get
            {
                if (_userCurrentTeams == null)
                {
                    _userCurrentTeams = new ObservableCollection<EnumEnumerationMember>();
                }

                _userCurrentTeams =
                    new ObservableCollection<EnumEnumerationMember>(_userCurrentTeams.OrderBy(x => x.Description));
                return _userCurrentTeams;
            }
        }

        /// <summary>
        /// Created empty on first read and returned as the same instance afterwards; filling it
        /// happens elsewhere in the class.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> BinderColorTypes
        {
            get
            {
                if (_binderColorTypes == null)
                {
                    _binderColorTypes = new ObservableCollection<EnumEnumerationMember>();
                }

                return _binderColorTypes;
            }
        }

        public ObservableCollection<EnumEnumerationMember> BinderTypes
        {
            get
            {
                if (_binderTypes == null)
                {
                    _binderTypes = new ObservableCollection<EnumEnumerationMember>();
                }

                return _binderTypes;
            }
        }

        /// <summary>
        /// Lazily created like BinderTypes; the same instance is returned on every later read.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> BinderTypesWithNull
        {
            get
            {
                if (_binderTypesWithNull == null)
                {
                    _binderTypesWithNull = new ObservableCollection<EnumEnumerationMember>();
                }

                return _binderTypesWithNull;
            }
        }

        public bool UserIsOnlyInOneTeam
        {
            get { return _userIsOnlyInOneTeam; }
            set
            {
                if (value == _userIsOnlyInOneTeam) return;
                _userIsOnlyInOneTeam = value;
                OnPropertyChanged(nameof(UserIsOnlyInOneTeam));
            }
        }

        /// <summary>
        /// The getter is true only when the stored flag and UserCanSetBinderTeam are both true. The
        /// setter guard compares against the stored flag, not against the combined getter result.
        /// </summary>
        public bool UserIsInMOreThanOneTeam
        {
            get { return _userIsInMOreThanOneTeam && UserCanSetBinderTeam; }
            set
            {
                if (value == _userIsInMOreThanOneTeam) return;
                _userIsInMOreThanOneTeam = value;
                OnPropertyChanged(nameof(UserIsInMOreThanOneTeam));
            }
        }

        /// <summary>
        /// Also notifies UserIsInMOreThanOneTeam, because that getter reads this value and bindings
        /// would otherwise keep a stale result.
        /// </summary>
        public bool UserCanSetBinderTeam
        {
            get { return _userCanSetBinderTeam; }
            set
            {
                if (value == _userCanSetBinderTeam) return;
                _userCanSetBinderTeam = value;
                OnPropertyChanged(nameof(UserCanSetBinderTeam));
                OnPropertyChanged(nameof(UserIsInMOreThanOneTeam));
            }
        }

        /// <summary>
        /// Created as an empty list on first access and kept as the same instance afterwards.
        /// </summary>
        private IList<TeamItem> SelectedTeamItems
        {
            get
            {
                if (_selectedTeamItems == null)
                {
                    _selectedTeamItems = new List<TeamItem>();
                }

                return _selectedTeamItems;
            }
        }

        /// <summary>
        /// Filter flags and values below only store state and notify; applying them to a list is
        /// not done in these setters.
        /// </summary>
        public bool BinderIsArchivedFilter
        {
            get { return _binderIsArchivedFilter; }
            set
            {
                if (value == _binderIsArchivedFilter) return;
                _binderIsArchivedFilter = value;
                OnPropertyChanged(nameof(BinderIsArchivedFilter));
            }
        }

        public bool CurrentUserIsMemberInABinderFilter
        {
            get { return _currentUserIsMemberInABinderFilter; }
            set
            {
                if (value == _currentUserIsMemberInABinderFilter) return;
                _currentUserIsMemberInABinderFilter = value;
                OnPropertyChanged(nameof(CurrentUserIsMemberInABinderFilter));
            }
        }

        public bool CurrentUserIsOwnerOfABinderFilter
        {
            get { return _currentUserIsOwnerOfABinderFilter; }
            set
            {
                if (value == _currentUserIsOwnerOfABinderFilter) return;
                _currentUserIsOwnerOfABinderFilter = value;
                OnPropertyChanged(nameof(CurrentUserIsOwnerOfABinderFilter));
            }
        }

        /// <summary>
        /// For the nullable comparison, null equals null, so clearing an already cleared year
        /// raises no notification.
        /// </summary>
        public int? BinderYearFilter
        {
            get { return _binderYearFilter; }
            set
            {
                if (value == _binderYearFilter) return;
                _binderYearFilter = value;
                OnPropertyChanged(nameof(BinderYearFilter));
            }
        }

        public ProjectType? BinderTypeFilter
        {
            get { return _BinderTypeFilter; }
            set
            {
                if (value == _BinderTypeFilter) return;
                _BinderTypeFilter = value;
                OnPropertyChanged(nameof(BinderTypeFilter));
            }
        }

        public User SelectedOwnerModel
        {
            get { return _selectedOwnerModel; }
            set
            {
                if (value == _selectedOwnerModel) return;
                _selectedOwnerModel = value;
                OnPropertyChanged(nameof(SelectedOwnerModel));
            }
        }

        public BinderModel SelectedBinderModel
        {
            get { return _selectedBinderModel; }
            set
            {
                if (value == _selectedBinderModel) return;
                _selectedBinderModel = value;
                OnPropertyChanged(nameof(SelectedBinderModel));
            }
        }

        public User SelectedPrivateMemberModel
        {
            get { return _selectedPrivateMemberModel; }
            set
            {
                if (value == _selectedPrivateMemberModel) return;
                _selectedPrivateMemberModel = value;
                OnPropertyChanged(nameof(SelectedPrivateMemberModel));
            }
        }

        public User SelectedPrivateEditorModel
        {
            get { return _selectedPrivateEditorModel; }
            set
            {
                if (value == _selectedPrivateEditorModel) return;
                _selectedPrivateEditorModel = value;
                OnPropertyChanged(nameof(SelectedPrivateEditorModel));
            }
        }

        public User SelectedPublicEditorModel
        {
            get { return _selectedPublicEditorModel; }
            set
            {
                if (value == _selectedPublicEditorModel) return;
                _selectedPublicEditorModel = value;
                OnPropertyChanged(nameof(SelectedPublicEditorModel));
            }
        }

        public User SelectedPublicMemberModel
        {
            get { return _selectedPublicMemberModel; }
            set
            {
                if (value == _selectedPublicMemberModel) return;
                _selectedPublicMemberModel = value;
                OnPropertyChanged(nameof(SelectedPublicMemberModel));
            }
        }

        /// <summary>
        /// The first read creates both the visible list and _ownerCopyModels, which serves as the
        /// unfiltered source. Every read rebuilds the visible list from the copy and drops inactive
        /// users. Sorting is stable, so members come first and LastName breaks ties.
        /// </summary>
        public ObservableCollection<User> OwnerModels
        {
            get
            {
                if (_ownerModels == null)
                {
                    _ownerModels = new ObservableCollection<User>();
                    _ownerCopyModels = new ObservableCollection<User>();
                }

                // The search target is "First Last First", so "Lee Ann" matches the user Ann Lee
                // as well as "Ann Lee" does. string.Contains here is ordinal and case-sensitive,
                // so "lee" does not match "Lee".
                if (!string.IsNullOrEmpty(FindOwnerTextBox))
                {
                    _ownerModels =
                        new ObservableCollection<User>(
                            _ownerCopyModels.Where(x =>
                                    !x.IsInactive && (x.FirstName + " " + x.LastName + " " + x.FirstName)
                                        .Contains(FindOwnerTextBox))
                                .OrderBy(x => x.LastName).OrderByDescending(x => x.IsMember));
                }
                else
                {
                    _ownerModels =
                        new ObservableCollection<User>(
                            _ownerCopyModels.Where(x => !x.IsInactive).OrderBy(x => x.LastName)
                                .OrderByDescending(x => x.IsMember));
                }

                // Runs on every read, after the visible owner list has been rebuilt, so any reader
                // of OwnerModels triggers it.
                InitializeSupportResponsibleUsers();

                return _ownerModels;
            }
        }

        /// <summary>
        /// The first read creates both the visible list and _bindersCopyModels, the unfiltered
        /// source; archived binders are always excluded. With search text, binders are matched
        /// against "Name Index ID", and the list is ordered with project members first, then
        /// ascending ID. Without search text the order is members first, then descending ID, and
        /// the Name sort only matters between equal IDs. Example: searching "12" matches a binder
        /// with ID 120 or with index "A12".
        /// </summary>
        public ObservableCollection<BinderModel> BinderModels
        {
            get
            {
                if (_binderModels == null)
                {
                    _binderModels = new ObservableCollection<BinderModel>();
                    _bindersCopyModels = new ObservableCollection<BinderModel>();
                }

                if (!string.IsNullOrEmpty(FindBinderTextBox))
                {
                    _binderModels =
                        new ObservableCollection<BinderModel>(
                            _bindersCopyModels.Where(x =>
                                    !x.IsArchived && (x.Name + " " + x.Index + " " + x.ID).Contains(FindBinderTextBox))
                                .OrderBy(x => x.ID)
                                .OrderByDescending(x => x.IsProjectMember));
                }
                else
                {
                    _binderModels =
                        new ObservableCollection<BinderModel>(
                            _bindersCopyModels.Where(x => !x.IsArchived).OrderBy(x => x.Name).OrderByDescending(x => x.ID)
                                .OrderByDescending(x => x.IsProjectMember));
                }

                return _binderModels;
            }
        }
    }
}
