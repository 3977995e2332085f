/*
 * Handles the attachments, comments and document events of the current document in the my-binders
 * view. The visible, enabled attachments of the current document are copied into
 * AtachmentModelsOfCurrentDocument, which the clipboard and preview handlers read. The Add and
 * Edit commands set one of two button flags, and Save reads them to choose between an insert and
 * an update. Database calls are asynchronous but are blocked on with Result or Wait, so each
 * handler finishes its writes before it returns. An unsaved document is stored before its first
 * attachment, because the attachment needs the document's database ID.
 */
using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.Dialogs;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Models.Attachment;
using Caldaria.WorkOrganizer.UserInterface.Models.Document;
using Caldaria.WorkOrganizer.UserInterface.Windows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBinder
{
    /// <summary>
    /// The attachment, comment, version-choice and document-event handlers of the my-binders view
    /// that the commands of the other pieces name.
    /// </summary>
    internal partial class BindersMyBindersVM : BaseMvvmViewModel, IBindersMyBindersVM
    {
        #region Attachments

        private void InitializeBinderTypes()
        {
            // The file-type choices are the members of the FileType enum, wrapped for binding in a
            // new collection each time this runs.
            FileTypes = new ObservableCollection<EnumEnumerationMember>(Helper.GetEnumValues(typeof(FileType), false));
        }

        /// <summary>
        /// A user may edit an attachment he may see.
        /// </summary>
        public bool UserCanEditAttachment(bool privateAttachmentIsVisibleForPublicMembers)
        {
            return UserCanSeeAttachment(privateAttachmentIsVisibleForPublicMembers);
        }

        /// <summary>
        /// Save reads these two flags to choose its branch, so after a reset a second Save does
        /// neither insert nor update and only raises the change notification.
        /// </summary>
        private void ResetAllActiveAttachmentsButtons()
        {
            IsAddAttachmentButtonEnabled = false;
            IsEditAttachmentButtonEnabled = false;
        }

        private void InitializeAtachmentModelsOfCurrentDocument()
        {
            // The list is cleared first so a switch of document leaves none of the previous
            // entries; with no current document it stays empty.
            AtachmentModelsOfCurrentDocument.Clear();
            foreach (Attachment attachment in CurrentDocumentItemModel?.Attachments ?? new ObservableCollection<Attachment>())
            {
                // Disabled attachments and those the user may not see are skipped, so this list
                // can be shorter than the document's Attachments.
                if (!attachment.IsEnabled || !UserCanSeeAttachment(attachment.IsVisibleForPublic))
                    continue;

                var attachmentModel = GetNewAttachmentModel(attachment.ID, new AttachmentModel { Name = attachment.Name, FileType = attachment.FileType, IsVisibleForPublicMembers = attachment.IsVisibleForPublic, IsMainDocument = attachment.IsMainDocument, IsEnabled = attachment.IsEnabled }, attachment);
                // The copy-all handler checks this absolute path on disk.
                attachmentModel.AbsolutePath = GetAbsoluteAttachmentPath(attachment);
                AtachmentModelsOfCurrentDocument.Add(attachmentModel);
            }
            OnPropertyChanged(nameof(AtachmentModelsOfCurrentDocument));
        }

        private void AddAttachmentCommandExecute(object userListView)
        {
            ResetAllActiveAttachmentsButtons();
            // A fresh model for the form: Executable type, enabled, created and updated now by the
            // logged user, and an empty path.
            CurrentAttachmentModel = new AttachmentModel
            {
                FileType = FileType.Executable,
                IsEnabled = true,
                UpdateddBy = CurrentLoggedUser,
                CreatedBy = CurrentLoggedUser,
                CreatedDate = DateTime.Now,
                UpdatedDate = DateTime.Now,
                Path = string.Empty
            };
            // The add flag is set after the reset, so the next Save inserts the attachment.
            IsAddAttachmentButtonEnabled = true;
        }

        private void CancelAttachmentCommandExecute()
        {
            ResetAllActiveAttachmentsButtons();
            CurrentAttachmentModel = new AttachmentModel();
        }

        private void EditAttachmentCommandExecute(object attachmentObject)
        {
            ResetAllActiveAttachmentsButtons();
            IsEditAttachmentButtonEnabled = true;
            // The cast keeps the list's own instance, not a copy, so the form edits that item
            // directly; an argument of another type gives null.
            CurrentAttachmentModel = attachmentObject as AttachmentModel;
        }

        /// <summary>
        /// Adds the attachment to the current document (storing an unsaved document first) or
        /// stores the edited one; the file is copied into the binder's folder structure.
        /// </summary>
        private void SaveAttachmentCommandExecute(object userListView)
        {
            // A null, empty or all-blank name is rejected before either branch runs, and the
            // button flags stay set so the form keeps its mode.
            if (string.IsNullOrEmpty(CurrentAttachmentModel?.Name?.Trim()))
            {
                _log.Error("The attachment name can not be empty", true);
                return;
            }

            if (IsAddAttachmentButtonEnabled)
            {
                // When a new document has ID 0 it is stored first, and the save stops if that
                // fails.
                if (IsAddDocumentationButtonActive && CurrentDocumentItemModel.ID == 0 && !AddDefaultDocumentToDatabaseAdjustStructureAndSetToDocumentEdit())
                    return;

                // The created and updated dates come from the model, that is, from the moment Add
                // was pressed.
                var attachment = new Attachment
                {
                    Name = CurrentAttachmentModel.Name.Trim(),
                    FileType = CurrentAttachmentModel.FileType,
                    UpdateddBy = CurrentLoggedUser,
                    CreatedBy = CurrentLoggedUser,
                    CreatedDate = CurrentAttachmentModel.CreatedDate,
                    UpdatedDate = CurrentAttachmentModel.UpdatedDate,
                    CurrentDocument = _manageDatabase.GetDocumentAsync(CurrentDocumentItemModel.ID).Result,
                    IsVisibleForPublic = CurrentAttachmentModel.IsVisibleForPublicMembers,
                    IsMainDocument = CurrentAttachmentModel.IsMainDocument,
                    IsEnabled = CurrentAttachmentModel.IsEnabled,
                    Path = CurrentAttachmentModel.Path,
                    WwwAddress = CurrentAttachmentModel.WwwAddress
                };
                // The insert must come first because the folder step below takes the new ID. The
                // order is insert, build folder, copy, then write again.
                attachment.ID = _manageDatabase.AddAttachmentAsync(attachment).Result;
                SaveAttachmentInBinderFolderStructure(attachment.ID);
                CopyAttachmentToFolderAndWriteRelativePathToDatabase(attachment);
                // The attachment is written a second time so that the changes the copy step makes
                // to the entity are stored.
                _manageDatabase.UpdateAttachmentAsync(attachment).Wait();
                AttachmentModels.Add(GetNewAttachmentModel(attachment.ID, CurrentAttachmentModel, attachment));
                CurrentDocumentItemModel.Attachments.Add(attachment);
                ResetMainDocumentsOnlyOneDocumentIsMain(CurrentDocumentItemModel.Attachments, attachment);
                _log.Info("The attachment:/" + attachment.Name + "/ was added");
            }
            else if (IsEditAttachmentButtonEnabled)
            {
                // The edit branch reloads the stored entity by ID and overwrites only the editable
                // fields, so CreatedBy and CreatedDate keep their stored values.
                var attachment = _manageDatabase.GetAttachmentAsync(CurrentAttachmentModel.ID).Result;
                attachment.Name = CurrentAttachmentModel.Name.Trim();
                attachment.FileType = CurrentAttachmentModel.FileType;
                attachment.UpdateddBy = CurrentLoggedUser;
                attachment.UpdatedDate = DateTime.Now;
                attachment.IsVisibleForPublic = CurrentAttachmentModel.IsVisibleForPublicMembers;
                attachment.IsMainDocument = CurrentAttachmentModel.IsMainDocument;
                attachment.IsEnabled = CurrentAttachmentModel.IsEnabled;
                attachment.Path = CurrentAttachmentModel.Path;
                attachment.WwwAddress = CurrentAttachmentModel.WwwAddress;
                CopyAttachmentToFolderAndWriteRelativePathToDatabase(attachment);
                _manageDatabase.UpdateAttachmentAsync(attachment).Wait();
                ResetMainDocumentsOnlyOneDocumentIsMain(CurrentDocumentItemModel.Attachments, attachment);
                _log.Info("The attachment:/" + attachment.Name + "/ was saved");
            }

            // Both branches end here; the notification is raised even when neither flag was set.
            OnPropertyChanged(nameof(AttachmentModels));
            ResetAllActiveAttachmentsButtons();
        }

        private void DeleteAttachmentCommandExecute(object obj)
        {
            CurrentAttachmentModel = obj as AttachmentModel;
            try
            {
                ResetAllActiveAttachmentsButtons();
                // The steps run in this order: folder, database, then the in-memory lists. If one
                // step throws, the later ones are skipped and only the message is logged. A null
                // argument throws here as well and ends up in the same catch.
                DeleteAttachmentInBinderDocumentFolderStructure(CurrentAttachmentModel.ID);
                _manageDatabase.DeleteAttachmentAsync(CurrentAttachmentModel.ID).Wait();
                // With no current document this line is skipped. If no entity has the ID, Remove
                // gets null and removes nothing.
                CurrentDocumentItemModel?.Attachments.Remove(CurrentDocumentItemModel.Attachments.FirstOrDefault(x => x.ID == CurrentAttachmentModel.ID));
                AttachmentModels.Remove(CurrentAttachmentModel);
                _log.Info("The attachment /" + CurrentAttachmentModel.Name + "/ was deleted");
            }
            catch (Exception exception)
            {
                _log.Error(exception.Message);
            }
        }

        private void SelectAttachmentCommandExecute()
        {
            // The file picker starts in the user's documents folder. ShowDialog returns a nullable
            // bool, so a cancelled dialog and a null result both leave the model unchanged.
            var dialog = new OpenFileDialog { InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) };
            if (dialog.ShowDialog() == true)
            {
                CurrentAttachmentModel.Path = dialog.FileName;
                // The picked file's name with its extension replaces any name typed before.
                CurrentAttachmentModel.Name = Path.GetFileName(dialog.FileName);
            }
        }

        private void SelectAttachmentFileExplorerPathCommandExecute()
        {
            // A folder picker starting at CachePath. For a chosen folder C:\a\b, Path becomes
            // C:\a\b and Name becomes b.
            var dialog = new CommonOpenFileDialog { InitialDirectory = CachePath, IsFolderPicker = true };
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                CurrentAttachmentModel.Path = dialog.FileName;
                CurrentAttachmentModel.Name = Path.GetFileName(dialog.FileName);
            }
        }

        /// <summary>
        /// Puts the files of the current document's attachments that exist on disk on the
        /// clipboard.
        /// </summary>
        private void OnCopyAllAttachmentsCommandExecute(object obj)
        {
            // SetFileDropList takes a StringCollection. Files missing on disk are skipped, and
            // when none exist the clipboard is left as it was.
            var filesPath = new StringCollection();
            foreach (var attachment in AtachmentModelsOfCurrentDocument)
            {
                if (File.Exists(attachment.AbsolutePath))
                    filesPath.Add(attachment.AbsolutePath);
            }

            if (filesPath.Count > 0)
                Clipboard.SetFileDropList(filesPath);
        }

        private void OnSelectedAttachmentOfCurrentDocumentChangedCommandExecute(object obj)
        {
            // The entity is found by ID among the current document's attachments; it is null when
            // there is no document or no match.
            if (obj is AttachmentModel attachmentModel)
                CurrentAttachementToShow = CurrentDocumentItemModel?.Attachments.FirstOrDefault(x => x.ID == attachmentModel.ID);
            // This clears any override cursor so the normal cursor shows again.
            Mouse.OverrideCursor = null;
        }

        private void OnVersionComboBoxChangedByClickCommandExecute(object obj)
        {
            OnCurrentShowAttachmentVerssionChanged();
        }

        #endregion Attachments

        #region Comments

        /// <summary>
        /// With reload the comments of the current document are read again from the database.
        /// </summary>
        private void InitializeDocumentComments(bool reload = false)
        {
            // With reload, the document is read again from the database and its Comments replace
            // the in-memory list before the rebuild.
            if (reload && CurrentDocumentItemModel != null)
                CurrentDocumentItemModel.Comments = new ObservableCollection<DocumentComment>(
                    _manageDatabase.GetDocumentAsync(CurrentDocumentItemModel.ID, true).Result.Comments);

            DocumentComments.Clear();
            // The bound list is rebuilt oldest first, sorted by When.
            foreach (var comment in (CurrentDocumentItemModel?.Comments ?? new ObservableCollection<DocumentComment>()).OrderBy(x => x.When))
                DocumentComments.Add(comment);
            OnPropertyChanged(nameof(DocumentHasGoComments));
        }

        /// <summary>
        /// The comment text comes as the command parameter.
        /// </summary>
        private void OnAddNewDocumentCommentCommandExecute(object obj)
        {
            // When the parameter is not a string, the commentText field is used instead.
            var text = obj as string ?? commentText;
            if (string.IsNullOrWhiteSpace(text) || CurrentDocumentItemModel == null)
                return;

            var comment = new DocumentComment
            {
                Who = CurrentLoggedUser,
                What = text,
                When = DateTime.Now,
                Binder = SelectedBinderNow,
                CurrentDocument = _manageDatabase.GetDocumentAsync(CurrentDocumentItemModel.ID).Result
            };
            // The ID returned by the insert is kept on the comment so that a later delete of this
            // comment can find it.
            comment.ID = _manageDatabase.AddDocumentCommentAsync(comment).Result;
            CurrentDocumentItemModel.Comments.Add(comment);
            // This flag stays true until the refresh command clears it.
            DocumentHasGotNewComments = true;
            // The list is rebuilt from memory only; the database is not read again.
            InitializeDocumentComments();
        }

        private void OnAnswerDocumentCommentCommandExecute(object obj)
        {
            if (obj is DocumentComment comment)
                CommentText = "@" + comment.Who?.FirstName + " " + comment.Who?.LastName + ": ";
        }

        private void OnDeleteDocumentCommentCommandCommandExecute(object obj)
        {
            if (!(obj is DocumentComment comment))
                return;

            // The comment is deleted from the database first, then removed from memory, and the
            // list is rebuilt.
            _manageDatabase.DeleteDocumentCommentAsync(comment.ID).Wait();
            CurrentDocumentItemModel?.Comments.Remove(comment);
            InitializeDocumentComments();
        }

        private void OnRefreshDocumentCommentsCommandExecute(object obj)
        {
            // The flag is cleared before the reload, so the list is read again from the database.
            DocumentHasGotNewComments = false;
            InitializeDocumentComments(true);
        }

        #endregion Comments

        #region Documents

        /// <summary>
        /// Stores the unsaved current document under its parent, builds its folder and selects it
        /// in the tree for editing.
        /// </summary>
        private bool AddDefaultDocumentToDatabaseAdjustStructureAndSetToDocumentEdit()
        {
            // The name must be between 1 and 333 characters: 333 passes and 334 fails.
            if (string.IsNullOrEmpty(CurrentDocumentItemModel.Name) || CurrentDocumentItemModel.Name.Length > 333)
            {
                _log.Error("The document name can not be empty or bigger than 333 signs", true);
                return false;
            }

            try
            {
                // Without its own parent, the document goes under CurrentParentDocumentItemModel.
                // The returned ID is kept on the model, so the attachment save afterwards sees a
                // stored document.
                CurrentDocumentItemModel.ID = AddNewDocumentIntoDatabase(CurrentDocumentItemModel.Parent ?? CurrentParentDocumentItemModel, CurrentDocumentItemModel);
                SaveDocumentInFolderStructure(CurrentDocumentItemModel.ID, CurrentDocumentItemModel);
                // The tree is rebuilt before the expand below, so the new node exists when the
                // expand searches from the root for its ID.
                InitialiseTreeViewDocuments();
                SetAllActiveButtonsOnInactive();
                IsEditDocumentationButtonEnabled = true;
                ExpandDocumentItem(null, null, new List<DocumentItemModel> { RootDocumentItemModel }, CurrentDocumentItemModel.ID);
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is logged and gives false, which makes the attachment save stop.
                _log.Error("AddingDocument12345" + ex.Message);
                return false;
            }
        }

        private async Task OnDocumentSavedAsync()
        {
            // Runs in order: the last-updated lists, then the pending _lastUpdatedDocumentsTask,
            // then the documents last updated by the user.
            await InitializeLastUpdatedDocumentsAndMyItemModels();
            await _lastUpdatedDocumentsTask;
            await InitializeLastUpdatedByMeDocumentsItemModels();
        }

        /// <summary>
        /// A deleted document needs the same refresh as a saved one.
        /// </summary>
        private Task OnDocumentDeletedAsync()
        {
            return OnDocumentSavedAsync();
        }

        private bool BinderTypeIsPrivateAndPublicAndBinderIsPublic(Binder binder)
        {
            // True only for a non-null binder of type PrivateAndPublic that is marked public.
            return binder != null && binder.BinderType == BinderType.PrivateAndPublic && binder.IsPublicBinder;
        }

        private void OnSwitchAddingOrderAscOrDescCommandExecute(object obj)
        {
            IsSwitchAddingOrderAscOrDescEnabled = !IsSwitchAddingOrderAscOrDescEnabled;
        }

        /// <summary>
        /// Opens the my-binders view once more in a window of its own.
        /// </summary>
        private void OnOpenBinderCommandCommandExecute(object obj)
        {
            // Each call opens one more window, built from the same container.
            new BinderWindow(_container).Show();
        }

        private void ChangeFocusButtonExecute(object obj)
        {
            (obj as UIElement)?.Focus();
        }

        #endregion Documents
    }
}
