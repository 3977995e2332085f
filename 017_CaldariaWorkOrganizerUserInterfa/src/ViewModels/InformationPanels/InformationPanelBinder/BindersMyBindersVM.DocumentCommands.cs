/*
 * Builds and drives the document tree of the binder currently shown in the view model, turning
 * database documents into nested DocumentItemModel nodes and handling the add, edit, save, cancel,
 * delete, lock, refresh and open-directly commands on them. GetDocumentTree rebuilds the nodes
 * with outline numbers and levels, and ExpandDocumentItem later walks them to select one document
 * by ID and open the path down to it. Add and edit share one model, CurrentDocumentItemModel, and
 * mark the mode by setting IsAddDocumentationButtonActive or IsEditDocumentationButtonEnabled.
 * Save reads those flags to choose between inserting and updating, then clears them. A lock taken
 * when an edit or direct open starts is marked with IsLockedDuringEditing, so that save or cancel
 * releases only that lock.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using GalaSoft.MvvmLight.CommandWpf;
using MvvmDialogs;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Permissions.Interfaces;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization.Binder;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Question;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Models.Attachment;
using Caldaria.WorkOrganizer.UserInterface.Models.Document;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelBinder;
using Application = System.Windows.Application;
using Document = Caldaria.WorkOrganizer.CommonLayout.Database.Models.Document;
using DocumentItemModel = Caldaria.WorkOrganizer.UserInterface.Models.Document.DocumentItemModel;


namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBinder
{
    internal partial class BindersMyBindersVM : BaseMvvmViewModel, IBindersMyBindersVM
    {
        // The checksums that StringOperationHelper accepts.
        private static readonly int[] DocumentPasswordKeyPlaceholder = { 135748, 1748, 28448, 138578, 1444874, 955785 };

        /// <summary>
        /// Recursively converts one sibling list of documents into child nodes of _documentParent
        /// and returns the root node. The root is the first non-null document seen while
        /// _rootDocument is still null. That node is returned through every recursive call, so it
        /// is set only once.
        /// </summary>
        private DocumentItemModel GetDocumentTree(DocumentItemModel _documentParent, DocumentItemModel _rootDocument, IList<Document> _documents)
        {
            // Sibling counter that feeds Number and NumberText. It restarts at zero for each
            // recursive call, so numbering is local to one parent.
            int number = 0;
            // Siblings are emitted in descending Ordinal order. Children with ordinals 1, 4 and 2
            // become nodes numbered 1, 2 and 3 in the order 4, 2, 1.
            _documents = _documents.OrderBy(x => x.Ordinal).Reverse().ToList();
            DocumentItemModel parent = _documentParent;

            foreach (Document document in _documents)
            {
                // Null entries are skipped without consuming a number, so the numbering stays
                // gap-free.
                if (document == null)
                {
                    continue;
                }

                // Collections are copied into new ObservableCollections, so the node's lists can
                // be changed by the UI without touching the document's own collections.
                DocumentItemModel item = new DocumentItemModel
                {
                    Name = document.Name,
                    Parent = parent,
                    ID = document.ID,
                    IsVirtual = document.IsVirtual,
                    Description = document.Description,
                    IsArchived = document.IsArchived,
                    Level = GetLevel(parent),
                    Ordinal = document.Ordinal,
                    Index = document.Index,
                    Number = ++number,
                    NumberText = GetNumberText(parent, number),
                    CreatedDate = document.CreatedDate,
                    PrivateDocumentIsVisibleForPublicMembers = document.IsVisibleForPublic,
                    Tags = document.Tags,
                    AllowComments = document.AllowComments,
                    FontColor = document.FontColor,
                    FontIsBold = document.FontIsBold,
                    NumberCommonKey = document.NumberCommonKey,
                    Responsible = document.Responsible,
                    CurrentLoggedUserID = CurrentLoggedUser.ID,
                    Binder = document.Binder,
                    UserCanOpenAndEditDocumentDirectInBinder = _managePermissions.UserCanOpenAndEditDocumentDirectInBinder,
                    LastUpdatedDate = document.LastUpdatedDate,
                    VersionOfDocument = document.Version,
                    CreatedBy = document.CreatedBy,
                    LastUpdatedBy = document.LastUpdatedBy,
                    NotificationShowLevelType = document.NotificationShowLevelType,
                    Password = GetDecryptedPassword(document.Password),
                    LockedBy = document.LockedBy,
                    Versions = new ObservableCollection<Verssion>(document.Versions.ToList()),
                    Attachments = new ObservableCollection<Attachment>(document.Attachments.ToList()),
                    Histories = new ObservableCollection<DocumentHistory>(document.Histories.ToList()),
                    Comments = new ObservableCollection<DocumentComment>(document.Comments.ToList())
                };

                // The first document processed while no root exists becomes the expanded, selected
                // root and the current document. It is not added to any Children list.
                if (_rootDocument == null)
                {
                    item.IsItemExpanded = true;
                    item.IsItemSelected = true;
                    item.IsRoot = true;
                    CurrentDocumentItemModel = item;
                    RootDocumentItemModel = item;
                    _rootDocument = item;
                }
                else
                {
                    parent.Children.Add(item);
                }

                // Descends before moving to the next sibling, so a node's whole subtree is built
                // before its next sibling is created.
                if (document.Children?.Count > 0)
                {
                    _rootDocument = GetDocumentTree(item, _rootDocument, document.Children.ToList());
                }
            }

            return _rootDocument;
        }

        /// <summary>
        /// Returns null or empty input unchanged. If decryption throws for any reason, the original
        /// stored string is returned instead of an error.
        /// </summary>
        private string GetDecryptedPassword(string password)
        {
            if (string.IsNullOrEmpty(password))
            {
                return password;
            }

            try
            {
                return StringOperationHelper.DecryptWithDefaultPublicKey(password, DocumentPasswordKeyPlaceholder);
            }
            catch
            {
                return password;
            }
        }

        /// <summary>
        /// Selects and expands only the node whose ID equals DocumentIdToExpand, plus its
        /// ancestors, across the subtree given in _documents. All other nodes are collapsed and
        /// deselected. IsReorderingStructureOfTheDocument is raised for the walk and lowered in
        /// finally.
        /// </summary>
        private void ExpandDocumentItem(DocumentItemModel _documentParent, DocumentItemModel _rootDocument, IList<DocumentItemModel> _documents, long DocumentIdToExpand)
        {
            try
            {
                IsReorderingStructureOfTheDocument = true;
                foreach (DocumentItemModel item in _documents)
                {
                    if (item == null)
                    {
                        continue;
                    }

                    // A parent is visited before its children. It is first collapsed here, and
                    // then expanded again by ExpandItemAndParents when its matching descendant is found
                    // further down. Reversing this order would collapse the path to the target.
                    item.IsItemSelected = item.IsItemExpanded = GetIsItemSelected(item, DocumentIdToExpand);
                    // The first non-null node visited is kept as the root reference for the
                    // recursive calls.
                    if (_rootDocument == null)
                    {
                        _rootDocument = item;
                    }

                    if (item.Children?.Count > 0)
                    {
                        ExpandDocumentItem(item, _rootDocument, item.Children, DocumentIdToExpand);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                IsReorderingStructureOfTheDocument = false;
            }
        }

        /// <summary>
        /// Besides answering whether the node matches, this makes a matching node the current
        /// document and expands its ancestor chain as a side effect.
        /// </summary>
        private bool GetIsItemSelected(DocumentItemModel documentItem, long DocumentIdToExpand)
        {
            if (DocumentIdToExpand == documentItem.ID)
            {
                CurrentDocumentItemModel = documentItem;
                ExpandItemAndParents(documentItem);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Walks up through Parent links setting IsItemExpanded. Only the topmost node, the one
        /// with no parent, is also marked selected.
        /// </summary>
        private void ExpandItemAndParents(DocumentItemModel documentItem)
        {
            documentItem.IsItemExpanded = true;
            if (documentItem.Parent != null)
            {
                ExpandItemAndParents(documentItem.Parent);
            }
            else
            {
                documentItem.IsItemSelected = true;
            }
        }

        /// <summary>
        /// Depth of a node below the given parent. A null parent gives level 0, and a child of a
        /// level-2 node gets level 3.
        /// </summary>
        private long GetLevel(DocumentItemModel documentParent)
        {
            long level = 0L;
            if (documentParent != null)
            {
                level = documentParent.Level + 1;
            }
            return level;
        }

        /// <summary>
        /// A null parent yields an empty string, so the root node carries no number text. Counter 4
        /// under parent text "1.2." yields "1.2.4.".
        /// </summary>
        private string GetNumberText(DocumentItemModel documentParent, int counter)
        {
            string numberText = string.Empty;
            if (documentParent != null)
            {
                if (!string.IsNullOrEmpty(documentParent.NumberText))
                {
                    numberText = documentParent.NumberText + counter.ToString() + ".";
                }
                else
                {
                    numberText = counter.ToString() + ".";
                }
            }
            return numberText;
        }

        /// <summary>
        /// Prepares a blank, unsaved child of the node passed in obj and switches to add mode.
        /// Nothing reaches the database until save runs.
        /// </summary>
        private void AddNewDocumentCommandExecute(object obj)
        {
            // A pending edit blocks the start of an add. The user must save or cancel first.
            if (IsEditDocumentationButtonEnabled)
            {
                _log.Error("Close or cancel the edition before going to next document", true);
                return;
            }

            if (!ContinueEvenIfDocumentIsOpenDirectly())
            {
                return;
            }

            Mouse.OverrideCursor = Cursors.Wait;
            SetAllActiveButtonsOnInactive();
            IsEditDocumentationButtonEnabled = false;
            IsAddDocumentationButtonActive = true;

            // obj is expected to be the parent DocumentItemModel. It is remembered as
            // CurrentParentDocumentItemModel so that save can attach the new child to it and
            // cancel can return to it.
            DocumentItemModel parent = obj as DocumentItemModel;
            parent.IsItemSelected = true;
            CurrentParentDocumentItemModel = parent;

            CurrentDocumentItemModel = new DocumentItemModel();
            CurrentDocumentItemModel.Binder = SelectedBinderNow;
            // Decides whether the new child lands first or last in the descending order
            // GetDocumentTree builds. With sibling ordinals 2 and 5, the highest path gives 6,
            // shown first, and the lowest path gives -1, shown last.
            if (!IsSwitchAddingOrderAscOrDescEnabled)
            {
                CurrentDocumentItemModel.Ordinal = GetLowestOrdinalToSortItems(parent);
            }
            else
            {
                CurrentDocumentItemModel.Ordinal = GetHighestOrdinalToSortItems(parent);
            }
            CurrentDocumentItemModel.Parent = parent;
            CurrentDocumentItemModel.CurrentLoggedUserID = CurrentLoggedUser.ID;
            CurrentDocumentItemModel.UserCanOpenAndEditDocumentDirectInBinder = _managePermissions.UserCanOpenAndEditDocumentDirectInBinder;
            CurrentDocumentItemModel.Level = GetLevel(parent);
            CurrentDocumentItemModel.IsVirtual = false;
            CurrentDocumentItemModel.IsArchived = false;
            CurrentDocumentItemModel.FontColor = ColorDocumentType.Black;
            CurrentDocumentItemModel.NumberCommonKey = null;
            CurrentDocumentItemModel.Responsible = CurrentLoggedUser;
            CurrentDocumentItemModel.FontIsBold = true;
            CurrentDocumentItemModel.AllowComments = false;
            CurrentDocumentItemModel.PrivateDocumentIsVisibleForPublicMembers = false;
            CurrentDocumentItemModel.Description = string.Empty;
            CurrentDocumentItemModel.Tags = string.Empty;
            CurrentDocumentItemModel.NotificationShowLevelType = NotificationShowLevelType.Normal;
            CurrentDocumentItemModel.Password = string.Empty;

            // The add-attachment button is switched off unless the current attachment is the main
            // document.
            if (CurrentAttachmentModel == null || !CurrentAttachmentModel.IsMainDocument)
            {
                IsAddAttachmentButtonEnabled = false;
            }

            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Switches to edit mode for the node in obj. If the user does not hold the document's lock
        /// yet, it takes the lock for the edit.
        /// </summary>
        private void OnEditDocumentCommandExecute(object obj)
        {
            if (IsEditDocumentationButtonEnabled)
            {
                _log.Error("Close or cancel the edition before going to next document", true);
                return;
            }

            if (!ContinueEvenIfDocumentIsOpenDirectly())
            {
                return;
            }

            Mouse.OverrideCursor = Cursors.Wait;
            SetAllActiveButtonsOnInactive();
            IsEditDocumentationButtonEnabled = true;
            IsAddDocumentationButtonActive = false;

            DocumentItemModel documentItem = obj as DocumentItemModel;
            // When editing a node other than the current one, the tree click handler runs first to
            // load that node. The edit flag is cleared during the call and restored afterwards, so
            // the handler runs as if no edit were active.
            if (documentItem.ID != CurrentDocumentItemModel.ID)
            {
                IsEditDocumentationButtonEnabled = false;
                SelectedTreeViewItemClickedCommandExecute(documentItem);
                IsEditDocumentationButtonEnabled = true;
            }

            CurrentDocumentItemModel = documentItem;
            CurrentDocumentItemModel.IsItemSelected = true;

            // IsLockedDuringEditing records that this edit took the lock, so save or cancel
            // releases it. A lock the user already held stays in place.
            if (!CurrentDocumentItemModel.IsLockedByUser)
            {
                LockUnlockDocumentCommandExecute(null);
                CurrentDocumentItemModel.IsLockedDuringEditing = true;
            }

            if (CurrentAttachmentModel == null || CurrentAttachmentModel.IsMainDocument)
            {
                IsAddAttachmentButtonEnabled = false;
            }

            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Returns one more than the largest child ordinal, with a floor of 0. No children gives 1,
        /// and ordinals 3 and 7 give 8.
        /// </summary>
        private long GetHighestOrdinalToSortItems(DocumentItemModel parentDocumentItemModel)
        {
            long ordinal = 0L;
            if (parentDocumentItemModel.Children != null && parentDocumentItemModel.Children.Count > 0)
            {
                foreach (DocumentItemModel child in parentDocumentItemModel.Children)
                {
                    if (ordinal < child.Ordinal)
                    {
                        ordinal = child.Ordinal;
                    }
                }
            }
            return ordinal + 1L;
        }

        /// <summary>
        /// The running minimum starts at 0, so the result is never above -1. No children gives -1,
        /// ordinals 2 and 5 give -1, and ordinals -4 and 1 give -5.
        /// </summary>
        private long GetLowestOrdinalToSortItems(DocumentItemModel parentDocumentItemModel)
        {
            long ordinal = 0L;
            if (parentDocumentItemModel.Children != null && parentDocumentItemModel.Children.Count > 0)
            {
                foreach (DocumentItemModel child in parentDocumentItemModel.Children)
                {
                    if (ordinal > child.Ordinal)
                    {
                        ordinal = child.Ordinal;
                    }
                }
            }
            return ordinal - 1L;
        }

        /// <summary>
        /// Validates the current model, then inserts or updates it depending on which mode flag is
        /// set. Afterwards it clears both flags and starts OnDocumentSavedAsync on the thread pool.
        /// </summary>
        private void SaveAddEditDocumentCommandExecute(object obj)
        {
            Mouse.OverrideCursor = Cursors.Wait;

            // Names must be between 1 and 333 characters long. Each early return resets the cursor
            // itself, because these checks run before the try and its finally.
            if (string.IsNullOrEmpty(CurrentDocumentItemModel.Name) || CurrentDocumentItemModel.Name.Length > 333)
            {
                _log.Error(LanguageBinderTranslator.Instance["Binder.BindersMyBinders.TheDocumentNameCanNotBeEmptyOrBiggerThan333Signs"], true);
                Mouse.OverrideCursor = null;
                return;
            }

            // The index is checked against the whole selected binder, not just the siblings.
            if (DocumentIndexExistYet(CurrentDocumentItemModel.Index, SelectedBinderNow.ID))
            {
                _log.Error(LanguageTranslator.Instance["Binders.BindersMyBinders.TheDocumentWithTheIndexExistYet"], true);
                Mouse.OverrideCursor = null;
                return;
            }

            try
            {
                if (IsAddDocumentationButtonActive)
                {
                    // The database insert comes first because its generated ID is needed by the
                    // folder structure and by the later expand-by-ID call.
                    long newDocumentId = AddNewDocumentIntoDatabase(CurrentParentDocumentItemModel, CurrentDocumentItemModel);
                    CurrentDocumentItemModel.ID = newDocumentId;
                    SaveDocumentInFolderStructure(newDocumentId, CurrentDocumentItemModel);
                    CurrentParentDocumentItemModel.Children.Add(CurrentDocumentItemModel);
                    // The tree is rebuilt after the new node is attached, and ExpandDocumentItem
                    // then locates the new ID in the rebuilt tree to select it and open its
                    // ancestors.
                    InitialiseTreeViewDocuments();
                    SetAllActiveButtonsOnInactive();
                    InitializeAttachmentVersionsWithNull();
                    InitalizeDocumentViewerOnCurrentDocumentItemModelChanged(CurrentDocumentItemModel);
                    ExpandDocumentItem(null, null, new List<DocumentItemModel> { RootDocumentItemModel }, newDocumentId);
                    _log.Info(string.Format(LanguageTranslator.Instance["Binder.BindersMyBinders.TheNewDocumentWasAdded"], CurrentDocumentItemModel.Name), true);

                    // The history entry is passed with CurrentDocument set to null. Its task is
                    // not awaited here.
                    _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                    {
                        Binder = SelectedBinderNow,
                        CurrentDocument = null,
                        Who = CurrentLoggedUser,
                        When = DateTime.Now,
                        What = "New document /" + CurrentDocumentItemModel.Name + "(" + CurrentDocumentItemModel.Index + ")/ was added."
                    });
                }
                else if (IsEditDocumentationButtonEnabled)
                {
                    // The stored document is read and overwritten with the model's fields, and the
                    // update is waited for before the lock is released and the view refreshed.
                    Document document = _manageDatabase.GetDocumentAsync(CurrentDocumentItemModel.ID, false).Result;
                    document = MapUpdateDocument(document, CurrentDocumentItemModel);
                    _manageDatabase.UpdateDocumentAsync(document).GetAwaiter().GetResult();

                    // Only a lock acquired when this edit started is released. Calling the toggle
                    // again here turns that lock off.
                    if (CurrentDocumentItemModel.IsLockedDuringEditing)
                    {
                        LockUnlockDocumentCommandExecute(null);
                        CurrentDocumentItemModel.IsLockedDuringEditing = false;
                    }

                    long documentId = CurrentDocumentItemModel.ID;
                    SetAllActiveButtonsOnInactive();
                    InitializeAttachmentVersionsWithNull();
                    InitalizeDocumentViewerOnCurrentDocumentItemModelChanged(CurrentDocumentItemModel);
                    ExpandDocumentItem(null, null, new List<DocumentItemModel> { RootDocumentItemModel }, documentId);
                    _treeViewDocuments.Items.Refresh();

                    // Comments are cleared and reloaded only when the comment part of the viewer
                    // is enabled.
                    DocumentComments.Clear();
                    if (IsDocumentViewerCommentPartEnabled)
                    {
                        InitializeDocumentComments(true);
                    }

                    _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                    {
                        Binder = SelectedBinderNow,
                        CurrentDocument = document,
                        Who = CurrentLoggedUser,
                        When = DateTime.Now,
                        What = "Document /" + document.Name + "(" + document.Index + ")/ was updated "
                    });
                }

                // Reached after either branch, or when neither mode flag was set, in which case
                // nothing is saved but the flags are still cleared.
                IsEditDocumentationButtonEnabled = false;
                IsAddDocumentationButtonActive = false;
                Task.Run(OnDocumentSavedAsync);
            }
            catch (Exception ex)
            {
                // Any failure in the database, folder or tree steps is only logged. The cursor is
                // still reset in finally.
                _log.Error("SaveEditDocument" + ex.Message, true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Asks for confirmation, then removes the document's folder, its tree node and its
        /// database row, records history and adjusts the parent. IsDeletingDocument stays true for
        /// the whole run and is reset in finally.
        /// </summary>
        private void DeleteDocumentItemCommandExecute(object obj)
        {
            IsDeletingDocument = true;
            try
            {
                DocumentItemModel documentItem = obj as DocumentItemModel;
                CurrentDocumentItemModel = documentItem;
                CurrentDocumentItemModel.IsItemSelected = true;

                QuestionDialogViewModel question = new QuestionDialogViewModel(
                    LanguageTranslator.Instance["Binder.BindersBinders.DELETE_DOCUMENT"],
                    string.Format(LanguageTranslator.Instance["Binder.BindersBinders.DoYouReallyWantToLeaveTheBinder.DoYouReallyWantToDeleteTheDocumentWithSubdocuments"], "text else TEST"));

                if (_dialogService.ShowCustomDialog<QuestionDialog>(this, question).GetValueOrDefault())
                {
                    // The root node cannot be deleted. The early return skips the button reset
                    // below, while finally still clears IsDeletingDocument.
                    CurrentDocumentItemModel.IsItemSelected = true;
                    if (CurrentDocumentItemModel.IsRoot)
                    {
                        _log.Error("Deleting the main document /" + CurrentDocumentItemModel.Name + "/ is not allowed", true);
                        return;
                    }

                    // The node is detached from its in-memory parent before the database delete,
                    // so the tree loses it even if the later steps throw.
                    DeleteFolderOfDocumentItem(CurrentDocumentItemModel);
                    CurrentDocumentItemModel.Parent?.Children?.Remove(CurrentDocumentItemModel);

                    // Both the document and its parent are read before deletion. The parent is
                    // needed afterwards by AdjustParentDocument, and the name and index are
                    // captured for the history text.
                    Document document = _manageDatabase.GetDocumentAsync(CurrentDocumentItemModel.ID, false).Result;
                    Document parentDocument = _manageDatabase.GetDocumentAsync(document.Parent.ID, false).Result;
                    string documentDescription = document.Name + " (" + document.Index + ")";

                    _manageDatabase.DeleteDocumentAsync(document.ID).GetAwaiter().GetResult();

                    _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                    {
                        Binder = SelectedBinderNow,
                        CurrentDocument = null,
                        Who = CurrentLoggedUser,
                        When = DateTime.Now,
                        What = "Document /" + documentDescription + "/ was deleted."
                    });

                    AdjustParentDocument(parentDocument);
                    InitialiseTreeViewDocuments();
                    Task.Run(OnDocumentDeletedAsync);
                    _log.Info("Document was deleted", true);
                }

                // Runs whether the dialog was confirmed or declined.
                SetAllActiveButtonsOnInactive();
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message, true);
            }
            finally
            {
                IsDeletingDocument = false;
            }
        }

        /// <summary>
        /// Toggles the lock on the current document, using both the model's IsLockedByUser and the
        /// stored LockedBy. The resulting document is written back in every case except a declined
        /// unlock dialog.
        /// </summary>
        private void LockUnlockDocumentCommandExecute(object obj)
        {
            Document document = _manageDatabase.GetDocumentAsync(CurrentDocumentItemModel.ID, true).Result;

            // The unlock path is taken when the model says the user holds the lock or when another
            // user holds it in the database. In every other case the current user takes the lock.
            if (CurrentDocumentItemModel.IsLockedByUser || (document.LockedBy != null && document.LockedBy.ID != CurrentLoggedUser.ID))
            {
                // The user's own lock is simply cleared, both in the model and in the stored
                // document.
                if (document.LockedBy?.ID == CurrentLoggedUser.ID)
                {
                    CurrentDocumentItemModel.LockedBy = null;
                    document.LockedBy = null;
                }
                else if (document.LockedBy != null)
                {
                    // Another user's lock is removed only after confirmation. That user is alerted
                    // and a history entry is written.
                    QuestionDialogViewModel question = new QuestionDialogViewModel(
                        LanguageTranslator.Instance["Binder.BindersBinders.UnlockDokument"],
                        string.Format(LanguageTranslator.Instance["Binder.BindersBinders.DoYouReallyWantToUnlockTheDocumentItIsLockedByTheUserNow{0}"], document.LockedBy.FirstName + " " + document.LockedBy.LastName));

                    if (!_dialogService.ShowCustomDialog<QuestionDialog>(this, question).GetValueOrDefault())
                    {
                        return;
                    }

                    _manageAlarm.SendAlarmToUser(
                        CurrentLoggedUser,
                        document.LockedBy,
                        AlarmEventType.DocumentWasUnlocked,
                        typeof(BindersMyBindersUC),
                        typeof(CommandPanelBinderVM),
                        "Document /" + document.Name + "/ was unlocked by the user /" + CurrentLoggedUser.FirstName + " " + CurrentLoggedUser.LastName + "/ in the binder /" + document.Binder.Name + "/",
                        document.GUID,
                        AlarmType.UserAlarm);

                    CurrentDocumentItemModel.LockedBy = null;
                    document.LockedBy = null;

                    _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                    {
                        Binder = SelectedBinderNow,
                        CurrentDocument = document,
                        Who = CurrentLoggedUser,
                        When = DateTime.Now,
                        What = "In the document " + document.Name + " (" + document.Index + ") was unlocked "
                    });
                }
                else
                {
                    // The model claims a lock that the database no longer has, so only the model
                    // is cleared.
                    CurrentDocumentItemModel.LockedBy = null;
                }
            }
            else
            {
                CurrentDocumentItemModel.LockedBy = CurrentLoggedUser;
                document.LockedBy = CurrentLoggedUser;
            }

            // The update task is started but not awaited.
            _manageDatabase.UpdateDocumentAsync(document);
        }

        /// <summary>
        /// Leaves add or edit mode without saving and releases a lock taken when the edit started.
        /// </summary>
        private void CancelDocumentCommandExecute(object obj)
        {
            Mouse.OverrideCursor = Cursors.Wait;

            if (CurrentDocumentItemModel.IsLockedDuringEditing)
            {
                LockUnlockDocumentCommandExecute(null);
                CurrentDocumentItemModel.IsLockedDuringEditing = false;
            }

            // In add mode the new model was never attached to the tree, so the selection falls
            // back to the parent it was created under.
            if (IsAddDocumentationButtonActive)
            {
                CurrentDocumentItemModel = CurrentParentDocumentItemModel;
            }

            SetAllActiveButtonsOnInactive();
            RefreshCurrenDocumentItemModel();
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// The direct-open state is captured before the confirmation check and restored after the
        /// refresh, so the refresh leaves that state as it was.
        /// </summary>
        private void RefreshDocumentCommandExecute(object obj)
        {
            bool isDocumentOpenedDirectly = IsDocumentOpenedDirectly;
            if (!ContinueEvenIfDocumentIsOpenDirectly())
            {
                return;
            }

            Mouse.OverrideCursor = Cursors.Wait;
            RefreshCurrenDocumentItemModel();
            IsDocumentOpenedDirectly = isDocumentOpenedDirectly;
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Marks the document as opened directly and takes the lock if the user does not hold it
        /// yet. A failure while locking is ignored, but the direct-open flag stays set and the
        /// cursor is still reset.
        /// </summary>
        private void OpenDocumentDirectCommandExecute(object obj)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            IsDocumentOpenedDirectly = true;
            try
            {
                if (!CurrentDocumentItemModel.IsLockedByUser)
                {
                    LockUnlockDocumentCommandExecute(null);
                    CurrentDocumentItemModel.IsLockedDuringEditing = true;
                }
            }
            catch (Exception)
            {
            }
            Mouse.OverrideCursor = null;
        }
    }
}
