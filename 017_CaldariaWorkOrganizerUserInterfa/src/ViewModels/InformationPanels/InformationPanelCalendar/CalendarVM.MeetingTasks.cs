/*
 * Turns the current calendar meeting into a support task and links that task back to the meeting.
 * Attachments of the open document are stored under a per-project folder tree.
 * AddNewEmailTaskCommandExecute only arms the new-task button; CreateNewEmailTaskCommandExecute
 * then adds the task row and stores each attachment. For each attachment it adds a database row,
 * creates its folder, copies and classifies the file, and updates the row. Last, it fills
 * CurrentEmailTaskRelationModel and calls SaveTaskRelationCommandExecute. SelectedProject decides
 * which project folder receives the files, and every method takes _lock, which the same thread may
 * re-enter when one locked method calls another.
 */
using Autofac;
using GalaSoft.MvvmLight.CommandWpf;
using MvvmDialogs;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.Common.OperationHelper.Types;
using Caldaria.WorkOrganizer.CommonLayout.Constants;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;
using Caldaria.WorkOrganizer.UserInterface.Models.Attachment;
using Caldaria.WorkOrganizer.UserInterface.Models.Calendar;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;
using Caldaria.WorkOrganizer.UserInterface.Models.Task;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Web.WebView2.Wpf;
using Path = System.IO.Path;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelCalendar
{
    internal partial class CalendarVM : BaseMvvmViewModel, ICalendarVM, IDataSynchronizationObserver
    {
        #region Public properties

        #region TaskRelationsOfMeeting
        /// <summary>
        /// Copies only TaskID and TaskName from the meeting relation into a new UI model; other
        /// fields of the new model keep their defaults.
        /// </summary>
        private CalendarTaskRelationModel GetTaskRelationOfEmailModel(TaskRelationOfMeeting taskRelation)
        {
            lock (_lock)
            {
                var calendarTask = new CalendarTaskRelationModel
                {
                    TaskID = taskRelation.TaskID,
                    TaskName = taskRelation.TaskName

                };
                return calendarTask;
            }

        }

        /// <summary>
        /// Each read after the first replaces the backing field with a new collection sorted by
        /// TaskID, highest first. For example, IDs 3, 7, 5 come back as 7, 5, 3. Items added to a
        /// returned instance stay in the field only until the next read re-sorts them into a fresh
        /// instance, so a binding that keeps an older instance does not see later reads'
        /// reordering.
        /// </summary>
        public ObservableCollection<CalendarTaskRelationModel> EmailTaskRelationModels
        {
            get
            {
                lock (_lock)
                {
                    // On the first read the field is null, so an empty collection is created and
                    // returned unsorted.
                    if (_emailTaskRelationModels == null)
                    {
                        _emailTaskRelationModels = new ObservableCollection<CalendarTaskRelationModel>(
    );
                    }
                    else
                    {
                        _emailTaskRelationModels = new ObservableCollection<CalendarTaskRelationModel>(
                            _emailTaskRelationModels.OrderByDescending(x => x.TaskID));
                    }

                    return _emailTaskRelationModels;
                }
            }
        }
        #endregion

        /// <summary>
        /// Puts the panel into add-relation mode. The argument is expected to be the relation
        /// ListView; any other object is ignored by the focus-clearing step.
        /// </summary>
        private void AddTaskRelationCommandExecute(object userListView)
        {
            lock (_lock)
            {


                // The licence flag is copied to the meeting before the permission check, so it is
                // refreshed even when the request is then refused; with no current meeting this
                // step is skipped.
                if (CurrentMeetingModel != null) CurrentMeetingModel.IsProjectModuleEnabled = _manageLicence.IsProjectModuleEnabled;

                // Lacking organiser rights logs a warning and stops before any button is enabled.
                if (!this.SelectedCalendarUserIsOrganizerOfTheMeeting)
                {
                    _log.Warning(
                        "You have no permission to add task ",
                        true);
                    return;
                }

                // All three mode flags are cleared first, so after this method only the
                // add-relation flag is on, whatever mode was active before.
                ResetAllActiveTaskRelationButtons();
                ClearFocusOnCurrentTaskRelationListView(userListView);
                // A fresh empty model replaces any relation selected earlier, so the form starts
                // blank.
                CurrentEmailTaskRelationModel = new CalendarTaskRelationModel();


                IsAddTaskRelationButtonEnabled = true;
            }
        }

        /// <summary>
        /// Sets AllowDrop to false on every realised row of the given ListView; a non-ListView
        /// argument does nothing.
        /// </summary>
        private void ClearFocusOnCurrentTaskRelationListView(object userListView)
        {
            lock (_lock)
            {
                if (userListView is ListView list)
                {
                    foreach (var item in list.Items)
                    {
                        // Each item must be a TaskAcceptanceCriteriaModel, or the cast throws. Its
                        // own Index property, not its position in Items, picks the container. Rows
                        // without a generated container return null and are skipped by the pattern
                        // match.
                        if (list.ItemContainerGenerator.ContainerFromIndex(((TaskAcceptanceCriteriaModel)item).Index) is ListViewItem listViewItem)
                        {
                            listViewItem.AllowDrop = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Switches off every mode flag this file uses, so callers can enable exactly one
        /// afterwards.
        /// </summary>
        private void ResetAllActiveTaskRelationButtons()
        {
            lock (_lock)
            {
                IsAddTaskRelationButtonEnabled = false;
                IsEditTaskRelationButtonEnabled = false;
                IsAddNewEmailTaskButtonEnabled = false;
            }
        }


        /// <summary>
        /// Yields null while the backing field is null; otherwise it yields that field's Value.
        /// </summary>
        public ICommand SelectedEmailTaskChangedCommand => _selectedEmailTaskChangedCommand?.Value;

        /// <summary>
        /// Only arms the new-task mode after the same licence refresh and organiser check; nothing
        /// is written until CreateNewEmailTaskCommandExecute runs.
        /// </summary>
        private void AddNewEmailTaskCommandExecute(object obj)
        {

            lock (_lock)
            {


                if (CurrentMeetingModel != null) CurrentMeetingModel.IsProjectModuleEnabled = _manageLicence.IsProjectModuleEnabled;

                // As in AddTaskRelationCommandExecute, lacking organiser rights logs a
                // warning and stops before the button is enabled.
                if (!this.SelectedCalendarUserIsOrganizerOfTheMeeting)
                {
                    _log.Warning(
                        "You have no permission to add new email task",
                        true);
                    return;
                }

                ResetAllActiveTaskRelationButtons();

                IsAddNewEmailTaskButtonEnabled = true;

            }
        }

        /// <summary>
        /// Creates the task, stores every attachment of the current document under it, then links
        /// the task to the meeting. Each asynchronous database call is waited on with Result while
        /// _lock is held, so the steps run strictly in order on the calling thread.
        /// </summary>
        private void CreateNewEmailTaskCommandExecute(object obj)
        {
            lock (_lock)
            {
                // Needs SelectedProject and CurrentMeetingModel to be non-null, since the task is
                // built from both; the returned value is the new task's ID.
                var taskID = AddNewEmailTaskIntoDatabase();
                // The stored task is read back so that attachments can reference it and its ID can
                // shape the folder path.
                var currentTask = _manageDatabaseMeetingContext.GetTaskAsync(taskID).Result;
                var loggedUser = _manageDatabaseMeetingContext.GetUser(CurrentLoggedUser.ID);

                // Attachments are processed only when the list exists and has at least one entry;
                // otherwise the method goes straight to linking the task.
                if (this.AtachmentModelsOfCurrentDocument != null && AtachmentModelsOfCurrentDocument.Count > 0)
                {
                    //New file

                    foreach (var attachment in AtachmentModelsOfCurrentDocument)
                    {
                        // Each attachment starts with the source file's absolute path. For
                        // "C:\docs\plan.docx" the Name is "plan" and Path is the full path, which
                        // the copy step later rewrites.
                        var attachmentModel = new AttachmentTask
                        {
                            Name = Path.GetFileNameWithoutExtension(attachment.AbsolutePath),
                            FileType = Common.Helper.GetFileType(Path.GetExtension(attachment.AbsolutePath), attachment.AbsolutePath),
                            UpdateddBy = loggedUser,
                            CreatedBy = loggedUser,
                            CreatedDate = DateTime.Now,
                            UpdatedDate = DateTime.Now,
                            CurrentTask = currentTask,
                            IsVisibleForPublicForHelpDesk = false,
                            IsEnabled = true,
                            Path = attachment.AbsolutePath,
                            WwwAddress = ""
                        };
                        // The following steps use attachmentModel.ID, not the returned value, so
                        // they need the model's ID to hold the stored row's ID after this call.
                        var newAttachmentID = _manageDatabaseMeetingContext.AddTaskAttachmentAsync(attachmentModel).Result;
                        // The attachment's own folder, named after its ID, is created before the
                        // copy step, which writes into that folder.
                        SaveAttachmentInBinderFolderStructure(currentTask, attachmentModel.ID);
                        // This step rewrites attachment.Path and may change FileType, so the
                        // update on the next line runs after it to store those values.
                        CopyAttachmentToFolderAndWriteRelativePathToDatabase(currentTask, attachmentModel);
                        _manageDatabaseMeetingContext.UpdateTaskAttachmentAsync(attachmentModel);
                    }


                }

                // A new model, not the one from add-relation mode, carries the link; for task ID
                // 42 the name becomes "TaskCalendar42".
                CurrentEmailTaskRelationModel = new CalendarTaskRelationModel();
                CurrentEmailTaskRelationModel.TaskID = taskID;
                CurrentEmailTaskRelationModel.TaskName = $"TaskCalendar{taskID}";
                // The flag is set true before SaveTaskRelationCommandExecute runs and reset
                // to false after it returns.
                IsAddTaskRelationButtonEnabled = true;


                SaveTaskRelationCommandExecute(null);
                IsAddTaskRelationButtonEnabled = false;
                _log.Info("New calendar task was added", true);
            }
        }

        /// <summary>
        /// Places one attachment in &lt;projects root&gt;\&lt;project folder&gt;\&lt;tasks
        /// folder&gt;\&lt;task id&gt;\&lt;attachments folder&gt;\&lt;attachment id&gt;. A folder
        /// attachment with no path gets a new folder there. A rooted file path is copied into the
        /// folder and classified. Only IOException is caught at this level, and it is logged; other
        /// exceptions reach the caller.
        /// </summary>
        private void CopyAttachmentToFolderAndWriteRelativePathToDatabase(Taask task,
                AttachmentTask attachment)
        {
            lock (_lock)
            {
                try
                {
                    var pathToBindersMainDirectoryName = _applicationAgent.PathToProjectsMainDirectoryName("");

                    // For task 42 this yields "42\", the task's segment of the folder path.
                    var pathToTask = GetPathToTask(task, null);

                    // Creates the project folder when it is missing and returns null if that fails
                    // with an IOException; in that case nothing is copied. SelectedProject must be
                    // non-null here.
                    var pathToBinderDirectory =
                        GetPathToProjectDirectory(pathToBindersMainDirectoryName, SelectedProject.ID);
                    if (pathToBinderDirectory != null)
                    {
                        // Path.Combine joins these five parts in order. The "42\" task segment
                        // already ends with a separator, so no doubled separator appears.
                        var pathToTaskAttachmentFolder = Path.Combine(pathToBinderDirectory,
                            Constants.PROJECT_FOLDER_TASKS,
                            pathToTask,
                            Constants.PROJECT_FOLDER_ATTACHMENTS,
                            attachment.ID.ToString());

                        // Only a folder-type attachment that has no path yet takes this branch; it
                        // gets a new folder instead of a copied file.
                        if (string.IsNullOrEmpty(attachment.Path) && attachment.FileType == FileType.FolderCommander)
                        {
                            // A new GUID name makes the subfolder unique inside the attachment
                            // folder.
                            var temporaryFolder = Guid.NewGuid().ToString();
                            var wwwFolderPath = Path.GetFullPath(Path.Combine(pathToTaskAttachmentFolder, temporaryFolder ?? ""));

                            try
                            {
                                // An IOException here is logged and rethrown. The outer catch then
                                // logs it a second time and the attachment keeps its empty path.
                                if (!Directory.Exists(wwwFolderPath))
                                {
                                    DirectoryInfo directoryInfo = Directory.CreateDirectory(wwwFolderPath);
                                }
                            }
                            catch (IOException exception)
                            {
                                this._log.Error(exception.Message, true);
                                throw;
                            }

                            // Folder attachments keep an absolute path, unlike copied files, which
                            // keep only a file name relative to their folder.
                            attachment.Path = wwwFolderPath ?? "";
                            attachment.FileType = FileType.FolderCommander;

                        }
                        else
                        {
                            // Only rooted paths are processed. After one pass, Path holds a bare
                            // "<guid><extension>" name, so running this method again on the same
                            // model neither copies nor reclassifies it.
                            if (Path.IsPathRooted(attachment.Path))
                            {
                                // Both stay empty when no copy is made (file-explorer and
                                // executable types). The conversion branches then receive empty
                                // paths.
                                string temporaryFile = "";
                                string destinationAttachmentPath="";
                                string attachmentExtension = Path.GetExtension(attachment.Path);

                                // File-explorer and executable attachments keep pointing at their
                                // original location; every other type is copied into the
                                // attachment folder.
                                if (attachment.FileType != FileType.FileExplorer && attachment.FileType != FileType.ExecutableFile)
                                {
                                    //Copy attachment to folder
                                    temporaryFile = Guid.NewGuid().ToString();
                                    // The copy keeps the source extension under a GUID name, for
                                    // example "<guid>.docx" inside the attachment folder.
                                    destinationAttachmentPath = Path.GetFullPath(Path.Combine(pathToTaskAttachmentFolder, (temporaryFile + attachmentExtension)));
                                    var attachmentPath = attachment.Path;

                                    // Runs on the attachment folder before the copy, so anything
                                    // it removes there cannot include the file about to be
                                    // written.
                                    CommonHelper.DeleteContentOfDirectory(new DirectoryInfo(pathToTaskAttachmentFolder??""));
                                    // The destination is overwritten if it exists. Setting the
                                    // attributes to Normal afterwards clears any read-only or
                                    // hidden flag carried over from the source.
                                    File.Copy(attachmentPath ?? "", destinationAttachmentPath ?? "", true);
                                    File.SetAttributes(destinationAttachmentPath ?? "", FileAttributes.Normal);

                                    // From here on the stored path is only the file name, relative
                                    // to the attachment folder built above.
                                    attachment.Path = temporaryFile + attachmentExtension;
                                }

                                // For these app-specific types the file's real extension is
                                // replaced by a marker string, so the classification chain below
                                // is given the marker rather than the file's own extension.
                                if (attachment.FileType == FileType.FileExplorer)
                                {
                                    attachmentExtension = ".FileExplorer";
                                }
                       
                                
                                if (attachment.FileType == FileType.CalendarNotes)
                                {
                                    attachmentExtension = ".CalendarNotes";
                                }

                                 
                                if (attachment.FileType == FileType.TxtFile)
                                {
                                    attachmentExtension = ".TxtFile";
                                }

                               
                                if (attachment.FileType == FileType.OpinionPoll)
                                {
                                    attachmentExtension = ".OpinionPoll";
                                }

                               
                                if (attachment.FileType == FileType.FolderCommander)
                                {
                                    attachmentExtension = ".FolderCommander";
                                }
                       

                                
                                // The branches are tried in order and the first match wins; the
                                // matched type is written back to FileType. If none match,
                                // FileType keeps the value it arrived with.
                                if (Common.Helper.FileIs(attachmentExtension, FileType.Word))
                                {

                                    try
                                    {
                                        // The XPS rendition shares the copy's GUID name and sits
                                        // next to it in the same folder.
                                        var destinationFileXps = Path.GetFullPath(Path.Combine(pathToTaskAttachmentFolder, (temporaryFile + Constants.XPS_DOCUMENT_EXTENSION)));
                                        // The pause runs while _lock is held, so other locked
                                        // members of this view model wait for it as well.
                                        Thread.Sleep(333);
                                        // If the first converter throws, a second converter is
                                        // tried. If that one fails too, its exception reaches the
                                        // outer catch, which only logs a warning.
                                        try
                                        {
                                            Common.Helper.ConvertWordToXps(destinationAttachmentPath ?? "", destinationFileXps ?? "");
                                        }
                                        catch (Exception e)
                                        {
                                            try
                                            {
                                                Common.Helper.ConvertWordDocumentToXPSDocument(destinationAttachmentPath ?? "", destinationFileXps ?? "");
                                            }
                                            catch
                                            {
                                                throw;
                                            }

                                        }

                                    }
                                    catch (Exception exception)
                                    {
                                        this._log.Warning("2704221916xWordCouldNotBeConvertedToXps" + exception.Message,
                                            true);

                                    }

                                    // The type is set to Word whether or not the XPS conversion
                                    // succeeded, so a failed conversion never stops the attachment
                                    // from being stored.
                                    attachment.FileType = FileType.Word;
                                } 
                                
                                else if (Common.Helper.FileIs(attachmentExtension, FileType.Excel))
                                {

                                    try
                                    {
                                        // Same pattern as the Word branch: an XPS file under the
                                        // copy's GUID name, then a first converter with a second
                                        // as fallback.
                                        var destinationFileXps = Path.GetFullPath(Path.Combine(pathToTaskAttachmentFolder, (temporaryFile + Constants.XPS_DOCUMENT_EXTENSION)));
                                        Thread.Sleep(333);
                                        try
                                        {
                                            var path = Common.Helper.ConvertEXCELToXpsFile(destinationAttachmentPath ?? "", destinationFileXps ?? "");
                                        }
                                        catch (Exception e)
                                        {
                                            try
                                            {
                                                Common.Helper.ConvertXLSXExcelDocumentToXPSDocument(destinationAttachmentPath ?? "", destinationFileXps ?? "");
                                            }
                                            catch
                                            {
                                                throw;
                                            }

                                        }

                                    }
                                    catch (Exception exception)
                                    {
                                        this._log.Warning("2505222001xExcelCouldNotBeConvertedToXps" + exception.Message,
                                            true);

                                    }


                                    // Set even when both Excel converters failed and only a
                                    // warning was logged.
                                    attachment.FileType = FileType.Excel;
                                } 

                                else if (Common.Helper.FileIs(attachmentExtension, FileType.XPS))
                                {
                                    // This branch and the ones after it do no file work; each only
                                    // records the matched type.
                                    try
                                    {
                                    }
                                    catch (Exception exception)
                                    {
                                        this._log.Warning("2605220804xXPS" + exception.Message, true);
                                    }

                                    attachment.FileType = FileType.XPS;
                                } 

                                else if (Common.Helper.FileIs(attachmentExtension, FileType.PowerPoint))
                                {

                                    try
                                    {
                                        // Same pattern as the Word branch: an XPS file under the
                                        // copy's GUID name, then a first converter with a second
                                        // as fallback.
                                        var destinationFileXps = Path.GetFullPath(Path.Combine(pathToTaskAttachmentFolder, (temporaryFile + Constants.XPS_DOCUMENT_EXTENSION)));
                                        Thread.Sleep(333);
                                        try
                                        {
                                            var path = Common.Helper.ConvertPowerPointToXpsFile(destinationAttachmentPath??"", destinationFileXps ?? "");
                                        }
                                        catch (Exception e)
                                        {
                                            try
                                            {
                                                Common.Helper.ConvertPowerPointToXps(destinationAttachmentPath ?? "", destinationFileXps ?? "");
                                            }
                                            catch
                                            {
                                                throw;
                                            }


                                        }

                                    }
                                    catch (Exception exception)
                                    {
                                        this._log.Warning("2605220959xPowerPointCouldNotBeConvertedToXps" + exception.Message,
                                            true);

                                    }


                                    // Set even when both PowerPoint converters failed and only a
                                    // warning was logged.
                                    attachment.FileType = FileType.PowerPoint;
                                } 

                                else if (Common.Helper.FileIs(attachmentExtension, FileType.PDF))
                                {
                                    try
                                    {
                                    }
                                    catch (Exception exception)
                                    {
                                        this._log.Warning("2605221150xPDF" + exception.Message, true);
                                    }

                                    attachment.FileType = FileType.PDF;
                                } 

                                else if (Common.Helper.FileIs(attachmentExtension, FileType.WWW, attachment.WwwAddress))
                                {
                                    // The web and path-only checks also pass WwwAddress, which
                                    // CreateNewEmailTaskCommandExecute sets to an empty string for
                                    // attachments it creates.
                                    try
                                    {
                                    }
                                    catch (Exception exception)
                                    {
                                        this._log.Warning("2705221300xWWW" + exception.Message, true);
                                    }

                                    attachment.FileType = FileType.WWW;
                                }

                                else if (Common.Helper.FileIs(attachmentExtension, FileType.OnlyPathToFileWithoutCopy, attachment.WwwAddress))
                                {
                                    try
                                    {
                                    }
                                    catch (Exception exception)
                                    {
                                        this._log.Warning("2705221300xOnlyPathToFileWithoutCopy" + exception.Message, true);
                                    }

                                    attachment.FileType = FileType.OnlyPathToFileWithoutCopy;
                                }



                                else if (Common.Helper.FileIs(attachmentExtension, FileType.FileExplorer))
                                {
                                    try
                                    {
                                    }
                                    catch (Exception exception)
                                    {
                                        this._log.Warning("2705221830xFileExplorer" + exception.Message, true);
                                    }

                                    attachment.FileType = FileType.FileExplorer;
                                } 

                                else if (Common.Helper.FileIs(attachmentExtension, FileType.ExecutableFile))
                                {
                                    try
                                    {
                                    }
                                    catch (Exception exception)
                                    {
                                        this._log.Warning("2705222141xExecutableFile" + exception.Message, true);
                                    }

                                    attachment.FileType = FileType.ExecutableFile;
                                } 

                                else if (Common.Helper.FileIs(attachmentExtension, FileType.Foto))
                                {
                                    try
                                    {
                                    }
                                    catch (Exception exception)
                                    {
                                        this._log.Warning("2805220846xFoto" + exception.Message, true);
                                    }
                                    attachment.FileType = FileType.Foto;
                                } 

                                else if (Common.Helper.FileIs(attachmentExtension, FileType.HTML))
                                {
                                    try
                                    {
                                    }
                                    catch (Exception exception)
                                    {
                                        this._log.Warning("2805220846xasHTML" + exception.Message, true);
                                    }
                                    attachment.FileType = FileType.HTML;
                                } 

                                else if (Common.Helper.FileIs(attachmentExtension, FileType.Music))
                                {
                                    try
                                    {
                                    }
                                    catch (Exception exception)
                                    {
                                        this._log.Warning("2805221935xMusic" + exception.Message, true);
                                    }
                                    attachment.FileType = FileType.Music;
                                } 

                                else if (Common.Helper.FileIs(attachmentExtension, FileType.Video))
                                {
                                    try
                                    {
                                    }
                                    catch (Exception exception)
                                    {
                                        this._log.Warning("2805221941xVideo" + exception.Message, true);
                                    }
                                    attachment.FileType = FileType.Video;
                                } 

                            }
                        }
                    }
                }
                catch (IOException exception)
                {

                    // Only IOException is caught here. An UnauthorizedAccessException from the
                    // copy, for example, is not an IOException and propagates to
                    // CreateNewEmailTaskCommandExecute.
                    this._log.Error(exception.Message, true);
                }
            }
        }

        /// <summary>
        /// Creates the attachment's folder using the same path rules as the copy step. When the
        /// project folder cannot be obtained, nothing is created. Exceptions other than those
        /// GetPathToProjectDirectory handles reach the caller.
        /// </summary>
        private void SaveAttachmentInBinderFolderStructure(Taask task, long attachmentID)
        {
            lock (_lock)
            {
                var pathToBindersMainDirectoryName = _applicationAgent.PathToProjectsMainDirectoryName("");
                var pathOfTask = GetPathToTask(task, null);

                var pathToBinderDirectory = GetPathToProjectDirectory(pathToBindersMainDirectoryName, SelectedProject.ID);
                if (pathToBinderDirectory != null)
                {
                    var pathToBinderTaskAttachmentDirectory = Path.Combine(pathToBinderDirectory,
                        Constants.PROJECT_FOLDER_TASKS,
                        pathOfTask,
                        Constants.PROJECT_FOLDER_ATTACHMENTS,
                        attachmentID.ToString());
                    CreateDocumentsDirectory(pathToBinderTaskAttachmentDirectory);
                }


            }

        }
        /// <summary>
        /// Joins the projects root with the folder name for the given project ID and creates that
        /// folder when it is missing. It returns the full path whether or not it had to create it,
        /// and returns null only when an IOException was caught and logged.
        /// </summary>
        private string GetPathToProjectDirectory(string pathTomBindersMainDirectoryName, long binderID)
        {
            lock (_lock)
            {
                string binderDirectoryFullPath = null;
                try
                {
                    var binderFolderName = this._applicationAgent.ProjectFolderName(binderID);

                    binderDirectoryFullPath = Path.Combine(pathTomBindersMainDirectoryName, binderFolderName);
                    if (!Directory.Exists(binderDirectoryFullPath))
                    {
                        var directoryInfo = Directory.CreateDirectory(binderDirectoryFullPath);
                    }
                }
                catch (IOException exception)
                {
                    this._log.Error(exception.Message, true);
                    return null;
                }

                return binderDirectoryFullPath;
            }
        }
        /// <summary>
        /// Builds the task's relative folder segment from its ID. For ID 42, "42/" splits into "42"
        /// and "", reversed to "" and "42"; the blank part is skipped, giving "42\". With a single
        /// segment, the reversal does not change the result.
        /// </summary>
        private string GetPathToTask(Taask taask, IList<TaskModel> selectedTeamItems)
        {
            lock (_lock)
            {
                var path = $"{taask.ID}/";
                var pathSplit = Enumerable.Reverse(path.Split('/')).ToList();
                var pathTostore = string.Empty;
                foreach (var dir in pathSplit)
                {
                    if (!string.IsNullOrEmpty(dir.Trim()))
                        pathTostore += dir + "\\";
                }

                return pathTostore;

            }
        }


        /// <summary>
        /// Setting this raises a change notice for this property only. Bindings on SelectedProject,
        /// which is derived from it, are not notified by this setter.
        /// </summary>
        public EnumEnumerationMember SelectedUserBinderListItem
        {
            get => _selectedUserBinderListItem;
            set
            {
                _selectedUserBinderListItem = value;
                this.OnPropertyChanged("SelectedUserBinderListItem");
            }
        }

        /// <summary>
        /// Set only through the SelectedProject setter in this file. It keeps the assigned project
        /// even when no list entry matched it.
        /// </summary>
        public Project SelectedProjectNow
        {
            get;
            set;
        }

        public Project SelectedProject
        {
            get
            {
                lock (_lock)
                {
                    // The list entry's Value must be a Project, or the cast throws; no selection
                    // reads as null.
                    return SelectedUserBinderListItem != null ? (Project)SelectedUserBinderListItem.Value : null;
                }
            }
            set
            {
                lock (_lock)
                {
                    // The entry is matched by ID. If no entry matches, the selection becomes null
                    // while SelectedProjectNow still holds the value. UserProjectsList must be
                    // non-null here, because FirstOrDefault throws on a null source.
                    SelectedUserBinderListItem = UserProjectsList.FirstOrDefault(x => x.ID == value?.ID);
                    SelectedProjectNow = value;
                    this.OnPropertyChanged("SelectedProject");
                }
            }
        }

        public List<EnumEnumerationMember> UserProjectsList
        {
            // Each read returns a new list sorted by Description, so adding to or removing from
            // the returned list does not change the stored list.
            get => _userProjectList?.OrderBy(x => x.Description)
                .ToList();
            set
            {
                _userProjectList = value;
                this.OnPropertyChanged("UserProjectsList");
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Builds a support task owned by the logged-in user in the selected project, saves it, and
        /// returns its new ID. For subject "Review" and meeting 15, the name is "Review(15)".
        /// </summary>
        private long AddNewEmailTaskIntoDatabase()
        {
            lock (_lock)
            {
                Taask taskToSaveInDb = new Taask();

                var projectID = SelectedProject.ID;

                taskToSaveInDb.ProjectId = projectID;
                taskToSaveInDb.Parent = null;
                taskToSaveInDb.Name = CurrentMeetingModel.Subject + $"({CurrentMeetingModel.ID})";
                // The next statement overwrites this value, so only the HTML-to-text result is
                // stored.
                taskToSaveInDb.Description = $"no content content meeting id {CurrentMeetingModel.ID}";
                // The description becomes "Meeting name:" with the subject and ID, then the
                // meeting start as a long date, then the meeting description. The whole text goes
                // through HtmlToPlainText, so tags are stripped from all three parts.
                taskToSaveInDb.Description = HtmlToPlainText("Meeting name:" + this.CurrentMeetingModel.Subject + $"({CurrentMeetingModel.ID})" + Environment.NewLine
                + CurrentMeetingModel.From.ToLongDateString() + Environment.NewLine
                    + this.CurrentMeetingModel.Description);

                var loggedUser = _manageDatabaseMeetingContext.GetUser(CurrentLoggedUser.ID);
                taskToSaveInDb.TicketIsFromEmail = true;
                // The meeting's recipient list string is stored as the ticket's source address.
                taskToSaveInDb.TicketFromEmail = CurrentMeetingModel.ToListString;
                taskToSaveInDb.IsActive = true;
                taskToSaveInDb.ActivatedDate = null;
                taskToSaveInDb.SupportTaskComesFromoSupportDesk = true;
                taskToSaveInDb.CreatedDate = DateTime.Now;
                taskToSaveInDb.LastUpdatedDate = DateTime.Now;
                taskToSaveInDb.StateType = TaskStateType.NoState;
                taskToSaveInDb.CreatedBy = loggedUser;
                taskToSaveInDb.Responsible = loggedUser;
                taskToSaveInDb.Assignee = loggedUser;
                taskToSaveInDb.LastUpdatedBy = loggedUser;
                taskToSaveInDb.MainType = TaskMainType.Support;
                taskToSaveInDb.StructureType = TaskStructureType.Task;
                taskToSaveInDb.OnlyInternUserCanSee = false;
                taskToSaveInDb.TestIsRequired = false;
                taskToSaveInDb.OnlyProjectMembersCanSee = false;
                taskToSaveInDb.Tags = "";
                // Waits on the insert with Result and returns the ID it yields, which
                // CreateNewEmailTaskCommandExecute uses for every following step.
                return _manageDatabaseMeetingContext.AddTaskAsync(taskToSaveInDb).Result;
            }
        }

        /// <summary>
        /// Returns an empty string for null or empty input. Otherwise it decodes entities,
        /// collapses gaps between tags, turns line-break tags into newlines and strips the
        /// remaining tags. "&lt;p&gt;Hi&lt;/p&gt;\n&lt;p&gt;there&lt;/p&gt;" becomes "Hithere",
        /// because the gap between the paragraphs collapses with no space added.
        /// </summary>
        static string HtmlToPlainText(string html)
        {
            // get all the inner text from html
            if (string.IsNullOrEmpty(html)) return string.Empty;
            // Matches "<br>", "<BR>", "<br/>" and "<br />". Mixed case such as "<Br>" does not
            // match, so it is removed later without leaving a newline.
            Regex convertBRPDIVToLineBreaks = new Regex(@"<(br|BR)\s{0,1}\/{0,1}>", RegexOptions.Multiline);
            // An opening '<' with no later '>' removes everything after it, because [^>]* also
            // crosses newlines. For example, "a < b" becomes "a ".
            Regex stripHtmlTags = new Regex(@"<[^>]*(>|$)", RegexOptions.Multiline);
            // Matches a '>' or a line end, followed by non-word characters or line breaks, up to
            // the next '<'. This is how whitespace between adjacent tags is removed.
            Regex makeLineBreaks = new Regex(@"(>|$)(\W|\n|\r)+<", RegexOptions.Multiline);

            var result = html;

            // Entities are decoded first, so encoded markup such as "&lt;b&gt;" becomes a tag and
            // is removed by the strip step below.
            result = WebUtility.HtmlDecode(result);
            // Gaps between tags are collapsed before line-break tags become newlines, so the
            // newlines inserted by the next step are not removed again.
            result = makeLineBreaks.Replace(result, "><");
            result = convertBRPDIVToLineBreaks.Replace(result, Environment.NewLine);
            result = stripHtmlTags.Replace(result, string.Empty);
            return result;
        }
        #endregion
    }

}
