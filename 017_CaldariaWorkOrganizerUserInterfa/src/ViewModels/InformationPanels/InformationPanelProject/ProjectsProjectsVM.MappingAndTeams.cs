/*
 * Turns the binder form's state into a Project entity for adding or updating, and builds the team
 * tree that filters which projects are listed. MapAddBinder and MapUpdateBinder check name, index
 * and team in that order, log a translated error and return null on the first failure, then copy
 * scalar fields and rebuild each membership list. Every list is rebuilt by resolving checked UI
 * models by ID against cached database lists. ViewLoaded seeds SelectedTeamItems from the
 * logged-in user's teams before the tree is built, so tree nodes can read their selection state
 * from it. Tree selection events then update that list.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.IO;
using Autofac;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Models.Project;
using Caldaria.WorkOrganizer.UserInterface.Models.Binder;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelProject;
using System.Linq;
using System.Windows.Input;
using Caldaria.WorkOrganizer.UserInterface.Models.Team;
using System.Windows.Controls;
using System.Windows;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using System.Linq.Expressions;
using WindowsInput.Native;
using WindowsInput;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    internal partial class ProjectsProjectsVM : BaseMvvmViewModel, IProjectsProjectsVM
    {
        /// <summary>
        /// Only IOException is caught, which is logged and turned into a null result. Other
        /// exceptions, such as UnauthorizedAccessException, reach the caller.
        /// </summary>
        private string GetPathToBinderDirectory(string pathTomProjectMainDirectoryName, long binderID)
        {
            string pathBinderDirectory = null;
            try
            {
                string binderFolderName = _applicationAgent.ProjectFolderName(binderID);
                pathBinderDirectory = System.IO.Path.Combine(pathTomProjectMainDirectoryName, binderFolderName);
                if (!System.IO.Directory.Exists(pathBinderDirectory))
                {
                    DirectoryInfo nDI = System.IO.Directory.CreateDirectory(pathBinderDirectory);
                }
            }
            catch (IOException ex)
            {
                _log.Error(ex.Message, false);
                return null;
            }
            return pathBinderDirectory;
        }

        /// <summary>
        /// Changes the passed entity in place and returns it. When a check fails it returns null,
        /// but fields set before that check (Name, and Index if the team check fails) stay changed
        /// on the entity.
        /// </summary>
        private Project MapUpdateBinder(Project binder)
        {
            if (!string.IsNullOrEmpty(BinderModel.Name))
            {
                binder.Name = BinderModel.Name;
            }
            else
            {
                _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.TheBinderNameCanNotBeEmpty"], false);
                return null;
            }

            // An unchanged index skips the uniqueness query. For example, stored "A1" with model
            // "A1" passes at once, while model "B2" passes only if no binder in the database
            // already has Index "B2". An empty index always passes.
            if (binder.Index == BinderModel.Index || BinderIndexNotExistYet(BinderModel.Index))
            {
                binder.Index = BinderModel.Index;
            }

            else
            {
                _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.TheBinderWithTheIndexExistYet"], false);
                return null;
            }

            if (BinderModel.UserCurrentTeam != null)
            {
                binder.Team = _manageDatabase.GetTeam(BinderModel.UserCurrentTeam.ID);
            }
            else
            {
                _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.NewBinderWasnotAddedTheFieldTeamNameIsRequiredAskAdministratorIfYouAreInTeamYet"], false);
                return null;
            }

            binder.Email = BinderModel.Email;
            binder.PhoneNumber = BinderModel.PhoneNumber;
            binder.IsArchived = BinderModel.IsArchived;
            binder.Year = BinderModel.Year;
            binder.ColorProjectType = BinderModel.ColorProjectType;
            binder.ProjectType = BinderModel.ProjectType;
            binder.LastUpdatedDate = DateTime.Now;
            binder.IsVisibleOnlyForMembers = BinderModel.IsVisibleOnlyForMembers;
            binder.SupportIsEnabled = BinderModel.SupportIsEnabled;
            binder.LogoPath = BinderModel.LogoPath?.Trim();
            binder.Description = BinderModel.Description;

            // Unlike MapAddBinder, all four member and editor lists are rebuilt whatever the
            // ProjectType is. Each Add method clears its target first, so afterwards each list
            // holds exactly the checked models.
            AddOwnersToBinder(binder, OwnerModels);
            AddBindersToProject(binder, BinderModels);
            AddPrivateMembersToBinder(binder, _privateMembersCopyModels);
            AddPrivateEditorsToBinder(binder, _privateEditorsCopyModels);
            AddPublicMembersToBinder(binder, _publicMembersCopyModels);
            AddPublicEditorsToBinder(binder, _publicEditorsCopyModels);

            // Followers are assigned directly from BinderModel, without the IsMember filtering and
            // database lookup used for the lists above.
            binder.PrivateFollowers = BinderModel.PrivateFollowers;
            binder.PublicFollowers = BinderModel.PublicFollowers;

            return binder;
        }

        /// <summary>
        /// Builds a new entity with a fresh GUID and with the current user as creator. Unlike the
        /// update path, the index must not match any existing binder at all.
        /// </summary>
        private Project MapAddBinder()
        {
            Project binder = new Project();

            if (!string.IsNullOrEmpty(BinderModel.Name))
            {
                binder.Name = BinderModel.Name;
            }
            else
            {
                _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.TheBinderNameCanNotBeEmpty"], false);
                return null;
            }

            if (BinderIndexNotExistYet(BinderModel.Index))
            {
                binder.Index = BinderModel.Index;
            }
            else
            {
                _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.TheBinderWithTheIndexExistYet"], false);
                return null;
            }

            if (BinderModel.UserCurrentTeam != null)
            {
                binder.Team = _manageDatabase.GetTeam(BinderModel.UserCurrentTeam.ID);
            }
            else
            {
                _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.NewBinderWasnotAddedTheFieldTeamNameIsRequiredAskAdministratorIfYouAreInTeamYet"], false);
                return null;
            }

            binder.GUID = Guid.NewGuid();
            binder.CreatedBy = CurrentLoggedUser;
            // AddOwnersToBinder below clears Owners first, so this entry survives only if
            // OwnerModels holds the current user with IsMember set.
            binder.Owners.Add(CurrentLoggedUser);
            binder.Email = BinderModel.Email;
            binder.PhoneNumber = BinderModel.PhoneNumber;
            binder.IsArchived = BinderModel.IsArchived;
            binder.Year = BinderModel.Year;
            binder.IsVisibleOnlyForMembers = BinderModel.IsVisibleOnlyForMembers;
            binder.SupportIsEnabled = BinderModel.SupportIsEnabled;
            binder.LogoPath = BinderModel.LogoPath?.Trim();
            binder.Description = BinderModel.Description;

            binder.CreatedDate = DateTime.Now;

            binder.ColorProjectType = BinderModel.ColorProjectType;
            binder.ProjectType = BinderModel.ProjectType;

            binder.LastUpdatedDate = DateTime.Now;



            AddBindersToProject(binder, BinderModels);

            AddOwnersToBinder(binder, OwnerModels);

            // Only the member and editor lists that match ProjectType are filled. Lists for the
            // other type keep whatever the new Project was constructed with.
            if (binder.ProjectType == ProjectType.Private)
            {
                AddPrivateMembersToBinder(binder, _privateMembersCopyModels);
            }

            if (binder.ProjectType == ProjectType.Private)
            {
                AddPrivateEditorsToBinder(binder, _privateEditorsCopyModels);
            }

            if (binder.ProjectType == ProjectType.Public)
            {
                AddPublicMembersToBinder(binder, _publicMembersCopyModels);
            }

            if (binder.ProjectType == ProjectType.Public)
            {
                AddPublicEditorsToBinder(binder, _publicEditorsCopyModels);
            }

            binder.PrivateFollowers = BinderModel.PrivateFollowers;
            binder.PublicFollowers = BinderModel.PublicFollowers;

            return binder;
        }

        /// <summary>
        /// Replaces Owners with the database users whose models have IsMember set. Each ID is
        /// looked up in _usersFromDatabase. A missing ID yields null, which is added once, because
        /// the Contains check then finds it.
        /// </summary>
        private void AddOwnersToBinder(Project binder, ObservableCollection<UserInterface.Models.User> ownerModels)
        {
            binder.Owners.Clear();
            foreach (UserInterface.Models.User owner in ownerModels)
            {
                if (owner.IsMember)
                {
                    CommonLayout.Database.Models.User dbOwner = _usersFromDatabase.Where(x => x.ID == owner.ID).FirstOrDefault();
                    if (!binder.Owners.Contains(dbOwner))
                    {
                        binder.Owners.Add(dbOwner);
                    }
                }
            }
        }

        private void AddBindersToProject(Project project, ObservableCollection<BinderModel> binderModels)
        {
            project.Binders.Clear();
            foreach (BinderModel binderModel in binderModels)
            {
                if (binderModel.IsProjectMember)
                {
                    // Binders are resolved against the cached _bindersFromDatabase list. An ID
                    // missing from it adds null, as with users.
                    CommonLayout.Database.Models.Binder dbBinder = _bindersFromDatabase.Where(x => x.ID == binderModel.ID).FirstOrDefault();
                    if (!project.Binders.Contains(dbBinder))
                    {
                        project.Binders.Add(dbBinder);
                    }
                }
            }
        }

        /// <summary>
        /// Same rebuild pattern as AddOwnersToBinder, targeting PrivateMembers. Duplicates are
        /// skipped and unknown IDs add a single null.
        /// </summary>
        private void AddPrivateMembersToBinder(Project project, ObservableCollection<UserInterface.Models.User> privateMembersModels)
        {
            project.PrivateMembers.Clear();
            foreach (UserInterface.Models.User privateMember in privateMembersModels)
            {
                if (privateMember.IsMember)
                {
                    CommonLayout.Database.Models.User dbPrivateMember = _usersFromDatabase.Where(x => x.ID == privateMember.ID).FirstOrDefault();
                    if (!project.PrivateMembers.Contains(dbPrivateMember))
                    {
                        project.PrivateMembers.Add(dbPrivateMember);
                    }
                }
            }
        }

        /// <summary>
        /// Same rebuild pattern, targeting PrivateEditors.
        /// </summary>
        private void AddPrivateEditorsToBinder(Project binder, ObservableCollection<UserInterface.Models.User> privateEditorsModels)
        {
            binder.PrivateEditors.Clear();
            foreach (UserInterface.Models.User privateEditor in privateEditorsModels)
            {
                if (privateEditor.IsMember)
                {
                    CommonLayout.Database.Models.User dbPrivateEditor = _usersFromDatabase.Where(x => x.ID == privateEditor.ID).FirstOrDefault();
                    if (!binder.PrivateEditors.Contains(dbPrivateEditor))
                    {
                        binder.PrivateEditors.Add(dbPrivateEditor);
                    }
                }
            }
        }

        /// <summary>
        /// Same rebuild pattern, targeting PublicEditors.
        /// </summary>
        private void AddPublicEditorsToBinder(Project binder, ObservableCollection<UserInterface.Models.User> publicEditorsModels)
        {
            binder.PublicEditors.Clear();
            foreach (UserInterface.Models.User publicEditor in publicEditorsModels)
            {
                if (publicEditor.IsMember)
                {
                    CommonLayout.Database.Models.User dbPublicEditor = _usersFromDatabase.Where(x => x.ID == publicEditor.ID).FirstOrDefault();
                    if (!binder.PublicEditors.Contains(dbPublicEditor))
                    {
                        binder.PublicEditors.Add(dbPublicEditor);
                    }
                }
            }
        }

        /// <summary>
        /// Same rebuild pattern, targeting PublicMembers.
        /// </summary>
        private void AddPublicMembersToBinder(Project binder, ObservableCollection<UserInterface.Models.User> publicMembersModels)
        {
            binder.PublicMembers.Clear();
            foreach (UserInterface.Models.User publicMember in publicMembersModels)
            {
                if (publicMember.IsMember)
                {
                    CommonLayout.Database.Models.User dbPublicMember = _usersFromDatabase.Where(x => x.ID == publicMember.ID).FirstOrDefault();
                    if (!binder.PublicMembers.Contains(dbPublicMember))
                    {
                        binder.PublicMembers.Add(dbPublicMember);
                    }
                }
            }
        }

        /// <summary>
        /// Appends team members who are not yet in the chosen list, keeping existing entries and
        /// their order. For example, team {A,B} with PrivateMembers {B,C} gives {B,C,A}.
        /// binder.Team must be set.
        /// </summary>
        private void AddMembersFromTeamToBinder(Binder binder, bool privateMembers)
        {
            if (privateMembers)
            {
                // Union yields Team.Members first and reads PrivateMembers only afterwards, so
                // every Add happens before the list itself is enumerated. Matching uses User's
                // default equality.
                IEnumerable<CommonLayout.Database.Models.User> usersFromTeamsAndBinder = binder.Team.Members.Union(binder.PrivateMembers).Distinct();
                foreach (CommonLayout.Database.Models.User user in usersFromTeamsAndBinder)
                {
                    if (!binder.PrivateMembers.Contains(user))
                    {
                        binder.PrivateMembers.Add(user);
                    }
                }
            }
            else
            {
                IEnumerable<CommonLayout.Database.Models.User> usersFromTeamsAndBinder = binder.Team.Members.Union(binder.PublicMembers).Distinct();
                foreach (CommonLayout.Database.Models.User user in usersFromTeamsAndBinder)
                {
                    if (!binder.PublicMembers.Contains(user))
                    {
                        binder.PublicMembers.Add(user);
                    }
                }
            }
        }

        /// <summary>
        /// A null or empty index counts as free, so many binders may share an empty index.
        /// Otherwise it waits synchronously for the full binder list and does an exact,
        /// case-sensitive comparison.
        /// </summary>
        private bool BinderIndexNotExistYet(string index)
        {
            if (string.IsNullOrEmpty(index))
            {
                return true;
            }
            else
            {
                CommonLayout.Database.Models.Binder nBinder = _manageDatabase.GetBindersAsync().Result.Where(x => x.Index == index).FirstOrDefault();
                if (nBinder == null)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Returns true only when the name is neither null nor empty.
        /// </summary>
        private bool ValidateBinder(ProjectModel binderModel)
        {
            if (string.IsNullOrEmpty(binderModel.Name))
            {
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Leaves add and edit mode and empties the six search boxes. BinderModel's field values
        /// are not reset.
        /// </summary>
        private void CancelBinderCommandExecute()
        {
            IsAddBinderButtonSelected = false;
            IsEditBinderButtonSelected = false;
            FindOwnerTextBox = string.Empty;
            FindBinderTextBox = string.Empty;
            FindPrivateMemberTextBox = string.Empty;
            FindPrivateEditorTextBox = string.Empty;
            FindPublicMemberTextBox = string.Empty;
            FindPublicEditorTextBox = string.Empty;
        }

        /// <summary>
        /// The body is empty, so every refresh type is ignored here.
        /// </summary>
        protected override void Refresh(BusinessLayout.ObservableObject.Enums.RefreshType? refreshType = null)
        {
        }

        /// <summary>
        /// Order matters: SelectedTeamItems must be filled before the tree is built, because each
        /// node reads its selected state from that list while being created.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                TestUser = true;
                OnPropertyChanged("TestUser");

                #region Filters
                BinderIsArchivedFilter = false;
                CurrentUserIsOwnerOfABinderFilter = false;
                CurrentUserIsMemberInABinderFilter = false;
                BinderYearFilter = 0;
                BinderTypeFilter = null;
                #endregion

                InitializeSelectedTeamItems();

                // The team tree is built only when the loaded view is a ProjectsProjectsUC, since
                // the TreeView comes from it.
                if (obj is ProjectsProjectsUC projectsProjectsUC)
                {
                    _treeViewTeams = projectsProjectsUC.TreeViewTeams;
                    InitialiseTreeViewTeams();
                }

                InitializeCurrentTeamsFromUser();
                InitializeBinderColorTypes();
                InitializeBinderTypes();
                InitializeBinderTypesWithNull();
                InitializeProjectModels();
                // Each load subscribes once and ViewUnloaded unsubscribes, so a load and unload
                // cycle leaves no extra handler.
                BinderModel.OnProjectTypeChanged += BinderModel_OnProjectTypeChanged;
                Mouse.OverrideCursor = null;
            }
            catch (Exception ex)
            {
                _log.Error("ProjectsProjectVM.ViewLoaded 1005202318261 " + ex.Message, false);
            }
        }

        /// <summary>
        /// Reloads the support-responsible users whenever BinderModel reports a ProjectType change.
        /// </summary>
        private void BinderModel_OnProjectTypeChanged(object sender, EventArgs e)
        {
            InitializeSupportResponsibleUsers();
        }

        /// <summary>
        /// Seeds the selection with ID-only TeamItems for the user's teams. A team is skipped only
        /// when it is both virtual and disabled. For example, IsVirtual true with IsEnabled false
        /// is skipped, while IsVirtual true with IsEnabled true is kept.
        /// </summary>
        private void InitializeSelectedTeamItems()
        {
            SelectedTeamItems.Clear();

            foreach (var team in CurrentLoggedUser.Teams)
            {
                if (team.IsEnabled || !team.IsVirtual)
                {
                    SelectedTeamItems.Add(new TeamItem { ID = team.ID });
                }
            }
        }
        
        /// <summary>
        /// Returns teamItem itself when its ID matches, otherwise searches its descendants. A null
        /// teamItem gives null.
        /// </summary>
        private TeamItem GetTeamItemFromTree(long iD, TeamItem teamItem)
        {
            if (teamItem?.ID == iD)
            {
                return teamItem;
            }
            return GetTeamFromTree(iD, teamItem?.TeamItems);
        }

        /// <summary>
        /// Depth-first, pre-order search that returns the first node with the ID. A null or empty
        /// list, or no match, gives null.
        /// </summary>
        private TeamItem GetTeamFromTree(long teamID, IList<TeamItem> TeamsFromTree)
        {
            TeamItem teamItem = null;
            if (TeamsFromTree != null && TeamsFromTree.Count > 0)
            {
                foreach (var team in TeamsFromTree)
                {
                    if (teamID == team.ID)
                    {
                        teamItem = team;
                        return team;
                    }

                    else if (team.TeamItems != null && team.TeamItems.Count > 0)
                    {
                        teamItem = GetTeamFromTree(teamID, team.TeamItems.ToList());
                        if (teamItem != null)
                            return teamItem;
                    }
                }
            }

            return teamItem;
        }

        /// <summary>
        /// Resets only the given node's flag. Descendants keep their selection.
        /// </summary>
        private void ClearTreeViewTeams(TeamItem teamItemRoot)
        {
            teamItemRoot.IsItemSelected = false;
        }

        private void InitialiseTreeViewTeams()
        {
            // Only the first team returned is used as the root. The rest of the tree comes from
            // its Children. When no team exists, the list holds null and GetTeamTree fails on it.
            _teamTreeRoot = GetTeamTree(null, null, new List<CommonLayout.Database.Models.Team>() { _manageDatabase.GetTeams()?.FirstOrDefault() });
            _treeViewTeams.Items.Add(_teamTreeRoot);
            TeamItem myTeamItem = _treeViewTeams.SelectedItem as TeamItem;
        }

        /// <summary>
        /// Builds TeamItems recursively. The first item created, when _rootTeam is null, becomes
        /// the root and is returned. Later items are attached to their parent.
        /// </summary>
        private TeamItem GetTeamTree(TeamItem _teamParent, TeamItem _rootTeam, IList<CommonLayout.Database.Models.Team> _teams)
        {
            TeamItem parentTeamItem = _teamParent;
            foreach (var _team in _teams)
            {
                TeamItem _teamItem = new TeamItem
                {
                    Name = _team.Name,
                    Parent = parentTeamItem,
                    ID = _team.ID,
                    IsVirtual = _team.IsVirtual,
                    Description = _team.Description,
                    IsEnabled = _team.IsEnabled,
                    DocumantationFolderPath = _team.DocumantationFolderPath
                };

                // A match also expands every ancestor via Parent, so a selected team deep in the
                // tree is visible on load.
                _teamItem.IsItemSelected = GetIsItemSelected(_teamItem, SelectedTeamItems);
                _teamItem.OnTeamItemSelectzionChanged += TeamItem_OnTeamItemSelectzionChanged;

                if (_rootTeam == null)
                {
                    _teamItem.IsExpanded = true;
                    _teamItem.IsRoot = true;
                    CurrentTeamItem = _teamItem;

                    _teamItem.IsItemSelected = GetIsItemSelected(_teamItem, SelectedTeamItems);

                    _rootTeam = _teamItem;
                }

                else
                {
                    // At the top call the list must hold a single team. A second top-level entry
                    // would reach this line with a null parent.
                    parentTeamItem.TeamItems.Add(_teamItem);
                }

                if (_team.Children?.Count > 0)
                {
                    // The recursive call returns the same root it was given, so reassigning keeps
                    // _rootTeam unchanged after the first node.
                    _rootTeam = GetTeamTree(_teamItem, _rootTeam, _team.Children.ToList());
                }
            }

            return _rootTeam;
        }

        /// <summary>
        /// Matches by ID rather than by instance, because SelectedTeamItems may hold the ID-only
        /// placeholders created in InitializeSelectedTeamItems.
        /// </summary>
        private bool GetIsItemSelected(TeamItem teamItem, IList<TeamItem> selectedTeamItems)
        {
            foreach (TeamItem selectedTeam in selectedTeamItems)
            {
                if (selectedTeam.ID == teamItem.ID)
                {
                    ExpandItems(teamItem);
                    return true;
                }
            }

            return false;
        }

        private void ExpandItems(TeamItem teamItem)
        {
            teamItem.IsExpanded = true;

            if (teamItem.Parent != null)
            {
                ExpandItems(teamItem.Parent);
            }
        }

        /// <summary>
        /// sender must be null or a boxed bool, otherwise the cast throws. Null toggles the item's
        /// selection, true selects it, and false deselects it.
        /// </summary>
        private void TeamItem_OnTeamItemSelectzionChanged(object sender, TeamItem e)
        {
            // Strips any "(...) " prefix from the search text before the selection changes.
            if (!string.IsNullOrEmpty(FindTextBox)) FindTextBox = GetNewFindTextBox(FindTextBox);

            bool? showProjectFromSelectedTeam = (bool?)sender;
            TeamItem selectedItem = e;

            if (selectedItem != null)
            {
                if (showProjectFromSelectedTeam == null)
                {
                    if (selectedItem.IsItemSelected)
                    {
                        selectedItem.IsItemSelected = false;
                        
                        // When this exact instance is not in the list, an entry with the same ID
                        // is removed instead. Seeded placeholders are separate instances from the
                        // tree nodes.
                        if (SelectedTeamItems.Contains(selectedItem))
                            SelectedTeamItems.Remove(selectedItem);
                        else
                            {
                                TeamItem teamItemToRemove = SelectedTeamItems.FirstOrDefault(x => x.ID == selectedItem.ID);
                                if(teamItemToRemove!= null)
                                    SelectedTeamItems.Remove(teamItemToRemove);
                            }
                    }
                    else
                    {
                        selectedItem.IsItemSelected = true;
                        if (!SelectedTeamItems.Contains(selectedItem))
                        {
                            SelectedTeamItems.Add(selectedItem);
                        }
                    }
                }
                else
                {
                    if (showProjectFromSelectedTeam == true)
                    {
                        selectedItem.IsItemSelected = true;
                        if (!SelectedTeamItems.Contains(selectedItem))
                        {
                            SelectedTeamItems.Add(selectedItem);
                        }
                    }
                    else
                    {
                        selectedItem.IsItemSelected = false;
                        if (SelectedTeamItems.Contains(selectedItem))
                            SelectedTeamItems.Remove(selectedItem);
                        else
                        {
                            TeamItem teamItemToRemove = SelectedTeamItems.FirstOrDefault(x => x.ID == selectedItem.ID);
                            if(teamItemToRemove != null)
                                SelectedTeamItems.Remove(teamItemToRemove);
                        }
                    }
                }

                // Any handled selection change makes the item current and turns off the all-teams
                // state.
                CurrentTeamItem = selectedItem;
                IsAllTeamsActive = false;
            }
        }

        /// <summary>
        /// Strips the "(...) " prefix whenever the search box gains focus.
        /// </summary>
        public void GotFocus(object sender, RoutedEventArgs routedEventArgs)
        {
            FindTextBox = GetNewFindTextBox(FindTextBox);
        }

        /// <summary>
        /// A search rebuilds the project list from the current filters and search text.
        /// </summary>
        private void FindProjectsCommandExecute()
        {
            InitializeProjectModels();
        }

        /// <summary>
        /// Removes everything up to and including the first ") " when the text starts with "(". For
        /// "(Team) alpha", IndexOf gives 5 and Length gives 12, so Substring(7, 5) yields "alpha".
        /// Without ") ", IndexOf is -1 and only the leading "(" is dropped. Null gives "".
        /// </summary>
        private string GetNewFindTextBox(string FindTextBox)
        {
            if (FindTextBox != null)
            {
                string findTextBoxNew = FindTextBox;
                if (FindTextBox.StartsWith("("))
                {
                    int index = FindTextBox.IndexOf(") ");
                    int strLen = FindTextBox.Length;
                    int countDescription = (strLen - index);
                    findTextBoxNew = FindTextBox.Substring(index + 2, countDescription - 2);
                }

                return findTextBoxNew;
            }

            else return "";
        }

        /// <summary>
        /// Any exception while unsubscribing, including a null BinderModel, is swallowed so the
        /// view can still unload.
        /// </summary>
        protected override void ViewUnloaded(object obj)
        {
            try
            {
                BinderModel.OnProjectTypeChanged -= BinderModel_OnProjectTypeChanged;
            }
            catch
            {
                // ignore
            }
        }

        /// <summary>
        /// Identifies this view model's panel type.
        /// </summary>
        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.ProjectsProject;
        }

        /// <summary>
        /// Looks up the localized view title by its translation key.
        /// </summary>
        internal override string ReturnViewTitle()
        {
            return LanguageTranslator.Instance["Binders.ViewTitle.NaviagtionPanelProjectsProjects"];
        }
    }
}
