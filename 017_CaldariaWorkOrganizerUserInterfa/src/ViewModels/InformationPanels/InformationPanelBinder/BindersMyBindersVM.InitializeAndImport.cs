/*
 * Builds the binder view model's commands, its version and attachment lists and its document
 * viewer state, and imports a folder tree from disk as binder documents with attachments. Import
 * runs in two steps. DirSearch first reads a directory into a FileImport tree, taking indexes and
 * main-file flags from the "__" parts of names. CreateDocumentsWithFilesFromImportedFiles then
 * walks that tree, creating a document for each folder and an attachment for each file, and passes
 * each new document's ID down to its subfolders. Across these calls the import shares view-model
 * state: CurrentDocumentItemModel, CurrentParentDocumentItemModel, CurrentAttachmentModel, the
 * _memory map of parent models and the counter used for ordinals. Viewer state is recomputed under
 * _lock for a given document, choosing an enabled main attachment the user is allowed to see.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Permissions.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Plugins;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Models.Attachment;
using Caldaria.WorkOrganizer.UserInterface.Models.Binder;
using Caldaria.WorkOrganizer.UserInterface.Models.Document;
using Caldaria.WorkOrganizer.UserInterface.Models.Verssion;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBinder.DialogWindows;
using System.IO;
using Binder = Caldaria.WorkOrganizer.CommonLayout.Database.Models.Binder;
using Newtonsoft.Json;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBinder
{
    partial class BindersMyBindersVM : BaseMvvmViewModel, IBindersMyBindersVM
    {
        #region PartialConstructor

        /// <summary>
        /// Creates the version commands lazily, so each RelayParameterCommand or RelayCommand is
        /// built only when its Lazy value is first read. None has a real execute condition, so all
        /// of them stay enabled, and the version buttons start in their reset state.
        /// </summary>
        private void InitializePartialConstructor()
        {
            _addVersionCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddVersionCommandExecute, () => true));
            _saveVersionCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SaveVersionCommandExecute, () => true));
            _cancelVersionCommand = new Lazy<ICommand>(() => new RelayCommand(CancelCommandExecute, () => true));
            _editVersionCommand = new Lazy<ICommand>(() => new RelayParameterCommand(EditVersionCommandExecute, () => true));
            _deleteVersionCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteVersionCommandExecute, () => true));
            ResetAllActiveVersionsButtons();
        }

        #endregion PartialConstructor

        #region Version

        #region Initialize

        /// <summary>
        /// Rebuilds VersionModels from the current document's versions, copying only the ID and the
        /// name. With no current document the existing list is left unchanged. A single change
        /// notification is raised once the whole list is refilled.
        /// </summary>
        private void InitializeVersionModels()
        {
            if (CurrentDocumentItemModel == null)
                return;

            VersionModels.Clear();

            foreach (Verssion verssion in CurrentDocumentItemModel?.Versions)
            {
                VersionModels.Add(new VersionModel()
                {
                    ID = verssion.ID,
                    VersionName = verssion.VersionName
                });
            }

            OnPropertyChanged(nameof(VersionModels));
        }

        #endregion Initialize

        #endregion Version

        #region Attachments

        #region Initialize
        /// <summary>
        /// Rebuilds the attachment list from the current document, skipping any attachment that
        /// UserCanEditAttachment rejects for its public-visibility flag. Each model gets a new
        /// ObservableCollection over the attachment's versions and an absolute path resolved
        /// through GetAbsoluteAttachmentPath. With no current document nothing changes.
        /// </summary>
        private void InitializeAttachmentModels()
        {
            if (CurrentDocumentItemModel == null)
                return;

            AttachmentModels.Clear();

            foreach (Attachment attachment in CurrentDocumentItemModel?.Attachments)
            {
                if (!UserCanEditAttachment(attachment.IsVisibleForPublic))
                    continue;

                _attachmentModels.Add(new AttachmentModel()
                {
                    ID = attachment.ID,
                    Name = attachment.Name,
                    FileType = attachment.FileType,
                    UpdateddBy = attachment.UpdateddBy,
                    UpdatedDate = attachment.UpdatedDate,
                    CreatedDate = attachment.CreatedDate,
                    CreatedBy = attachment.CreatedBy,
                    Versions = new ObservableCollection<Verssion>(attachment.Versions),
                    IsVisibleForPublicMembers = attachment.IsVisibleForPublic,
                    IsMainDocument = attachment.IsMainDocument,
                    IsEnabled = attachment.IsEnabled,
                    WwwAddress = attachment.WwwAddress,
                    Path = attachment.Path,
                    AbsolutePath = GetAbsoluteAttachmentPath(attachment),
                });
            }

            OnPropertyChanged(nameof(AttachmentModels));
        }

        /// <summary>
        /// Sets up the attachment commands lazily, then loads the binder types and resets the
        /// attachment buttons. Any exception here is logged rather than rethrown, so a failure in
        /// InitializeBinderTypes leaves the buttons unreset.
        /// </summary>
        private void InitializeAttachmentPartialConstructor()
        {
            try
            {
                _addAttachmentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddAttachmentCommandExecute, () => true));
                _saveAttachmentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SaveAttachmentCommandExecute, () => true));
                _cancelAttachmentCommand = new Lazy<ICommand>(() => new RelayCommand(CancelAttachmentCommandExecute, () => true));
                _editAttachmentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(EditAttachmentCommandExecute, () => true));
                _deleteAttachmentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteAttachmentCommandExecute, () => true));
                _selectAttachmentPathCommand = new Lazy<ICommand>(() => new RelayCommand(SelectAttachmentCommandExecute, () => true));
                _selectAttachmentFileExplorerPathCommand = new Lazy<ICommand>(() => new RelayCommand(SelectAttachmentFileExplorerPathCommandExecute, () => true));
                _controlPasteFileExplorerPathCommand = new Lazy<ICommand>(() => new RelayCommand(ControlPasteFileExplorerPathCommandCommandExecute, () => true));
                InitializeBinderTypes();
                ResetAllActiveAttachmentsButtons();
            }
            catch (Exception ex)
            {
                _log.Error("BindersMyBindersAttachmentsPartialVM.Constructor 1005202319231211 " + ex.Message, true);
            }
        }

        /// <summary>
        /// Takes the cache and download folders from the logged user's settings, and a null or
        /// empty setting falls back to the Personal folder. For example, a BinderCachePath of ""
        /// with a download path set gives CachePath as the Personal folder and DownloadPath as the
        /// setting. The shown version is reset to null, so the viewer starts without a version
        /// filter.
        /// </summary>
        private void InitializeDocumentViewerPartialConstructor()
        {
            _currentShowAttachmentVerssion = null;
            string pathToCache = null;
            string pathToDownload = null;

            UserSettings userSettings = CurrentLoggedUser.GetUserSettings();
            pathToCache = userSettings.BinderCachePath;
            pathToDownload = userSettings.BinderDownloadPath;

            if (!string.IsNullOrEmpty(pathToCache))
            {
                CachePath = pathToCache;
            }
            else
            {
                CachePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString();
            }

            if (!string.IsNullOrEmpty(pathToDownload))
            {
                DownloadPath = pathToDownload;
            }
            else
            {
                DownloadPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString();
            }

            _copyAllDocumentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnCopyAllAttachmentsCommandExecute, () => true));
        }

        /// <summary>
        /// Recomputes what the document viewer shows for the given document. The lock keeps
        /// concurrent calls from interleaving their property writes.
        /// </summary>
        private void InitalizeDocumentViewerOnCurrentDocumentItemModelChanged(DocumentItemModel value)
        {
            lock (_lock)
            {
                try
                {
                    // Clearing the path first means every early exit and every failure leaves the
                    // viewer with no path.
                    AbsolutePathToAttachmentDocumentViewer = string.Empty;

                    // The viewer shows nothing while a document is being edited, added, deleted or
                    // reordered, or when there is no document. These returns skip the two
                    // notifications at the end.
                    if (value == null || IsEditDocumentationButtonEnabled || IsAddDocumentationButtonActive || IsDeletingDocument || IsReorderingStructureOfTheDocument)
                    {
                        return;
                    }

                    Attachment attachmentToShow = null;

                    // Without a selected version, the first enabled main attachment is shown. With
                    // a version selected, only an enabled main attachment whose versions contain
                    // it qualifies, so a version that no main attachment holds shows nothing.
                    if (CurrentShowAttachmentVerssion == null)
                    {
                        attachmentToShow = value.Attachments.Where(x => x.IsEnabled && x.IsMainDocument)?.FirstOrDefault();
                    }
                    else
                    {
                        attachmentToShow = value.Attachments.Where(x => x.IsEnabled && x.IsMainDocument && x.Versions.Contains(CurrentShowAttachmentVerssion))?.FirstOrDefault();
                    }

                    // Access is denied when the chosen attachment is hidden from the user, or when
                    // the document's own public flag hides it, even if no attachment was found.
                    // The warning is logged only when an attachment existed.
                    if ((attachmentToShow != null && !UserCanSeeAttachment(attachmentToShow.IsVisibleForPublic)) || !UserCanSeeAttachment(value.PrivateDocumentIsVisibleForPublicMembers))
                    {
                        CurrentAttachementToShow = null;
                        PathToDocumentCacheDocumentViewer = GetPathToDocumentCache();
                        FileTypeOfAttachmentDocumentViewer = FileType.None;
                        AbsolutePathToAttachmentDocumentViewer = string.Empty;
                        if (attachmentToShow != null)
                            _log.Warning("You are not allowed to see the attachement. You must be a member.", true);
                        return;
                    }

                    // Both visibility checks have already passed at this point, so this branch
                    // runs whenever an attachment was found. It also marks the matching attachment
                    // model as selected.
                    if (attachmentToShow != null && UserCanSeeAttachment(attachmentToShow.IsVisibleForPublic) && UserCanSeeAttachment(value.PrivateDocumentIsVisibleForPublicMembers))
                    {
                        CurrentAttachementToShow = attachmentToShow;
                        PathToDocumentCacheDocumentViewer = GetPathToDocumentCache();
                        FileTypeOfAttachmentDocumentViewer = GetAttachmentType(attachmentToShow);
                        AbsolutePathToAttachmentDocumentViewer = GetAbsoluteAttachmentPath(attachmentToShow);
                        AttachmentModel attachment = AtachmentModelsOfCurrentDocument?.FirstOrDefault(x => x.ID == attachmentToShow.ID);
                        if (attachment != null)
                            attachment.IsItemSelected = true;
                    }
                }
                catch (Exception)
                {
                    // Any failure while resolving the attachment resets the path and the type, so
                    // the viewer is left showing no file.
                    AbsolutePathToAttachmentDocumentViewer = string.Empty;
                    FileTypeOfAttachmentDocumentViewer = FileType.None;
                }

                OnPropertyChanged(nameof(AbsolutePathToAttachmentDocumentViewer));
                OnPropertyChanged(nameof(FileTypeOfAttachmentDocumentViewer));
            }
        }

        #endregion Initialize

        #region Partial Methods

        /// <summary>
        /// Only folder entries at this level are processed, so loose files in the given list are
        /// not imported. For each folder it creates a document, points every subfolder at the new
        /// document's ID, stores each file as an attachment of that document, then recurses into
        /// the subfolders. A failure is logged and ends only the current level, because each
        /// recursion has its own catch.
        /// </summary>
        public void CreateDocumentsWithFilesFromImportedFiles(List<FileImport> fileImports)
        {
            try
            {
                List<FileImport> folders = fileImports.Where(x => x.IsFolderAnotherwiseFile)?.ToList();

                foreach (var folder in folders)
                {
                    // counter is a shared field that rises once per created folder, so ordinals
                    // keep increasing across the whole tree instead of restarting per level. For
                    // root folders A and B, where A holds C, A gets n, C gets n+1 and B gets n+2.
                    long newDocumentID = CreateDocumentFromImportedDirectory(folder, counter++);
                    List<FileImport> subFolders = folder.ChildrenFiles.Where(x => x.IsFolderAnotherwiseFile)?.ToList();

                    foreach (var file in subFolders)
                    {
                        // This must happen before the recursive call below, which reads
                        // BinderDocumentParentID to attach each subfolder to this document.
                        file.BinderDocumentParentID = newDocumentID;
                    }

                    List<FileImport> files = folder.ChildrenFiles.Where(x => !x.IsFolderAnotherwiseFile)?.ToList();

                    foreach (var file in files)
                    {
                        // Each file starts from a fresh CurrentAttachmentModel, so the previous
                        // file's model is not reused.
                        CurrentAttachmentModel = new AttachmentModel();
                        SaveAttachmentFromFileImport(file, newDocumentID);
                    }

                    // The subfolder list is rebuilt here from ChildrenFiles and holds the same
                    // entries whose parent IDs were set above.
                    CreateDocumentsWithFilesFromImportedFiles(folder.ChildrenFiles.Where(x => x.IsFolderAnotherwiseFile)?.ToList());
                }
            }
            catch (Exception)
            {
                _log.Error("Can not create folder structure with attachments(files)", true);
            }
        }

        /// <summary>
        /// Stores one attachment for an imported file. When the dialog asks to take over only
        /// paths, the attachment becomes a WWW link whose Path and WwwAddress both hold the
        /// prefixed source path. Otherwise its type comes from the file extension and no address is
        /// set. Imported attachments are enabled, hidden from public members, and main only when
        /// the file name flagged them.
        /// </summary>
        private void SaveAttachmentFromFileImport(FileImport file, long newDocumentID)
        {
            try
            {
                Attachment newAttachment = new Attachment()
                {
                    Name = file.Name.Trim(),
                    FileType = _dialogResult.OvertakeOnlyPathsToFiles == true ? FileType.WWW : Caldaria.WorkOrganizer.UserInterface.Common.Helper.GetFileType(Path.GetExtension(file.PathToFile), file.PathToFile),
                    UpdateddBy = CurrentLoggedUser,
                    CreatedBy = CurrentLoggedUser,
                    CreatedDate = DateTime.Now,
                    UpdatedDate = DateTime.Now,
                    CurrentDocument = _manageDatabase.GetDocumentAsync(newDocumentID, false).Result, 
                    IsVisibleForPublic = false,
                    IsMainDocument = file.IsMainFile,
                    IsEnabled = true,
                    Path = _dialogResult.OvertakeOnlyPathsToFiles == true ? $":exampleprefix:{file.PathToFile}" :file.PathToFile,
                    WwwAddress = _dialogResult.OvertakeOnlyPathsToFiles == true ? $":exampleprefix:{file.PathToFile}" : "",
                };

                // The steps run in this order: insert the row, register it in the binder folder
                // structure by the attachment's ID, copy the file and set its relative path, then
                // write that path back with an update. The insert and the document lookup block on
                // Result. Any failure is logged with the file path, and the caller's loop goes on
                // with the next file.
                long newAttachmentID = _manageDatabase.AddAttachmentAsync(newAttachment).Result;

                SaveAttachmentInBinderFolderStructure(newAttachment.ID);

                CopyAttachmentToFolderAndWriteRelativePathToDatabase(newAttachment);
                _manageDatabase.UpdateAttachmentAsync(newAttachment);
            }
            catch (Exception ex)
            {
                _log.Error("Can not import file " + file?.PathToFile + " " + ex.Message, true);
            }
        }

        /// <summary>
        /// Creates one binder document for an imported folder and returns its database ID. _memory
        /// caches parent models by ID and keeps the first model stored for each ID, so every folder
        /// that shares a parent points at the same parent model. The new document becomes
        /// CurrentDocumentItemModel, which lets a following folder whose parent is this document
        /// reuse it as its parent model.
        /// </summary>
        private long CreateDocumentFromImportedDirectory(FileImport directory, int counter)
        {
            // The current document is used as the parent only when it already is the imported
            // parent; otherwise a separate model carrying the parent ID is used.
            CurrentParentDocumentItemModel = CurrentDocumentItemModel != null && CurrentDocumentItemModel.ID == directory.BinderDocumentParentID ? CurrentDocumentItemModel : new DocumentItemModel() { ID = directory.BinderDocumentParentID };
            CurrentParentDocumentItemModel.ID = directory.BinderDocumentParentID;
            
            if (!_memory.ContainsKey(directory.BinderDocumentParentID))
                _memory.Add(directory.BinderDocumentParentID, CurrentParentDocumentItemModel);

            DocumentItemModel document = new DocumentItemModel()
            {
                Binder = SelectedBinderNow,
                Name = directory.Name,
                Index = directory.Index,
                Ordinal = counter,
                Parent = _memory.Keys.Contains(directory.BinderDocumentParentID) ? _memory[directory.BinderDocumentParentID] : CurrentParentDocumentItemModel,
                CurrentLoggedUserID = CurrentLoggedUser.ID,
                UserCanOpenAndEditDocumentDirectInBinder = _managePermissions.UserCanOpenAndEditDocumentDirectInBinder,
                IsVirtual = false,
                IsArchived = false,
                FontColor = ColorDocumentType.Black,
                NumberCommonKey = null,
                Responsible = CurrentLoggedUser,
                FontIsBold = true,
                AllowComments = false,
                PrivateDocumentIsVisibleForPublicMembers = false,
                Description = string.Empty,
                Tags = string.Empty,
                NotificationShowLevelType = NotificationShowLevelType.Visible,
                Password = string.Empty,
            };

            // The parent is passed as a bare model that carries only its ID. The returned ID is
            // written back to the document before the folder structure is saved with it.
            long newDocumentID = AddNewDocumentIntoDatabase(new DocumentItemModel() { ID = directory.BinderDocumentParentID }, document);
            document.ID = newDocumentID;
            SaveDocumentInFolderStructure(newDocumentID, document);

            CurrentDocumentItemModel = document;

            return newDocumentID;
        }

        /// <summary>
        /// Reads a directory into a FileImport tree. A folder named "Plans__A1" gives the name
        /// "Plans" and the index "A1", and a name without "__" gives an empty index. Files come
        /// first in ChildrenFiles, then subfolders in descending path order, because the ascending
        /// sort is reversed: "a", "b", "c" are visited as "c", "b", "a". On failure the folder
        /// built so far is returned, which is null if the error came before the folder was created.
        /// </summary>
        public FileImport DirSearch(string sDir)
        {
            FileImport folder = null;

            try
            {
                string directoryName = Path.GetFileName(sDir);
                string[] directoryNameSplited = directoryName.Split(new string[] { "__" }, StringSplitOptions.RemoveEmptyEntries);

                string name = directoryNameSplited[0];
                string index = (directoryNameSplited != null && directoryNameSplited.Length > 1) ? directoryNameSplited[1] : "";

                folder = new FileImport() { IsFolderAnotherwiseFile = true, Name = name, Index = index, PathToFile = sDir};
                List<string> directoryFiles = GetDirectoryFiles(sDir);

                foreach (var item in directoryFiles)
                {
                    string fileName = Path.GetFileName(item);
                    string[] fileNameSplited = fileName.Split(new string[] { "__" }, StringSplitOptions.RemoveEmptyEntries);

                    string attachmentName = fileNameSplited[0];
                    // File names follow "name__flag", where the flag before the extension is read
                    // as a boolean: "plan__true.pdf" splits into "plan" and "true.pdf", and "true"
                    // marks a main file. A flag that is not a boolean, or a name without "__",
                    // gives a file that is not main.
                    bool isMain = (fileNameSplited != null && fileNameSplited.Length > 1) ? (bool.TryParse(Path.GetFileNameWithoutExtension(fileNameSplited[1]).Trim(), out bool parsedIsMain) && parsedIsMain) : false;

                    FileImport file = new FileImport() { IsFolderAnotherwiseFile = false, Name = attachmentName, PathToFile = item, IsMainFile = isMain };
                    folder.ChildrenFiles.Add(file);
                }

                // Each child search catches its own failures and returns a partial result, so one
                // unreadable subfolder does not stop its siblings.
                foreach (string dir in Directory.GetDirectories(sDir)?.OrderBy(x => x)?.Reverse()?.ToList())
                {
                    folder.ChildrenFiles.Add(DirSearch(dir));
                }
            }
            catch (System.UnauthorizedAccessException)
            {
                _log.Warning("No permission:: " + sDir, true);
            }
            catch (Exception)
            {
                _log.Error("Can not import folder structure", true);
            }

            return folder;
        }

        /// <summary>
        /// Lists only the files directly inside the directory. A filter such as "*.pdf;*.docx" is
        /// split on ";" and each pattern is searched separately, so results are grouped by pattern
        /// and a file that matches two patterns appears twice. A null or empty filter lists every
        /// file. An empty path logs an error and returns null.
        /// </summary>
        private List<string> GetDirectoryFiles(string directoryPath)
        {
            var pathToDirectory = directoryPath;

            if (!string.IsNullOrEmpty(pathToDirectory))
            {
                var patterns = _dialogResult.FileExtensionImportFilter?.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries)?.ToArray();

                if (patterns != null && patterns.Any())
                {
                    return patterns.SelectMany(pattern => Directory.GetFiles(pathToDirectory, pattern, SearchOption.TopDirectoryOnly)).ToList();
                }
                else
                {
                    return Directory.GetFiles(pathToDirectory)?.ToList();
                }
            }
            else
            {
                _log.Error("Select a directory to restore", true);
                return null;
            }
        }

        #endregion Partial Methods

        #endregion Attachments

        #region Comments 

        #region Initialize

        /// <summary>
        /// Creates the comment commands lazily and starts with no new comments flagged.
        /// </summary>
        private void InitializeCommentsPartialConstructor()
        {
            _addNewDocumentCommentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnAddNewDocumentCommentCommandExecute, () => true));
            _refreshDocumentCommentsCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnRefreshDocumentCommentsCommandExecute, () => true));
            _deleteDocumentCommentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnDeleteDocumentCommentCommandCommandExecute, () => true));
            _answerDocumentCommentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnAnswerDocumentCommentCommandExecute, () => true));
            DocumentHasGotNewComments = false;
        }

        #endregion Initalize

        #endregion Comments

        #region CommandMethodsExecutes

        /// <summary>
        /// Forwards the command to PreviewMouseLeftButtonDown with a null sender and null event
        /// arguments, so that handler must accept both being null.
        /// </summary>
        private void OnImportFolderStructureCommandExecute(object obj)
        {
            PreviewMouseLeftButtonDown(null, null);
        }

        #endregion CommandMethodsExecutes

        #region Partial Methods

        /// <summary>
        /// Users with the System role always count as owners, and other users count only when their
        /// ID matches one of the binder's owners. An empty owner list therefore admits only System
        /// users.
        /// </summary>
        private bool CurrentUserIsOwnerOrService(Binder binder, User currentLoggedUser)
        {
            if (currentLoggedUser.Role == UserRole.System)
                return true;

            foreach (var user in binder.Owners)
                if (user.ID == currentLoggedUser.ID)
                    return true;

            return false;
        }

        #endregion Partial Methods
    }
}
