/*
 * Keeps task attachments on disk, one folder per attachment named by its ID under the current
 * task's attachments folder. CopyAttachmentToFolderAndWriteRelativePathToDatabase fills that
 * folder in one of two ways: it creates a blank XML note or poll file or an empty subfolder, or it
 * copies a file the user picked. It then rewrites attachment.Path and sets FileType on both the
 * entity and CurrentAttachmentModel. GetAbsoluteAttachmentPath reverses this by joining the stored
 * relative name back onto the same folder. Link-like types instead return their stored address or
 * absolute path. Every path helper builds its folder from CurrentTaskModel, so a task must be
 * selected before any of them runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Constants;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.Common.OperationHelper.Types;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Models.Attachment;
using Caldaria.WorkOrganizer.UserInterface.Models.Project;
using Caldaria.WorkOrganizer.UserInterface.Models.Task;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.Common.Plugins;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    internal partial class ProjectsMyProjectsVM : BaseMvvmViewModel, IProjectsMyProjectsVM, IBindersMyBindersVM
    {
        #region Private methods

        /// <summary>
        /// Picks a branch from attachment.Path and FileType. An empty Path with CalendarNotes,
        /// TxtFile, OpinionPoll or FolderCommander creates new content, and a rooted Path means an
        /// existing file to take in. An empty Path with any other type, or a Path that is already
        /// relative, matches no branch and leaves the attachment as it was.
        /// </summary>
        private void CopyAttachmentToFolderAndWriteRelativePathToDatabase(AttachmentTask attachment)
        {
            // Only IOException is caught and logged. Other exceptions, such as
            // UnauthorizedAccessException from File.Copy, reach the caller, and both kinds leave
            // attachment.Path and FileType at whatever they held when the failure hit.
            try
            {
                var pathToThisProject = _applicationAgent.PathToProjectsMainDirectoryName();
                // CurrentTaskModel and its Project must be set here, since the task path and the
                // project ID both come from it.
                var pathToThisTask = GetPathToTask(CurrentTaskModel, CurrentTaskModel.Children);
                var pathToThisProjectDirectory = GetPathToProjectDirectory(pathToThisProject, CurrentTaskModel.Project.ID);

                // When no project directory is found, nothing is written and the attachment keeps
                // its original Path.
                if (pathToThisProjectDirectory != null)
                {
                    // With project directory P, task path T and attachment ID 42, this gives
                    // P\<tasks folder>\T\<attachments folder>\42. Because the folder belongs to a
                    // single attachment, it can be handed to DeleteContentOfDirectory before new
                    // content is written.
                    var documentsFolderPath = Path.Combine(pathToThisProjectDirectory,
                        Constants.PROJECT_FOLDER_TASKS, pathToThisTask, Constants.PROJECT_FOLDER_ATTACHMENTS,
                        attachment.ID.ToString());

                    // A new calendar attachment has no source file, so an empty CalendarNotes
                    // object is serialized to <guid>.xml inside the attachment folder.
                    if (string.IsNullOrEmpty(attachment.Path) && attachment.FileType == FileType.CalendarNotes)
                    {
                        var extensionOfFile = ".xml";
                        var guid = Guid.NewGuid().ToString();
                        // Path.GetFullPath normalizes the combined path into an absolute one for
                        // the serializer.
                        var destination = Path.GetFullPath(Path.Combine(documentsFolderPath, guid + extensionOfFile));

                        var newObject = new CalendarNotes();

                        // The folder is passed to DeleteContentOfDirectory before serializing, so
                        // whatever that call removes cannot include the file written next.
                        CommonHelper.DeleteContentOfDirectory(new DirectoryInfo(documentsFolderPath));

                        newObject.SerializeUseStreaming(destination, true);
                        // Setting FileAttributes.Normal drops attributes such as ReadOnly or
                        // Hidden from the new file.
                        File.SetAttributes(destination, FileAttributes.Normal);

                        // Only the file name is stored, which keeps Path non-rooted.
                        // GetAbsoluteAttachmentPath needs exactly that to join it back onto the
                        // attachment folder.
                        attachment.Path = guid + extensionOfFile;

                        // Both the bound UI model and the entity get the type, so a model built
                        // later from either one agrees.
                        CurrentAttachmentModel.FileType = FileType.CalendarNotes;
                        attachment.FileType = FileType.CalendarNotes;
                    }
                    else if (string.IsNullOrEmpty(attachment.Path) && attachment.FileType == FileType.TxtFile)
                    {
                        // Same steps as the calendar branch, but the serialized object is a
                        // TxtFileNotes.
                        var extensionOfFile = ".xml";
                        var guid = Guid.NewGuid().ToString();
                        var destination = Path.GetFullPath(Path.Combine(documentsFolderPath, guid + extensionOfFile));

                        var newObject = new TxtFileNotes();

                        CommonHelper.DeleteContentOfDirectory(new DirectoryInfo(documentsFolderPath));

                        newObject.SerializeUseStreaming(destination, true);
                        File.SetAttributes(destination, FileAttributes.Normal);

                        attachment.Path = guid + extensionOfFile;

                        CurrentAttachmentModel.FileType = FileType.TxtFile;
                        attachment.FileType = FileType.TxtFile;
                    }
                    else if (string.IsNullOrEmpty(attachment.Path) && attachment.FileType == FileType.OpinionPoll)
                    {
                        // Same steps again, this time serializing an OpinionPollSetting.
                        var extensionOfFile = ".xml";
                        var guid = Guid.NewGuid().ToString();
                        var destination = Path.GetFullPath(Path.Combine(documentsFolderPath, guid + extensionOfFile));

                        var newObject = new OpinionPollSetting();

                        CommonHelper.DeleteContentOfDirectory(new DirectoryInfo(documentsFolderPath));

                        newObject.SerializeUseStreaming(destination, true);
                        File.SetAttributes(destination, FileAttributes.Normal);

                        attachment.Path = guid + extensionOfFile;

                        CurrentAttachmentModel.FileType = FileType.OpinionPoll;
                        attachment.FileType = FileType.OpinionPoll;
                    }
                    else if (string.IsNullOrEmpty(attachment.Path) && attachment.FileType == FileType.FolderCommander)
                    {
                        // Creates an empty subdirectory named by a new GUID. Unlike the file
                        // branches, this one does not pass the folder to DeleteContentOfDirectory
                        // first.
                        var guid = Guid.NewGuid().ToString();
                        var destination = Path.GetFullPath(Path.Combine(documentsFolderPath, guid));

                        try
                        {
                            if (!Directory.Exists(destination))
                            {
                                var directoryInfo = Directory.CreateDirectory(destination);
                            }
                        }
                        catch (IOException exception)
                        {
                            // The IOException is logged here and rethrown. The outer catch then
                            // logs it again and swallows it, so Path and FileType stay unchanged.
                            _log.Error(exception.Message);
                            throw;
                        }

                        // Unlike the file branches, the full absolute path is stored.
                        // GetAbsoluteAttachmentPath returns FolderCommander paths as they are.
                        attachment.Path = destination;

                        CurrentAttachmentModel.FileType = FileType.FolderCommander;
                        attachment.FileType = FileType.FolderCommander;
                    }
                    else if (Path.IsPathRooted(attachment.Path))
                    {
                        // A rooted path is a file the user chose. The type is detected below from
                        // its extension or from a marker, and the file may be copied into the
                        // attachment folder first.
                        var extensionOfFile = "";
                        var guid = "";
                        var destination = "";

                        // Type detection runs on this value, not on extensionOfFile. The marker
                        // assignments below overwrite it for the listed types.
                        var extensionOfFileOther = Path.GetExtension(attachment.Path);

                        // File explorer, executable and folder commander attachments are not copied
                        // and keep their absolute path, which GetAbsoluteAttachmentPath hands back
                        // unchanged. For them guid and destination stay empty.
                        if (attachment.FileType != FileType.FileExplorer && attachment.FileType != FileType.Executable && attachment.FileType != FileType.FolderCommander)
                        {
                            // For example, a source C:\docs\report.docx gives the extension .docx
                            // and the destination <attachment folder>\<guid>.docx, and Path
                            // becomes "<guid>.docx".
                            extensionOfFile = Path.GetExtension(attachment.Path);
                            guid = Guid.NewGuid().ToString();
                            destination = Path.GetFullPath(Path.Combine(documentsFolderPath, guid + extensionOfFile));
                            var sourcePath = attachment.Path;

                            CommonHelper.DeleteContentOfDirectory(new DirectoryInfo(documentsFolderPath));
                            // The third argument lets File.Copy overwrite an existing file with
                            // the same name.
                            File.Copy(sourcePath, destination, true);
                            File.SetAttributes(destination, FileAttributes.Normal);
                            attachment.Path = guid + extensionOfFile;

                            // For HTML, the directory holding the source file and the attachment
                            // folder are passed to CommonHelper.Copy, but only when both
                            // directories exist.
                            if (attachment.FileType == FileType.HTML)
                            {
                                var sourcePath2 = Path.GetDirectoryName(sourcePath);
                                var destinationPath2 = Path.GetDirectoryName(destination);

                                if (Directory.Exists(sourcePath2) && Directory.Exists(destinationPath2))
                                {
                                    CommonHelper.Copy(sourcePath2, destinationPath2);
                                }
                            }
                        }

                        // For these types the real extension is replaced by a marker string, so
                        // Helper.FileIs receives the marker rather than the source file's
                        // extension.
                        if (attachment.FileType == FileType.FileExplorer)
                        {
                            extensionOfFileOther = ".FileExplorer";
                        }
                        if(attachment.FileType == FileType.CalendarNotes)
                        {
                            extensionOfFileOther = ".CalendarNotes";
                        }
                        if (attachment.FileType == FileType.TxtFile)
                        {
                            extensionOfFileOther = ".TxtFile";
                        }
                        if (attachment.FileType == FileType.OpinionPoll)
                        {
                            extensionOfFileOther = ".OpinionPoll";
                        }
                        if (attachment.FileType == FileType.FolderCommander)
                        {
                            extensionOfFileOther = ".FolderCommander";
                        }

                        // The else-if chain stops at the first match, so Word is tried before
                        // every other type. If no test matches, FileType keeps its previous value
                        // even though the file was already copied.
                        if (Helper.FileIs(extensionOfFileOther, FileType.Word))
                        {
                            try
                            {
                                // The XPS file uses the same GUID as the copy, so <guid>.docx sits
                                // next to <guid> plus the XPS extension constant in the same
                                // folder.
                                var pathToXpsFile = Path.GetFullPath(Path.Combine(documentsFolderPath, guid + Constants.XPS_DOCUMENT_EXTENSION));
                                //Is necessary, because office will use this file...
                                Thread.Sleep(333);

                                try
                                {
                                    // If the first converter throws anything, the second is tried
                                    // on the same source and target paths.
                                    Helper.ConvertWordToXps(destination, pathToXpsFile);
                                }
                                catch (Exception)
                                {
                                    try
                                    {
                                        Helper.ConvertWordDocumentToXPSDocument(destination, pathToXpsFile);
                                    }
                                    catch
                                    {
                                        // A failure of the fallback converter goes to the catch
                                        // below, which only logs a warning.
                                        throw;
                                    }
                                }
                            }
                            catch (Exception exception)
                            {
                                // A failed conversion does not stop the attachment; it is still
                                // typed as Word, just without an XPS copy.
                                _log.Warning("2704221916xWordCouldNotBeConvertedToXps" + exception.Message);
                            }

                            // The type is recorded whether or not the XPS file was produced.
                            CurrentAttachmentModel.FileType = FileType.Word;
                            attachment.FileType = FileType.Word;
                        }
                        else if (Helper.FileIs(extensionOfFileOther, FileType.Excel))
                        {
                            // Same two-step conversion as for Word, using the Excel converters and
                            // the same GUID-based XPS path.
                            try
                            {
                                var pathToXpsFile = Path.GetFullPath(Path.Combine(documentsFolderPath, guid + Constants.XPS_DOCUMENT_EXTENSION));
                                //Is necessary, because office will use this file...
                                Thread.Sleep(333);

                                try
                                {
                                    var pathToXps = Helper.ConvertEXCELToXpsFile(destination, pathToXpsFile);
                                }
                                catch (Exception)
                                {
                                    try
                                    {
                                        Helper.ConvertXLSXExcelDocumentToXPSDocument(destination, pathToXpsFile);
                                    }
                                    catch
                                    {
                                        throw;
                                    }
                                }
                            }
                            catch (Exception exception)
                            {
                                _log.Warning("2505222001xExcelCouldNotBeConvertedToXps" + exception.Message);
                            }
                            // As with Word, the type is set to Excel even when both converters
                            // failed.
                            CurrentAttachmentModel.FileType = FileType.Excel;
                            attachment.FileType = FileType.Excel;
                        }
                        else if (Helper.FileIs(extensionOfFileOther, FileType.XPS))
                        {
                            try
                            {
                            }
                            catch (Exception exception)
                            {
                                _log.Warning("2605220804xXPS" + exception.Message);
                            }
                            // XPS files need no conversion; only the type is recorded.
                            CurrentAttachmentModel.FileType = FileType.XPS;
                            attachment.FileType = FileType.XPS;
                        }
                        else if (Helper.FileIs(extensionOfFileOther, FileType.PowerPoint))
                        {
                            try
                            {
                                // Same two-step conversion as for Word, using the PowerPoint
                                // converters.
                                var pathToXpsFile = Path.GetFullPath(Path.Combine(documentsFolderPath, guid + Constants.XPS_DOCUMENT_EXTENSION));
                                //Is necessary, because office will use this file...
                                Thread.Sleep(333);

                                try
                                {
                                    var pathToXps = Helper.ConvertPowerPointToXpsFile(destination, pathToXpsFile);
                                }
                                catch(Exception)
                                {
                                    try
                                    {
                                        Helper.ConvertPowerPointToXps(destination, pathToXpsFile);
                                    }
                                    catch
                                    {
                                        throw;
                                    }
                                }
                            }
                            catch (Exception exception)
                            {
                                _log.Warning("2605220959xPowerPointCouldNotBeConvertedToXps" + exception.Message);
                            }
                            CurrentAttachmentModel.FileType = FileType.PowerPoint;
                            attachment.FileType = FileType.PowerPoint;
                        }
                        else if (Helper.FileIs(extensionOfFileOther, FileType.PDF))
                        {
                            try
                            {
                            }
                            catch (Exception exception)
                            {
                                _log.Warning("2605221150xPDF" + exception.Message);
                            }
                            // PDF files are kept as copied, with only the type recorded.
                            CurrentAttachmentModel.FileType = FileType.PDF;
                            attachment.FileType = FileType.PDF;
                        }
                        else if (Helper.FileIs(extensionOfFileOther, FileType.WWW, attachment.WwwAddress))
                        {
                            try
                            {
                            }
                            catch (Exception exception)
                            {
                                _log.Warning("2705221300xWWW" + exception.Message);
                            }
                            // The WWW test also receives attachment.WwwAddress, so it can match on
                            // the stored address rather than only on the extension.
                            CurrentAttachmentModel.FileType = FileType.WWW;
                            attachment.FileType = FileType.WWW;
                        }
                        else if (Helper.FileIs(extensionOfFileOther, FileType.OnlyPathToDirectory, attachment.WwwAddress))
                        {
                            try
                            {
                            }
                            catch (Exception exception)
                            {
                                _log.Warning("2705221300xOnlyPathToFileWithoutCopy" + exception.Message);
                            }
                            // OnlyPathToDirectory is detected with WwwAddress as well.
                            // GetAbsoluteAttachmentPath later resolves it from that address, not
                            // from Path.
                            CurrentAttachmentModel.FileType = FileType.OnlyPathToDirectory;
                            attachment.FileType = FileType.OnlyPathToDirectory;
                        }
                        else if (Helper.FileIs(extensionOfFileOther, FileType.FileExplorer))
                        {
                            try
                            {
                            }
                            catch (Exception exception)
                            {
                                _log.Warning("2705221830xFileExplorer" + exception.Message);
                            }
                            // FileExplorer attachments arrive here through the marker set earlier.
                            // They were not copied, so Path is still the user's absolute path.
                            CurrentAttachmentModel.FileType = FileType.FileExplorer;
                            attachment.FileType = FileType.FileExplorer;
                        }
                        else if (Helper.FileIs(extensionOfFileOther, FileType.Executable))
                        {
                            try
                            {
                            }
                            catch (Exception exception)
                            {
                                _log.Warning("2705222141xExecutableFile" + exception.Message);
                            }
                            // Executables are skipped by the copy step as well, so they too keep
                            // their absolute Path; they are detected by their real extension.
                            CurrentAttachmentModel.FileType = FileType.Executable;
                            attachment.FileType = FileType.Executable;
                        }
                        else if (Helper.FileIs(extensionOfFileOther, FileType.Foto))
                        {
                            try
                            {
                            }
                            catch (Exception exception)
                            {
                                _log.Warning("2805220846xFoto" + exception.Message);
                            }
                            // Image, HTML, music and video files keep the copied file as it is,
                            // with only the type recorded.
                            CurrentAttachmentModel.FileType = FileType.Foto;
                            attachment.FileType = FileType.Foto;
                        }
                        else if (Helper.FileIs(extensionOfFileOther, FileType.HTML))
                        {
                            try
                            {
                            }
                            catch (Exception exception)
                            {
                                _log.Warning("2805220846xasHTML" + exception.Message);
                            }
                            CurrentAttachmentModel.FileType = FileType.HTML;
                            attachment.FileType = FileType.HTML;
                        }
                        else if (Helper.FileIs(extensionOfFileOther, FileType.Music))
                        {
                            try
                            {
                            }
                            catch (Exception exception)
                            {
                                _log.Warning("2805221935xMusic" + exception.Message);
                            }
                            CurrentAttachmentModel.FileType = FileType.Music;
                            attachment.FileType = FileType.Music;
                        }
                        else if (Helper.FileIs(extensionOfFileOther, FileType.Video))
                        {
                            try
                            {
                            }
                            catch (Exception exception)
                            {
                                _log.Warning("2805221941xVideo" + exception.Message);
                            }
                            CurrentAttachmentModel.FileType = FileType.Video;
                            attachment.FileType = FileType.Video;
                        }
                        else if (Helper.FileIs(extensionOfFileOther, FileType.CalendarNotes))
                        {
                            try
                            {
                            }
                            catch (Exception exception)
                            {
                                _log.Warning("29052211315xCalendarNotes" + exception.Message);
                            }
                            // Calendar, text-note, poll and folder-commander entries with a rooted
                            // path reach these branches through the markers set earlier. Unlike
                            // the empty-path branches, calendar, text-note and poll files here
                            // have already been copied, not created blank.
                            CurrentAttachmentModel.FileType = FileType.CalendarNotes;
                            attachment.FileType = FileType.CalendarNotes;
                        }
                        else if (Helper.FileIs(extensionOfFileOther, FileType.TxtFile))
                        {
                            try
                            {
                            }
                            catch (Exception exception)
                            {
                                _log.Warning("29052214441315xTxtFile" + exception.Message);
                            }
                            CurrentAttachmentModel.FileType = FileType.TxtFile;
                            attachment.FileType = FileType.TxtFile;
                        }
                        else if (Helper.FileIs(extensionOfFileOther, FileType.OpinionPoll))
                        {
                            try
                            {
                            }
                            catch (Exception exception)
                            {
                                _log.Warning("29052211311xOpinionPoll" + exception.Message);
                            }
                            CurrentAttachmentModel.FileType = FileType.OpinionPoll;
                            attachment.FileType = FileType.OpinionPoll;
                        }
                        else if (Helper.FileIs(extensionOfFileOther, FileType.FolderCommander))
                        {
                            try
                            {
                            }
                            catch (Exception exception)
                            {
                                _log.Warning("0306220852xFolderCommander" + exception.Message);
                            }
                            CurrentAttachmentModel.FileType = FileType.FolderCommander;
                            attachment.FileType = FileType.FolderCommander;
                        }
                    }
                }
            }
            catch (IOException ioException)
            {
                // If File.Copy fails with an IOException, attachment.Path is still the rooted
                // source path when this returns.
                _log.Error(ioException.Message);
            }
        }

        /// <summary>
        /// Returns string.Empty when nothing resolves. Copied or created files are rebuilt from the
        /// attachment folder and checked for existence, while WWW, OnlyPathToDirectory,
        /// FileExplorer, Executable and FolderCommander come from stored values.
        /// </summary>
        private string GetAbsoluteAttachmentPath(AttachmentTask attachment)
        {
            var path = string.Empty;

            // Only non-empty relative paths are joined onto the attachment folder. Rooted paths
            // skip this block and leave path empty unless a type-specific rule below sets it.
            if (attachment != null && Path.IsPathRooted(attachment.Path) == false && String.IsNullOrEmpty(attachment.Path) == false)
            {
                // These three types are resolved from stored values further down, so no folder
                // lookup is made for them.
                if (attachment.FileType != FileType.OnlyPathToDirectory &&
                    attachment.FileType != FileType.WWW &&
                    attachment.FileType != FileType.FileExplorer)
                {
                    var pathToThisProject = _applicationAgent.PathToProjectsMainDirectoryName();
                    var pathToThisTask = GetPathToTask(CurrentTaskModel, CurrentTaskModel.Children);

                    var pathToThisProjectDirectory = GetPathToProjectDirectory(pathToThisProject, CurrentTaskModel.Project.ID);

                    if (pathToThisProjectDirectory != null)
                    {
                        // Builds the same folder as the copy method. For ID 42 and Path
                        // "<guid>.pdf", the result is <project>\<tasks folder>\<task>\<attachments
                        // folder>\42\<guid>.pdf.
                        var documentsFolderPath = Path.Combine(pathToThisProjectDirectory,
                            Constants.PROJECT_FOLDER_TASKS, pathToThisTask, Constants.PROJECT_FOLDER_ATTACHMENTS,
                            attachment.ID.ToString());

                        //Korzystam z metody Path.GetFullPath aby ścieżka mogła być dłuższa niż 255 znaków

                        path = Path.GetFullPath(Path.Combine(documentsFolderPath, attachment.Path));

                        // A missing file is logged and turned into an empty result, so callers see
                        // the same value as for an unresolved attachment.
                        if (!System.IO.File.Exists(path))
                        {
                            _log.Error("2804221957x The attachment(path to attachment): " + path + " does not exist");
                            path = string.Empty;
                        }
                    }
                }
            }

            // WWW attachments resolve to their stored address whatever Path holds.
            if (attachment.FileType == FileType.WWW)
            {
                path = attachment.WwwAddress;
            }

            // MIDDLE_TEXT is removed from the stored address, the same way
            // EditAttachmentCommandExecute removes it before editing.
            if(attachment.FileType == FileType.OnlyPathToDirectory)
            {
                path = attachment.WwwAddress.Replace(Constants.MIDDLE_TEXT, "");
            }
            else if (attachment.FileType == FileType.FileExplorer)
            {
                // FileExplorer, Executable and FolderCommander keep absolute paths, so these are
                // returned without an existence check.
                path = attachment.Path;
            }
            else if (attachment.FileType == FileType.Executable)
            {
                path = attachment.Path;
            }
            else if (attachment.FileType == FileType.FolderCommander)
            {
                path = attachment.Path;
            }

            return path;
        }

        /// <summary>
        /// Removes the attachment's files by passing its ID folder, with the extra true argument,
        /// to DeleteContentOfDirectory. DeleteAttachmentCommandExecute calls it before removing the
        /// database record.
        /// </summary>
        private void DeleteAttachmentInBinderDocumentFolderStructure(long attachmentID)
        {
            var pathToThisProject = _applicationAgent.PathToProjectsMainDirectoryName();
            var pathToThisTask = GetPathToTask(CurrentTaskModel, CurrentTaskModel.Children);

            var pathToThisProjectDirectory = GetPathToProjectDirectory(pathToThisProject, CurrentTaskModel.Project.ID);

            if (pathToThisProjectDirectory != null)
            {
                var documentsFolderPath = Path.Combine(pathToThisProjectDirectory,
                    Constants.PROJECT_FOLDER_TASKS, pathToThisTask, Constants.PROJECT_FOLDER_ATTACHMENTS,
                    attachmentID.ToString());

                // This call passes true, while the copy method makes the same call without that
                // argument.
                CommonHelper.DeleteContentOfDirectory(new DirectoryInfo(documentsFolderPath), true);
            }
        }

        /// <summary>
        /// Builds the same per-ID folder as the copy and delete methods and hands it to
        /// CreateDocumentsDirectory.
        /// </summary>
        private void SaveAttachmentInBinderFolderStructure(long attachmentID)
        {
            var pathToThisProject = _applicationAgent.PathToProjectsMainDirectoryName();
            var pathToThisTask = GetPathToTask(CurrentTaskModel, CurrentTaskModel.Children);

            var pathToThisProjectDirectory = GetPathToProjectDirectory(pathToThisProject, CurrentTaskModel.Project.ID);

            if (pathToThisProjectDirectory != null)
            {
                var documentsFolderPath = Path.Combine(pathToThisProjectDirectory,
                    Constants.PROJECT_FOLDER_TASKS, pathToThisTask, Constants.PROJECT_FOLDER_ATTACHMENTS,
                    attachmentID.ToString());

                CreateDocumentsDirectory(documentsFolderPath);
            }
        }

        /// <summary>
        /// Merges two sources. Name, type, flags and UpdatedDate come from the UI model, while
        /// CurrentTask, Path and WwwAddress come from the entity, whose Path the copy method may
        /// have replaced with the relative GUID name.
        /// </summary>
        private AttachmentTaskModel GetNewAttachmentModel(long attachmentID, AttachmentTaskModel currentAttachmentModel, AttachmentTask attachment)
        {
            // Both the creator and the updater are set to the logged-in user, and CreatedDate is
            // the current time.
            var attachmentModel =
            new AttachmentTaskModel
            {
                ID = attachmentID,
                Name = currentAttachmentModel.Name,
                CurrentTask = attachment.CurrentTask,
                FileType = currentAttachmentModel.FileType,
                UpdateddBy = CurrentLoggedUser,
                UpdatedDate = currentAttachmentModel.UpdatedDate,
                CreatedBy = CurrentLoggedUser,
                CreatedDate = DateTime.Now,
                IsVisibleForPublicForHelpDesk = currentAttachmentModel.IsVisibleForPublicForHelpDesk,
                IsEnabled = currentAttachmentModel.IsEnabled,
                Path = attachment.Path,
                WwwAddress = attachment.WwwAddress
            };
            return attachmentModel;
        }

        /// <summary>
        /// Every item in listView.Items must be an AttachmentTaskModel, or the foreach cast throws.
        /// Each item's Index must equal its position in Items, because that value is used to select
        /// and scroll.
        /// </summary>
        public void ScrollToAttachmentListViewIndex(ListView listView, long attachmentID)
        {
            foreach (AttachmentTaskModel item in listView.Items)
            {
                // The loop does not stop at the first match, so if two items share an ID the last
                // one stays selected.
                if (item.ID == attachmentID)
                {
                    listView.SelectedItem = listView.Items.GetItemAt(item.Index);
                    listView.ScrollIntoView(listView.Items[item.Index]);

                    // ContainerFromItem returns null when WPF has not generated a container for
                    // the item, hence the null check.
                    var container = listView.ItemContainerGenerator.ContainerFromItem(listView.SelectedItem) as ListViewItem;

                    // AllowDrop works as a marker for the current row;
                    // SetFocusOnCurrentAttachmentListViewItem sets it to false on every other row.
                    if (container != null) container.AllowDrop = true;

                    listView.ScrollIntoView(container);
                }
            }
        }

        #endregion

        /// <summary>
        /// Expects an AttachmentTaskModel. The buttons are reset first so that only the edit button
        /// ends up enabled.
        /// </summary>
        private void EditAttachmentCommandExecute(object attachmentObject)
        {
            ResetAllActiveAttachmentsButtons();
            IsEditAttachmentButtonEnabled = true;
            CurrentAttachmentModel = attachmentObject as AttachmentTaskModel;

            if (CurrentAttachmentModel.FileType == FileType.OnlyPathToDirectory)
            {
                // The address is shown for editing without MIDDLE_TEXT, matching what
                // GetAbsoluteAttachmentPath returns for this type.
                CurrentAttachmentModel.WwwAddress = CurrentAttachmentModel.WwwAddress.Replace(Constants.MIDDLE_TEXT, "");
            }
        }

        /// <summary>
        /// Gives the row at CurrentAttachmentModel.Index AllowDrop true and every other generated
        /// row false, then scrolls to that row.
        /// </summary>
        private void SetFocusOnCurrentAttachmentListViewItem(object userListView)
        {
            var listView = (ListView)userListView;

            //CurrentAttachmentModel can be null, because when attachments are empty this is null
            if (CurrentAttachmentModel == null)
                return;

            foreach (AttachmentTaskModel item in listView.Items)
            {
                if (item.Index != CurrentAttachmentModel.Index)
                {
                    // ContainerFromIndex gives null for rows without a generated container, so
                    // such rows are skipped.
                    var itemSechedule = (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(item.Index);

                    if (itemSechedule != null) itemSechedule.AllowDrop = false;
                }
            }

            var selcetedItem = (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(CurrentAttachmentModel.Index);

            if (selcetedItem != null) selcetedItem.AllowDrop = true;

            listView.ScrollIntoView(selcetedItem);
        }

        /// <summary>
        /// Order matters: the files are removed first, then the database record. Only after that
        /// are the task's collection and AttachmentModels updated, so the list changes only when
        /// the earlier steps did not throw.
        /// </summary>
        private void DeleteAttachmentCommandExecute(object obj)
        {
            CurrentAttachmentModel = obj as AttachmentTaskModel;

            try
            {
                ResetAllActiveAttachmentsButtons();
                DeleteAttachmentInBinderDocumentFolderStructure((CurrentAttachmentModel.ID));
                _manageDatabase.DeleteTaskAttachmentAsync(Convert.ToInt64(CurrentAttachmentModel.ID));
                _log.Info("The attachment /" + CurrentAttachmentModel.Name + "/ was deleted");

                // The task is reloaded, but the result is not used by the lines that follow.
                var task = _manageDatabase.GetTaskAsync(CurrentTaskModel.ID, false).Result;
                // The entry is found by ID, not by reference, because the task's Attachments
                // collection may hold other instances than AttachmentModels.
                CurrentTaskModel?.Attachments.Remove(CurrentTaskModel?.Attachments.Where(x => x.ID == CurrentAttachmentModel.ID).FirstOrDefault());
                AttachmentModels.Remove(CurrentAttachmentModel);
                // Raised explicitly so bindings to AttachmentModels refresh after the removal.
                OnPropertyChanged(nameof(AttachmentModels));
            }
            catch (Exception exception)
            {
                _log.Error(exception.Message);
            }
        }

        /// <summary>
        /// Disables both attachment buttons; each command then enables the one it needs.
        /// </summary>
        private void ResetAllActiveAttachmentsButtons()
        {
            IsAddAttachmentButtonEnabled = false;
            IsEditAttachmentButtonEnabled = false;
        }
    }
}
