/*
 * Backs the help-desk side of the projects panel: it builds the support-enabled projects of the
 * selected team and the support labels of a project, searches cached support tasks by text and
 * filters, edits the watcher list of the current task, and tracks which priority button is active.
 * Several collection properties build a new sorted ObservableCollection from their backing field
 * on every read and store it back, so Clear and Add calls made through the property land in the
 * instance the last read stored. Initialize methods fill these collections and then raise
 * PropertyChanged so bindings read the sorted result again. The support search combines the
 * selected label, the my-support flag and the search text, scores each task with IsTaskValid, and
 * writes the hit count back into the search box. Watcher commands change CurrentTaskModel.Watchers
 * and then rebuild the candidate copies so that their membership flags follow that list.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.UserInterface.Models.SupportLabel;
using Caldaria.WorkOrganizer.UserInterface.Models.Task;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    internal partial class ProjectsMyProjectsVM
    {
        //Find Project House

        public void GotFocusFindProject(object sender, RoutedEventArgs routedEventArgs)
        {
            // Runs the current find text through GetNewFindTextBox when the box gets focus, and
            // the setter raises FindTextBox so the box shows the result.
            FindTextBox = GetNewFindTextBox(FindTextBox);
        }

        //projectsSupportLabels

        public ObservableCollection<SupportLabelModel> HelpDeskSupportLabelModels
        {
            // Each read replaces the backing field with a new collection sorted by Name and
            // renumbers Index from 1, so three labels show as 1, 2 and 3 in alphabetical order.
            // Because the instance changes on every read, a caller that keeps a reference holds an
            // old copy, while Clear and Add called through this property act on the fresh instance
            // that the field now holds.
            get
            {
                int counter = 1;

                // The first read only creates an empty collection, since there is nothing to sort
                // yet.
                if (_helpDeskSupportLabelModels == null)
                {
                    _helpDeskSupportLabelModels = new ObservableCollection<SupportLabelModel>();
                }
                else
                {
                    _helpDeskSupportLabelModels = new ObservableCollection<SupportLabelModel>(
                        _helpDeskSupportLabelModels
                        .OrderBy(x => x.Name)
                        );
                }

                foreach (var model in _helpDeskSupportLabelModels)
                {
                    model.Index = counter++;
                }

                return _helpDeskSupportLabelModels;
            }
        }

        /// <summary>
        /// Refills the label list from the given project's SupportLabels and copies each one into a
        /// SupportLabelModel. A null project or a null label list leaves the list empty. Each Add
        /// goes through the getter, which re-sorts and stores a new instance first, so the items
        /// build up in the field and end up ordered by Name.
        /// </summary>
        private void InitializeHelpDeskSupportLabelModels(Models.Project.ProjectModel projectModel)
        {
            HelpDeskSupportLabelModels.Clear();

            if (projectModel?.SupportLabels != null)
            {
                foreach (var supportLabel in projectModel?.SupportLabels)
                {
                    var model = new SupportLabelModel()
                    {
                        ID = supportLabel.ID,
                        Name = supportLabel.Name,
                        Description = supportLabel.Description,
                        NeededInformnation = supportLabel.NeededInformnation,
                        Responsible = supportLabel.Responsible,
                        PathToImage = supportLabel.PathToImage,
                        CurrentProjectId = supportLabel.ID,
                        Project = supportLabel.Project,
                    };

                    HelpDeskSupportLabelModels.Add(model);
                }
            }

            // Raised once at the end so bindings read the property again and get the sorted,
            // indexed collection.
            OnPropertyChanged(nameof(HelpDeskSupportLabelModels));
        }

        //top part of UI

        public string FindTextBox
        {
            get { return _findTextBox; }
            set
            {
                _findTextBox = value;
                OnPropertyChanged(nameof(FindTextBox));
            }
        }

        public Models.Team.TeamItem UserSelectedTeam
        {
            get => _userSelectedTeam;
            set
            {
                // Assigning the team that is already selected is ignored, so no notifications
                // fire.
                if (value == _userSelectedTeam) return;

                _userSelectedTeam = value;
                OnPropertyChanged(nameof(UserSelectedTeam));
                // UserSelectedTeamExists is computed from this property and has no setter of its
                // own, so its change has to be raised here.
                OnPropertyChanged(nameof(UserSelectedTeamExists));
            }
        }

        //projectsProjects

        public ObservableCollection<Models.Project.ProjectModel> ProjectModels
        {
            // Each read stores a new copy of the field, ordered mainly by FoundWeight descending,
            // then by ClicksCount descending, then by Name, and keeps at most 111 entries. The
            // later OrderByDescending calls become the primary keys because Enumerable.OrderBy is
            // a stable sort, so an earlier order only decides between equal later keys. Example:
            // two projects with equal FoundWeight and ClicksCount 4 and 9 come out as 9, then 4.
            get
            {
                if (_projectModels == null)
                {
                    _projectModels = new ObservableCollection<Models.Project.ProjectModel>();
                }
                else
                {
                    _projectModels = new ObservableCollection<Models.Project.ProjectModel>(
                        _projectModels
                        .OrderBy(x => x.Name)
                        .OrderByDescending(x => x.ClicksCount)
                        .OrderByDescending(x => x.FoundWeight)
                        .Take(111));
                }

                return _projectModels;
            }
        }

        /// <summary>
        /// Rebuilds the project list for UserSelectedTeam. With no team, or a team without a
        /// project list, it only clears the list and notifies. Otherwise it adds a synthetic '*'
        /// entry first, then one model for each project that is not archived, has support enabled
        /// and has at least one support label. A project that fails any of these three checks is
        /// skipped.
        /// </summary>
        private void InitializeProjectsModels()
        {
            ProjectModels.Clear();

            if (UserSelectedTeam?.Projects != null)
            {
                // The '*' entry has ID 0 and int.MaxValue for FoundWeight and ClicksCount, so the
                // getter's sort places it ahead of any project with lower values.
                var allModel = new Models.Project.ProjectModel()
                {
                    ID = 0,
                    Name = "*",
                    Description = "* - all projects",
                    ClicksCount = int.MaxValue,
                    Tags = "",
                    Team = null,
                    CountOfFoundedWords = int.MaxValue,
                    FoundWeight = int.MaxValue,
                };
                ProjectModels.Add(allModel);

                foreach (var project in UserSelectedTeam?.Projects)
                {
                    if (project.IsArchived)
                    {
                        continue;
                    }

                    if (!project.SupportIsEnabled)
                    {
                        continue;
                    }

                    if (project.SupportLabels == null || !(project.SupportLabels.Count > 0))
                    {
                        continue;
                    }

                    // ClicksCount holds today's count from GetClicksCount, and FoundWeight is not
                    // set here.
                    var model = new Models.Project.ProjectModel
                    {
                        ID = project.ID,
                        Name = project.Name,
                        Description = project.Description,
                        ClicksCount = GetClicksCount(project),
                        Tags = project.Tags,
                        Team = project.Team,
                        SupportLabels = project.SupportLabels,
                    };

                    ProjectModels.Add(model);
                }
            }
            else
            {
                //none to do
            }

            OnPropertyChanged(nameof(ProjectModels));
        }

        /// <summary>
        /// Returns the ClicksCount of the first click record whose ClickedDate falls on today's
        /// local date, or 0 when there is no such record. Only the first match counts, so two
        /// records for today with 3 and 5 clicks give 3. project.Clicks must not be null.
        /// </summary>
        private static int GetClicksCount(CommonLayout.Database.Models.Project project)
        {
            int result = 0;

            var click = project.Clicks.Where(x => x.ClickedDate.Date == DateTime.Today.Date).FirstOrDefault();
            if (click != null)
            {
                result = click.ClicksCount;
            }

            return result;
        }

        public Models.Project.ProjectModel SelectedProjectByUser
        {
            get => _selectedProjectByUser;
            set
            {
                if (value == _selectedProjectByUser) return;

                _selectedProjectByUser = value;
                OnPropertyChanged(nameof(SelectedProjectByUser));
            }
        }

        public SupportLabelModel SelectedSupportByUser
        {
            get => _selectedSupportByUser;
            set
            {
                // Besides itself, raises IsSupportLabelEnabled and IsSupportLabelEnabledToolTip,
                // because both are computed from this selection.
                if (value == _selectedSupportByUser) return;

                _selectedSupportByUser = value;
                OnPropertyChanged(nameof(SelectedSupportByUser));
                OnPropertyChanged(nameof(IsSupportLabelEnabled));
                OnPropertyChanged(nameof(IsSupportLabelEnabledToolTip));
            }
        }

        public bool UserSelectedTeamExists
        {
            get => UserSelectedTeam != null;
        }

        //AddPublicMemberToTaskWATCHER

        public string FindTaskWatcherTextBox
        {
            get { return _findTaskWatcherTextBox; }
            set
            {
                if (value == _findTaskWatcherTextBox) return;

                _findTaskWatcherTextBox = value;
                OnPropertyChanged(nameof(FindTaskWatcherTextBox));
            }
        }

        /// <summary>
        /// The source list is _watcherCandidateCopyModels. This getter rebuilds the visible list on
        /// every read from the current search text.
        /// </summary>
        public ObservableCollection<Models.User> WatcherCandidateModels
        {
            // On the first read, the visible list and the source copy list are both created empty.
            get
            {
                if (_watcherCandidateModels == null)
                {
                    _watcherCandidateModels = new ObservableCollection<Models.User>();
                    _watcherCandidateCopyModels = new ObservableCollection<Models.User>();
                }

                // A non-empty search keeps active users whose text of first name, last name and
                // first name again contains the search string, so the repeated first name lets the
                // order last name then first name match as well. The match is case-sensitive
                // because string.Contains compares ordinally. Both branches list members of the
                // task first and, thanks to the stable sort, order each group by LastName.
                if (!string.IsNullOrEmpty(FindTaskWatcherTextBox))
                {
                    _watcherCandidateModels = new ObservableCollection<Models.User>(
                        _watcherCandidateCopyModels
                        .Where(x => !x.IsInactive)
                        .Where(x => (x.FirstName + " " + x.LastName + " " + x.FirstName).Contains(FindTaskWatcherTextBox))
                        .OrderBy(x => x.LastName)
                        .OrderByDescending(x => x.IsMember));
                }
                else
                {
                    _watcherCandidateModels = new ObservableCollection<Models.User>(
                       _watcherCandidateCopyModels
                       .Where(x => !x.IsInactive)
                       .OrderBy(x => x.LastName)
                       .OrderByDescending(x => x.IsMember));
                }


                return _watcherCandidateModels;
            }
        }

        private void InitializeWatcherCandidateModels()
        {
            _watcherCandidateCopyModels.Clear();

            foreach (var user in _usersFromDatabase)
            {
                var model = new Models.User
                {
                    ID = user.ID,
                    FirstName = user.FirstName,
                    LastName = user.LastName,
                    Email = user.Email,
                    PhoneNumberOffice = user.PhoneNumberOffice,
                    PhoneNumberMobile = user.PhoneNumberMobile,
                    IsExternalEmployee = user.IsExternalEmployee,
                    IsMember = false,
                };

                // IsMember starts as false and becomes true when a watcher of the current task has
                // the same ID, so the flag matches CurrentTaskModel.Watchers at the time of the
                // rebuild.
                if (CurrentTaskModel?.Watchers != null)
                {
                    foreach (var member in CurrentTaskModel?.Watchers)
                    {
                        if (member.ID == model.ID)
                        {
                            model.IsMember = true;
                            break;
                        }
                    }
                }

                _watcherCandidateCopyModels.Add(model);

                // Raised once for every copied user inside the loop, so an empty user list raises
                // nothing.
                OnPropertyChanged(nameof(WatcherCandidateModels));
            }
        }

        public Models.User SelectedTaskWatcherMemberModel
        {
            get => _selectedTaskWatcherMemberModel;
            set
            {
                if (value == _selectedTaskWatcherMemberModel) return;

                _selectedTaskWatcherMemberModel = value;
                OnPropertyChanged(nameof(SelectedTaskWatcherMemberModel));
            }
        }

        /// <summary>
        /// Toggles the clicked user as a watcher of the current task. The database user with the
        /// same ID is removed when Watchers already contains it, and otherwise it is added, with
        /// Watchers created first if needed. In both cases UserWatchsTask is raised on the task.
        /// The candidate list is then rebuilt from Watchers, which sets IsMember again on new User
        /// objects, so the IsMember set on the clicked object only affects that old instance.
        /// </summary>
        private void AddTaskWatcherCommandExecute(object obj)
        {
            SelectedTaskWatcherMemberModel = obj as Models.User;

            if (SelectedTaskWatcherMemberModel != null)
            {
                SelectedTaskWatcherMemberModel.IsMember = true;

                // Contains and Remove compare this database object and not the view model copy, so
                // this lookup by ID is what links the two. FirstOrDefault gives null when no user
                // has the ID.
                var database = _usersFromDatabase?.Where(x => x.ID == SelectedTaskWatcherMemberModel.ID).FirstOrDefault();

                if (CurrentTaskModel.Watchers != null && CurrentTaskModel.Watchers.Contains(database))
                {
                    CurrentTaskModel.Watchers.Remove(database);
                    CurrentTaskModel.PropertyChangedTrigger(nameof(TaskModel.UserWatchsTask));
                }
                else
                {
                    if (CurrentTaskModel.Watchers == null)
                        CurrentTaskModel.Watchers = new ObservableCollection<CommonLayout.Database.Models.User>();
                    CurrentTaskModel.Watchers.Add(database);
                    CurrentTaskModel.PropertyChangedTrigger(nameof(TaskModel.UserWatchsTask));
                }

                InitializeWatcherCandidateModels();
                OnPropertyChanged(nameof(WatcherCandidateModels));
            }
        }

        /// <summary>
        /// Only removes the clicked user from the watchers and never adds one, so when the user is
        /// not in Watchers the task stays unchanged. The list is still rebuilt so that IsMember
        /// matches Watchers.
        /// </summary>
        private void DeleteTaskWatcherCommandExecute(object obj)
        {
            SelectedTaskWatcherMemberModel = obj as Models.User;

            if (SelectedTaskWatcherMemberModel != null)
            {
                SelectedTaskWatcherMemberModel.IsMember = false;

                var database = _usersFromDatabase.Where(x => x.ID == SelectedTaskWatcherMemberModel.ID).FirstOrDefault();

                if (CurrentTaskModel.Watchers != null && CurrentTaskModel.Watchers.Contains(database))
                {
                    CurrentTaskModel.Watchers.Remove(database);
                    CurrentTaskModel.PropertyChangedTrigger(nameof(TaskModel.UserWatchsTask));
                }

                InitializeWatcherCandidateModels();
                OnPropertyChanged(nameof(WatcherCandidateModels));
            }
        }

        /// <summary>
        /// Searching needs no extra step: raising the change makes bindings read
        /// WatcherCandidateModels again, and its getter filters by FindTaskWatcherTextBox.
        /// </summary>
        private void FindTaskWatchersCommandExecute()
        {
            OnPropertyChanged(nameof(WatcherCandidateModels));
        }

        //CriticalPriorityFindTask
        private void CriticalPriorityCommandExecute(object obj)
        {
            // Each priority command sets the task priority, clears all four button flags and only
            // then sets its own flag, so after any of these commands exactly one flag is true.
            // Setting the flag before the reset would leave no flag active. CurrentTaskModel must
            // not be null.
            CurrentTaskModel.Priority = TaskPriority.Critical;
            ResetAllPriorityButtons();
            CriticalPriorityActive = true;
        }

        public bool CriticalPriorityActive
        {
            get { return _criticalPriorityActive; }
            set
            {
                _criticalPriorityActive = value;
                OnPropertyChanged(nameof(CriticalPriorityActive));
            }
        }

        //VeryHighPriorityFindTask
        private void VeryHighPriorityCommandExecute(object obj)
        {
            CurrentTaskModel.Priority = TaskPriority.VeryHigh;
            ResetAllPriorityButtons();
            VeryHighPriorityActive = true;
        }

        public bool VeryHighPriorityActive
        {
            get { return _veryHighPriorityActive; }
            set
            {
                _veryHighPriorityActive = value;
                OnPropertyChanged(nameof(VeryHighPriorityActive));
            }
        }

        //HighPriorityFindTask
        private void HighPriorityCommandExecute(object obj)
        {
            CurrentTaskModel.Priority = TaskPriority.High;
            ResetAllPriorityButtons();
            HighPriorityActive = true;
        }

        public bool HighPriorityActive
        {
            get { return highPriorityActive; }
            set
            {
                highPriorityActive = value;
                OnPropertyChanged(nameof(HighPriorityActive));
            }
        }

        //LowPriorityFindTask
        private void LowPriorityCommandExecute(object obj)
        {
            CurrentTaskModel.Priority = TaskPriority.Low;
            ResetAllPriorityButtons();
            LowPriorityActive = true;
        }

        public bool LowPriorityActive
        {
            get { return lowPriorityActive; }
            set
            {
                lowPriorityActive = value;
                OnPropertyChanged(nameof(LowPriorityActive));
            }
        }

        /// <summary>
        /// Each setter raises its own notification, so the UI is told about all four flags even
        /// when a flag was already false.
        /// </summary>
        private void ResetAllPriorityButtons()
        {
            CriticalPriorityActive = false;
            VeryHighPriorityActive = false;
            HighPriorityActive = false;
            LowPriorityActive = false;
        }

        //SupportLabelFind
        public bool IsSupportLabelEnabled
        {
            get => SelectedSupportByUser != null;
        }

        public string IsSupportLabelEnabledToolTip
        {
            get
            {
                // Without a selected label, the tip says that all projects are searched. With a
                // label, it names the label's project and the label between slashes on separate
                // lines, and a null project name leaves that pair of slashes empty.
                string result = "Support taks from all projects will be found.";

                if (SelectedSupportByUser != null)
                {
                    result = "Filter exists: only supports tasks will be shown from:" + Environment.NewLine + "Project: /" + SelectedSupportByUser?.Project?.Name + "/" + Environment.NewLine + "and Support Label: /" + SelectedSupportByUser?.Name + "/";
                }

                return result ?? "";
            }
        }

        //FindSupportTask

        public ICommand FindSupportTasksCommand
        {
            get
            {
                return _findSupportTasksCommand.Value;
            }
        }

        public string FindSupportTasksTextBox
        {
            get { return _findSupportTasksTextBox; }
            set
            {
                _findSupportTasksTextBox = value;
                OnPropertyChanged(nameof(FindSupportTasksTextBox));
            }
        }

        public bool IsSOWAEnabled
        {
            get { return _isSOWAEnabled; }
            set
            {
                _isSOWAEnabled = value;
                OnPropertyChanged(nameof(IsSOWAEnabled));
            }
        }

        /// <summary>
        /// Each read re-sorts and stores a new copy, mainly by FoundWeight descending and, among
        /// equal weights, by CountOfFoundedWordsFilter descending, and keeps at most 111 tasks.
        /// Example: weights 7 and 13 put the task with 13 first, and two tasks of weight 5 with 1
        /// and 2 found words list the one with 2 first.
        /// </summary>
        public ObservableCollection<TaskModel> FoundSupportTasksAfterFilter
        {
            get
            {
                if (_foundSupportTasksAfterFilter == null)
                {
                    _foundSupportTasksAfterFilter = new ObservableCollection<TaskModel>();
                }
                else
                {
                    _foundSupportTasksAfterFilter = new ObservableCollection<TaskModel>(
                        _foundSupportTasksAfterFilter
                        .OrderByDescending(x => x.CountOfFoundedWordsFilter)
                        .OrderByDescending(x => x.FoundWeight)
                        .Take(111));
                }

                return _foundSupportTasksAfterFilter;
            }
        }

        /// <summary>
        /// Clears the results, then goes through a snapshot of the cached tasks and keeps only
        /// active tasks that pass the activation date check, the my-support check when
        /// IsMySupportActive is on, the project-and-label match when a label is selected, and the
        /// text match when the search text is not empty. Each kept task is converted with
        /// GetTaskModelFromTask and carries its word count and weight for the result sort. At the
        /// end the box text becomes the count in parentheses followed by GetNewFindTextBox of the
        /// box text, so 3 hits give '(3) ' and then that text.
        /// </summary>
        private void FindSupportTasksCommandExecute()
        {
            int foundWords = 0;
            int foundWeight = 0;
            int allTasksCount = 0;
            // The search words come from GetNewFindTextBox of the box text and not from the raw
            // text.
            string newFindTextBox = GetNewFindTextBox(FindSupportTasksTextBox);

            FoundSupportTasksAfterFilter.Clear();

            // The loop runs over a snapshot list of _supportTasksCache.
            var tasksSortedCopy = _supportTasksCache?.ToList();

            if (tasksSortedCopy != null && tasksSortedCopy.Count > 0)
            {
                foreach (var task in tasksSortedCopy)
                {
                    // Both counters are reset for each task because IsTaskValid adds to them by
                    // ref, and without the reset one task's score would carry over into the next.
                    foundWords = 0;
                    foundWeight = 0;

                    //ACTIVE CHECK
                    if (!task.IsActive)
                    {
                        continue;
                    }

                    //DATE CHECK
                    if (!IsActivatedSinceBiggerThanCurrentDate(task.ActivatedDate))
                    {
                        continue;
                    }

                    //MYSUPPORT CHECK
                    if (IsMySupportActive)
                    {
                        if (!IsMainTypeSupportAndTaskComesFromSupportDesk(task))
                        {
                            continue;
                        }
                    }

                    //TASK IS FROM PROJECT AND HAS GOT SUPPORT LABEL
                    if (SelectedSupportByUser != null)
                    {
                        if (!TaskIsFromProjectAndHasGotSupportLabel(SelectedSupportByUser, task))
                        {
                            continue;
                        }
                    }

                    //FIND CHECK
                    if (!string.IsNullOrEmpty(newFindTextBox))
                    {
                        if (!IsTaskValid(task, ref foundWords, ref foundWeight, newFindTextBox))
                        {
                            continue;
                        }
                    }

                    //OK ADD
                    var taskModel = GetTaskModelFromTask(task);
                    // With an empty search IsTaskValid is not called, so every kept task gets 0
                    // words and 0 weight, and the stable sort then keeps the order in which tasks
                    // were added.
                    taskModel.CountOfFoundedWordsFilter = foundWords;
                    taskModel.FoundWeight = foundWeight;

                    // Counts every kept task before the getter's limit of 111, so the number shown
                    // can be larger than the visible list.
                    allTasksCount++;

                    FoundSupportTasksAfterFilter.Add(taskModel);
                }
            }
            OnPropertyChanged(nameof(FoundSupportTasksAfterFilter));

            // GetNewFindTextBox is applied again to the current box text, and the count prefix is
            // placed in front of its result.
            string letFindTextBoxInput = GetNewFindTextBox(FindSupportTasksTextBox);
            FindSupportTasksTextBox = $"({allTasksCount}) " + letFindTextBoxInput;
        }

        /// <summary>
        /// Splits the search text on single spaces and scores each word against the task. Matching
        /// ignores case, except for the ID, which must equal the word exactly. Each hit adds one
        /// found word and a weight of 13 for ID, 5 for Name, 2 for Tags and 1 each for Description
        /// and Solution. Example: the word 'net' found in Name and Tags adds weight 7 and 2 words.
        /// Solution is scored only when the word also passed the outer test on ID, Description,
        /// Tags or Name, so a word found only in Solution scores nothing. The task is valid when
        /// any word scored.
        /// </summary>
        private bool IsTaskValid(CommonLayout.Database.Models.Taask x, ref int foundWords, ref int foundWeight, string newFindTextBox)
        {
            string[] findWords = newFindTextBox.Split(' ');
            foreach (var word in findWords)
            {
                // An empty word, produced by two spaces in a row, also enters the block, and
                // because Contains with an empty string is true, it scores every text field that
                // is not null.
                if (
                    string.IsNullOrEmpty(word) ||
                   x.ID.ToString() == word ||
                   (x.Description != null && x.Description.ToLower().Contains(word.ToLower())) ||
                   (x.Tags != null && x.Tags.ToLower().Contains(word.ToLower())) ||
                   (x.Name != null && x.Name.ToLower().Contains(word.ToLower()))
                   )
                {
                    if (x.ID.ToString() == word)
                    {
                        foundWeight += 13;
                        foundWords += 1;
                    }
                    if (x.Name != null && x.Name.ToLower().Contains(word.ToLower()))
                    {
                        foundWeight += 5;
                        foundWords += 1;
                    }
                    if (x.Tags != null && x.Tags.ToLower().Contains(word.ToLower()))
                    {
                        foundWeight += 2;
                        foundWords += 1;
                    }
                    if (x.Description != null && x.Description.ToLower().Contains(word.ToLower()))
                    {
                        foundWeight += 1;
                        foundWords += 1;
                    }
                    if (x.Solution != null && x.Solution.ToLower().Contains(word.ToLower()))
                    {
                        foundWeight += 1;
                        foundWords += 1;
                    }
                }
            }

            return foundWords > 0 ? true : false;
        }

        /// <summary>
        /// Returns true when the task's project ID equals the label's project ID and the task's
        /// support label ID equals the label's ID, despite the variable name. With the
        /// null-conditional operators two nulls compare equal, so a task without a project matches
        /// a label without a project on that part.
        /// </summary>
        private bool TaskIsFromProjectAndHasGotSupportLabel(SupportLabelModel selectedSupportByUser, CommonLayout.Database.Models.Taask task)
        {
            bool badResult = false;

            if (
                task?.Project?.ID == selectedSupportByUser?.Project?.ID &&
                task?.SupportLabel?.ID == selectedSupportByUser?.ID
                )
            {
                badResult = true;
            }

            return badResult;
        }

        public void GotFocusSupportTITLETextChanged(object sender, RoutedEventArgs routedEventArgs)
        {
            // Flips IsSOWAEnabled on every focus event, so two events in a row bring back the
            // previous value.
            IsSOWAEnabled = !IsSOWAEnabled;
        }

        /// <summary>
        /// Turns IsSOWAEnabled off, copies the current task's name into the support search box and
        /// runs the search with it. The search reads the box, so the copy has to come first.
        /// CurrentTaskModel must be set.
        /// </summary>
        public void LostFocusSupportTITLE(object sender, RoutedEventArgs routedEventArgs)
        {
            IsSOWAEnabled = false;

            FindSupportTasksTextBox = CurrentTaskModel.Name;

            FindSupportTasksCommandExecute();
        }

        /// <summary>
        /// Turns IsSOWAEnabled off and replaces the box text with GetNewFindTextBox of itself, the
        /// same form the search uses.
        /// </summary>
        public void GotFocusFindSupport(object sender, RoutedEventArgs routedEventArgs)
        {
            IsSOWAEnabled = false;
            FindSupportTasksTextBox = GetNewFindTextBox(FindSupportTasksTextBox);
        }

        //ADD VERSION
        public bool IsAddTaskRelationButtonEnabled
        {
            get { return _isAddTaskRelationButtonEnabled; }
            set
            {
                _isAddTaskRelationButtonEnabled = value;
                OnPropertyChanged(nameof(IsAddTaskRelationButtonEnabled));
                // IsGroupBoxTaskRelationsVisible is computed from both button flags, so it is raised
                // whenever either flag changes.
                OnPropertyChanged(nameof(IsGroupBoxTaskRelationsVisible));
            }
        }

        public bool IsEditTaskRelationButtonEnabled
        {
            get { return _isEditTaskRelationButtonEnabled; }
            set
            {
                _isEditTaskRelationButtonEnabled = value;
                OnPropertyChanged(nameof(IsEditTaskRelationButtonEnabled));
                OnPropertyChanged(nameof(IsGroupBoxTaskRelationsVisible));
            }
        }

        //TaskRelations

        public ObservableCollection<Models.TaskRelation.TaskRelationModel> SortedTaskRelationModels
        {
            // Each read sorts the relations by TaskRelationType descending and renumbers Index
            // starting at 0, unlike the label list, which starts at 1. Example: three relations
            // end up with Index 0, 1 and 2 in sorted order.
            get
            {
                if (_sortedTaskRelationModels == null)
                {
                    _sortedTaskRelationModels = new ObservableCollection<Models.TaskRelation.TaskRelationModel>();
                }

                int counter = 0;

                _sortedTaskRelationModels = new ObservableCollection<Models.TaskRelation.TaskRelationModel>(
                        _sortedTaskRelationModels
                        .OrderByDescending(x => x.TaskRelationType)
                        );

                foreach (var model in _sortedTaskRelationModels)
                {
                    model.Index = counter++;
                }

                return _sortedTaskRelationModels;
            }
        }

        public Models.TaskRelation.TaskRelationModel CurrentTaskRelationModel
        {
            get => _currentTaskRelationModel;
            set
            {
                if (value == _currentTaskRelationModel) return;

                _currentTaskRelationModel = value;
                OnPropertyChanged(nameof(CurrentTaskRelationModel));
            }
        }

        public bool IsGroupBoxTaskRelationsVisible
        {
            get
            {
                return IsAddTaskRelationButtonEnabled || IsEditTaskRelationButtonEnabled;
            }
        }
    }
}
