/*
 * Manages the attachments of the selected task in the project panel. It covers choosing files,
 * folders, links and web addresses, pasting or dropping files, and saving them as new or edited
 * attachments, and it also deletes acceptance criteria. An add or edit sets
 * IsAddAttachmentButtonEnabled or IsEditAttachmentButtonEnabled on a fresh or chosen
 * CurrentAttachmentModel. SaveAttachmentCommandExecute reads those flags to choose between
 * inserting and updating, writes through _manageDatabase, mirrors the change into AttachmentModels
 * and CurrentTaskModel.Attachments, then reloads the list. The paste and drop loops reuse that
 * pair of calls, saving each file and re-entering add mode before the next one. AttachmentModels
 * re-sorts and re-indexes on every read, and ClearFocusOnCurrentAttachmentListView depends on
 * those indexes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.WindowsAPICodePack.Taskbar;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization.Binder;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Models;
using Caldaria.WorkOrganizer.UserInterface.Models.Attachment;
using Caldaria.WorkOrganizer.UserInterface.Models.Task;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    internal partial class ProjectsMyProjectsVM : BaseMvvmViewModel, IProjectsMyProjectsVM, IBindersMyBindersVM

    {
        private void DeleteAcceptanceCriteriaCommandExecute(object obj)
        {
            // Criteria of an accepted or rejected task stay fixed, so the command does nothing in
            // that state.
            if (CurrentTaskStateIsAaceptedOrRejected())
            {
                return;
            }
            else
            {

                // If the argument is not a TaskAcceptanceCriteriaModel this becomes null, and the
                // ID read below throws inside the try, which ends in the catch.
                CurrentAcceptanceCriteriaModel = obj as TaskAcceptanceCriteriaModel;
                try
                {
                    // Clearing the add and edit flags first closes any open criterion editor, so
                    // it cannot go on editing the item being removed.
                    ResetAllActiveAcceptanceCriteriasButtons();
                    _manageDatabase.DeleteTaskAcceptanceCriteriaAsync(Convert.ToInt64(CurrentAcceptanceCriteriaModel.ID));
                    _log.Info("The AcceptanceCriteria /" + CurrentAcceptanceCriteriaModel.AcceptanceCriteriaName + "/ was deleted");
                    // The task's own list is matched by ID rather than by reference, because it
                    // may hold a different object for the same criterion.
                    CurrentTaskModel?.TaskAcceptanceCriterias.Remove(CurrentTaskModel?.TaskAcceptanceCriterias.Where(x => x.ID == CurrentAcceptanceCriteriaModel.ID).FirstOrDefault());
                    this.AcceptanceCriteriaModels.Remove(CurrentAcceptanceCriteriaModel);
                    OnPropertyChanged(nameof(AcceptanceCriteriaModels));
                    // The task's combined flag for test-required or criteria-existing depends on
                    // the criteria count, so it is re-raised after the removal.
                    this.CurrentTaskModel.PropertyChangedTrigger(nameof(CurrentTaskModel.TestIsRequiredOrAceptanceCriteriaExist));
                    InitializeTaskRelationsAcceptanceCriteriaModels();
                }
                catch (Exception ex)
                {
                    // Only the exception message is logged; the view's collections may be left
                    // partly updated if the failure came after the database call.
                    _log.Error(ex.Message);
                }
            }
        }

        private void ResetAllActiveAcceptanceCriteriasButtons()
        {
            // Turning off both flags hides the criterion edit area.
            IsAddAcceptanceCriteriaButtonEnabled = false;
            IsEditAcceptanceCriteriaButtonEnabled = false;
        }

        public bool IsAddAttachmentButtonEnabled
        {
            get { return _isAddAttachmentButtonEnabled; }
            // IsGroupBoxAttachmentVisible is derived from this flag, so it is re-raised together
            // with it.
            set
            {
                _isAddAttachmentButtonEnabled = value;
                OnPropertyChanged(nameof(IsAddAttachmentButtonEnabled));
                OnPropertyChanged(nameof(IsGroupBoxAttachmentVisible));
            }
        }

        public bool IsEditAttachmentButtonEnabled
        {
            get { return _isEditAttachmentButtonEnabled; }
            // As with the add flag, the derived group-box visibility is notified too.
            set
            {
                _isEditAttachmentButtonEnabled = value;
                OnPropertyChanged(nameof(IsEditAttachmentButtonEnabled));
                OnPropertyChanged(nameof(IsGroupBoxAttachmentVisible));
            }
        }

        /// <summary>
        /// Only stores the value and raises the change; any view bound to it decides what a refresh
        /// means.
        /// </summary>
        public bool RefreshDocumentVersions
        {
            get { return _refreshDocumentVersions; }
            set
            {
                _refreshDocumentVersions = value;
                OnPropertyChanged(nameof(RefreshDocumentVersions));
            }
        }

        public bool RefreshSelectedDocumentVersions
        {
            get { return _refreshSelectedDocumentVersions; }
            set
            {
                _refreshSelectedDocumentVersions = value;
                OnPropertyChanged(nameof(RefreshSelectedDocumentVersions));
            }
        }

        public ObservableCollection<AttachmentTaskModel> AttachmentModels
        {
            // Every read builds a new sorted collection and renumbers Index from 0, so a binding
            // that calls the getter always sees a freshly ordered list.
            get
            {
                if (_attachmentModels == null)
                {
                    _attachmentModels = new ObservableCollection<AttachmentTaskModel>();
                }

                var i = 0;
                // OrderBy is stable, so it sorts by Name and keeps the preceding descending-date
                // order among equal names. For example, two "Spec" entries updated on different
                // days list the newer first, and "Alpha" comes before both.
                _attachmentModels = new ObservableCollection<AttachmentTaskModel>(_attachmentModels.OrderByDescending(x => x.UpdatedDate).OrderBy(x => x.Name));

                foreach (var VARIABLE in _attachmentModels)
                {
                    // Index records each item's position in this order;
                    // ClearFocusOnCurrentAttachmentListView uses it to look up the list view
                    // container.
                    VARIABLE.Index = i++;
                }

                // The returned collection is the stored field itself, so an Add on it (as the save
                // path does) persists until the next read re-sorts.
                return _attachmentModels;
            }
            
        }

        public AttachmentTaskModel CurrentAttachmentModel
        {
            get { return _currentAttachmentModel; }
            set
            {
                // Setting the same value again raises no notifications.
                if (value == _currentAttachmentModel)
                {
                    return;
                }
                _currentAttachmentModel = value; 
                OnPropertyChanged(nameof(CurrentAttachmentModel));
                // The document-viewer flag depends on the current attachment, so it is refreshed
                // with each new selection.
                OnPropertyChanged(nameof(DocumentViewwerIsEnabledAndAttachmentIsPublicForHelpDesk));
            }
        }

        public ObservableCollection<EnumEnumerationMember> FileTypes
        {
            get
            {
                // Created lazily so the binding always gets a collection; InitializeBinderTypes
                // later replaces it with the enum values.
                if (_fileTypes == null)
                {
                    _fileTypes = new ObservableCollection<EnumEnumerationMember>();
                }
                return _fileTypes;
            }
        }

        /// <summary>
        /// True while either the add or the edit mode is active; both setters above notify it.
        /// </summary>
        public bool IsGroupBoxAttachmentVisible => IsAddAttachmentButtonEnabled || IsEditAttachmentButtonEnabled;

        public Dictionary<string, object> SelectedAttachmentVersions
        {
            get
            {
                // Lazy creation means a binding never sees null before any versions are assigned.
                if (_selectedAttachmentVersions == null)
                {
                    _selectedAttachmentVersions = new Dictionary<string, object>();
                }
                return _selectedAttachmentVersions;
            }
            set
            {
                _selectedAttachmentVersions = value;
                OnPropertyChanged(nameof(SelectedAttachmentVersions));
            }
        }

        public Dictionary<string, object> DocumentVersions
        {
            get
            {
                // Same lazy creation as the selected versions; the setter replaces the whole
                // dictionary and notifies.
                if (_documentVersions == null)
                {
                    _documentVersions = new Dictionary<string, object>();
                }
                return _documentVersions;
            }
            set
            {
                _documentVersions = value;
                OnPropertyChanged(nameof(DocumentVersions));
            }
        }

        /// <summary>
        /// Each command is read from its backing field's Value, which is set up elsewhere in the
        /// class.
        /// </summary>
        public ICommand ControlPasteFileExplorerPathCommand => _controlPasteFileExplorerPathCommand.Value;

        public ICommand AddAttachmentCommand => _addAttachmentCommand.Value;

        public ICommand CancelAttachmentCommand => _cancelAttachmentCommand.Value;

        public ICommand SaveAttachmentCommand => _saveAttachmentCommand.Value;

        public ICommand DeleteAttachmentCommand => _deleteAttachmentCommand.Value;

        public ICommand EditAttachmentCommand => _editAttachmentCommand.Value;

        public ICommand SelectAttachmentPathCommand => _selectAttachmentPathCommand.Value;

        public ICommand SelectAttachmentFileExplorerPathCommand => _selectAttachmentFileExplorerPathCommand.Value;

        private void SelectAttachmentCommandExecute()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            // The dialog starts in the parent of the user's Personal folder; ?? "" covers
            // GetDirectoryName returning null for a root path.
            dialog.InitialDirectory = Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString()) ?? "";
            if (dialog.ShowDialog() == true)
            {
                // A link-to-file attachment keeps its chosen path in WwwAddress, while every other
                // type uses Path; in both cases the name becomes the file name with its extension.
                if (CurrentAttachmentModel.FileType == FileType.LinkToFile)
                {
                    CurrentAttachmentModel.WwwAddress = dialog.FileName;
                    var fileName = Path.GetFileName(CurrentAttachmentModel.WwwAddress);
                    CurrentAttachmentModel.Name = fileName;
                }
                else
                {
                    CurrentAttachmentModel.Path = dialog.FileName;
                    var fileName = Path.GetFileName(CurrentAttachmentModel.Path);
                    CurrentAttachmentModel.Name = fileName;
                }
            }
        }

        private void SelectAttachmentFileExplorerPathCommandExecute()
        {
            string selectedPath = null;
            // The initial folder is the user's ProjectCachePath when set, otherwise the Personal
            // folder.
            UserSettings currentUserSettingsOfTheLoggedUser = CurrentLoggedUser.GetUserSettings();
            selectedPath = currentUserSettingsOfTheLoggedUser.ProjectCachePath;
            if (string.IsNullOrEmpty(selectedPath))
            {
                selectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString();
            }
            CommonOpenFileDialog dialog = new CommonOpenFileDialog();
            dialog.InitialDirectory = selectedPath;
            // Folders are picked here, not files, so the attachment Path points at a directory.
            dialog.IsFolderPicker = true;
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                CurrentAttachmentModel.Path = dialog.FileName;
                var fileName = Path.GetFileNameWithoutExtension(CurrentAttachmentModel.Path);

                // The name is the last path segment: choosing C:\Work\Specs gives the name
                // "Specs".
                CurrentAttachmentModel.Name = Path.GetFileName(dialog.FileName);
            }
        }

        public bool UserCanEditAttachment(bool privateAttachmentIsVisibleForPublicMembers)
        {
            // As written, the method returns true for every argument, whether or not a project is
            // selected.
            var result = true;
            if (SelectedProjectNow != null)
            {
            }

            return result;
        }

        private void InitializeBinderTypes()
        {
            // The old collection is cleared before being replaced, so any holder of the earlier
            // reference also sees it empty.
            _fileTypes?.Clear();
            // Builds the file-type choices from the FileType enum through the shared helper; the
            // false argument is passed through as it stands.
            ObservableCollection<EnumEnumerationMember> enumEnumerationMembers = new ObservableCollection<EnumEnumerationMember>(UserInterface.Common.Helper.GetEnumValues(typeof(FileType), false));
            _fileTypes = enumEnumerationMembers;
            OnPropertyChanged(nameof(FileTypes));
        }

        #region AttachmentCommands AddDocumentFilePathCommandExecute
        private void AddAttachmentCommandExecute(object userListView)
        {
            // Clearing any prior add or edit mode first ensures only the add flag set at the end
            // is active.
            ResetAllActiveAttachmentsButtons();
            if (userListView != null)
            {
                // A non-null argument is kept in _listView so that later calls with null, from the
                // paste and drop loops, still reach the same list.
                _listView = userListView as ListView;
                ClearFocusOnCurrentAttachmentListView(userListView);
            }
            else
            {
                ClearFocusOnCurrentAttachmentListView(_listView);
            }
           
            CurrentAttachmentModel = new AttachmentTaskModel();
            // New attachments default to Executable, with creator, updater and both dates set to
            // the logged user and the current time.
            CurrentAttachmentModel.FileType = FileType.Executable;
            CurrentAttachmentModel.IsEnabled = true;
            CurrentAttachmentModel.UpdateddBy = CurrentLoggedUser;
            CurrentAttachmentModel.CreatedBy = CurrentLoggedUser;
            CurrentAttachmentModel.CreatedDate = DateTime.Now;
            CurrentAttachmentModel.UpdatedDate = DateTime.Now;
            CurrentAttachmentModel.Path = string.Empty;
            // Setting this flag is what makes SaveAttachmentCommandExecute take its insert branch.
            IsAddAttachmentButtonEnabled = true;
        }

        private void CancelAttachmentCommandExecute()
        {
            ResetAllActiveAttachmentsButtons();
            // A blank model replaces the one being edited, so unsaved changes are discarded from
            // the form.
            CurrentAttachmentModel = new AttachmentTaskModel();
        }

        private void ClearFocusOnCurrentAttachmentListView(object userListView)
        {
            // A null argument, when no list view was ever stored, leaves nothing to clear.
            _listView = (ListView)userListView;
            if (_listView == null)
            {
                return;
            }
            foreach (AttachmentTaskModel item in _listView.Items)
            {
                // The container is looked up by the item's Index, which matches its position only
                // because the AttachmentModels getter renumbers on each read.
                ListViewItem myListViewItem = (ListViewItem)(_listView.ItemContainerGenerator.ContainerFromIndex(item.Index));
                // Containers that have not been generated, for example items scrolled out of a
                // virtualized list, come back null and are skipped.
                if (myListViewItem != null)
                {
                    myListViewItem.AllowDrop = false;
                }
            }
        }

        private void SaveAttachmentCommandExecute(object userListView)
        {
            // The wait cursor is set first, and every early return below resets it to null itself.
            Mouse.OverrideCursor = Cursors.Wait;
            // A null model or a name that is empty after trimming is rejected before any mode
            // check.
            if (string.IsNullOrEmpty(CurrentAttachmentModel?.Name?.Trim()))
            {
                _log.Error(string.Format(LanguageBinderTranslator.Instance["Binder.BindersMyBinders.TheAttachmentNameCanNOtBeEmpty{0}"], CurrentAttachmentModel?.Name?.Trim()));
                Mouse.OverrideCursor = null;
                return;
            }
            else
            {
                if (IsAddAttachmentButtonEnabled)
                {

                    if (CurrentAttachmentModel.FileType == FileType.WWW &&  !IsHttpAddress(CurrentAttachmentModel.WwwAddress))
                    {

                        Mouse.OverrideCursor = null;
                        _log.Error("The address is not http conform e.g http://www.example.com Must start with http");
                        return;
                    }

                    // A link-to-file attachment holds its file path in WwwAddress, and that file
                    // must exist on disk.
                    if (CurrentAttachmentModel.FileType == FileType.LinkToFile && !FileExists(CurrentAttachmentModel.WwwAddress))
                    {
                        Mouse.OverrideCursor = null;                        
                        _log.Error("The file does not exists try again");
                        return;
                    }

                    // A task still being created has ID 0, so it is stored first; the attachment
                    // then has a real task to load below.
                    if (IsAddTaskButtonActive && CurrentTaskModel.ID == 0)
                    {
                        // On failure that method logs the reason, and in its name check it also
                        // resets the cursor.
                        if (!AddDefaultDocumentToDatabaseAdjustStructureAndSetToDocumentEdit())
                        {
                            return;
                        };
                    }

                    AttachmentTask attachment = new AttachmentTask
                    {
                        Name = CurrentAttachmentModel.Name.Trim(),
                        FileType = CurrentAttachmentModel.FileType,
                        UpdateddBy = CurrentLoggedUser,
                        CreatedBy = CurrentLoggedUser,
                        CreatedDate = CurrentAttachmentModel.CreatedDate,
                        UpdatedDate = CurrentAttachmentModel.UpdatedDate,
                        CurrentTask = _manageDatabase.GetTaskAsync(CurrentTaskModel.ID, false).Result,
                        IsVisibleForPublicForHelpDesk = CurrentAttachmentModel.IsVisibleForPublicForHelpDesk,
                        IsEnabled = CurrentAttachmentModel.IsEnabled,
                        Path = CurrentAttachmentModel.Path,
                        WwwAddress = CurrentAttachmentModel.WwwAddress
                    };



                    // .Result blocks the UI thread until the insert returns the new attachment ID.
                    var newAttachmentId = _manageDatabase.AddTaskAttachmentAsync(attachment).Result;

                    // The folder-structure and copy steps run after the insert so the record
                    // exists before the file is placed; the following update writes back whatever
                    // those steps changed on the entity.
                    SaveAttachmentInBinderFolderStructure(attachment.ID);
                    CopyAttachmentToFolderAndWriteRelativePathToDatabase(attachment);
                    _manageDatabase.UpdateTaskAttachmentAsync(attachment);

                    // The view model is built from the new ID and added to the list; the
                    // notification below makes the binding re-read and re-sort it.
                    AttachmentModels.Add(GetNewAttachmentModel(newAttachmentId, CurrentAttachmentModel, attachment));
                    CurrentTaskModel?.Attachments.Add(attachment);
                    _log.Info("The attachment:/" + CurrentAttachmentModel.Name + "/ was added");
                    OnPropertyChanged(nameof(AttachmentModels));
                    ResetAllActiveAttachmentsButtons();
                    if (userListView != null)
                    {
                        // After a save from the list, the view scrolls to the new attachment by
                        // its ID.
                        ScrollToAttachmentListViewIndex(userListView as ListView, newAttachmentId);
                    }
            }
            else if (IsEditAttachmentButtonEnabled)
                {
                    if (CurrentAttachmentModel.FileType == FileType.WWW && !IsHttpAddress(CurrentAttachmentModel.WwwAddress))
                    {
                        _log.Error("The address is not http conform e.g http://www.example.com Must start with http");
                        Mouse.OverrideCursor = null;
                        return;
                    }

                    // A stored link-to-file address can carry the ":attachmentmarker:" text, so it
                    // is stripped before checking that the file exists.
                    if (CurrentAttachmentModel.FileType == FileType.LinkToFile && !FileExists(CurrentAttachmentModel.WwwAddress.Replace(":attachmentmarker:", "")))
                    {
                        _log.Error("The file does not exists");
                        Mouse.OverrideCursor = null;
                        return;
                    }

                    // The edit starts from the stored record, so fields not set here keep their
                    // database values.
                    AttachmentTask attachment = _manageDatabase.GetTaskAttachmentAsync(CurrentAttachmentModel.ID, false).Result;
                    attachment.Name = CurrentAttachmentModel.Name;
                    attachment.FileType = CurrentAttachmentModel.FileType;
                    attachment.UpdateddBy = CurrentLoggedUser;
                    attachment.UpdatedDate = DateTime.Now;
                    attachment.IsVisibleForPublicForHelpDesk = CurrentAttachmentModel.IsVisibleForPublicForHelpDesk;
                    attachment.IsEnabled = CurrentAttachmentModel.IsEnabled;
                    attachment.Path = CurrentAttachmentModel.Path;
                    attachment.WwwAddress = CurrentAttachmentModel.WwwAddress;

                    // The copy step may change Path or WwwAddress on the entity, which is why the
                    // list model and task copy below take those two values from attachment and not
                    // from the form.
                    CopyAttachmentToFolderAndWriteRelativePathToDatabase(attachment);

                    _manageDatabase.UpdateTaskAttachmentAsync(attachment);

                    // The list entry and the task's attachment copy are updated in place to match
                    // the saved record.
                    AttachmentTaskModel editedAttachmentModel = AttachmentModels.Where(x => x.ID == CurrentAttachmentModel.ID).FirstOrDefault();
                    editedAttachmentModel.Name = CurrentAttachmentModel.Name;
                    editedAttachmentModel.FileType = CurrentAttachmentModel.FileType;
                    editedAttachmentModel.UpdateddBy = CurrentLoggedUser;
                    editedAttachmentModel.UpdatedDate = DateTime.Now;
                    editedAttachmentModel.IsVisibleForPublicForHelpDesk = CurrentAttachmentModel.IsVisibleForPublicForHelpDesk;
                    editedAttachmentModel.IsEnabled = CurrentAttachmentModel.IsEnabled;
                    editedAttachmentModel.Path = attachment.Path;
                    editedAttachmentModel.WwwAddress = attachment.WwwAddress;

                    var editedAttachment = CurrentTaskModel?.Attachments.Where(x => x.ID == CurrentAttachmentModel.ID).FirstOrDefault();
                    editedAttachment.Name = CurrentAttachmentModel.Name;
                    editedAttachment.FileType = CurrentAttachmentModel.FileType;
                    editedAttachment.UpdateddBy = CurrentLoggedUser;
                    editedAttachment.UpdatedDate = DateTime.Now;
                    editedAttachment.IsVisibleForPublicForHelpDesk = CurrentAttachmentModel.IsVisibleForPublicForHelpDesk;
                    editedAttachment.IsEnabled = CurrentAttachmentModel.IsEnabled;
                    editedAttachment.Path = attachment.Path;
                    editedAttachment.WwwAddress = attachment.WwwAddress;

                    var editedAttachmentId = CurrentAttachmentModel.ID;
                    OnPropertyChanged(nameof(AttachmentModels));
                    ResetAllActiveAttachmentsButtons();
                    if (userListView != null)
                    {
                        ScrollToAttachmentListViewIndex(userListView as ListView, editedAttachmentId);
                    }
                }
                // This runs after either branch, and also when neither mode is active, so the list
                // is always reloaded from the current document.
                InitializeAtachmentModelsOfCurrentDocument();
                Mouse.OverrideCursor = null;
            }



        }

        private bool FileExists(string wwwAddress)
        {
            try
            {               
                    // A null path becomes "", which File.Exists reports as false.
                    if (File.Exists(wwwAddress ?? ""))
                    {
                        return true;
                    }
                    return false;
            }
            catch
            {
                // Any exception from the check, such as a malformed path, counts as a missing
                // file.
                return false;
            }

            
        }

        private void ControlPasteFileExplorerPathCommandCommandExecute()
        {
            string selectedPath = null;
            UserSettings currentUserSettingsOfTheLoggedUser = CurrentLoggedUser.GetUserSettings();
            selectedPath = currentUserSettingsOfTheLoggedUser.ProjectCachePath;
            if (string.IsNullOrEmpty(selectedPath))
            {
                selectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString();
            }

            BitmapSource clipboardImage = null;

            // A clipboard image is written as a PNG under DownloadPath with a GUID name, so
            // repeated pastes never overwrite one another.
            if (Clipboard.ContainsImage())
            {
                clipboardImage = Clipboard.GetImage();
                string newFileName = Guid.NewGuid().ToString() + ".png";
                string filepath = Path.Combine(DownloadPath, newFileName);
                SaveClipboardImageToFile(clipboardImage, filepath);
                CurrentAttachmentModel.Path = filepath;
                // The attachment is named after the file without its extension, which for an image
                // is the GUID.
                var fileName = Path.GetFileNameWithoutExtension(filepath);
                CurrentAttachmentModel.Name = fileName;
                // The save uses whichever mode is active. AddAttachmentCommandExecute then opens a
                // fresh model in add mode, so the next pasted item is saved as a new attachment.
                SaveAttachmentCommandExecute(null);
                AddAttachmentCommandExecute(null);
            }
            StringCollection filePaths = null;
            // An image and a file list on the clipboard are both handled, the image first.
            if (Clipboard.ContainsFileDropList())
            {
                filePaths = Clipboard.GetFileDropList();

                foreach (String filePath in filePaths)
                {
                    var extension = Path.GetExtension(filePath);
                    var name = Path.GetFileName(filePath);

                    // Each file is saved in turn with its path and its name without extension; a
                    // file called report.pdf becomes the attachment "report".
                    CurrentAttachmentModel.Path = filePath;
                    var fileName = Path.GetFileNameWithoutExtension(filePath);
                    CurrentAttachmentModel.Name = fileName;
                    SaveAttachmentCommandExecute(null);
                    AddAttachmentCommandExecute(null);
                }
            }
        }

        public static void SaveClipboardImageToFile(BitmapSource image, string filePath)
        {
            // FileMode.Create overwrites an existing file at the same path.
            using (var fileStream = new FileStream(filePath, FileMode.Create))
            {
                // The image is encoded as a single PNG frame.
                BitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(image));
                encoder.Save(fileStream);
            }
        }

        public void TextBox_DragEnter(object sender, DragEventArgs e)
        {
            // Only file drops are marked as a copy and handled; other data keeps the default drag
            // behaviour.
            if (e.Data.GetDataPresent(DataFormats.FileDrop, false) == true)
            {
                e.Effects = DragDropEffects.Copy;
                e.Handled = true;
            }
        }
        public void TextBox_Drop(object sender, DragEventArgs e)
        {
            // Drops on anything other than a ListView are ignored.
            if (sender is ListView)
            {

                ((ListView)sender).Focus();
                String[] files = (String[])e.Data.GetData(DataFormats.FileDrop);
                // A drop without a file list does nothing.
                if (files == null)
                    return;
                // The drop starts a new attachment on this list, as "New attachment" does.
                AddAttachmentCommandExecute(sender);
                foreach (String file in files)
                {


                    // Each dropped file is saved as its own attachment, and add mode is reopened
                    // after each so the next file is inserted as new.
                    CurrentAttachmentModel.Path = file;
                    var fileName = Path.GetFileNameWithoutExtension(file);
                    CurrentAttachmentModel.Name = fileName;
                    SaveAttachmentCommandExecute(null);
                    AddAttachmentCommandExecute(null);
                }
            }
        }

        private bool IsHttpAddress(string wwwAddress)
        {
            wwwAddress = wwwAddress?.Trim();
            if (!string.IsNullOrEmpty(wwwAddress) && (wwwAddress.StartsWith("http://") || wwwAddress.StartsWith("https://")))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private bool AddDefaultDocumentToDatabaseAdjustStructureAndSetToDocumentEdit()
        {
            // A task name must be non-empty and at most 333 characters; a 334-character name is
            // rejected.
            if (string.IsNullOrEmpty(CurrentTaskModel.Name) || CurrentTaskModel.Name.Length > 333)
            {
                _log.Error(LanguageBinderTranslator.Instance["Binder.BindersMyBinders.TheTaskNameCanNotBeEmptyOrBiggerThan333Signs"]);
                Mouse.OverrideCursor = null;
                return false;
            }
            else
            {
                try
                {
                    // The task is stored under its parent, and the returned ID is written back so
                    // callers see it as saved.
                    var docuemtnId = AddNewDocumentIntoDatabase(CurrentTaskModel.Parent, CurrentTaskModel);
                    CurrentTaskModel.ID = docuemtnId;
                    SaveDocumentInFolderStructure(docuemtnId, CurrentTaskModel);
                    // The tree is rebuilt and the buttons are reset, then edit mode is switched on
                    // so the new task is treated as existing.
                    InitialiseTreeViewTeams();
                    SetAllActiveButtonsOnInactive();
                    IsEditTaskButtonEnabled = true;
                    var rootTaskModel = GetRootTaskModel(CurrentTaskModel);
                    // The tree is expanded from the root of the new task down to its ID, so it
                    // becomes visible.
                    ExpandDocumentItem(null, null, new List<TaskModel> { rootTaskModel }, CurrentTaskModel.ID);
                    return true;
                }
                catch (Exception ex)
                {
                   // The exception message is logged with its prefix, and false tells the save
                   // path to stop.
                   _log.Error("AddingTask12345"+ex.Message);
                    return false;
                }
            }
        }
        #endregion

    }
}
