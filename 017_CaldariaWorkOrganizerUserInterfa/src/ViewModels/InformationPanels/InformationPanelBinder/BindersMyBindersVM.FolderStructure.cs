/*
 * Exports a binder's document subtree to a folder tree on disk and imports a folder tree back
 * under a selected document, alongside the constructor that wires the view model's services and
 * commands. Export begins in the mouse handler: after the user confirms the dialog, its result is
 * stored in _dialogResult, and ExportDocumentWithChildren recurses through the children, creating
 * one folder per document and copying matching attachments into it. Folder names come from ID,
 * name and index, and file names end in "__True" or "__False", which is the pattern the import
 * side splits on. Import reads the chosen folder through DirSearch, attaches the top folders to
 * the selected document and builds documents from them. Both flows share _dialogResult, whose
 * Result is set back to false after each dialog; export also uses _sourceDocumentID, which must be
 * null when a new export starts.
 */
using Autofac;
using GalaSoft.MvvmLight.Command;
using MimeKit;
using MvvmDialogs;
using Newtonsoft.Json;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Permissions.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Process.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Models.Binder;
using Caldaria.WorkOrganizer.UserInterface.Models.Document;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBinder.DialogWindows;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBinder
{
    internal partial class BindersMyBindersVM : BaseMvvmViewModel, IBindersMyBindersVM
    {
        private string commentText = string.Empty;

        private Attachment _currentAttachementToShow = null;

        private BinderModel _binderModel = new BinderModel();

        /// <summary>
        /// Set by the first ExportDocumentWithChildren call of an export and cleared by the export
        /// handler afterwards; GetExportPathSegments stops climbing parents at this ID.
        /// </summary>
        long? _sourceDocumentID = null;

        /// <summary>
        /// Holds the last confirmed export or import dialog result (target or source path,
        /// extension filter, folder mode). Both flows read it during their recursion, so it must be
        /// assigned before the recursion starts.
        /// </summary>
        private DialogResultW _dialogResult = null;

        /// <summary>
        /// Reset to 0 by the import handler just before documents are created from the imported
        /// folders.
        /// </summary>
        private int counter = 0;

        /// <summary>
        /// Replaced with an empty dictionary at the start of every import, so entries from an
        /// earlier import are not carried over.
        /// </summary>
        private Dictionary<long, DocumentItemModel> _memory = new Dictionary<long, DocumentItemModel>();

        private BindersMyBindersUC _bindersMyBindersUC = null;

        #region Constructor

        /// <summary>
        /// Only the managaDatabase argument is stored in _manageDatabase. The whole body sits in
        /// one try block, so an exception at any step skips every assignment after it and is only
        /// logged.
        /// </summary>
        public BindersMyBindersVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject,
            IManageDatabase managaDatabase, IManageConfiguration manageConfiguration, ILog log,
            IManageDatabase manageDatabase, INavigationManager navigationManager, IDialogService dialogService,
            IManageAlarm manageAlarm, IManagePermissions managePermissions, ICommandPanelBinderVM commandPanelBinderVM,
            IManageProcess manageProcess,IComponentContext container,IManageEventManager manageEventManager) : base(applicationAgent, manageObservableObject)
        {
            try
            {
                _manageDatabase = managaDatabase;
                _applicationAgent = applicationAgent;
                _navigationManager = navigationManager;
                _log = log;
                _dialogService = dialogService;
                _manageAlarm = manageAlarm;
                _managePermissions = managePermissions;
                _commandPanelBinderVM = commandPanelBinderVM;
                _manageProcess = manageProcess;
                _container = container;
                _manageEventManager = manageEventManager;
                // The handler is attached to the event manager here, so this view model is
                // referenced by that manager for as long as the subscription lasts.
                _manageEventManager.ApplicationClosed += _manageEventManager_ApplicationClosed;
                IsSwitchAddingOrderAscOrDescEnabled = false;
                // Blocks on the task's Result until the user is loaded. If CurrentUserID has no
                // value, .Value throws, the catch logs it, and none of the commands below are
                // created.
                CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;
                // Each Lazy builds its RelayCommand only the first time its Value is read. Every
                // CanExecute here returns true, so enabling and disabling is left to properties
                // such as the button flags.
                _goToBindersCommand = new Lazy<ICommand>(() => new RelayCommand(GoToBindersCommandExecute, () => true));
                _addOrRemoveUserFromBinderCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddOrRemoveUserFromBinderCommandExecute, () => true));
                _addUserToEditorsCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddUserToEditorsCommandExecute, () => true));
                _userFollowsOrUnfollowsBinderCommand = new Lazy<ICommand>(() => new RelayParameterCommand(UserFollowsOrUnfollowsBinderCommandExecute, () => true));
        
                _addNewDocumentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddNewDocumentCommandExecute, () => true));

                _saveDocumentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SaveAddEditDocumentCommandExecute, () => true));

                _editDocumentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnEditDocumentCommandExecute, () => true));

                _deleteDocumentItemCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteDocumentItemCommandExecute, () => true));

                _upDocumentItemCommand = new Lazy<ICommand>(() => new RelayParameterCommand(UpDocumentItemCommandExecute, () => true));

                _downDocumentItemCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DownDocumentItemCommandExecute, () => true));

                _lockUnlockDocumentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(LockUnlockDocumentCommandExecute, () => true));

                _refreshDocumentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(RefreshDocumentCommandExecute, () => true));

                _cancelDocumentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(CancelDocumentCommandExecute, () => true));

                _filterCommand = new Lazy<ICommand>(() => new RelayCommand(FilterCommandExecute, () => true));
                _hideOrShowBinderCommand = new Lazy<ICommand>(() => new RelayCommand(OnHideOrShowBinderCommandExecute, () => true));

                _showAdditionalMenuInBinderCommand = new Lazy<ICommand>(() => new RelayCommand(OnShowAdditionalMenuInBinderCommandExecute, () => true));

                _findDocumentsCommand = new Lazy<ICommand>(() => new RelayCommand(FindDocumentsCommandExecute, () => true));

                _refreshBinderCommand = new Lazy<ICommand>(() => new RelayCommand(RefreshBinderCommandExecute, () => true));

                _changeFocusButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ChangeFocusButtonExecute, () => true));

                _selectedTreeViewItemClickedPreviewCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SelectedTreeViewItemPreviewClickedCommandExecute, () => true));

                _selectedTreeViewItemClickedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SelectedTreeViewItemClickedCommandExecute, () => true));

                _openDocumentDirectCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OpenDocumentDirectCommandExecute, () => true));

                _versionComboBoxChangedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnVersionComboBoxChangedByClickCommandExecute, () => true));

                _selectedAttachmentOfCurrentDocumentChangedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnSelectedAttachmentOfCurrentDocumentChangedCommandExecute, () => true));

                _downloadDocumentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnDownloadDocumentCommandExecute, () => true));

                _uploadDocumentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnUploadDocumentCommandExecute, () => true));

                _openDirectDocumentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnOpenDirectDocumentCommandExecute, () => true));

                _saveDocumentDirectCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SaveDocumentDirectCommandExecute, () => true));

                _copyDocumentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnCopyCommandExecute, () => true));

                _documentHistoryCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnHistoryDocumentCommandExecute, () => true));

                _copyLinkOfDocumentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnCopyLinkOfDocumentCommandExecute, () => true));

                _importFolderStructureCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnImportFolderStructureCommandExecute, () => true));

                _addNewNewsCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddNewNewsCommandExecute, () => true));

                _switchAddingOrderAscOrDescCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnSwitchAddingOrderAscOrDescCommandExecute, () => true));

                _openBinderInNewWindowCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnOpenBinderCommandCommandExecute, () => true));

                // The partial initializers run after all commands exist, so they can rely on the
                // fields assigned above; _lock is taken from the application agent last.
                InitializePartialConstructor();
                InitializeAttachmentPartialConstructor();
                InitializeDocumentViewerPartialConstructor();
                InitializeCommentsPartialConstructor();
                _lock = _applicationAgent.CommonLock;
            }
            catch (Exception e)
            {
                _log.Error("BindersMyBindersVM.Constructor 10052023192312 " + e.Message);
            }
        }

        #endregion Constructor

        /// <summary>
        /// Starts an export below the selected document. A user who is neither owner nor service
        /// gets an error logged but still sees the dialog with that flag, and a confirmed dialog
        /// then writes nothing.
        /// </summary>
        public void PreviewMouseLeftButtonDownExportStructure(object sender, MouseButtonEventArgs e)
        {
            if (CurrentDocumentItemModel == null)
            {
                _log.Warning("Select one item (below the item the structure will be exported)");
                return;
            }
            // Any document edit in progress is cancelled before the export changes
            // CurrentDocumentItemModel.
            CancelDocumentCommandExecute(null);
            bool currentUserIsOwnerOrService = CurrentUserIsOwnerOrService(SelectedBinderNow, CurrentLoggedUser);
            if (currentUserIsOwnerOrService == false)
            {
                _log.Error("You must be owner of the binder to EXPORT the structure." +
                    "Only binder owner or service can export the structure");
            }

            using (ExportFolderStructureW exportFolderStructureW = new ExportFolderStructureW(CurrentDocumentItemModel.Name, currentUserIsOwnerOrService))
            {
                exportFolderStructureW.ShowDialog();
                if (exportFolderStructureW._dialogResult.Result == true)
                {
                    // Cleared before recursion so that ExportDocumentWithChildren records the
                    // chosen document as the path root, not an ID left from an earlier run.
                    _sourceDocumentID = null;
                    System.Windows.Input.Mouse.OverrideCursor = Cursors.Wait;
                    if (currentUserIsOwnerOrService == true)
                    {
                        _log.Info("Export started");
                        _dialogResult = exportFolderStructureW._dialogResult;
                        // The recursion reassigns CurrentDocumentItemModel to each visited
                        // document, so afterwards it points at the last document exported, not the
                        // one the user selected.
                        ExportDocumentWithChildren(CurrentDocumentItemModel);
                        IsEditDocumentationButtonEnabled = false;
                        IsAddDocumentationButtonActive = false;
                    }
                    System.Windows.Input.Mouse.OverrideCursor = null;
                }
            }
            // Resetting Result keeps a confirmed result from an earlier dialog from being read as
            // confirmed later; this runs even when the dialog was cancelled.
            if (_dialogResult != null)
            {
                _dialogResult.Result = false;
            }

            // This must be cleared so the next export records its own starting document in
            // ExportDocumentWithChildren.
            _sourceDocumentID = null;

            // Logged on every exit after the dialog, including a cancelled dialog or a non-owner
            // user.
            _log.Info("Export finished");
        }

        /// <summary>
        /// Writes one folder for document under the export path, copies its attachments into it,
        /// then recurses into the children. Each call has its own try block, so a failure in one
        /// document skips that document's remaining files and subtree, while its siblings and
        /// ancestors carry on.
        /// </summary>
        public void ExportDocumentWithChildren(DocumentItemModel document)
        {
            try
            {
                CurrentDocumentItemModel = document;
                // The first call records the starting document. GetExportPathSegments stops climbing
                // parents at this ID, so exported paths begin at the chosen item and not at the
                // binder root.
                if (_sourceDocumentID == null)
                {
                    _sourceDocumentID = CurrentDocumentItemModel.ID;
                }
                string pathToDocumentString = GetExportPathToDocument(document);
                pathToDocumentString = pathToDocumentString.Trim();
                string directoryInExport = Path.Combine(_dialogResult.PathToExportFolderName, pathToDocumentString);
                // CreateDirectory makes every missing folder along the path and does nothing if
                // the folder already exists, so parents and repeated exports need no special
                // handling.
                Directory.CreateDirectory(directoryInExport);
                
                var files = document.Attachments;
                // The filter is a ";"-separated list with empty entries removed. A null or empty
                // filter leaves searchPatterns null or empty, and then every attachment is copied.
                string[] searchPatterns = _dialogResult.FileExtensionImportFilter?.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries).ToArray();

                foreach (Attachment file in files)
                {
                    if(searchPatterns != null && searchPatterns.Any())
                    {
                        if(FileNameMatchesPattern(searchPatterns, file) == false)
                        {
                            continue;
                        }
                    }
                    // For Name "Report.pdf", Path "x.pdf" and IsMainDocument true, removing ".pdf"
                    // and the reserved characters gives "Report", and the result is
                    // "Report__True.pdf". GetImportedFilesMainFolder later splits on "__" and
                    // reads "True" back as the main-file flag. Every occurrence of the extension
                    // text in the name is removed, not only a trailing one.
                    string fileNameInExport = (string.IsNullOrEmpty(Path.GetExtension(file.Path)) ? file.Name : file
                        .Name.Replace(Path.GetExtension(file.Path), "")).Trim().
                        Replace("<", "").Replace(">", "").Replace(".", "").Replace(":", "").Replace(";", "").Replace("\"", "").
                        Replace("/", "").Replace("\\", "").Replace("|", "").Replace("?", "").Trim()
                        + "__" + file.IsMainDocument.ToString() + Path.GetExtension(file.Path);
                    string fileNameInExportFull = Path.Combine(directoryInExport, fileNameInExport);
                    string sourceFilePath = GetAbsoluteAttachmentPath(file);
                    // Attachments whose resolved source file is missing are skipped without a log
                    // entry; File.Copy overwrites an existing file of the same name.
                    if (System.IO.File.Exists(sourceFilePath))
                    { 
                        File.Copy(sourceFilePath, fileNameInExportFull, true);
                    }
                }
                
                // OrderBy followed by Reverse visits children newest first by CreatedDate, so that
                // order decides which document CurrentDocumentItemModel holds at the end.
                foreach (DocumentItemModel subdocument in document.Children.OrderBy(x => x.CreatedDate).Reverse())
                {
                    ExportDocumentWithChildren(subdocument);
                }
            }
            catch (UnauthorizedAccessException)
            {
                _log.Warning("No permission:: ");
            }
            catch (Exception)
            {
                _log.Error("Can not export folder structure");
            }
        }

        /// <summary>
        /// Matching is a plain substring test on the attachment name, not a wildcard pattern.
        /// ".pdf" matches "a.pdf" and also "a.pdf.old", and the comparison is case-sensitive, so
        /// ".PDF" does not match "a.pdf".
        /// </summary>
        private static bool FileNameMatchesPattern(string[] searchPatterns, Attachment file)
        {
            foreach (string pattern in searchPatterns)
            {
                if (file.Name.Contains(pattern))
                {
                    return true;
                }
            }
            return false;
        }

         
        /// <summary>
        /// GetExportPathSegments builds the segments from the child up to the ancestor, separated by "/".
        /// Reversing them puts the ancestor first. Example: "12_Child__2/5_Root__1/" becomes
        /// "5_Root__1\12_Child__2\". Empty segments, including the one after the trailing "/", are
        /// left out.
        /// </summary>
        private string GetExportPathToDocument(DocumentItemModel documetItemModel)
        {
            string pathToDocumentString = GetExportPathSegments(documetItemModel);
            List<string> pathToDocumentStringList = pathToDocumentString.Split('/').AsEnumerable().Reverse().ToList();
            // Each kept segment is followed by "\\", so the returned path ends in a separator; the
            // caller trims it and passes it to Path.Combine.
            string finalPathOfDocument = string.Empty;
            foreach (string folder in pathToDocumentStringList)
            {
                if(!string.IsNullOrEmpty(folder.Trim()))
                finalPathOfDocument = finalPathOfDocument + folder + "\\";
            }
            return finalPathOfDocument;
        }

        /// <summary>
        /// Builds one "ID_Name__Index/" segment for documentItem and recurses into its parent. It
        /// stops at the document whose ID equals _sourceDocumentID, or at a document with no
        /// parent, so the source document's own segment is the last one added.
        /// </summary>
        private string GetExportPathSegments(DocumentItemModel documentItem)
        {
            string documentItemString = string.Empty;
            string itemName = documentItem?.Name;
            // The name is cut to its first 24 characters before reserved characters are removed.
            if (itemName.Length > 24)
            {
                itemName = itemName.Substring(0, 24);
            }
            string indexString = documentItem?.Index;
            if (indexString?.Length > 4)
            {
                indexString = indexString.Substring(0, 4);
            }
            // Because each segment starts with the document ID, two documents whose names end up
            // the same after cutting and cleaning still get different folders, provided their IDs
            // differ. Here "*" is also removed, which the attachment file names do not do.
            documentItemString = documentItem.ID.ToString() + "_" + itemName.Replace("*", "").Trim().
                Replace("<", "").Replace(">", "").Replace(".", "").Replace(":", "").Replace(";", "").Replace("\"", "").
                Replace("/", "").Replace("\\", "").Replace("|", "").Replace("?", "") + "__" + documentItem.Index + "/";
            // Without the source-ID check, the climb would run up to the binder root, and every
            // export path would include all ancestors above the selected item.
            if (documentItem.Parent != null && documentItem.ID != _sourceDocumentID)
            {
                documentItemString += GetExportPathSegments(documentItem.Parent);
            }
            return documentItemString;
        }

    
        /// <summary>
        /// Imports a folder tree below the selected document. It has the same owner-or-service
        /// check and dialog handling as the export handler: a non-owner still sees the dialog, but
        /// nothing is imported.
        /// </summary>
        public void PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (CurrentDocumentItemModel == null)
            {
                _log.Warning("Select one item (below the item the structure will be restored)");
                return;
            }
            CancelDocumentCommandExecute(null);
            bool currentUserIsOwnerOrService = CurrentUserIsOwnerOrService(SelectedBinderNow, CurrentLoggedUser);
            if (currentUserIsOwnerOrService == false)
            {
                _log.Error("You must be owner of the binder to add the structure." +
                    "Only binder owner or service can add the structure");
            }
            using (ImportFolderStructureW importFolderStructureW = new ImportFolderStructureW(CurrentDocumentItemModel.Name, currentUserIsOwnerOrService))
            {
                importFolderStructureW.ShowDialog();
                if (importFolderStructureW._dialogResult.Result == true)
                {
                    System.Windows.Input.Mouse.OverrideCursor = Cursors.Wait;
                   
                    if (currentUserIsOwnerOrService == true)
                    {
                        _log.Info("Import started"); 
                        // A fresh dictionary is created for each import before any documents are
                        // built.
                        _memory = new Dictionary<long, DocumentItemModel>();
                        _dialogResult = importFolderStructureW._dialogResult;
                        FileImport rootFolder = new FileImport();
                        // Both branches make the same DirSearch call on the trimmed source path;
                        // only the later steps depend on OvertakeMainFolderContent.
                        if (_dialogResult.OvertakeMainFolderContent == true)
                        {
                            rootFolder = DirSearch(_dialogResult.PathToImportFolderName?.Trim());
                        }
                        else
                        {
                            rootFolder = DirSearch(_dialogResult.PathToImportFolderName?.Trim());
                        }
                        CurrentParentDocumentItemModel = CurrentDocumentItemModel;

                        // With OvertakeMainFolderContent the chosen folder itself becomes a child
                        // of the selected document. Otherwise each of its direct subfolders does,
                        // and files lying directly in the chosen folder are not passed on for
                        // creation.
                        if (_dialogResult.OvertakeMainFolderContent == true)
                        {
                            rootFolder.BinderDocumentParentID = CurrentDocumentItemModel.ID;
                        }
                        else
                        {
                            var folders = rootFolder.ChildrenFiles.Where(x => x.IsFolderAnotherwiseFile == true).ToList();
                            foreach (var item in folders)
                            {
                                item.BinderDocumentParentID = CurrentDocumentItemModel.ID;
                            }
                        }
                       

                        if (_dialogResult.OvertakeMainFolderContent == true)
                        {
                            // counter is zeroed before each creation pass, whichever branch runs.
                            counter = 0;
                            CreateDocumentsWithFilesFromImportedFiles(new List<FileImport>() { rootFolder });
                        }
                        else
                        {
                            counter = 0;
                            var folders = rootFolder.ChildrenFiles.Where(x => x.IsFolderAnotherwiseFile == true).ToList();
                            CreateDocumentsWithFilesFromImportedFiles(folders);
                        }
                        // The tree view is rebuilt after creation so the new documents appear; the
                        // buttons are then switched off like after an export.
                        InitialiseTreeViewDocuments();
                        SetAllActiveButtonsOnInactive();
                        IsEditDocumentationButtonEnabled = false;
                        IsAddDocumentationButtonActive = false;
                    }
                    System.Windows.Input.Mouse.OverrideCursor = null;
                }
            }
            if (_dialogResult != null)
            {
                _dialogResult.Result = false;
            }
            
            _log.Info("Import finished");
        }

        /// <summary>
        /// Builds a root FileImport for the import folder and adds its files as children, without
        /// descending into subfolders. The root is appended to the list passed in, and that same
        /// list is returned.
        /// </summary>
        private List<FileImport> GetImportedFilesMainFolder(List<FileImport> fileImports)
        {
            string fullNameFolder = _dialogResult.PathToImportFolderName?.Trim();
            string rootFolderName = Path.GetFileName(fullNameFolder);
            // A folder named "Root__1" gives Name "Root" and Index "1". A folder with no "__"
            // gives an empty Index. An exported folder such as "5_Root__1" keeps its ID prefix in
            // the Name "5_Root".
            string[] splittedNameIndex = rootFolderName.Split(new[] { "__" }, StringSplitOptions.RemoveEmptyEntries);
            string name = splittedNameIndex[0];
            string index = splittedNameIndex != null && splittedNameIndex.Length > 1 ? splittedNameIndex[1] : "";
            FileImport root = new FileImport() { IsFolderAnotherwiseFile = true, Name = name, Index = index, PathToFile = fullNameFolder };
            fileImports.Add(root);
            var files = GetDirectoryFiles(fullNameFolder);

            foreach (var item in files)
            {
                string fileName = Path.GetFileNameWithoutExtension(item);
                string[] splittedFileName = fileName.Split(new[] { "__" }, StringSplitOptions.RemoveEmptyEntries);
                string attachmentName = splittedFileName[0];
                // "Report__True" yields attachment "Report" with IsMainFile true. A name without
                // "__" gives false, but a second part that is not "True" or "False" (such as
                // "a__draft") makes Convert.ToBoolean throw a FormatException.
                bool isMainFile = splittedFileName != null && splittedFileName.Length > 1 ? Convert.ToBoolean(splittedFileName[1].Trim()) : false;
                FileImport file = new FileImport() { IsFolderAnotherwiseFile = false, Name = attachmentName, PathToFile = item, IsMainFile = isMainFile };
                root.ChildrenFiles.Add(file);
            }
            return fileImports;
        }
        /// <summary>
        /// Appends to files the path of every ".xml" file in sDir and its subfolders: the current
        /// folder's files first, then each subfolder depth-first. It returns the same list it was
        /// given. Directory errors are not caught here and reach the caller.
        /// </summary>
        public List<string> ImportStructure(string sDir, List<string> files)
        {
            foreach (string d in Directory.GetFiles(sDir, "*.xml"))
            {
                string extension = Path.GetExtension(d);
                // The exact extension check drops files that the "*.xml" pattern can also return
                // on Windows, such as ".xmlx", because a three-character extension pattern matches
                // longer extensions too. Equals is case-sensitive, so ".XML" files are excluded as
                // well.
                if (extension != null && extension.Equals(@".xml"))
                {
                    files.Add(d);
                }
            }
            foreach (string d in Directory.GetDirectories(sDir))
            {
                ImportStructure(d, files);
            }
            return files;
        }
    }
}
