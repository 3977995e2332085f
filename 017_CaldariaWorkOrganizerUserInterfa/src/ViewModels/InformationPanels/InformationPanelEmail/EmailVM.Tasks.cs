/*
 * Turns the selected email into a task, files the task's attachments into a folder tree on disk,
 * and keeps the list of tasks linked to the current email. Attachment folders come from
 * GetPathToProjectDirectory and GetPathToTask and take the form
 * projectFolder\PROJECT_FOLDER_TASKS\taskId\PROJECT_FOLDER_ATTACHMENTS\attachmentId, all under the
 * project that SelectedProject reads from SelectedUserBinderListItem. Task relations are added to
 * and removed from the stored email through _manageDatabase and then mirrored in
 * CurrentEmailMessageModel and EmailTaskRelationModels. The list view helpers use AllowDrop as the
 * flag that marks the focused item. Database reads block on .Result.
 */
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.Common.OperationHelper.Types;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Constants;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization.Email;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;
using Caldaria.WorkOrganizer.UserInterface.Models.Task;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelEmail
{
    internal partial class EmailVM : BaseMvvmViewModel, IEmailVM, IDataSynchronizationObserver
    {
        /// <summary>
        /// Copies one attachment into the task's attachment folder and updates its Path and
        /// FileType in memory. SelectedProject must be set. An IOException anywhere in the method
        /// is logged and swallowed, and Path and FileType may then keep their old values.
        /// </summary>
        private void CopyAttachmentToFolderAndWriteRelativePathToDatabase(Taask task, AttachmentTask attachment)
        {
            try
            {
                // The empty argument asks the application agent for the root folder that holds
                // every project folder.
                string pathTomBindersMainDirectoryName = _applicationAgent.PathToProjectsMainDirectoryName("");
                // For task 42 this gives "42\", which Path.Combine below joins without adding a
                // second separator.
                string wayToTask = GetPathToTask(task, null);

                // A null result means the project folder could not be created (IOException), so
                // the attachment is left as it is.
                string projectPath = GetPathToProjectDirectory(pathTomBindersMainDirectoryName, SelectedProject.ID);

                if (projectPath != null)
                {
                    // For project folder P, task 42 and attachment 7 this is
                    // P\PROJECT_FOLDER_TASKS\42\PROJECT_FOLDER_ATTACHMENTS\7.
                    string pathPlusBinderFoldersPlusTaskPath = Path.Combine(projectPath,
                        Constants.PROJECT_FOLDER_TASKS,
                        wayToTask,
                        Constants.PROJECT_FOLDER_ATTACHMENTS, attachment.ID.ToString());

                    // A FolderCommander attachment that has no path yet gets a new, empty,
                    // guid-named folder. Its Path is stored as an absolute path, while copied
                    // files store only their file name.
                    if (string.IsNullOrEmpty(attachment.Path) && attachment.FileType == FileType.FolderCommander)
                    {
                        string guid = Guid.NewGuid().ToString();

                        string destinationPath = Path.GetFullPath(Path.Combine(pathPlusBinderFoldersPlusTaskPath, guid ?? ""));

                        //Now Create all of the directories
                        try
                        {
                            if (!Directory.Exists(destinationPath))
                            {
                                DirectoryInfo di = Directory.CreateDirectory(destinationPath);
                            }
                        }
                        catch (IOException e)
                        {
                            _log.Error(e.Message, true);
                            // The rethrown exception is caught again by the outer IOException
                            // handler, which logs it a second time and ends the method before Path
                            // is set.
                            throw;
                        }

                        // Only reached once the folder exists or has just been created.
                        attachment.Path = destinationPath;
                        attachment.FileType = FileType.FolderCommander;
                    }
                    else if (Path.IsPathRooted(attachment.Path))
                    {
                        // These stay empty for FileExplorer and ExecutableFile attachments, which
                        // are not copied, so their Path keeps the rooted source path.
                        string guid = "";
                        string destinationPath = "";

                        string fileExtension = Path.GetExtension(attachment.Path);
                        // Every other type is copied under a new guid name that keeps the source
                        // extension, for example "report.docx" becoming "<guid>.docx".
                        if (attachment.FileType != FileType.FileExplorer && attachment.FileType != FileType.ExecutableFile)
                        {
                            guid = Guid.NewGuid().ToString();
                            destinationPath = Path.GetFullPath(Path.Combine(pathPlusBinderFoldersPlusTaskPath, guid + fileExtension));

                            string sourcepath = attachment.Path;
                            
                            // Runs on the attachment's own folder before the copy, so the newly
                            // copied file is written afterwards and is not touched by it.
                            CommonHelper.DeleteContentOfDirectory(new DirectoryInfo(pathPlusBinderFoldersPlusTaskPath), false);

                            // Overwrites any file of the same name. A missing source raises
                            // FileNotFoundException, which is an IOException, so the outer handler
                            // logs it and Path keeps the source path.
                            File.Copy(sourcepath ?? "", destinationPath ?? "", true);
                            // Setting Normal replaces every other attribute, including ReadOnly,
                            // on the copy.
                            File.SetAttributes(destinationPath ?? "", FileAttributes.Normal);
                            // Only the file name is stored, so later readers must rebuild the full
                            // path from the attachment folder.
                            attachment.Path = guid + fileExtension;
                        }

                        // For these types the real extension is replaced with a type-named marker,
                        // so the FileIs chain below matches on the marker instead of the file's
                        // own extension.
                        if (attachment.FileType == FileType.FileExplorer)
                        {
                            fileExtension = ".FileExplorer";
                        }

                        if (attachment.FileType == FileType.CalendarNotes)
                        {
                            fileExtension = ".CalendarNotes";
                        }
                        if (attachment.FileType == FileType.TxtFile)
                        {
                            fileExtension = ".TxtFile";
                        }
                        if (attachment.FileType == FileType.OpinionPoll)
                        {
                            fileExtension = ".OpinionPoll";
                        }
                        if (attachment.FileType == FileType.FolderCommander)
                        {
                            fileExtension = ".FolderCommander";
                        }

                        // The first FileIs match in this chain sets FileType. When nothing
                        // matches, FileType keeps its earlier value.
                        if (UserInterface.Common.Helper.FileIs(fileExtension, FileType.WordDocument))
                        {
                            try
                            {
                                //first save the converted xps document and paste it into folder
                                string pathToXpsDocument = Path.GetFullPath(Path.Combine(pathPlusBinderFoldersPlusTaskPath, guid + Constants.XPS_DOCUMENT_EXTENSION));

                                // Pauses 333 ms between the copy above and the conversion.
                                Thread.Sleep(333);
                                
                                try
                                {
                                    // If this converter throws, the second converter is tried on
                                    // the same paths. If that one throws too, the error reaches
                                    // the outer catch, which only logs a warning.
                                    _ = UserInterface.Common.Helper.ConvertWordToXps(destinationPath ?? "", pathToXpsDocument ?? "");
                                }
                                catch (Exception e)
                                {
                                    try
                                    {
                                        _ = UserInterface.Common.Helper.ConvertWordDocumentToXPSDocument(destinationPath ?? "", pathToXpsDocument ?? "");
                                    }
                                    catch
                                    {
                                        throw;
                                    }
                                }
                            }
                            catch (Exception ep)
                            {
                                _log.Warning("2704221916xWordCouldNotBeConvertedToXps" + ep.Message, true);
                            }

                            // FileType is set whether or not the XPS conversion worked.
                            attachment.FileType = FileType.WordDocument;

                        }
                        else if (UserInterface.Common.Helper.FileIs(fileExtension, FileType.ExcelFile))
                        {
                            try
                            {
                                // Same scheme as the Word branch: the XPS file sits next to the
                                // copy under the same guid, with the XPS extension.
                                string pathToXpsDocument = Path.GetFullPath(Path.Combine(pathPlusBinderFoldersPlusTaskPath, guid + Constants.XPS_DOCUMENT_EXTENSION));

                                Thread.Sleep(333);

                                try
                                {
                                    // A failure here falls back to the XLSX converter, and a
                                    // second failure is only logged as a warning.
                                    string errorMessage = UserInterface.Common.Helper.ConvertEXCELToXpsFile(destinationPath ?? "", pathToXpsDocument ?? "");
                                }
                                catch (Exception ex)
                                {
                                    try
                                    {
                                        _ = UserInterface.Common.Helper.ConvertXLSXExcelDocumentToXPSDocument(destinationPath ?? "", pathToXpsDocument ?? "");
                                    }
                                    catch
                                    {
                                        throw;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                _log.Warning("2505222001xExcelCouldNotBeConvertedToXps" + ex.Message, true);
                            }
                            // Set even when neither Excel conversion succeeded.
                            attachment.FileType = FileType.ExcelFile;
                        }

                        else if (UserInterface.Common.Helper.FileIs(fileExtension, FileType.XPS))
                        {
                            try
                            {
                            }
                            catch (Exception ex)
                            {
                                _log.Warning("2605220804xXPS" + ex.Message, true);
                            }
                            attachment.FileType = FileType.XPS;
                        }
                        else if (UserInterface.Common.Helper.FileIs(fileExtension, FileType.PowerPoint))
                        {
                            try
                            {
                                // The converted slide file goes beside the copy, named by the same
                                // guid.
                                string pathToXpsDocument = Path.GetFullPath(Path.Combine(pathPlusBinderFoldersPlusTaskPath, guid + Constants.XPS_DOCUMENT_EXTENSION));

                                Thread.Sleep(333);

                                try
                                {
                                    // Any exception switches to the second PowerPoint converter
                                    // before giving up with a warning.
                                    string result = UserInterface.Common.Helper.ConvertPowerPointToXpsFile(destinationPath ?? "", pathToXpsDocument ?? "");
                                }
                                catch (Exception ex)
                                {
                                    try
                                    {
                                        UserInterface.Common.Helper.ConvertPowerPointToXps(destinationPath ?? "", pathToXpsDocument ?? "");
                                    }
                                    catch
                                    {
                                        throw;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                _log.Warning("2605220959xPowerPointCouldNotBeConvertedToXps" + ex.Message, true);
                            }

                            // Set regardless of the conversion result.
                            attachment.FileType = FileType.PowerPoint;
                        }
                        else if (UserInterface.Common.Helper.FileIs(fileExtension, FileType.PortableDocumentFormat))
                        {
                            try
                            {
                            }
                            catch (Exception ex)
                            {
                                _log.Warning("2605221150xPDF" + ex.Message, true);
                            }
                            attachment.FileType = FileType.PortableDocumentFormat;
                        }
                        else if (UserInterface.Common.Helper.FileIs(fileExtension, FileType.WWW, attachment.WwwAddress))
                        {
                            try
                            {
                            }
                            catch (Exception ex)
                            {
                                _log.Warning("2705221300xWWW" + ex.Message, true);
                            }
                            attachment.FileType = FileType.WWW;
                        }
                        else if (UserInterface.Common.Helper.FileIs(fileExtension, FileType.OnlyPathToFileWithoutCopy, attachment.WwwAddress))
                        {
                            try
                            {
                            }
                            catch (Exception ex)
                            {
                                _log.Warning("2705221300xOnlyPathToFileWithoutCopy" + ex.Message, true);
                            }
                            attachment.FileType = FileType.OnlyPathToFileWithoutCopy;
                        }
                        else if (UserInterface.Common.Helper.FileIs(fileExtension, FileType.FileExplorer))
                        {
                            try
                            {
                            }
                            catch (Exception ex)
                            {
                                _log.Warning("2705221830xFileExplorer" + ex.Message, true);
                            }
                            attachment.FileType = FileType.FileExplorer;
                        }
                        else if (UserInterface.Common.Helper.FileIs(fileExtension, FileType.ExecutableFile))
                        { //executable
                            try
                            {
                            }
                            catch (Exception ex)
                            {
                                _log.Warning("2705222141xExecutableFile" + ex.Message, true);
                            }
                            attachment.FileType = FileType.ExecutableFile;
                        }
                        else if (UserInterface.Common.Helper.FileIs(fileExtension, FileType.Image))
                        { //picture
                            try
                            {
                            }
                            catch (Exception ex)
                            {
                                _log.Warning("2805220846xFoto" + ex.Message, true);
                            }
                            attachment.FileType = FileType.Image;
                        }
                        else if (UserInterface.Common.Helper.FileIs(fileExtension, FileType.HTML))
                        { //html
                            try
                            {
                            }
                            catch (Exception ex)
                            {
                                _log.Warning("2805220846xasHTML" + ex.Message, true);
                            }
                            attachment.FileType = FileType.HTML;
                        }
                        else if (UserInterface.Common.Helper.FileIs(fileExtension, FileType.Music))
                        {  //audio
                            try
                            {
                            }
                            catch (Exception ex)
                            {
                                _log.Warning("2805221935xMusic" + ex.Message, true);
                            }
                            attachment.FileType = FileType.Music;
                        }
                        else if (UserInterface.Common.Helper.FileIs(fileExtension, FileType.Video))
                        {//video

                            try
                            {
                            }
                            catch (Exception ex)
                            {
                                _log.Warning("2805221941xVideo" + ex.Message, true);
                            }
                            attachment.FileType = FileType.Video;
                        }
                    }
                }
            }
            catch (IOException e)
            {
                _log.Error(e.Message, true);
            }
        }

        /// <summary>
        /// Builds the same attachment folder path as the copy method and hands it to
        /// CreateDocumentsDirectory. When the project folder cannot be created, no call is made.
        /// </summary>
        private void SaveAttachmentInBinderFolderStructure(Taask taask, long attachmentID)
        {
            string pathTomBindersMainDirectoryName = _applicationAgent.PathToProjectsMainDirectoryName("");
            string wayToTask = GetPathToTask(taask, null);

            string projectPath = GetPathToProjectDirectory(pathTomBindersMainDirectoryName, SelectedProject.ID);

            if (projectPath != null)
            {
                string pathPlusBinderFoldersPlusTaskPath = Path.Combine(projectPath,
                    Constants.PROJECT_FOLDER_TASKS,
                    wayToTask,
                    Constants.PROJECT_FOLDER_ATTACHMENTS,
                    attachmentID.ToString());

                CreateDocumentsDirectory(pathPlusBinderFoldersPlusTaskPath);
            }
        }

        /// <summary>
        /// Returns the project's folder under the given root and creates it when it is missing.
        /// Returns null after logging an IOException, and every caller in this file checks for that
        /// null.
        /// </summary>
        private string GetPathToProjectDirectory(string pathTomBindersMainDirectoryName, long binderID)
        {
            string pathToTaskAndAttachmentTaskDirectory = null;

            try
            {
                // The folder name comes from the application agent by ID, so two projects sharing
                // a name would share a folder.
                string binderName = _applicationAgent.ProjectFolderName(binderID);

                pathToTaskAndAttachmentTaskDirectory = Path.Combine(pathTomBindersMainDirectoryName, binderName);
                
                //Now Create all of the directories
                if (!Directory.Exists(pathToTaskAndAttachmentTaskDirectory))
                {
                    // CreateDirectory also creates any missing parent folders, including the root.
                    DirectoryInfo di = Directory.CreateDirectory(pathToTaskAndAttachmentTaskDirectory);
                }
            }
            catch (IOException e)
            {
                _log.Error(e.Message, true);
                // Exceptions that are not IOException, such as UnauthorizedAccessException, are
                // not caught and propagate.
                return null;
            }
            return pathToTaskAndAttachmentTaskDirectory;
        }

        /// <summary>
        /// Builds the task's relative folder by splitting a slash path, reversing it and joining
        /// the non-empty parts with backslashes. For ID 42: "42/" splits to ["42", ""], reverses to
        /// ["", "42"], and the empty part is skipped, giving "42\".
        /// </summary>
        private string GetPathToTask(Taask taask, IList<TaskModel> selectedTeamItems)
        {
            string wayToTask = taask.ID.ToString() + "/"; ;

            List<string> wordsReverse = Enumerable.Reverse(wayToTask.Split('/')).ToList();

            string wayToTaskReverse = string.Empty;
            foreach (string word in wordsReverse)
            {
                // Skips the empty segment produced by the trailing slash, so the result never
                // starts with a separator.
                if (!string.IsNullOrEmpty(word.Trim()))
                    wayToTaskReverse += word + "\\";
            }

            return wayToTaskReverse;
        }

        /// <summary>
        /// Creates an open main task in the selected project from CurrentEmailMessageModel and
        /// returns the ID the database assigns. SelectedProject and CurrentEmailMessageModel must
        /// not be null.
        /// </summary>
        private long AddNewEmailTaskIntoDatabase()
        {
            Taask newTask = new Taask();
            long selectedProjectId = SelectedProject.ID;
            newTask.ProjectId = selectedProjectId;
            newTask.Parent = null;

            // Subject "Invoice" with email ID 17 gives the name "Invoice(17)".
            newTask.Name = CurrentEmailMessageModel.Subject + string.Format("({0})", CurrentEmailMessageModel.ID);
            newTask.Description = string.Format("no content content email id {0}", CurrentEmailMessageModel.ID);

            // When a body document path is set, its content is read as text and its HTML is
            // reduced to plain text, replacing the default description.
            if (!string.IsNullOrEmpty(AbsolutePathToEmailBodyDocumentViewer))
            {
                System.Net.WebClient client = new System.Net.WebClient();
                string content = client.DownloadString(AbsolutePathToEmailBodyDocumentViewer);
                newTask.Description = HtmlToPlainText(content);
            }

            // Blocks on the async call. The same user becomes creator, responsible person,
            // assignee and last updater below.
            User currentUser = _manageDatabase.GetUserAsync(CurrentLoggedUser.ID, false).Result;

            newTask.TicketIsFromEmail = true;
            newTask.TicketFromEmail = CurrentEmailMessageModel.FromAddress;
            newTask.IsActive = true;
            newTask.ActivatedDate = null;
            newTask.SupportTaskComesFromoSupportDesk = true;
            newTask.CreatedDate = DateTime.Now;
            newTask.LastUpdatedDate = DateTime.Now;
            newTask.StateType = TaskStateType.Open;
            newTask.CreatedBy = currentUser;
            newTask.Responsible = currentUser;
            newTask.Assignee = currentUser;
            newTask.LastUpdatedBy = currentUser;
            newTask.MainType = TaskMainType.Task;
            newTask.StructureType = TaskStructureType.MainTask;
            newTask.OnlyInternUserCanSee = false;
            newTask.TestIsRequired = false;
            newTask.OnlyProjectMembersCanSee = false;
            newTask.Tags = "";

            // Blocks until the insert finishes and returns its ID.
            long taskID = _manageDatabase.AddTaskAsync(newTask).Result;


            return taskID;
        }

        /// <summary>
        /// Reduces HTML to text with three regular expressions after decoding entities. Null or
        /// empty input returns an empty string. Example: "&lt;p&gt;Hi&lt;/p&gt;\n&lt;br/&gt;Bye"
        /// becomes "&lt;p&gt;Hi&lt;/p&gt;&lt;br/&gt;Bye", then "&lt;p&gt;Hi&lt;/p&gt;" + NewLine +
        /// "Bye", then "Hi" + NewLine + "Bye".
        /// </summary>
        private static string HtmlToPlainText(string html)
        {
            if (string.IsNullOrEmpty(html))
                return string.Empty;

            // \W also matches punctuation and spaces, so any run of non-word characters between
            // two tags is collapsed.
            const string tagWhiteSpace = @"(>|$)(\W|\n|\r)+<";
            // A "<" with no closing ">" is removed together with the rest of the text.
            const string stripFormatting = @"<[^>]*(>|$)";
            const string lineBreak = @"<(br|BR)\s{0,1}\/{0,1}>";

            var lineBreakRegex = new System.Text.RegularExpressions.Regex(lineBreak, System.Text.RegularExpressions.RegexOptions.Multiline);
            var stripFormattingRegex = new System.Text.RegularExpressions.Regex(stripFormatting, System.Text.RegularExpressions.RegexOptions.Multiline);
            var tagWhiteSpaceRegex = new System.Text.RegularExpressions.Regex(tagWhiteSpace, System.Text.RegularExpressions.RegexOptions.Multiline);

            string text = html;

            //Decode html specific characters
            text = System.Net.WebUtility.HtmlDecode(text);

            //Remove tag whitespace/line breaks
            text = tagWhiteSpaceRegex.Replace(text, "><");

            // Line breaks become NewLine before tags are stripped, otherwise they would be removed
            // with the other tags.
            text = lineBreakRegex.Replace(text, Environment.NewLine);

            //Strip formatting tags
            text = stripFormattingRegex.Replace(text, string.Empty);

            return text;
        }

        /// <summary>
        /// Enters add mode for a new email-to-task relation, clearing the list's focus marker and
        /// starting from an empty model.
        /// </summary>
        private void AddAcceptanceCriteriaCommandExecute(object userListView)
        {
            // Logs and leaves; the add mode below is not entered.
            if (!UserCanEditMail)
            {
                _log.Warning("You have no permission to add task", true);
                return;
            }

            // Clears the active buttons before add mode is switched on at the end.
            ResetAllActiveAcceptanceCriteriasButtons();
            ClearFocusOnCurrentAceptanceCriteriaListView(userListView);
            CurrentEmailTaskRelationModel = new EmailTaskRelationModel();
            // SaveAcceptanceCriteriaCommandExecute only saves while this flag is true.
            IsAddAcceptanceCriteriaButtonEnabled = true;
        }



        private bool CurrentTaskStateIsAaceptedOrRejected()
        {
            return false;
        }

        /// <summary>
        /// Drops the relation being edited by replacing it with an empty model.
        /// </summary>
        private void CancelCommandAceptanceCriteriaExecute()
        {
            ResetAllActiveAcceptanceCriteriasButtons();
            CurrentEmailTaskRelationModel = new EmailTaskRelationModel();
        }

        /// <summary>
        /// Sets AllowDrop to false on every generated list item, so no item keeps the focus marker.
        /// </summary>
        private void ClearFocusOnCurrentAceptanceCriteriaListView(object userListView)
        {
            // A null argument leaves listView null and skips the loop. A non-null argument must be
            // a ListView, or the cast throws.
            ListView listView = (ListView)userListView;
            if (listView != null)
            {
                foreach (TaskAcceptanceCriteriaModel item in listView.Items)
                {
                    // Assumes each model's Index equals its position in the list. Items without a
                    // generated container (null) are skipped.
                    var listViewItem = (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(item.Index);

                    if (listViewItem != null)
                    {//all others needs false
                        listViewItem.AllowDrop = false;
                    }
                }
            }

        }

        /// <summary>
        /// Validates the relation being edited and, in add mode, stores it on the current email in
        /// the database and in the view models. Checks run in order: task ID 0, a task ID already
        /// in EmailTaskRelationModels, then a name over 27 characters. The first failure only logs,
        /// so add mode stays on.
        /// </summary>
        private void SaveAcceptanceCriteriaCommandExecute(object userListView)
        {
            if (CurrentEmailTaskRelationModel.TaskID == 0)
            {
                _log.Error(string.
                    Format(LanguageEmailTranslator.Instance["Email.TheTaskNumberisEmpty"], 0), true);

            }
            else if (EmailTaskRelationModels.Any(x => x.TaskID == CurrentEmailTaskRelationModel.TaskID))
            {
                _log.Error(string.
                    Format(LanguageEmailTranslator.Instance["Email.TheTaskNumber{0}ExistsYet"], 
                    CurrentEmailTaskRelationModel.TaskID), true);

            }
            else if (!string.IsNullOrEmpty(CurrentEmailTaskRelationModel.TaskName) && CurrentEmailTaskRelationModel.TaskName.Length > 27)
            {
                _log.Error(string.
                    Format(LanguageEmailTranslator.Instance["Email.TheTaskRelationName{0}CanNotBelongerThan27Signs"], 
                    CurrentEmailTaskRelationModel.TaskID), true);
            }
            else if (IsAddAcceptanceCriteriaButtonEnabled)
            {
                // Checked only after validation, so a missing email is reported only for input
                // that passed the earlier checks.
                if (CurrentEmailMessageModel == null)
                {
                    _log.Error("Select an email before proceed", true);
                    return;
                }

                TaskRelationOfEmail newTaskRelationOfEmail = new TaskRelationOfEmail{
                    TaskID = CurrentEmailTaskRelationModel.TaskID,
                    TaskName = CurrentEmailTaskRelationModel.TaskName
                };

                // Reloads the stored email so the new relation is appended to the database copy,
                // not to the view model.
                var emailMessage = _manageDatabase.GetEmailMessageAsync(CurrentEmailMessageModel.ID, false).Result;

                if (emailMessage.TaskRelations == null)
                {
                    emailMessage.TaskRelations = new List<TaskRelationOfEmail>();
                }
                emailMessage.TaskRelations.Add(newTaskRelationOfEmail);
                // The returned task is not awaited, so the code below continues before the update
                // completes.
                _manageDatabase.UpdateEmailMessageAsync(emailMessage);

                if (CurrentEmailMessageModel.TaskRelations == null)
                {
                    CurrentEmailMessageModel.TaskRelations = new List<TaskRelationOfEmail>();
                }

                // Mirrors the relation just appended into the in-memory email unless the list
                // already contains that object.
                if(!CurrentEmailMessageModel.TaskRelations.Contains(emailMessage.TaskRelations.Last()))
                    CurrentEmailMessageModel.TaskRelations.Add(emailMessage.TaskRelations.Last());

                // Rebuilds the relation models from the updated email before the change
                // notifications are raised.
                InitializeAcceptanceCriteriaModels();
                _log.Info(string.Format("The task relation:/{0}/ was added", CurrentEmailTaskRelationModel.TaskID), true);
                OnPropertyChanged("EmailTaskRelationModels");
                OnPropertyChanged("EmailHasGotTaskRelations");

                ResetAllActiveAcceptanceCriteriasButtons();
            }
        }

        /// <summary>
        /// Selects, scrolls to and marks (AllowDrop true) each item whose ID matches. AllowDrop on
        /// other items is left as it is.
        /// </summary>
        public void ScrollToListViewAcceptanceCriteriaIndex(ListView listView, long acceptanceCriteriaID)
        {
            foreach (TaskAcceptanceCriteriaModel item in listView.Items)
            {
                if (item.ID == acceptanceCriteriaID)
                {
                    // Uses the model's Index as its position in Items, so Index must match the
                    // display order.
                    listView.SelectedItem = listView.Items.GetItemAt(item.Index);
                    listView.ScrollIntoView(listView.Items[item.Index]);

                    var listViewItem = listView.ItemContainerGenerator.ContainerFromItem(listView.SelectedItem) as ListViewItem;
                    if (listViewItem != null)
                    {
                        // The container exists only after it has been generated. It can be null
                        // for virtualized rows, and then no marker is set.
                        listViewItem.AllowDrop = true;
                    }

                    listView.ScrollIntoView(listViewItem);
                }
            }
        }

        /// <summary>
        /// Moves the AllowDrop marker to the item whose Index equals the current relation's Index,
        /// clears it on all others, then scrolls to that item. Returns at once when there is no
        /// current relation.
        /// </summary>
        private void SetFocusOnCurrentAcceptanceCriteriaListViewItem(object userListView)
        {
            ListView listView = (ListView)userListView;
            if (CurrentEmailTaskRelationModel == null)
            {
                return;
            }

            foreach (TaskAcceptanceCriteriaModel item in listView.Items)
            {
                // The current item is skipped here and marked after the loop.
                if (item.Index == CurrentEmailTaskRelationModel.Index)
                {
                    continue;
                }

                var listViewItem = (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(item.Index);

                if (listViewItem != null)
                {//all others needs false
                    listViewItem.AllowDrop = false;
                }
            }

            // Looked up by Index again, so the marker and scroll only work when that row's
            // container has been generated.
            var selectedListViewItem = (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(CurrentEmailTaskRelationModel.Index);

            if (selectedListViewItem != null)
            {
                selectedListViewItem.AllowDrop = true;
            }

            listView.ScrollIntoView(selectedListViewItem);
        }

        /// <summary>
        /// Removes the relation with the given task ID from the stored email, the in-memory email
        /// and the relation list. Any exception, including a null or wrong-typed argument, is
        /// logged and stops the remaining steps.
        /// </summary>
        private void DeleteAcceptanceCriteriaCommandExecute(object obj)
        {
            // A non-EmailTaskRelationModel argument yields null, and the TaskID lookups below then
            // throw into the catch.
            CurrentEmailTaskRelationModel = obj as EmailTaskRelationModel;

            try
            {
                ResetAllActiveAcceptanceCriteriasButtons();

                var emailMessage = _manageDatabase.GetEmailMessageAsync(CurrentEmailMessageModel.ID, false).Result;

                // Matches on TaskID only. Save rejects duplicate task IDs in the list, so at most
                // one relation per task is expected.
                var oldTaskRelation = emailMessage.TaskRelations.FirstOrDefault(x => x.TaskID == CurrentEmailTaskRelationModel.TaskID);
                emailMessage.TaskRelations.Remove(oldTaskRelation);
                emailMessage.TaskRelations = emailMessage.TaskRelations;

                // Like the add path, the update task is not awaited.
                _manageDatabase.UpdateEmailMessageAsync(emailMessage);

                var old = CurrentEmailMessageModel.TaskRelations.FirstOrDefault(x => x.TaskID == CurrentEmailTaskRelationModel.TaskID);
                CurrentEmailMessageModel.TaskRelations.Remove(old);

                // Remove with a null (no match) returns false and leaves the list unchanged.
                var relation = EmailTaskRelationModels.FirstOrDefault(x => x.TaskID == CurrentEmailTaskRelationModel.TaskID);
                EmailTaskRelationModels.Remove(relation);
                OnPropertyChanged("EmailHasGotTaskRelations");
                OnPropertyChanged("EmailTaskRelationModels");
            }
            catch (Exception x)
            {
                _log.Error(x.Message, true);
            }
        }


        /// <summary>
        /// Holds the selected project entry and raises its change notification. SelectedProject
        /// reads from it and writes to it.
        /// </summary>
        public EnumEnumerationMember SelectedUserBinderListItem
        {
            get { return _selectedUserBinderListItem; }
            set
            {
                _selectedUserBinderListItem = value;
                OnPropertyChanged("SelectedUserBinderListItem");
            }
        }

        public Project SelectedProjectNow
        {
            get;
            set;
        }

        /// <summary>
        /// Derived from SelectedUserBinderListItem, whose Value must be a Project.
        /// </summary>
        public Project SelectedProject
        {
            get
            {
                // Returns null when no entry is selected.
                Project project = SelectedUserBinderListItem != null ? (Project)SelectedUserBinderListItem.Value : null;
                return project;
            }
            set
            {
                // Looks the project up by ID in UserProjectsList, which must not be null here. A
                // null value, or a project not in the list, clears the selection, so the getter
                // then returns null.
                SelectedUserBinderListItem = UserProjectsList.FirstOrDefault(x => x.ID == value?.ID);
                // Keeps the assigned object even when no list entry matched, so it can differ from
                // what the getter returns.
                SelectedProjectNow = value;
                OnPropertyChanged("SelectedProject");
            }
        }
        public List<EnumEnumerationMember> UserProjectsList
        {
            // Each read builds a new list sorted by Description, so changes to the returned list
            // do not reach the stored one. It returns null until a list has been set.
            get => _userProjectList?.OrderBy(x => x.Description).ToList();
            set
            {
                _userProjectList = value;
                OnPropertyChanged("UserProjectsList");
            }
        }
    }
}
