/*
 * Backs a WPF panel that lists project reports, exports them to a CSV file and edits a task's
 * acceptance criteria. Reports are read once from the database into _cacheReports. FindReports
 * filters that cache into FoundRaportsFilter, and delete and export also work from the cache
 * rather than querying again. Acceptance criteria follow a mode cycle: Add or Edit raises one of
 * two flags and sets CurrentAcceptanceCriteriaModel, Save writes to the database according to the
 * raised flag, and Cancel resets. Several helpers receive the view's ListView as a command
 * parameter and find item containers by each model's Index, which the AcceptanceCriteriaModels
 * getter renumbers on every read.
 */
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Process.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Models.Project;
using Caldaria.WorkOrganizer.UserInterface.Models.Task;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    internal partial class ProjectsMyProjectsVM : BaseMvvmViewModel, IProjectsMyProjectsVM, IBindersMyBindersVM
    {
        #region AddRaports

        /// <summary>
        /// Holds both the user's search text and, after a search, the text FindReports writes back
        /// with the match count in front.
        /// </summary>
        public string FindRaportTextBox
        {
            get { return _findRaportTextBox; }
            set
            {
                _findRaportTextBox = value;
                OnPropertyChanged(nameof(FindRaportTextBox));
            }
        }

        public ICommand FindRaportsCommand => _findRaportsCommand.Value;

        /// <summary>
        /// Search command handler; all the work is in FindReports.
        /// </summary>
        private void FindRaportsCommandExecute()
        {
            FindReports();
        }

        /// <summary>
        /// Every read after the first replaces the stored collection with a freshly sorted copy, so
        /// callers always get a new instance. Adds made through this property therefore land in the
        /// copy that was just stored. The UI only sees that copy after OnPropertyChanged is raised.
        /// </summary>
        public ObservableCollection<ProjectRaportModel> FoundRaportsFilter
        {
            get
            {
                if (_foundRaportsFilter is null)
                {
                    _foundRaportsFilter = new ObservableCollection<ProjectRaportModel>();
                }
                else
                {
                    // LINQ ordering is stable, so the second sort decides the final order (newest
                    // CreatedDate first), and rows with equal CreatedDate keep the sprint start
                    // order from the first sort. Reports with no sprint have a null key, which
                    // sorts last when descending.
                    _foundRaportsFilter = new ObservableCollection<ProjectRaportModel>(
                        _foundRaportsFilter
                        .OrderByDescending(x => x.Sprint?.StartDate)
                        .OrderByDescending(x => x.CreatedDate)
                        .ToList());
                }

                return _foundRaportsFilter;
            }
        }

        /// <summary>
        /// Rebuilds FoundRaportsFilter from the report cache. The first call loads the cache from
        /// the database, and every later call reuses it while it holds any rows. A report is kept
        /// only if it belongs to SelectedProjectNow (when one is selected) and its Name contains
        /// the search text. The search box is then rewritten with the number of matches in front.
        /// </summary>
        private void FindReports()
        {
            int count = 0;
            string lastText = GetNewFindTextBox(FindRaportTextBox);
            FoundRaportsFilter.Clear();

            List<ProjectReport> reportsDb = new List<ProjectReport>();
            // An empty cache counts as no cache, so if the database returned no reports the next
            // search queries it again.
            if (_cacheReports != null && _cacheReports.Count > 0)
            {
                reportsDb = _cacheReports;
            }
            else
            {
                // .Result blocks the calling thread until the query finishes. Only reports created
                // strictly after today minus 36 months are kept. Example: today 10 June gives a
                // cutoff of 10 June three years earlier, and a report created exactly at that
                // midnight is excluded.
                reportsDb = _manageDatabase
                .GetProjectReportsAsync(false)
                .Result
                .Where(x => x.CreatedDate > DateTime.Today.AddMonths(-36))
                .ToList();

                _cacheReports = reportsDb;
            }

            if (reportsDb != null && reportsDb.Count > 0)
            {
                foreach (var raport in reportsDb)
                {
                    if (SelectedProjectNow != null)
                    {
                        // A report with no CurrentProject yields a null ID, which never equals the
                        // selected project's ID, so it is skipped whenever a project is selected.
                        if (SelectedProjectNow.ID != raport.CurrentProject?.ID) continue;
                    }

                    if (!string.IsNullOrEmpty(lastText))
                    {
                        // string.Contains is ordinal and case-sensitive, so "abc" does not match a
                        // report named "ABC". Reports with a null Name are dropped only when there
                        // is search text.
                        if (raport.Name == null || !raport.Name.Contains(lastText)) continue;
                    }

                    var projectRaport = GetRaportModelFromRaport(raport);

                    count++;

                    FoundRaportsFilter.Add(projectRaport);
                }
            }

            OnPropertyChanged(nameof(FoundRaportsFilter));
            var diff = GetNewFindTextBox(FindRaportTextBox);
            // Example: three matches while GetNewFindTextBox returns "abc" puts "(3) abc" in the
            // box.
            FindRaportTextBox = $"({count}) " + diff;
        }

        /// <summary>
        /// Copies each ProjectReport property into a new ProjectRaportModel one field at a time. A
        /// property added to the report must also be assigned here, or the model keeps its default
        /// value.
        /// </summary>
        private ProjectRaportModel GetRaportModelFromRaport(ProjectReport report)
        {
            var projectRaport = new ProjectRaportModel();
            projectRaport.ID = report.ID;
            projectRaport.Name = report.Name;
            projectRaport.CreatedDate = report.CreatedDate;
            projectRaport.CreatedBy = report.CreatedBy;
            projectRaport.CountOfAcceptedTasks = report.CountOfAcceptedTasks;
            projectRaport.CountOfAnsweredTasks = report.CountOfAnsweredTasks;
            projectRaport.CountOfClosedTasks = report.CountOfClosedTasks;
            projectRaport.CountOfInWorkTasks = report.CountOfInWorkTasks;
            projectRaport.CountOfLaterTasks = report.CountOfLaterTasks;
            projectRaport.CountOfNotPlannedTasks = report.CountOfNotPlannedTasks;
            projectRaport.CountOfNotPlannedTasksTypeIdeas = report.CountOfNotPlannedTasksTypeIdeas;
            projectRaport.CountOfNotPlannedTasksTypeSupports = report.CountOfNotPlannedTasksTypeSupports;
            projectRaport.CountOfNotPlannedTasksTypeTasks = report.CountOfNotPlannedTasksTypeTasks;
            projectRaport.CountOfOpenTasks = report.CountOfOpenTasks;
            projectRaport.CountOfPlannedTasks = report.CountOfPlannedTasks;
            projectRaport.CountOfPlannedTasksTypeIdeas = report.CountOfPlannedTasksTypeIdeas;
            projectRaport.CountOfPlannedTasksTypeSupports = report.CountOfPlannedTasksTypeSupports;
            projectRaport.CountOfPlannedTasksTypeTasks = report.CountOfPlannedTasksTypeTasks;
            projectRaport.CountOfProjectMembers = report.CountOfProjectMembers;
            projectRaport.CountOfQuestionTasks = report.CountOfQuestionTasks;
            projectRaport.CountOfRejectedTasks = report.CountOfRejectedTasks;
            projectRaport.CurrentProject = report.CurrentProject;
            projectRaport.CurrentProjectId = report.CurrentProjectId;
            projectRaport.EffortOfTasks = report.EffortOfTasks;
            projectRaport.EffortProOneDay = report.EffortProOneDay;
            projectRaport.MaxEffortOfAllProjectMembers = report.MaxEffortOfAllProjectMembers;
            projectRaport.ReallySprintDurationInDays = report.ReallySprintDurationInDays;
            projectRaport.Sprint = report.Sprint;
            projectRaport.TasksInSprintWithStates = report.TasksInSprintWithStates;
            projectRaport.TasksInSprint = report.TasksInSprint;

            return projectRaport;
        }

        /// <summary>
        /// On focus the box text goes through GetNewFindTextBox again, the same call FindReports
        /// uses on the count-prefixed text it wrote.
        /// </summary>
        public void GotFocusFindRaport(object sender, RoutedEventArgs routedEventArgs)
        {
            FindRaportTextBox = GetNewFindTextBox(FindRaportTextBox);
        }

        #endregion AddRaports

        #region ProjectsList

        public ICommand SelectedRaportChangedCommand => _selectedRaportChangedCommand.Value;

        /// <summary>
        /// IsSelectedRaportActive is computed from this value, so the setter raises a change
        /// notification for it as well.
        /// </summary>
        public ProjectRaportModel SelectedProjectRaportModel
        {
            get { return _selectedProjectRaportModel; }
            set
            {
                _selectedProjectRaportModel = value;
                OnPropertyChanged(nameof(SelectedProjectRaportModel));
                OnPropertyChanged(nameof(IsSelectedRaportActive));
            }
        }

        public bool IsSelectedRaportActive => SelectedProjectRaportModel != null;

        /// <summary>
        /// A command parameter that is not a ProjectRaportModel becomes null through "as", which
        /// clears the selection and makes IsSelectedRaportActive false.
        /// </summary>
        private void OnSelectedRaportChangedCommandExecute(object obj)
        {
            var raportProjectModel = obj as ProjectRaportModel;
            SelectedProjectRaportModel = raportProjectModel;
        }

        public ICommand DeleteRaportCommand => _deleteRaportCommand.Value;

        /// <summary>
        /// True only when a project is selected, it has an Owners list, and some owner's ID equals
        /// the logged-in user's ID.
        /// </summary>
        public bool UserIsOwnerOfProjectReport
        {
            get
            {
                return SelectedProjectNow is not null && SelectedProjectNow.Owners is not null &&
                SelectedProjectNow.Owners.Any(x => x.ID == CurrentLoggedUser.ID);
            }
        }

        /// <summary>
        /// Removes the report from the shown list and from the cache before deleting it from the
        /// database. FindReports then rebuilds the list from the cache. Only when the last cached
        /// report was removed does that rebuild query the database again.
        /// </summary>
        private void OnDeleteRaportCommandExecute(object obj)
        {
            var raport = obj as ProjectRaportModel;
            // FirstOrDefault returns null when no row has that ID, and Remove(null) then removes
            // nothing, so a report missing from either list is tolerated.
            FoundRaportsFilter.Remove(FoundRaportsFilter.FirstOrDefault(x => x.ID == raport.ID));
            _cacheReports.Remove(_cacheReports.FirstOrDefault(x => x.ID == raport.ID));
            // The returned task is waited on, so the list is refreshed only after the delete has
            // finished.
            _manageDatabase.DeleteProjectReportAsync(raport.ID).Wait();

            FindReports();

            OnPropertyChanged(nameof(FoundRaportsFilter));
            _log.Info("Raport was deleted", true);
        }

        #endregion ProjectsList

        #region ExportReports

        public ICommand ExportReportsCommand => _exportReportsCommand.Value;

        /// <summary>
        /// Writes every cached report, not just the filtered list, as a semicolon-separated CSV
        /// file in the user's Documents folder and opens it with _manageProcess. With an empty
        /// cache only the header line is written. The wait cursor is always cleared in the finally
        /// block.
        /// </summary>
        private void OnExportReportsCommandExecute(object obj)
        {
            Mouse.OverrideCursor = Cursors.Wait;

            string headline = string.Empty;

            // The header has 29 columns, each followed by ';', so every line ends with a
            // separator. Data rows repeat that exact order and trailing ';', so a column added
            // here must be added at the same position in the row below.
            headline = "Id;" +
                "RAportName;" +
                "CreatedDate;" +
                "CreatedBy;" +
                "CountOfAcceptedTasks;" +
                "CountOfAnsweredTasks;" +
                "CountOfClosedTasks;" +
                "CountOfInWorkTasks;" +
                "CountOfLaterTasks;" +
                "CountOfNotPlannedTasks;" +
                "CountOfNotPlannedTasksTypeIdeas;" +
                "CountOfNotPlannedTasksTypeSupports;" +
                "CountOfNotPlannedTasksTypeTasks;" +
                "CountOfOpenTasks;" +
                "CountOfPlannedTasks;" +
                "CountOfPlannedTasksTypeIdeas;" +
                "CountOfPlannedTasksTypeSupports;" +
                "CountOfPlannedTasksTypeTasks;" +
                "CountOfProjectMembers;" +
                "CountOfQuestionTasks;" +
                "CountOfRejectedTasks;" +
                "CurrentProjectName;" +
                "CurrentProjectId;" +
                "EffortOfTasks;" +
                "EffortProOneDay;" +
                "MaxEffortOfAllProjectMembers;" +
                "ReallySprintDurationInDays;" +
                "SprintName;" +
                "TasksInSprintWithStates;" +
            Environment.NewLine;

            if (_cacheReports != null && _cacheReports.Count > 0)
            {
                foreach (var raport in _cacheReports)
                {
                    string id = raport.ID.ToString();
                    // Semicolons in report, project and sprint names are turned into commas so
                    // that a name cannot split into extra columns.
                    string raportName = raport.Name?.Replace(";", ",");
                    // ToLongDateString uses the current culture, so the date text differs between
                    // machines with different regional settings.
                    string createdDate = raport.CreatedDate.ToLongDateString();
                    string createdBy = raport.CreatedBy.FirstName + " " + raport.CreatedBy.LastName;
                    string countOfAcceptedTasks = raport.CountOfAcceptedTasks.ToString();
                    string countOfAnsweredTasks = raport.CountOfAnsweredTasks.ToString();
                    string countOfClosedTasks = raport.CountOfClosedTasks.ToString();
                    string countOfInWorkTasks = raport.CountOfInWorkTasks.ToString();
                    string countOfLaterTasks = raport.CountOfLaterTasks.ToString();
                    string countOfNotPlannedTasks = raport.CountOfNotPlannedTasks.ToString();
                    string countOfNotPlannedTasksTypeIdeas = raport.CountOfNotPlannedTasksTypeIdeas.ToString();
                    string countOfNotPlannedTasksTypeSupports = raport.CountOfNotPlannedTasksTypeSupports.ToString();
                    string countOfNotPlannedTasksTypeTasks = raport.CountOfNotPlannedTasksTypeTasks.ToString();
                    string countOfOpenTasks = raport.CountOfOpenTasks.ToString();
                    string countOfPlannedTasks = raport.CountOfPlannedTasks.ToString();
                    string countOfPlannedTasksTypeIdeas = raport.CountOfPlannedTasksTypeIdeas.ToString();
                    string countOfPlannedTasksTypeSupports = raport.CountOfPlannedTasksTypeSupports.ToString();
                    string countOfPlannedTasksTypeTasks = raport.CountOfPlannedTasksTypeTasks.ToString();
                    string countOfProjectMembers = raport.CountOfProjectMembers.ToString();
                    string countOfQuestionTasks = raport.CountOfQuestionTasks.ToString();
                    string countOfRejectedTasks = raport.CountOfRejectedTasks.ToString();
                    string currentProjectName = raport.CurrentProject?.Name?.Replace(";", ",");
                    string currentProjectId = raport.CurrentProjectId.ToString();
                    string effortOfTasks = raport.EffortOfTasks.ToString();
                    string effortProOneDay = raport.EffortProOneDay.ToString();
                    string maxEffortOfAllProjectMembers = raport.MaxEffortOfAllProjectMembers.ToString();
                    string reallySprintDurationInDays = raport.ReallySprintDurationInDays.ToString();
                    string sprintName = raport.Sprint?.SprintName?.Replace(";", ",");
                    string tasksInSprintWithStates = raport.TasksInSprintWithStates;

                    // Rows are appended by string concatenation, so each report copies the whole
                    // text built so far.
                    headline += id + ";" + raportName + ";" + createdDate + ";" + createdBy + ";" + countOfAcceptedTasks + ";" +
                        countOfAnsweredTasks + ";" + countOfClosedTasks + ";" + countOfInWorkTasks + ";" + countOfLaterTasks + ";" +
                    countOfNotPlannedTasks + ";" + countOfNotPlannedTasksTypeIdeas + ";" + countOfNotPlannedTasksTypeSupports + ";" + countOfNotPlannedTasksTypeTasks + ";" +
                    countOfOpenTasks + ";" + countOfPlannedTasks + ";" + countOfPlannedTasksTypeIdeas + ";" + countOfPlannedTasksTypeSupports + ";" +
                    countOfPlannedTasksTypeTasks + ";" + countOfProjectMembers + ";" + countOfQuestionTasks + ";" + countOfRejectedTasks + ";" +
                    currentProjectName + ";" + currentProjectId + ";" + effortOfTasks + ";" + effortProOneDay + ";" +
                    maxEffortOfAllProjectMembers + ";" + reallySprintDurationInDays + ";" + sprintName + ";" + tasksInSprintWithStates + ";" +
                Environment.NewLine;
                }
            }

            try
            {
                string fileLocation = Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString();
                // Date parts are written without zero padding (month 3 as "3", not "03"), so the
                // timestamp alone can repeat. The appended GUID keeps each file name distinct.
                string fileName = $"ExportRaportResult_{DateTime.Now.Year}{DateTime.Now.Month}{DateTime.Now.Day}{DateTime.Now.Hour}{DateTime.Now.Minute}{DateTime.Now.Second}{DateTime.Now.Millisecond}_{Guid.NewGuid()}.csv";
                string result = fileLocation + "\\" + fileName;
                // The file is opened only if WriteToScriptAndSave reports success and the file is
                // then found on disk.
                if (WriteToScriptAndSave(result, headline))
                {
                    if (System.IO.File.Exists(result))
                    {
                        _manageProcess.ProcessStart(result ?? "");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while writing or opening is logged instead of being thrown to the
                // command caller.
                _log.Error(ex.Message, true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        #endregion ExportReports

        #region AcceptanceCriteria

        /// <summary>
        /// Raising this flag also changes IsGroupBoxAcceptanceCriteriasVisible, so the setter
        /// notifies both properties.
        /// </summary>
        public bool IsAddAcceptanceCriteriaButtonEnabled
        {
            get { return _isAddAcceptanceCriteriaButtonEnabled; }
            set
            {
                _isAddAcceptanceCriteriaButtonEnabled = value;
                OnPropertyChanged(nameof(IsAddAcceptanceCriteriaButtonEnabled));
                OnPropertyChanged(nameof(IsGroupBoxAcceptanceCriteriasVisible));
            }
        }

        public bool IsEditAcceptanceCriteriaButtonEnabled
        {
            get { return _isEditAcceptanceCriteriaButtonEnabled; }
            set
            {
                _isEditAcceptanceCriteriaButtonEnabled = value;
                OnPropertyChanged(nameof(IsEditAcceptanceCriteriaButtonEnabled));
                OnPropertyChanged(nameof(IsGroupBoxAcceptanceCriteriasVisible));
            }
        }

        /// <summary>
        /// Every read rebuilds the collection sorted by name in descending order and numbers the
        /// items 0, 1, 2… in that order. Example: names A, C, B come out as C=0, B=1, A=2. The
        /// ListView helpers use Index as the item's position in the list, so the view must be bound
        /// to this sorted collection for the two to match.
        /// </summary>
        public ObservableCollection<TaskAcceptanceCriteriaModel> AcceptanceCriteriaModels
        {
            get
            {
                if (_acceptanceCriteriaModels is null)
                {
                    _acceptanceCriteriaModels = new ObservableCollection<TaskAcceptanceCriteriaModel>();
                }

                int index = 0;
                _acceptanceCriteriaModels = new
                    ObservableCollection<TaskAcceptanceCriteriaModel>(
                        _acceptanceCriteriaModels
                        .OrderByDescending(x => x.AcceptanceCriteriaName));
                foreach (var item in _acceptanceCriteriaModels)
                {
                    item.Index = index++;
                }

                var colAc = _acceptanceCriteriaModels;

                return colAc;
            }
        }

        /// <summary>
        /// Assigning the value the field already holds (by ==) raises no notification.
        /// </summary>
        public TaskAcceptanceCriteriaModel CurrentAcceptanceCriteriaModel
        {
            get { return _currentAcceptanceCriteriaModel; }
            set
            {
                if (value == _currentAcceptanceCriteriaModel) return;

                _currentAcceptanceCriteriaModel = value;

                OnPropertyChanged(nameof(CurrentAcceptanceCriteriaModel));
            }
        }

        /// <summary>
        /// Computed from the add and edit flags, and re-notified by both of their setters.
        /// </summary>
        public bool IsGroupBoxAcceptanceCriteriasVisible
        {
            get
            {
                return IsAddAcceptanceCriteriaButtonEnabled || IsEditAcceptanceCriteriaButtonEnabled;
            }
        }

        public ICommand AddAcceptanceCriteriaCommand => _addAcceptanceCriteriaCommand.Value;

        public ICommand CancelAcceptanceCriteriaCommand => _cancelAcceptanceCriteriaCommand.Value;

        public ICommand SaveAcceptanceCriteriaCommand => _saveAcceptanceCriteriaCommand.Value;

        public ICommand DeleteAcceptanceCriteriaCommand => _deleteAcceptanceCriteriaCommand.Value;

        public ICommand EditAcceptanceCriteriaCommand => _editAcceptanceCriteriaCommand.Value;

        /// <summary>
        /// Blocked for accepted or rejected tasks. The reset runs first and the add flag is raised
        /// last, so the panel ends in add mode with a new, empty model in the editor.
        /// </summary>
        private void AddAcceptanceCriteriaCommandExecute(object userListView)
        {
            if (CurrentTaskStateIsAaceptedOrRejected()) return;

            ResetAllActiveAcceptanceCriteriasButtons();

            ClearFocusOnCurrentAceptanceCriteriaListView(userListView);
            CurrentAcceptanceCriteriaModel = new TaskAcceptanceCriteriaModel();

            IsAddAcceptanceCriteriaButtonEnabled = true;
        }

        /// <summary>
        /// Shared guard for add, edit and save: logs an error and returns true when the current
        /// task is Accepted or Rejected, otherwise returns false.
        /// </summary>
        private bool CurrentTaskStateIsAaceptedOrRejected()
        {
            if (CurrentTaskModel.StateType == TaskStateType.Accepted)
            {
                _log.Error("The state of the task is ACCEPTED you can not change the accepance criteria", true);
                return true;
            }

            if (CurrentTaskModel.StateType == TaskStateType.Rejected)
            {
                _log.Error("The state of the task is REJECTED you can not change the acceptance criteria", true);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Cancel has no state guard; it only resets the buttons and puts a new, empty model in the
        /// editor.
        /// </summary>
        private void CancelCommandAceptanceCriteriaExecute()
        {
            ResetAllActiveAcceptanceCriteriasButtons();
            CurrentAcceptanceCriteriaModel = new TaskAcceptanceCriteriaModel();
        }

        /// <summary>
        /// The parameter must be a ListView, or the cast throws. Each item's container is found by
        /// its Index and has AllowDrop cleared, undoing the AllowDrop marker that the scroll and
        /// focus helpers set. Containers that have not been generated come back null and are
        /// skipped.
        /// </summary>
        private void ClearFocusOnCurrentAceptanceCriteriaListView(object userListView)
        {
            ListView listView = (ListView)userListView;
            foreach (TaskAcceptanceCriteriaModel item in listView.Items)
            {
                ListViewItem itema1 = (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(item.Index);
                if (itema1 != null)
                {
                    itema1.AllowDrop = false;
                }
            }
        }

        /// <summary>
        /// Saves according to the raised mode flag; with neither flag raised only the final
        /// re-initialisation runs. Add creates a database row and then updates the shown list and
        /// the task's own criteria list. Edit changes the existing row and updates both in-memory
        /// copies in place without reloading them.
        /// </summary>
        private void SaveAcceptanceCriteriaCommandExecute(object userListView)
        {
            if (CurrentTaskStateIsAaceptedOrRejected()) return;

            if (IsAddAcceptanceCriteriaButtonEnabled)
            {
                //Add new
                if (IsAddTaskButtonActive && CurrentTaskModel.ID == 0)
                {
                    // An unsaved task (add-task mode, ID 0) first goes through
                    // AddDefaultDocumentToDatabaseAdjustStructureAndSetToDocumentEdit, and nothing
                    // is saved if that returns false.
                    if (!AddDefaultDocumentToDatabaseAdjustStructureAndSetToDocumentEdit())
                        return;
                }

                // The name is stored trimmed, and the task is re-read from the database by ID so
                // that the new row refers to it.
                TaskAcceptanceCriteria accept = new TaskAcceptanceCriteria()
                {
                    AcceptanceCriteria = CurrentAcceptanceCriteriaModel.AcceptanceCriteriaName.Trim(),
                    CurrentTask = _manageDatabase.GetTaskAsync(CurrentTaskModel.ID, false).Result,
                };
                // The result is used as the new criterion's ID, both for the list model and for
                // scrolling to it.
                var acceptResult = _manageDatabase.AddTaskAcceptanceCriteriaAsync(accept).Result;

                // The model is appended at the end, and the next read of AcceptanceCriteriaModels,
                // triggered by the notification below, re-sorts it and gives it its Index.
                AcceptanceCriteriaModels.Add(GetNewAcceptanceCriteriaModel(acceptResult, CurrentAcceptanceCriteriaModel.AcceptanceCriteriaName.Trim(), accept.CurrentTask));

                CurrentTaskModel?.TaskAcceptanceCriterias.Add(accept);

                _log.Info("The AcceptanceCriteria:/" + CurrentAcceptanceCriteriaModel.AcceptanceCriteriaName + "/ was added", true);

                OnPropertyChanged(nameof(AcceptanceCriteriaModels));
                ResetAllActiveAcceptanceCriteriasButtons();
                ScrollToListViewAcceptanceCriteriaIndex((ListView)userListView, acceptResult);
            }
            else if (IsEditAcceptanceCriteriaButtonEnabled)
            {
                //Edit
                TaskAcceptanceCriteria currentAcceptanceCriteria = _manageDatabase.GetTaskAcceptanceCriteriaAsync(CurrentAcceptanceCriteriaModel.ID, false).Result;
                currentAcceptanceCriteria.AcceptanceCriteria = CurrentAcceptanceCriteriaModel.AcceptanceCriteriaName;
                _manageDatabase.UpdateTaskAcceptanceCriteriaAsync(currentAcceptanceCriteria);

                // The list model and the matching entity in the task's TaskAcceptanceCriterias are
                // both changed by ID, so the UI and the task object show the new name without
                // reloading.
                var itemModel = AcceptanceCriteriaModels.Where(x => x.ID == CurrentAcceptanceCriteriaModel.ID).FirstOrDefault();
                itemModel.AcceptanceCriteriaName = CurrentAcceptanceCriteriaModel.AcceptanceCriteriaName;

                var itemDb = CurrentTaskModel?.TaskAcceptanceCriterias.Where(x => x.ID == CurrentAcceptanceCriteriaModel.ID).FirstOrDefault();
                itemDb.AcceptanceCriteria = CurrentAcceptanceCriteriaModel.AcceptanceCriteriaName;

                OnPropertyChanged(nameof(AcceptanceCriteriaModels));
                ResetAllActiveAcceptanceCriteriasButtons();
                ScrollToListViewAcceptanceCriteriaIndex((ListView)userListView, CurrentAcceptanceCriteriaModel.ID);
            }

            // Runs after either branch, and also when neither mode flag was raised.
            InitializeTaskRelationsAcceptanceCriteriaModels();
        }

        /// <summary>
        /// Index is left unset; the AcceptanceCriteriaModels getter assigns it on its next read.
        /// </summary>
        private TaskAcceptanceCriteriaModel GetNewAcceptanceCriteriaModel(long acceptanceCriteriaID, string acceptanceCriteriaName, Taask task)
        {
            TaskAcceptanceCriteriaModel taskAcceptanceCriteriaModel = new TaskAcceptanceCriteriaModel()
            {
                ID = acceptanceCriteriaID,
                AcceptanceCriteriaName = acceptanceCriteriaName,
                CurrentTask = task
            };

            return taskAcceptanceCriteriaModel;
        }

        /// <summary>
        /// Selects and scrolls to the item with the given ID, and sets AllowDrop on its container
        /// as the marker that the clear and focus helpers reset. Index is used as the item's
        /// position in listView.Items, which holds only while the view shows the sorted collection.
        /// </summary>
        public void ScrollToListViewAcceptanceCriteriaIndex(ListView listView, long acceptanceCriteriaID)
        {
            foreach (TaskAcceptanceCriteriaModel item in listView.Items)
            {
                if (item.ID == acceptanceCriteriaID)
                {
                    listView.SelectedItem = listView.Items.GetItemAt(item.Index);
                    listView.ScrollIntoView(listView.Items[item.Index]);
                    var container = listView.ItemContainerGenerator.ContainerFromItem(listView.SelectedItem) as ListViewItem;
                    if (container != null)
                    {
                        container.AllowDrop = true;
                    }

                    listView.ScrollIntoView(container);
                }
            }
        }

        /// <summary>
        /// The editor gets the list's own model instance through "as"; a parameter of any other
        /// type leaves it null.
        /// </summary>
        private void EditAcceptanceCriteriaCommandExecute(object acceptanceCriteriaObject)
        {
            if (CurrentTaskStateIsAaceptedOrRejected()) return;

            ResetAllActiveAcceptanceCriteriasButtons();

            IsEditAcceptanceCriteriaButtonEnabled = true;
            CurrentAcceptanceCriteriaModel = acceptanceCriteriaObject as TaskAcceptanceCriteriaModel;
        }

        /// <summary>
        /// Clears AllowDrop on every generated container except the one at the current model's
        /// Index, sets it on that one and scrolls it into view. Nothing happens when no model is
        /// current.
        /// </summary>
        private void SetFocusOnCurrentAcceptanceCriteriaListViewItem(object userListView)
        {
            ListView listView = (ListView)userListView;

            if (CurrentAcceptanceCriteriaModel == null) return;

            foreach (TaskAcceptanceCriteriaModel item in listView.Items)
            {
                if (!(item.Index == CurrentAcceptanceCriteriaModel.Index))
                {
                    ListViewItem itema1 = (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(item.Index);
                    if (itema1 != null)
                    {
                        itema1.AllowDrop = false;
                    }
                }
            }

            ListViewItem itema = (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(CurrentAcceptanceCriteriaModel.Index);
            if (itema != null)
            {
                itema.AllowDrop = true;
            }

            listView.ScrollIntoView(itema);
        }

        #endregion AcceptanceCriteria
    }
}
