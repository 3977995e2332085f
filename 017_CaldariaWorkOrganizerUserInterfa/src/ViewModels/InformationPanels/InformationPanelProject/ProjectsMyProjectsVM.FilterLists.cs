/*
 * Builds the option lists that this projects view model exposes for filter and selection
 * drop-downs, each starting with a blank entry. The three user lists are rebuilt on every read
 * from the shared `_documentResponsibleUsers` collection. That collection is filled only by the
 * `InitializeProjectResponsibleUsers` overloads, which then raise `PropertyChanged` so bindings
 * read the getters again. Sprint, version and support-label options come from
 * `SelectedProjectNow`, and saved task filters come from the logged-in user's settings for the
 * active mode. Until an initialize method has run, the user and label lists hold at most their
 * fixed blank or `*` entries.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    internal partial class ProjectsMyProjectsVM : BaseMvvmViewModel, IProjectsMyProjectsVM, IBindersMyBindersVM
    {
        public ObservableCollection<EnumEnumerationMember> LastDocumentUpdateUsers
        {
            get
            {
                // Lazily creates the backing field, then rebuilds it on every read: a blank entry
                // with a null `Value`, then each shared responsible user, sorted by `Description`.
                if (_lastDocumentUpdateUsers == null)
                {
                    _lastDocumentUpdateUsers = new ObservableCollection<EnumEnumerationMember>();
                }

                // After the first read the field holds the sorted copy returned last time, so this
                // `Clear` empties the collection a caller already received before the field is
                // replaced below.
                _lastDocumentUpdateUsers.Clear();
                _lastDocumentUpdateUsers.Add(new EnumEnumerationMember() { Value = null, Description = "" });
                if (_documentResponsibleUsers != null)
                {
                    foreach (EnumEnumerationMember user in _documentResponsibleUsers)
                    {
                        _lastDocumentUpdateUsers.Add(user);
                    }
                }
                // `OrderBy` puts the empty description ahead of every non-empty name, so the blank
                // option always comes first.
                _lastDocumentUpdateUsers = new ObservableCollection<EnumEnumerationMember>(_lastDocumentUpdateUsers?.OrderBy(x => x.Description));

                return _lastDocumentUpdateUsers;
            }
        }
        public ObservableCollection<EnumEnumerationMember> ResponsibleDocumentUsers
        {
            get
            {
                if (_responsibleDocumentUsers == null)
                {
                    _responsibleDocumentUsers = new ObservableCollection<EnumEnumerationMember>();
                }

                _responsibleDocumentUsers.Clear();
                // The `*` entry carries a placeholder `User` with `ID` 0 and `FirstName` `*`. The
                // blank entry has a null `Value`, so the two can be told apart. After sorting, the
                // blank entry comes first.
                _responsibleDocumentUsers.Add(new EnumEnumerationMember() { ID = 0, Value = new User() { FirstName = "*" }, Description = "*" });
                _responsibleDocumentUsers.Add(new EnumEnumerationMember() { Value = null, Description = "" });
                if (_documentResponsibleUsers != null)
                {
                    foreach (EnumEnumerationMember user in _documentResponsibleUsers)
                    {
                        _responsibleDocumentUsers.Add(user);
                    }
                }
                _responsibleDocumentUsers = new ObservableCollection<EnumEnumerationMember>(_responsibleDocumentUsers?.OrderBy(x => x.Description));

                return _responsibleDocumentUsers;
            }
        }
        public ObservableCollection<EnumEnumerationMember> ProjectSprints
        {
            get
            {
                if (_projectSprints == null)
                {
                    _projectSprints = new ObservableCollection<EnumEnumerationMember>();
                }

                _projectSprints?.Clear();
                _projectSprints.Add(new EnumEnumerationMember() { Value = null, Description = "" });
                // Without a selected project, or with one that has no sprints, the list holds only
                // the blank entry.
                if (SelectedProjectNow != null && SelectedProjectNow.Sprints != null && SelectedProjectNow.Sprints.Count > 0)
                {
                    // Newest sprint first, compared by the calendar day of `StartDate` only;
                    // sprints starting on the same day keep their source order.
                    ObservableCollection<ProjectSprint> sprints = new ObservableCollection<ProjectSprint>(SelectedProjectNow?.Sprints?.OrderByDescending(x => x.StartDate.Date));
                    foreach (ProjectSprint sprint in sprints)
                    {
                        string currentSprint = "";
                        if (CurrentProjectSprint?.ID == sprint.ID)
                        {
                            currentSprint = "(c)";
                        }
                        // This check runs after the current-sprint check, so a sprint that is both
                        // current and next is labelled `(n)`.
                        if (NextProjectSprint?.ID == sprint.ID)
                        {
                            currentSprint = "(n)";
                        }
                        // A sprint with no marker still gets a trailing space, for example `Sprint
                        // 4 `. This list is not re-sorted by description and keeps its instance,
                        // unlike the user lists.
                        _projectSprints.Add(new EnumEnumerationMember() { Value = sprint, Description = sprint.SprintName + " " + currentSprint });
                    }

                }

                return _projectSprints;
            }
        }
        public ObservableCollection<EnumEnumerationMember> ProjectVersions
        {
            get
            {
                if (_projectVersions == null)
                {
                    _projectVersions = new ObservableCollection<EnumEnumerationMember>();
                }

                _projectVersions.Clear();
                _projectVersions.Add(new EnumEnumerationMember() { Value = null, Description = "" });
                if (SelectedProjectNow != null && SelectedProjectNow.Versions != null && SelectedProjectNow.Versions.Any())
                {
                    // Sorted by `Version` descending, but the entry shows `VersionName`, so the
                    // shown text may not look ordered.
                    ObservableCollection<ProjectVersion> versions = new ObservableCollection<ProjectVersion>(SelectedProjectNow?.Versions?.OrderByDescending(x => x.Version));
                    foreach (ProjectVersion version in versions)
                    {
                        _projectVersions.Add(new EnumEnumerationMember() { Value = version, Description = version.VersionName });
                    }

                }

                return _projectVersions;
            }
        }
        public ObservableCollection<EnumEnumerationMember> WorkspaceFilters
        {
            get
            {
                if (_workspaceFilters == null)
                {
                    _workspaceFilters = new ObservableCollection<EnumEnumerationMember>();
                }

                _workspaceFilters.Clear();
                _workspaceFilters.Add(new EnumEnumerationMember() { Value = null, Description = "" });

                // The settings list is chosen by the first active mode in this order: support, my
                // workspace, my planning, then the general workspace filters as the fallback.
                var settings = CurrentLoggedUser.GetUserSettings();
                List<Models.Task.TaskFilter> filters = null;
                if (IsMySupportActive)
                {
                    filters = settings.GetSupportFiltersSettings<Models.Task.TaskFilter>();
                }
                else if (IsMyWorkspaceActive)
                {
                    filters = settings.GetMyWorkspaceFiltersSettings<Models.Task.TaskFilter>();
                }
                else if (IsMyPlaningActive)
                {
                    filters = settings.GetMyPlanningFiltersSettings<Models.Task.TaskFilter>();
                }
                else
                {
                    filters = settings.GetWorkspaceFiltersSettings<Models.Task.TaskFilter>();
                }
                // A missing settings list becomes empty, which leaves only the blank entry.
                if(filters == null)
                {
                    filters = new List<Models.Task.TaskFilter>();
                }

                if (filters != null && filters.Count > 0)
                {
                    // Sorted by `FilterName`; the null-conditional access lets a null filter sort
                    // with a null key instead of throwing.
                    List<Models.Task.TaskFilter> userFilters = new List<Models.Task.TaskFilter>(filters?.OrderBy(x => x?.FilterName));
                    foreach (var filter in userFilters)
                    {
                        _workspaceFilters.Add(new EnumEnumerationMember() { Value = filter, Description = filter?.FilterName });
                    }
                }

                return _workspaceFilters;
            }
        }
        public ObservableCollection<EnumEnumerationMember> NumberCommonKeyTypesWithNullFilter
        {
            get
            {
                if (_numberCommonKeyTypesWithNullFilter == null)
                {
                    _numberCommonKeyTypesWithNullFilter = new ObservableCollection<EnumEnumerationMember>();
                }

                // When the source exists, each read returns a fresh shallow copy of it. Otherwise
                // the same cached, possibly empty, collection is returned.
                if (_numberCommonKeyTypesWithNull != null)
                    _numberCommonKeyTypesWithNullFilter = new ObservableCollection<EnumEnumerationMember>(_numberCommonKeyTypesWithNull);

                return _numberCommonKeyTypesWithNullFilter;
            }
        }

        public ObservableCollection<EnumEnumerationMember> DocumentResponsibleUsers
        {
            get
            {
                // Same rebuild as `LastDocumentUpdateUsers`, but it uses its own field so the two
                // bound lists are separate instances.
                if (_documentResponsibleUsers2 == null)
                {
                    _documentResponsibleUsers2 = new ObservableCollection<EnumEnumerationMember>();
                }

                _documentResponsibleUsers2.Clear();
                _documentResponsibleUsers2.Add(new EnumEnumerationMember() { Value = null, Description = "" });
                if (_documentResponsibleUsers != null)
                {
                    foreach (EnumEnumerationMember user in _documentResponsibleUsers)
                    {
                        _documentResponsibleUsers2.Add(user);
                    }
                }
                _documentResponsibleUsers2 = new ObservableCollection<EnumEnumerationMember>(_documentResponsibleUsers2.OrderBy(x => x.Description));

                return _documentResponsibleUsers2;
            }
        }
        /// <summary>
        /// Refills the shared user list from `BinderModel` under `_lock`, then notifies all three
        /// user-list properties so their getters rebuild from it.
        /// </summary>
        private void InitializeProjectResponsibleUsers()
        {
            lock (_lock)
            {
                _documentResponsibleUsers.Clear();
                if (_documentResponsibleUsers == null) _documentResponsibleUsers = new ObservableCollection<EnumEnumerationMember>();
                List<User> users = new List<User>();

                // Private projects use private members then owners, and public projects use public
                // members then owners. Any other project type leaves `users` empty, so the shared
                // list ends up empty.
                if (BinderModel.ProjectType == CommonLayout.Database.Enums.ProjectType.Private)
                {
                    foreach (User user in BinderModel?.PrivateMembers)
                    {
                        // Removes duplicates by `ID`. For example, private members A(1), B(2) and
                        // owners B(2), C(3) give A, B, C.
                        if (users?.FirstOrDefault(x => x.ID == user.ID) == null)
                        {
                            users.Add(user);
                        }
                    }
                    foreach (User user in BinderModel?.Owners)
                    {
                        if (users?.FirstOrDefault(x => x.ID == user.ID) == null)
                        {
                            users.Add(user);
                        }
                    }
                }
                else if (BinderModel.ProjectType == CommonLayout.Database.Enums.ProjectType.Public)
                {
                    foreach (User user in BinderModel?.PublicMembers)
                    {
                        if (users?.FirstOrDefault(x => x.ID == user.ID) == null)
                        {
                            users.Add(user);
                        }
                    }
                    foreach (User user in BinderModel?.Owners)
                    {
                        if (users?.FirstOrDefault(x => x.ID == user.ID) == null)
                        {
                            users.Add(user);
                        }
                    }
                }

                if (users != null)
                {
                    foreach (User user in users)
                    {
                        // Skips null and inactive users. In the example above, an inactive C
                        // leaves only A and B.
                        if (user != null && !user.IsInactive)
                        {
                            EnumEnumerationMember member = new EnumEnumerationMember();
                            string external = (user.IsExternalEmployee) ? "(o.)" : "";
                            // External employees get the `(o.)` suffix, for example `Doe Jane
                            // (o.)`. Other users get a trailing space, as in `Doe Jane `.
                            member.Description = user.LastName + " " + user.FirstName + " " + external;
                            member.ID = user.ID;
                            member.Value = user;
                            if (_documentResponsibleUsers?.FirstOrDefault(x => x.ID == user.ID) == null)
                            {
                                _documentResponsibleUsers.Add(member);
                            }
                        }
                    }
                }
                // Each refresh resets the current task's responsible person to the logged-in user.
                if (CurrentTaskModel != null) CurrentTaskModel.Responsible = CurrentLoggedUser;
                OnPropertyChanged(nameof(DocumentResponsibleUsers));
                OnPropertyChanged(nameof(LastDocumentUpdateUsers));
                OnPropertyChanged(nameof(ResponsibleDocumentUsers));
            }
        }
        /// <summary>
        /// Same membership rules for a given project, with these differences: no lock, no null-user
        /// check, no reset of the task's responsible person, and only `DocumentResponsibleUsers` is
        /// notified. A null project leaves the shared list unchanged.
        /// </summary>
        private void InitializeProjectResponsibleUsers(Project? project)
        {
            if (project != null)
            {
                _documentResponsibleUsers.Clear();
                List<User> users = new List<User>();

                if (project.ProjectType == CommonLayout.Database.Enums.ProjectType.Private)
                {
                    foreach (User user in project?.PrivateMembers)
                    {
                        if (users?.FirstOrDefault(x => x.ID == user.ID) == null)
                        {
                            users.Add(user);
                        }
                    }
                    foreach (User user in project?.Owners)
                    {
                        if (users?.FirstOrDefault(x => x.ID == user.ID) == null)
                        {
                            users.Add(user);
                        }
                    }
                }
                else if (project.ProjectType == CommonLayout.Database.Enums.ProjectType.Public)
                {
                    foreach (User user in project?.PublicMembers)
                    {
                        if (users?.FirstOrDefault(x => x.ID == user.ID) == null)
                        {
                            users.Add(user);
                        }
                    }
                    foreach (User user in project?.Owners)
                    {
                        if (users?.FirstOrDefault(x => x.ID == user.ID) == null)
                        {
                            users.Add(user);
                        }
                    }
                }

                if (users != null)
                {
                    foreach (User user in users)
                    {
                        // Unlike the parameterless overload, there is no null check here, so a
                        // null entry in a member or owner list throws a `NullReferenceException`
                        // on `user.IsInactive`.
                        if (!user.IsInactive)
                        {
                            EnumEnumerationMember member = new EnumEnumerationMember();
                            string external = (user.IsExternalEmployee) ? "(o.)" : "";
                            member.Description = user.LastName + " " + user.FirstName + " " + external;
                            member.ID = user.ID;
                            member.Value = user;
                            if (_documentResponsibleUsers?.FirstOrDefault(x => x.ID == user.ID) == null)
                            {
                                _documentResponsibleUsers.Add(member);
                            }
                        }
                    }
                }
                OnPropertyChanged(nameof(DocumentResponsibleUsers));
            }
        }



        /// <summary>
        /// The getter does not read project data. It returns a sorted copy of whatever
        /// `InitializeProjectSupportLabels` last put into the field and replaces the field with
        /// that copy.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> ProjectSupportLabels
        {
            get
            {
                if (_projectSupportLabels == null)
                {
                    _projectSupportLabels = new ObservableCollection<EnumEnumerationMember>();
                }
                _projectSupportLabels = new ObservableCollection<EnumEnumerationMember>(_projectSupportLabels?.OrderBy(x => x.Description));
                return _projectSupportLabels;
            }
        }
        private void InitializeProjectSupportLabels()
        {
            // Reading the property first swaps the field for a sorted copy, so this `Clear`
            // empties the collection the field now holds, and the adds below go into it.
            ProjectSupportLabels?.Clear();
            // The blank entry uses `ID` 0. The duplicate check below therefore also skips any
            // support label whose `ID` is 0.
            _projectSupportLabels.Add(new EnumEnumerationMember() { Description = "", ID = 0, Value = null });
            ICollection<SupportLabel>? supportLabels = SelectedProjectNow?.SupportLabels;
            if (supportLabels != null && supportLabels.Count > 0)
            {
                foreach (SupportLabel supportLabel in supportLabels)
                {
                    EnumEnumerationMember member = new EnumEnumerationMember();
                    member.Description = supportLabel.Name + " ";
                    member.ID = supportLabel.ID;
                    member.Value = supportLabel;
                    // Labels are removed as duplicates by `ID`. The list is not sorted here; the
                    // next read of `ProjectSupportLabels` sorts it.
                    if (_projectSupportLabels?.FirstOrDefault(x => x.ID == supportLabel.ID) == null)
                    {
                        _projectSupportLabels.Add(member);
                    }
                }
            }
            // Refreshing the labels clears the current task's chosen label, since it may not
            // belong to the newly selected project.
            if (CurrentTaskModel != null) CurrentTaskModel.SupportLabel = null;
            OnPropertyChanged(nameof(ProjectSupportLabels));
        }


        /// <summary>
        /// Created empty on first read and returned as the same instance each time; nothing in
        /// these members fills it.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> TaskAssigneeUsers
        {
            get
            {
                if (_taskAssigneeUsers == null)
                {
                    _taskAssigneeUsers = new ObservableCollection<EnumEnumerationMember>();
                }

                return _taskAssigneeUsers;
            }
        }

    }
}
