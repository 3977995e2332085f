/*
 * Gives the projects view its plugin menu, email reply, CSV task export and saved task filters,
 * plus a few bound properties. The plugin command loads every DLL under Common\ProjectAssemblies
 * next to this assembly and creates each concrete class implementing IShowAdditionalMenuInProject.
 * It gives the first one the log, the alarm service, a PluginUser built by GetPluginUser,
 * GetUsertTeams and GetPluginTeam, and a text summary of the current task and attachment, then
 * calls ShowMenu. Saving, deleting and checking filters read one of four filter lists chosen by
 * the active view flags. The save and delete paths write that list back in the same order and
 * persist the user through _manageDatabase.UpdateUser.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Autofac;
using GalaSoft.MvvmLight.Command;
using Microsoft.Web.WebView2.Wpf;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Process.Interfaces;
using Caldaria.WorkOrganizer.Common.Models;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.Common.ProjectInterface;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Enums;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Models.Attachment;
using Caldaria.WorkOrganizer.UserInterface.Models.Task;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    // [VM] Shows the projects information  and relationships
    internal partial class ProjectsMyProjectsVM : BaseMvvmViewModel, IProjectsMyProjectsVM, IBindersMyBindersVM
    {
        private void OnShowAdditionalMenuInProjectCommandExecute()
        {
            // Every DLL found is scanned, including ones that hold no plugin types at all.
            var pluginAssemblies = LoadAllBinDirectoryAssemblies().ToList();

            var iMenu = new List<IShowAdditionalMenuInProject>();

            if (pluginAssemblies != null && pluginAssemblies.Count > 0)
            {
                foreach (var pluginAssembly in pluginAssemblies)
                {
                    IEnumerable<Type> types;
                    try
                    {
                        // GetTypes throws ReflectionTypeLoadException when some of an assembly's
                        // types cannot load; the whole assembly is then skipped rather than using
                        // the types that did load.
                        types = pluginAssembly.GetTypes().Where(IsAdditionalMenuPlugin);
                    }
                    catch (ReflectionTypeLoadException)
                    {
                        continue;
                    }
                    // Instances are created here, when ToList enumerates the filtered types; each
                    // match is built through Instantiate, so it needs a public parameterless
                    // constructor.
                    iMenu.AddRange(types.Select(Instantiate<IShowAdditionalMenuInProject>).ToList());
                }
            }

            // When no assembly contains a matching class, an error is logged and the command ends
            // without calling ShowMenu or refreshing the document.
            if (iMenu == null || iMenu.Count == 0)
            {
                _log.Error("The interface is not implemented in project yet - developers can extend it adding  e.g aditinally menu", true);
                return;
            }
            // Only the first instance is used, in file enumeration order and then type order
            // within the assembly; any other plugin instances created above are not shown.
            var iMenuProject = iMenu.FirstOrDefault();

            if (iMenuProject == null)
            {
                return;
            }

            // With no logged-in user, the plugin still receives a non-null but blank PluginUser.
            var pluginUser = new PluginUser();
            if (CurrentLoggedUser != null)
            {
                pluginUser = GetPluginUser(CurrentLoggedUser);
            }

            // The services and user must be assigned before ShowMenu below, which is the only call
            // that hands control to the plugin.
            iMenuProject.Log = _log;
            iMenuProject.Alarm = _manageAlarm;
            iMenuProject.CurrentLoggedUser = pluginUser;

            // The text is key:value pairs each ended by a semicolon, not encoded JSON; the
            // verbatim string keeps its line breaks and leading spaces, and a missing attachment
            // or task gives an empty value, e.g. "CurrentTaskModelID:;".
            iMenuProject.DataFromProjectAsJson =
                $@"CurrentAttachementToShowID:{CurrentAttachementToShow?.ID};
                                                        AbsolutePathToAttachment:{AbsolutePathToAttachmentDocumentViewer};
                                                        CurrentTaskModelID:{CurrentTaskModel?.ID};
                                                        FileType:{CurrentAttachementToShow?.FileType};
ProjectID:{CurrentTaskModel?.Project?.ID};";

            iMenuProject.ShowMenu();
            // Runs only after ShowMenu returns, so the document refresh sees any state left by the
            // plugin call.
            RefreshDocumentCommandExecute(null);
        }
        /// <summary>
        /// The cast always succeeds for types that passed IsAdditionalMenuPlugin;
        /// Activator.CreateInstance throws MissingMethodException for a type with no public
        /// parameterless constructor.
        /// </summary>
        private static T Instantiate<T>(Type t) => (T)Activator.CreateInstance(t);
        /// <summary>
        /// IsClass drops the interface itself and other interfaces that extend it, so only classes
        /// implementing it directly or through a base class match.
        /// </summary>
        private static bool IsAdditionalMenuPlugin(Type t) => typeof(IShowAdditionalMenuInProject).IsAssignableFrom(t) && t.IsClass;

        /// <summary>
        /// Load all dynamic assemblies no matter if they are plugins or not
        /// </summary>
        /// <returns></returns>
        public IList<Assembly> LoadAllBinDirectoryAssemblies()
        {
            var result = new List<Assembly>();
            // The folder is resolved from this UI assembly's own location, not from the current
            // working directory.
            var assemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            // For an application folder X the scanned folder is X\Common\ProjectAssemblies.
            var projectsExtensions = Path.Combine(assemblyPath, "Common", "ProjectAssemblies");

            // A missing folder gives an empty list, which the plugin command treats as "no plugin"
            // and logs as an error.
            if (!Directory.Exists(projectsExtensions))
            {
                return result;
            }

            // SearchOption.AllDirectories also includes DLLs in nested subfolders.
            var files = Directory.GetFiles(projectsExtensions, "*.dll", SearchOption.AllDirectories);

            foreach (var file in files)
            {
                try
                {
                    // Assembly.LoadFile loads by exact path, and nothing here unloads the
                    // assemblies again after the scan.
                    var asm = Assembly.LoadFile(file);
                    result.Add(asm);
                }
                catch (FileLoadException)
                {
                    //Skip files that aren't .NET assemblies
                }
                catch (BadImageFormatException)
                {
                    //Skip files that aren't .NET assemblies
                }
                catch (Exception)
                {
                }
            }

            return result;
        }      

        /// <summary>
        /// Convert DB User to PluginUser
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        private static PluginUser GetPluginUser(User user)
        {
            // Copies the database user field by field into the plugin-facing model.
            var result = new PluginUser();
            result.UserID = user.ID;
            result.Email = user.Email;
            result.FirstName = user.FirstName;
            result.LastName = user.LastName;
            result.Login = user.Login;
            result.MetaData = user.MetaData;
            result.PhoneMobile = user.PhoneNumberMobile;
            result.PhoneOfiice = user.PhoneNumberOffice;
            // Role and Gender reach the plugin as their ToString text, and JsonString is always
            // set to an empty string.
            result.Role = user.Role.ToString();
            result.Gender = user.Gender.ToString();
            result.JsonString = "";
            result.ScienceTitle = user.ScienceTitle;
            result.Room = user.Room;
            result.RoleInTeam = user.RoleInTeam;
            result.IsInactive = user.IsInactive;
            result.IsExternalEmployee = user.IsExternalEmployee;
            // Team conversion goes through GetUsertTeams, which returns an empty list rather than
            // null when the user has no teams.
            result.Teams = GetUsertTeams(user.Teams);

            return result;
        }

        private static IList<IPluginTeam> GetUsertTeams(ICollection<Team> userTeams)
        {
            IList<IPluginTeam> result = new List<IPluginTeam>();
            // Null or empty input skips the loop, so the result is never null.
            if (userTeams != null && userTeams.Count > 0)
            {
                foreach (var userTeam in userTeams)
                {
                    var pluginTeam = GetPluginTeam(userTeam);
                    result.Add(pluginTeam);
                }
            }

            return result;
        }

        private static PluginTeam GetPluginTeam(Team userTeam)
        {
            var result = new PluginTeam();
            result.TeamID = userTeam.ID;
            result.TeamName = userTeam.Name;
            // A team without a parent gets a null parent ID.
            result.TeamParetnID = userTeam.Parent?.ID;
            result.TeamLeaderID = userTeam.TeamLeaderId;
            result.TeamDeputyID = userTeam.TeamDeputyId;
            // The null-conditional Select leaves each of these ID lists null when the source
            // collection is null, unlike GetUsertTeams, which always returns a list.
            result.SupervisorsIDs = userTeam.VacationConfirmators?.Select(x => x.ID).ToList();
            result.Members = userTeam.Members?.Select(x => x.ID).ToList();
            result.TeamChildreenIDs = userTeam.Children?.Select(y => y.ID).ToList();
            result.IsEnabled = userTeam.IsEnabled;
            result.IsVirtual = userTeam.IsVirtual;
            result.Description = userTeam.Description;
            result.DocumantationFolderPath = userTeam.DocumantationFolderPath;

            return result;
        }

        /// <summary>
        /// [VM] Сreates email parameters for e.g responsing an email
        /// </summary>
        /// <param name="obj"></param>
        private void OnResponseEmailButtonCommandExecute(object obj)
        {
            // The licence is checked before anything else, so no email parameters are built
            // without the email module.
            if (this._manageLicence.IsEmailModuleEnabled == false)
            {
                _log.Error("You have no email licene. You are not allowed to use the functionality. Can not response as an email", true);
                return;
            }

            // With no task selected, an error is shown and nothing is passed to the navigation
            // panel.
            if (CurrentTaskModel != null)
            {
                // The reply takes its subject from the task name, its body from the task solution,
                // and its recipient from the address the ticket came from.
                var myEmailParameter = new MyEmailParameter()
                {
                    Subject = CurrentTaskModel.Name,
                    DescriptionSolution = CurrentTaskModel.Solution,
                    ToEmail = CurrentTaskModel.TicketFromEmail,
                    AttachmentPaths = GetAttachmentPathsResponse(AtachmentModelsOfCurrentDocument),
                    TaskID = CurrentTaskModel.ID,
                    NaviagtionParameterType = NaviagtionParameterType.ResponseEmailFromTask
                };
                // The actual email view is opened by the navigation panel view model, which
                // receives the ResponseEmailFromTask parameter type.
                _navigationPanelVM.EmailCommandExecute(myEmailParameter);
            }
            else
            {
                _log.Error("The task must be selected open task and try again", true);
                return;
            }
        }

        private List<string> GetAttachmentPathsResponse(ObservableCollection<AttachmentTaskModel> atachmentModelsOfCurrentDocument)
        {
            List<string> result = new List<string>();
            if (atachmentModelsOfCurrentDocument != null && atachmentModelsOfCurrentDocument.Count > 0)
            {
                foreach (var models in atachmentModelsOfCurrentDocument)
                {
                    // Each entry joins AbsolutePath and Name with a single space; for example,
                    // AbsolutePath "D:\Files" and Name "a.pdf" give "D:\Files a.pdf".
                    result.Add(models.AbsolutePath + " " + models.Name);
                }
            }
            return result;
        }

        public ICommand ResponseEmailButtonCommand
        {
            get { return _responseEmailButtonCommand.Value; }
        }

        private void ActiveInactiveTasksCommandExecute(object obj)
        {            
            // Requires a selected task, since CurrentTaskModel is used without a null check; each
            // call flips IsActive once.
            CurrentTaskModel.IsActive = !CurrentTaskModel.IsActive;
            Mouse.OverrideCursor = null;
        }

        private void ExportTasksCommandExecute(object obj)
        {
            // The wait cursor is cleared in the finally block at the end, after the file is
            // written and opened.
            Mouse.OverrideCursor = Cursors.Wait;

            // Despite the variable name, this builds CSV text: a header of 15 semicolon-separated
            // columns, followed by one row per task in the same column order.
            string sqlQuery = $"Id;State;MainType;StructureType;TaskType;Name;IsPlanned;IsActive;Assignee;Responsible;Sprints;Versions;Description;SupportLabel;SupportTaskComesFromoSupportDesk" +
                              Environment.NewLine;

            // Only the root Items of the task tree view are exported, and each one is cast to
            // TaskModel by the foreach.
            if (_treeViewTasks?.Items != null && _treeViewTasks?.Items?.Count > 0)
            {
                foreach (TaskModel model in _treeViewTasks?.Items)
                {
                    var id = model.ID.ToString();
                    // Semicolons inside values are turned into commas so that each value stays in
                    // its own column.
                    var state = Helper.GetDescriptionFromEnumValue(model.StateType, typeof(TaskStateType)).Replace(";", ",");
                    var mainType = Helper.GetDescriptionFromEnumValue(model.MainType, typeof(TaskMainType)).Replace(";", ",");
                    var structureType = Helper.GetDescriptionFromEnumValue(model.StructureType, typeof(TaskStructureType)).Replace(";", ",");
                    var taskType = Helper.GetDescriptionFromEnumValue(model.TaskType, typeof(TaskType)).Replace(";", ",");
                    var name = model.Name?.Replace(";", ",");
                    var isPlanned = model.TaskIsPlanned.ToString();
                    var isActive = model.IsActive.ToString();
                    // The value is "First Last Email"; a missing assignee gives two spaces,
                    // because null parts concatenate as empty strings.
                    var assignee = model.Assignee?.FirstName?.Replace(";", ",") + " " + model.Assignee?.LastName?.Replace(";", ",") + " " + model.Assignee?.Email?.Replace(";", ",");
                    var responsible = model.Responsible?.FirstName?.Replace(";", ",") + " " + model.Responsible?.LastName?.Replace(";", ",") + " " + model.Responsible?.Email?.Replace(";", ",");
                    var sprints = model.GetSprints(model.Sprints).Replace(";", ",");
                    var versions = model.GetVersions(model.Versions).Replace(";", ",");
                    var description = model.Description?.Replace(";", ",");
                    // The support column combines the label name with the responsible person's
                    // first and last name.
                    var supportLabel = model.SupportLabel?.Name.Replace(";", ",") + " " + model.Responsible?.FirstName?.Replace(";", ",") + " " + model.Responsible?.LastName?.Replace(";", ",");
                    var supportComesFrom = model.SupportTaskComesFromoSupportDesk.ToString();
                    // Rows are appended by repeated string concatenation, ending in
                    // Environment.NewLine like the header.
                    sqlQuery = sqlQuery + id + ";" + state + ";" + mainType + ";" + structureType + ";" + taskType + ";"
                               + name + ";" + isPlanned + ";" + isActive + ";" + assignee + ";" + responsible + ";" + sprints + ";" + versions + ";"
                               + description + ";" + supportLabel + ";" + supportComesFrom + Environment.NewLine;
                }
            }
            try
            {
                // SpecialFolder.Personal is the user's documents folder.
                var path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal).ToString();
                // DateTime.Today is midnight, so the hour, minute, second and millisecond parts
                // are always 0; the parts are not zero-padded, and the Guid is what keeps two
                // exports on the same day from colliding.
                var pathToSqlQueryName = $"ExportResult_{DateTime.Today.Year}{DateTime.Today.Month}{DateTime.Today.Day}{DateTime.Today.Hour}{DateTime.Today.Minute}{DateTime.Today.Second}{DateTime.Today.Millisecond}_{Guid.NewGuid()}.csv";
                var fullPath = path + "\\" + pathToSqlQueryName;
                // When writing fails, the helper returns false, so nothing is opened and no
                // message is logged.
                var isWritten = WriteToScriptAndSave(fullPath, sqlQuery);
                if (isWritten)
                {
                    if (File.Exists(fullPath))
                    {
                        // The finished CSV is handed to _manageProcess.ProcessStart to open it.
                        _manageProcess.ProcessStart(fullPath ?? "");

                    }
                }
            }
            catch (Exception e)
            {
                _log.Error(e.Message, true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Writes the export file to hard disk
        /// </summary>
        /// <returns></returns>
        private bool WriteToScriptAndSave(string pathToSqlQueryName, string description)
        {

            try
            {
                var pathToSqlQuery = pathToSqlQueryName ?? "";
                if (File.Exists(pathToSqlQuery))
                {
                    // Any existing file at the path is deleted first, so the content is always
                    // written to a missing file.
                    File.Delete(pathToSqlQuery);
                }
                _manageProcess.CreateFileIfNotExistAndAddContent(pathToSqlQuery, description);
            }
            catch
            {
                // Any exception from the delete or the write is turned into a false result instead
                // of propagating to the caller.
                return false;
            }
            return true;
        }

        private void AddSaveTaskFilterCommandExecute(object obj)
        {
            CurrentTaskFilter.InitializeFilterSupportLabels();

            // A null or empty name is rejected, but a name of only spaces passes.
            if (string.IsNullOrEmpty(CurrentTaskFilter.FilterName))
            {
                _log.Error("The filter name can not be empty", true);
                return;
            }

            var settings = CurrentLoggedUser.GetUserSettings();
            List<TaskFilter> filterSettings = null;
            // The active list is chosen in the order support, my workspace, my planning, then
            // workspace; the write-back below uses the same order, so the list is saved to the
            // category it was read from.
            if (IsMySupportActive)
            {
                filterSettings = settings.GetSupportFiltersSettings<TaskFilter>();
            }
            else if (IsMyWorkspaceActive)
            {
                filterSettings = settings.GetMyWorkspaceFiltersSettings<TaskFilter>();
            }
            else if (IsMyPlaningActive)
            {
                filterSettings = settings.GetMyPlanningFiltersSettings<TaskFilter>();
            }
            else
            {
                filterSettings = settings.GetWorkspaceFiltersSettings<TaskFilter>();
            }

            // Settings that have no list yet for this category start from an empty one.
            if (filterSettings == null)
            {
                filterSettings = new List<TaskFilter>();
            }

            // Names are compared with ordinal, case-sensitive equality, so "Open" and "open" are
            // kept as two separate filters.
            var existingFilter = filterSettings.FirstOrDefault(x => x?.FilterName == CurrentTaskFilter?.FilterName);

            if (existingFilter != null)
            {
                // Removing and re-adding keeps one entry per name, with the updated filter moved
                // to the end of the list.
                filterSettings.Remove(existingFilter);
                filterSettings.Add(CurrentTaskFilter);
                _log.Info($"Existing filter {existingFilter.FilterName} was adjusted.",true);
               
            }
            else
            {
                filterSettings.Add(CurrentTaskFilter);
                _log.Info($"New filter {CurrentTaskFilter.FilterName} was added.", true);
            }

            if (IsMySupportActive)
            {
                settings.SetSupportFiltersSettings(filterSettings);
            }
            else if (IsMyWorkspaceActive)
            {
                settings.SetMyWorkspaceFiltersSettings(filterSettings);
            }
            else if (IsMyPlaningActive)
            {
                settings.SetMyPlanningFiltersSettings(filterSettings);
            }
            else
            {
                settings.SetWorkspaceFiltersSettings(filterSettings);
            }

            // The changed settings are stored on the user object first and then persisted with
            // UpdateUser; without the second call the change would live only in memory.
            CurrentLoggedUser.SetUserSettings(settings);
            _manageDatabase.UpdateUser(CurrentLoggedUser);
            // The button stays off until GotFocusFilterName finds a name that is not yet in use.
            IsSaveFilterButtonEnabled = false;
            // Raising WorkspaceFilters makes the bound filter list read the saved filters again.
            OnPropertyChanged(nameof(WorkspaceFilters));
            Mouse.OverrideCursor = null;
        }

        public void GotFocusFilterName(object sender, RoutedEventArgs routedEventArgs)
        {
            // Only TextBox senders are handled; any other sender leaves the button state
            // unchanged.
            if (sender is TextBox taskFilterr)
            {
                var userSettingsFilterExists = CurrentLoggedUser.GetUserSettings();
                List<TaskFilter> settingsExist = null;
                if (IsMySupportActive)
                {
                    settingsExist = userSettingsFilterExists.GetSupportFiltersSettings<TaskFilter>();
                }
                else if (IsMyWorkspaceActive)
                {
                    settingsExist = userSettingsFilterExists.GetMyWorkspaceFiltersSettings<TaskFilter>();
                }
                else if (IsMyPlaningActive)
                {
                    settingsExist = userSettingsFilterExists.GetMyPlanningFiltersSettings<TaskFilter>();
                }
                else
                {
                    settingsExist = userSettingsFilterExists.GetWorkspaceFiltersSettings<TaskFilter>();
                }

                // The button is enabled only when the typed text matches no saved filter in the
                // active category; for example, with "Open" saved, typing "Open" disables it, and
                // a category with no list enables it.
                var existingFilterExist = settingsExist?.FirstOrDefault(x => x?.FilterName == taskFilterr?.Text);
                if (existingFilterExist != null)
                {
                    IsSaveFilterButtonEnabled = false;
                }
                else
                {
                    IsSaveFilterButtonEnabled = true;
                }

            }
        }

        private void DeleteTaskFilterCommandExecute(object obj)
        {
            // Same empty-name check as saving, applied before any settings are read.
            if (string.IsNullOrEmpty(CurrentTaskFilter.FilterName))
            {
                _log.Error("The filter name can not be empty", true);
                return;
            }
            var settings = CurrentLoggedUser.GetUserSettings();

            List<TaskFilter> filterSettings = null;
            if (IsMySupportActive)
            {
                filterSettings = settings.GetSupportFiltersSettings<TaskFilter>();
            }
            else if (IsMyWorkspaceActive)
            {
                filterSettings = settings.GetMyWorkspaceFiltersSettings<TaskFilter>();
            }
            else if (IsMyPlaningActive)
            {
                filterSettings = settings.GetMyPlanningFiltersSettings<TaskFilter>();
            }
            else
            {
                filterSettings = settings.GetWorkspaceFiltersSettings<TaskFilter>();
            }

            if (filterSettings == null)
            {
                filterSettings = new List<TaskFilter>();
            }

            // With no matching name, nothing is removed, but the list is still written back and
            // the user is still updated below.
            var existingFilter = filterSettings.FirstOrDefault(x => x.FilterName == CurrentTaskFilter.FilterName);

            if (existingFilter != null)
            {
                _log.Info($"Filter {existingFilter.FilterName} was deleted.",true);
                filterSettings.Remove(existingFilter);
            }

            if (IsMySupportActive)
            {
                settings.SetSupportFiltersSettings(filterSettings);
            }
            else if (IsMyWorkspaceActive)
            {
                settings.SetMyWorkspaceFiltersSettings(filterSettings);
            }
            else if (IsMyPlaningActive)
            {
                settings.SetMyPlanningFiltersSettings(filterSettings);
            }
            else
            {
                settings.SetWorkspaceFiltersSettings(filterSettings);
            }

            CurrentLoggedUser.SetUserSettings(settings);

            _manageDatabase.UpdateUser(CurrentLoggedUser);
            OnPropertyChanged(nameof(WorkspaceFilters));
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Each set raises PropertyChanged, even when the value does not change.
        /// </summary>
        public bool IsSaveFilterButtonEnabled
        {
            get => _isSaveFilterButtonEnabled; set
            {
                _isSaveFilterButtonEnabled = value;
                OnPropertyChanged(nameof(IsSaveFilterButtonEnabled));
            }
        }
        /// <summary>
        /// Backing field and notification for a visibility flag bound by the view.
        /// </summary>
        public bool AssigneeUpsanceTypeIsNotVisible
        {
            get => _assigneeUpsanceTypeIsNotVisible; set
            {
                _assigneeUpsanceTypeIsNotVisible = value;
                OnPropertyChanged(nameof(AssigneeUpsanceTypeIsNotVisible));
            }
        }
        /// <summary>
        /// The backing field is _responsibleTypeIsNotVisible, whose name differs from the property
        /// name.
        /// </summary>
        public bool ResponsibleUpsanceTypeIsNotVisible
        {
            get => _responsibleTypeIsNotVisible; set
            {
                _responsibleTypeIsNotVisible = value;
                OnPropertyChanged(nameof(ResponsibleUpsanceTypeIsNotVisible));
            }
        }

        public TaskFilter CurrentWorkSpaceFilter
        {
            get => _currentWorkSpaceFilter; set
            {
                // A non-null filter also becomes CurrentTaskFilter and is loaded into the filter
                // controls through InitializeTaskFilter.
                if (value != null)
                {
                    _currentWorkSpaceFilter = value;
                    CurrentTaskFilter = _currentWorkSpaceFilter;
                    InitializeTaskFilter(_currentWorkSpaceFilter);
                }
                else
                {
                    // A null value is replaced by re-entering the setter with a new TaskFilter,
                    // which takes the non-null branch, so the property never stays null after
                    // being set; only this path raises PropertyChanged here.
                    CurrentWorkSpaceFilter = new TaskFilter();
                    OnPropertyChanged(nameof(CurrentWorkSpaceFilter));
                }
            }
        }
    }
}
