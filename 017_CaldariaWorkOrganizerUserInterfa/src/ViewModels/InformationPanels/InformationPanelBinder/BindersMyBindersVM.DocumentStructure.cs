/*
 * Keeps the binder's document tree, the database records behind it and the per-document folders on
 * disk in step, and drives what happens when a tree item is clicked. The move commands swap
 * Ordinal values between the chosen item and its nearest sibling in the database, then rebuild the
 * tree and expand it back to the moved item. Folder paths are built from the chain of document
 * IDs, placed under the binder's folder and its documents subfolder. A click passes several
 * guards, reloads the item from the database and then feeds the document viewer and the comment
 * list. CurrentDocumentItemModel, IsReorderingStructureOfTheDocument and the add and edit button
 * flags are the state these methods share.
 */
using Autofac;
using MvvmDialogs;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Constants;
using Caldaria.WorkOrganizer.CommonLayout.Database;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.Common;
using Caldaria.WorkOrganizer.Common.OperationHelper.Types;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization.Binder;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Password;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Question;
using Caldaria.WorkOrganizer.UserInterface.Models;
using Caldaria.WorkOrganizer.UserInterface.Models.Document;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBinder.DialogWindows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using UserControl = System.Windows.Controls.UserControl;
using File = System.IO.File;
using LanguageTranslator = Caldaria.WorkOrganizer.UserInterface.Common.Localization.LanguageTranslator;
using MessageBox = System.Windows.MessageBox;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBinder
{
    internal partial class BindersMyBindersVM : BaseMvvmViewModel, IBindersMyBindersVM
    {
        //move item 
        private void DownDocumentItemCommandExecute(object obj)
        {
            // The guards run before anything changes: no move while the details area is being
            // edited, and none if the user declines to leave a directly opened document.
            try
            {
                ////check if somebody is not start changing the texts in the details area
                if (IsEditDocumentationButtonEnabled)
                {
                    _log.Error("Close or cancel the edition before going to next document", true);
                    return;
                }

                if (!ContinueEvenIfDocumentIsOpenDirectly())
                {
                    return;
                }

                // The click handler skips loading the viewer while this flag is true. The finally
                // block clears it on every exit, including the early returns above.
                IsReorderingStructureOfTheDocument = true;
                // A null argument, or one that is not a DocumentItemModel, makes the Parent access
                // below throw. The catch then logs it.
                var documetItemModel = obj as DocumentItemModel;
                CurrentDocumentItemModel = documetItemModel;
                // Only an item with a parent and at least one other sibling can move. A root or an
                // only child goes straight to resetting the buttons.
                if (documetItemModel.Parent != null && documetItemModel.Parent.Children != null &&
                    documetItemModel.Parent.Children.Count > 1)
                {
                    DocumentItemModel previousSibling = null;
                    // With the siblings sorted by descending Ordinal, the first one whose Ordinal
                    // is lower than the current item's is its nearest neighbour below. For
                    // example, with Ordinals 5, 3 and 1 and the current item at 3, the loop stops
                    // at 1. The lowest item finds none and stays where it is.
                    var siblings = documetItemModel.Parent.Children
                        .OrderByDescending(x => x.Ordinal)
                        .ToList();
                    foreach (var documentItem in siblings)
                    {
                        if (documentItem.Ordinal < CurrentDocumentItemModel.Ordinal)
                        {
                            previousSibling = documentItem;
                            break;
                        }
                    }

                    // The swap is made on freshly loaded database records, not on the tree items.
                    // In the example, the current record gets Ordinal 1 and the neighbour gets 3.
                    // The tree items keep their old values until the tree is rebuilt.
                    if (previousSibling != null)
                    {
                        var documentFromDatabaseFromCurrentDocumentItemModel = _manageDatabase
                            .GetDocumentAsync(CurrentDocumentItemModel.ID).Result;
                        documentFromDatabaseFromCurrentDocumentItemModel.Ordinal = previousSibling.Ordinal;
                        var documentFromDatabaseFromPropousedToChangeDocumentItemModel =
                            _manageDatabase.GetDocumentAsync(previousSibling.ID).Result;
                        documentFromDatabaseFromPropousedToChangeDocumentItemModel.Ordinal =
                            CurrentDocumentItemModel.Ordinal;

                        // The flag is cleared here so that the viewer reload for the moved item
                        // runs with reordering already over.
                        IsReorderingStructureOfTheDocument = false;


                        InitalizeDocumentViewerOnCurrentDocumentItemModelChanged(CurrentDocumentItemModel);


                        // Both changed records are written back before the tree is rebuilt from
                        // the database.
                        _manageDatabase.UpdateDocumentAsync(documentFromDatabaseFromCurrentDocumentItemModel);
                        _manageDatabase.UpdateDocumentAsync(
                            documentFromDatabaseFromPropousedToChangeDocumentItemModel);


                        InitialiseTreeViewDocuments();


                        // The root is passed as the starting list together with the moved item's
                        // ID, so the rebuilt tree is opened at that item.
                        ExpandDocumentItem(null, null,
                            new List<DocumentItemModel> { RootDocumentItemModel },
                            documentFromDatabaseFromCurrentDocumentItemModel.ID);
                    }
                }
                else
                {
                    ////no sibling to compare with. no need to change positions
                }

                // This point is reached whether or not a swap took place, so the add and edit
                // modes always end after a move attempt.
                SetAllActiveButtonsOnInactive();
            }
            catch (Exception ex)
            {
                // The numeric prefix tells this handler's errors apart from the up command's,
                // which logs the same way.
                _log.Error("6546343999" + ex.Message, true);
            }
            finally
            {
                IsReorderingStructureOfTheDocument = false;
            }
        }

        //move item up 
        private void UpDocumentItemCommandExecute(object obj)
        {
            // Mirrors the down command, but sorts ascending and looks for a greater Ordinal. With
            // Ordinals 1, 3 and 5 and the current item at 3, the item swaps with 5. The highest
            // item finds no neighbour and nothing changes.
            try
            {
                ////check if somebody is not start changing the texts in the details area
                if (IsEditDocumentationButtonEnabled)
                {
                    _log.Error("Close or cancel the edition before going to next document", true);
                    return;
                }

                if (!ContinueEvenIfDocumentIsOpenDirectly())
                {
                    return;
                }

                // Set after the guards and cleared again in finally, as in the down command.
                IsReorderingStructureOfTheDocument = true;
                var documetItemModel = obj as DocumentItemModel;
                CurrentDocumentItemModel = documetItemModel;
                if (documetItemModel.Parent != null && documetItemModel.Parent.Children != null &&
                    documetItemModel.Parent.Children.Count > 1)
                {
                    DocumentItemModel previousSibling = null;
                    var siblings = documetItemModel.Parent.Children
                        .OrderBy(x => x.Ordinal)
                        .ToList();
                    foreach (var documentItem in siblings)
                    {
                        // The first sibling with a higher Ordinal is chosen, even though the
                        // variable is named previousSibling.
                        if (documentItem.Ordinal > CurrentDocumentItemModel.Ordinal)
                        {
                            previousSibling = documentItem;
                            break;
                        }
                    }

                    if (previousSibling != null)
                    {
                        var documentFromDatabaseFromCurrentDocumentItemModel = _manageDatabase
                            .GetDocumentAsync(CurrentDocumentItemModel.ID).Result;
                        // The Ordinals are exchanged in the two database records. The in-memory
                        // items change only when InitialiseTreeViewDocuments rebuilds the tree.
                        documentFromDatabaseFromCurrentDocumentItemModel.Ordinal = previousSibling.Ordinal;
                        var documentFromDatabaseFromPropousedToChangeDocumentItemModel =
                            _manageDatabase.GetDocumentAsync(previousSibling.ID).Result;
                        documentFromDatabaseFromPropousedToChangeDocumentItemModel.Ordinal =
                            CurrentDocumentItemModel.Ordinal;

                        IsReorderingStructureOfTheDocument = false;


                        // The viewer is reinitialised before the records are written back and the
                        // tree is rebuilt, in the same order as the down command.
                        InitalizeDocumentViewerOnCurrentDocumentItemModelChanged(CurrentDocumentItemModel);

                        _manageDatabase.UpdateDocumentAsync(documentFromDatabaseFromCurrentDocumentItemModel);
                        _manageDatabase.UpdateDocumentAsync(
                            documentFromDatabaseFromPropousedToChangeDocumentItemModel);


                        InitialiseTreeViewDocuments();


                        // The tree is reopened at the moved item by its ID, because the rebuild
                        // replaces the item objects.
                        ExpandDocumentItem(null, null,
                            new List<DocumentItemModel> { RootDocumentItemModel },
                            documentFromDatabaseFromCurrentDocumentItemModel.ID);
                    }
                }
                else
                {
                    ////no sibling to compare with. no need to change positions
                }

                SetAllActiveButtonsOnInactive();
            }
            catch (Exception ex)
            {
                // The error prefix here differs from the down command's, so the log shows which
                // direction failed.
                _log.Error("6546343" + ex.Message, true);
            }
            finally
            {
                IsReorderingStructureOfTheDocument = false;
            }
        }

        /// <summary>
        /// Builds the same path that SaveDocumentInFolderStructure creates (binder folder, then the
        /// documents subfolder, then the ID chain) and deletes what is inside it. If the binder
        /// folder cannot be resolved because of an IOException, nothing is deleted.
        /// </summary>
        private void DeleteFolderOfDocumentItem(DocumentItemModel documetItemModel)
        {
            var pathToBindersMainDirectoryName =
                _applicationAgent.PathToBindersMainDirectoryName(string.Empty);
            var documentPathsCombinedRev = GetPathToDocument(documetItemModel, documetItemModel.Children);
            // pathTomBindersMainDirectoryName = BF2
            var pathToBinderDirectory =
                GetPathToBinderDirectory(pathToBindersMainDirectoryName, documetItemModel.Binder.ID);
            // GetPathToBinderDirectory returns null only after logging an IOException. In that
            // case no deletion is attempted.
            if (pathToBinderDirectory != null)
            {
                var pathToAccount = Path.Combine(pathToBinderDirectory,
                    Constants.BINDER_FOLDER_DOCUMENTS, documentPathsCombinedRev);
                CommonHelper.DeleteContentOfDirectory(
                    new DirectoryInfo(pathToAccount ?? string.Empty), true);
            }
        }

        /// <summary>
        /// Writes the parent back only when it is not virtual and its Children collection exists
        /// and is empty. A null Children makes the count null, which is not 0, so that parent is
        /// left alone. A null parentDocument throws on the first access.
        /// </summary>
        private void AdjustParentDocument(Document? parentDocument)
        {
            if (parentDocument.IsVirtual != true)
            {
                if (parentDocument.Children?.Count == 0)
                {
                    _manageDatabase.UpdateDocumentAsync(parentDocument);
                }
            }
        }

        /// <summary>
        /// Copies the editable fields from the tree item onto the loaded entity and stamps the
        /// local update time and the current user. It also clears Version and stores the password
        /// encrypted with EncryptWithDefaultPublicKey. The same instance is returned, ready to pass
        /// to UpdateDocumentAsync.
        /// </summary>
        private Document MapUpdateDocument(Document? documentToUpdate, DocumentItemModel? currentDocumentItemModel)
        {
            documentToUpdate.Name = currentDocumentItemModel.Name;
            documentToUpdate.IsVirtual = currentDocumentItemModel.IsVirtual;
            documentToUpdate.Index = currentDocumentItemModel.Index;
            documentToUpdate.Description = currentDocumentItemModel.Description;
            documentToUpdate.IsVisibleForPublic =
                currentDocumentItemModel.PrivateDocumentIsVisibleForPublicMembers;
            documentToUpdate.Description = currentDocumentItemModel.Description;
            documentToUpdate.Tags = currentDocumentItemModel.Tags;
            documentToUpdate.IsVirtual = currentDocumentItemModel.IsVirtual;
            documentToUpdate.IsArchived = currentDocumentItemModel.IsArchived;
            documentToUpdate.AllowComments = currentDocumentItemModel.AllowComments;
            documentToUpdate.FontColor = currentDocumentItemModel.FontColor;
            documentToUpdate.FontIsBold = currentDocumentItemModel.FontIsBold;
            documentToUpdate.NumberCommonKey = currentDocumentItemModel.NumberCommonKey;
            documentToUpdate.Responsible = currentDocumentItemModel.Responsible;
            documentToUpdate.LastUpdatedDate = DateTime.Now;
            documentToUpdate.Version = string.Empty;
            documentToUpdate.LastUpdatedBy = CurrentLoggedUser;
            documentToUpdate.NotificationShowLevelType = currentDocumentItemModel.NotificationShowLevelType;
            documentToUpdate.Password = currentDocumentItemModel.Password.EncryptWithDefaultPublicKey(
                new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 });
            return documentToUpdate;
        }

        /// <summary>
        /// Reports whether an index already exists on another document in the same binder. A null
        /// or empty index never counts as taken. In add mode any match is a clash. In edit mode a
        /// single match is allowed only when it is the document being edited, and two or more
        /// matches always clash. Outside both modes the answer is false.
        /// </summary>
        private bool DocumentIndexExistYet(string? documentIndex, long binderID)
        {
            if (string.IsNullOrEmpty(documentIndex))
            {
                return false;
            }

            // The full document list is fetched once. Because Where is lazy, Count and
            // FirstOrDefault each walk that list again.
            var doc = _manageDatabase.GetDocumentsAsync().Result
                .Where(x=>x.Index==documentIndex&&x.Binder.ID==binderID);
            var count = doc.Count();
            if (IsAddDocumentationButtonActive)
            {
                if (count == 0)
                {
                    return false;
                }

                return true;
            }

            if (IsEditDocumentationButtonEnabled)
            {
                if (count == 0)
                {
                    return false;
                }

                // For example, when editing document 7 with index "A" and the only match is
                // document 7, the lookup finds it and the result is false. If the only match is
                // document 9, the lookup returns null and the result is true.
                if (count == 1)
                {
                    var firstDx = doc.FirstOrDefault(x => x.ID == CurrentDocumentItemModel.ID);
                    if (firstDx is null)
                    {
                        return true;
                    }

                    if (firstDx.Index == documentIndex)
                    {
                        return false;
                    }

                    return true;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Numbers the children in collection order, counting down from the collection's size. For
        /// three children the numbers are 3, 2 and 1, and each NumberText is then derived from the
        /// parent and that number. A null collection throws on Count.
        /// </summary>
        private void AdjustChildrenNumbers(
            ObservableCollection<DocumentItemModel>? children)
        {
            var numberOfSiblings = children.Count;
            if (numberOfSiblings == 0)
            {
                numberOfSiblings = 2; //because element below remains
            }

            // Each child's NumberText depends on its own Number, so the Number must be assigned
            // before GetNumberText is called.
            foreach (var documentItemModel in children)
            {
                documentItemModel.Number = numberOfSiblings--; //decreas:5432 becouse of reversed tree
                documentItemModel.NumberText =
                    GetNumberText(documentItemModel.Parent, (int)documentItemModel.Number);
            }
        }

        /// <summary>
        /// Creates the folder for a document: the binder folder, then the documents subfolder, then
        /// the ID chain of documetItemModel. The path is taken from the item and its parents, so
        /// the item must already carry its database ID.
        /// </summary>
        private void SaveDocumentInFolderStructure(long newDocumentId, DocumentItemModel documetItemModel)
        {
            var pathToBindersMainDirectoryName =
                _applicationAgent.PathToBindersMainDirectoryName(string
                    .Empty); //jest to np: "BF2" pathTomBindersMainDirectoryName = BF2
            var documentsPathsCombinedRev = GetPathToDocument(documetItemModel, documetItemModel.Children);
            var pathToBinderDirectory =
                GetPathToBinderDirectory(pathToBindersMainDirectoryName, documetItemModel.Binder.ID);
            // A null binder path means an IOException has already been logged, and no document
            // folder is created.
            if (pathToBinderDirectory != null)
            {
                var pathToDocument = Path.Combine(pathToBinderDirectory,
                    Constants.BINDER_FOLDER_DOCUMENTS, documentsPathsCombinedRev);
                CreateDocumentsDirectory(pathToDocument);
            }
        }

        /// <summary>
        /// Turns the ID chain into a relative path with the root first. For item 23 under document
        /// 1, the chain is "23/1/". Splitting and reversing gives "", "1" and "23", and the result
        /// is "1\23\".
        /// </summary>
        private string? GetPathToDocument(DocumentItemModel documetItemModel,
            IList<DocumentItemModel> childDocumentItems)
        {
            //dodaj same id dokumentów
            string allIdsOfDocuments = GetDocumentIdPath(documetItemModel); //np: 1/23/
            //odwróc
            var items = allIdsOfDocuments.Split('/').AsEnumerable().Reverse().ToList();
            var itemsClean = string.Empty;
            foreach (var item in items)
            {
                // The empty segment left by the trailing slash is dropped. Every kept segment is
                // followed by a backslash, so the result ends with a separator.
                if (!string.IsNullOrEmpty(item.Trim()))
                    itemsClean += item + '\\';
            }

            return itemsClean; //itemsClean =23/1
        }

        /// <summary>
        /// Recursively appends each ancestor's ID after the item's own ID, each followed by a
        /// slash. The chain ends at the first item whose Parent is null, and that item's ID is
        /// included.
        /// </summary>
        private string? GetDocumentIdPath(DocumentItemModel documentItem)
        {
            var name = string.Empty;
            name = documentItem.ID + "/";
            if (documentItem.Parent != null)
            {
                name += GetDocumentIdPath(documentItem.Parent);
            }

            return name;
        }

        /// <summary>
        /// Creates the folder, including any missing parent folders, if it does not already exist.
        /// An IOException is logged only when the dialog result is false. Other exception types are
        /// not caught here.
        /// </summary>
        private void CreateDocumentsDirectory(string? pathToBinderDirectory)
        {
            try
            {
                // Determine whether the directory exists.
                if (!Directory.Exists(pathToBinderDirectory))
                {
                    DirectoryInfo di = Directory.CreateDirectory(pathToBinderDirectory);
                }
            }
            catch (IOException ex)
            {
                if (!_dialogResult.Result)
                    _log.Error("ll:" + ex.Message, true);
            }
        }

        /// <summary>
        /// Combines the main binders folder with the binder's folder name and creates that folder
        /// when it is missing. The path is returned either way. An IOException is logged and turned
        /// into a null result, which the callers check.
        /// </summary>
        private string? GetPathToBinderDirectory(string? pathTomBindersMainDirectoryName, long binderID)
        {
            string? pathToBinderDirectory = null;
            try
            {
                var binderFolderNameOfItem = _applicationAgent.BinderFolderName(binderID);
                pathToBinderDirectory =
                    Path.Combine(pathTomBindersMainDirectoryName,
                        binderFolderNameOfItem);
                if (!Directory.Exists(pathToBinderDirectory))
                {
                    DirectoryInfo di = Directory.CreateDirectory(pathToBinderDirectory);
                }
            }
            catch (IOException ex)
            {
                _log.Error("tt:" + ex.Message, true);
                return null;
            }

            return pathToBinderDirectory;
        }


        /// <summary>
        /// Creates and stores a new record under the loaded parent entity, with a fresh GUID. The
        /// binder comes from SelectedBinderNow, not from the item. Created and updated stamps both
        /// use the current local time and user, and the password is stored encrypted. The ID
        /// returned by AddDocumentAsync is passed back to the caller.
        /// </summary>
        private long AddNewDocumentIntoDatabase(DocumentItemModel currentParentDocumentItemModel,
            DocumentItemModel newdocumentItem)
        {
            var currentParentDocument =
                _manageDatabase.GetDocumentAsync(currentParentDocumentItemModel.ID).Result;
            var documentToSave = new Document();
            documentToSave.GUID = Guid.NewGuid();
            documentToSave.Binder = SelectedBinderNow;
            documentToSave.Parent = currentParentDocument;
            documentToSave.IsVirtual = newdocumentItem.IsVirtual;
            documentToSave.Ordinal = newdocumentItem.Ordinal;
            documentToSave.Name = newdocumentItem.Name;
            documentToSave.Index = newdocumentItem.Index;
            documentToSave.Description = newdocumentItem.Description;
            documentToSave.IsVisibleForPublic = newdocumentItem.PrivateDocumentIsVisibleForPublicMembers;
            documentToSave.Description = newdocumentItem.Description;
            documentToSave.Tags = newdocumentItem.Tags;
            documentToSave.IsVirtual = newdocumentItem.IsVirtual;
            documentToSave.IsArchived = newdocumentItem.IsArchived;
            documentToSave.AllowComments = newdocumentItem.AllowComments;
            documentToSave.FontColor = newdocumentItem.FontColor;
            documentToSave.FontIsBold = newdocumentItem.FontIsBold;
            documentToSave.NumberCommonKey = newdocumentItem.NumberCommonKey;
            documentToSave.Responsible = newdocumentItem.Responsible;
            documentToSave.CreatedDate = DateTime.Now;
            documentToSave.LastUpdatedDate = DateTime.Now;
            documentToSave.Version = string.Empty;
            documentToSave.CreatedBy = CurrentLoggedUser;
            documentToSave.LastUpdatedBy = CurrentLoggedUser;
            documentToSave.NotificationShowLevelType = newdocumentItem.NotificationShowLevelType;
            documentToSave.Password = newdocumentItem.Password.EncryptWithDefaultPublicKey(DocumentPasswordKeyPlaceholder);
            var newDocumentId = _manageDatabase.AddDocumentAsync(documentToSave).Result;

            // The new entity is also added to the loaded parent's Children collection, so that
            // object matches the record just stored.
            currentParentDocument.Children.Add(documentToSave);

            return newDocumentId;
        }

        /// <summary>
        /// Ends both add mode and edit mode. DocumentIndexExistYet and the edit guards in the
        /// command handlers read these two flags.
        /// </summary>
        private void SetAllActiveButtonsOnInactive()
        {
            IsAddDocumentationButtonActive = false;
            IsEditDocumentationButtonEnabled = false;
        }

        /// <summary>
        /// Opens the tree at the item chosen in the filter and then runs the normal click handling
        /// on CurrentDocumentItemModel. The wait cursor is shown for the whole sequence. A null
        /// filter item skips the expansion but still runs the click handling.
        /// </summary>
        private void AdjustTreeViewAndCurrentDocumentModel(DocumentItemModel selectedDocumentItemModelFromFilter)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            if (selectedDocumentItemModelFromFilter != null)
                ExpandDocumentItem(null, null,
                    new List<DocumentItemModel> { RootDocumentItemModel }, selectedDocumentItemModelFromFilter.ID);
            SelectedTreeViewItemClickedCommandExecute(CurrentDocumentItemModel);
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Acts only on a null argument: it marks the current item as selected and refreshes the
        /// tree. Any non-null argument is ignored.
        /// </summary>
        private void SelectedTreeViewItemPreviewClickedCommandExecute(object obj)
        {
            if (obj == null)
            {
                Mouse.OverrideCursor = Cursors.Wait;

                if (CurrentDocumentItemModel != null)
                {
                    CurrentDocumentItemModel.IsItemSelected = true;
                }

                _treeViewDocuments?.Items?.Refresh();
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Returns true unless a document is open directly and the question dialog does not come
        /// back true. Both false and null count as a refusal. On refusal the cursor is reset and
        /// the tree is refreshed before false is returned.
        /// </summary>
        private bool ContinueEvenIfDocumentIsOpenDirectly()
        {
            if (IsDocumentOpenedDirectly)
            {
                var closeAndSaveDocumenModalViewModel = new QuestionDialogViewModel(
                    LanguageTranslator.Instance["Binder.BindersBinders.RefreshDocument"],
                    string.Format(
                        (LanguageTranslator.Instance[
                            "Binder.BindersBinders.CloseTheCurrentFileAndSaveTheDocumentOtherwiseTheChangesWillBeNotSaved.DoYouWantToContinue"]),
                        "text else TEST"));
                var show = _dialogService.ShowCustomDialog<QuestionDialog>(this,
                    closeAndSaveDocumenModalViewModel);
                if (show != true)
                {
                    Mouse.OverrideCursor = null;
                    _treeViewDocuments.Items.Refresh();
                    return false;
                }

                return true;
            }

            return true;
        }

        /// <summary>
        /// Handles a click on a tree item by passing it through the guards, reloading it from the
        /// database, choosing what the viewer may show and loading its comments. The finally block
        /// always clears the wait cursor.
        /// </summary>
        private void SelectedTreeViewItemClickedCommandExecute(object obj)
        {
            try
            {
                ////check if somebody is not start changing the texts in the details area
                if (IsEditDocumentationButtonEnabled)
                {
                    _log.Error("Close or cancel the edition before going to next document", true);
                    return;
                }

                // A null argument only refreshes the tree. None of the state below is touched.
                if (obj == null)
                {
                    //wthn it returns null it mean that it is preview out
                    //mark on preview out gray and on preview in blue
                    ////refresh treeView

                    _treeViewDocuments.Items.Refresh();
                    return;
                }


                if (!ContinueEvenIfDocumentIsOpenDirectly())
                {
                    return;
                }

                // The history text is cleared before the busy check, so it is empty even when the
                // click is then refused.
                HistoryOfDocument = string.Empty;

                Thread.Sleep(22); //nagle małe klikanie w trees
                // While the viewer is busy the click is refused and the tree is disabled. This
                // method does not enable it again. CancelDocumentViewer is flipped rather than
                // set, so every refused click changes its value.
                if (DocumentViewerIsBusy)
                {
                    _treeViewDocuments.IsEnabled = false;
                    _log.Warning("Document viewer is busy now. Wait a moment please.And try again ", true);
                    CancelDocumentViewer =
                        !CancelDocumentViewer; //changeing value toggle controll :) to watch client side the changes

                    Thread.Sleep(333); //nagle klikanie na quick
                    return;
                }

                // This flag is raised while the click is processed and lowered at the end of the
                // normal path.
                IsDocumentItemClicked = true;
                //update CurrentDocumentItemModel
                CurrentDocumentItemModel = obj as DocumentItemModel;
                if (CurrentDocumentItemModel.IsVirtual)
                {
                    _log.Warning(
                        "The document is virtual should have no content. If it is wrong edit the settings of the document",
                        true);
                }

                // The password dialog appears only for a non-blank password when the user cannot
                // edit the document, is not a super administrator and did not create it. Any
                // result other than true stops the click.
                if (!string.IsNullOrEmpty(CurrentDocumentItemModel?.Password?.Trim()))
                {
                    //we show the password modal
                    if (!CurrentDocumentItemModel.UserCanEditDocument &&
                        CurrentLoggedUser?.Role != UserRole.SuperAdministrator &&
                        CurrentDocumentItemModel?.CreatedBy?.ID != CurrentLoggedUser?.ID)
                    {
                        var passwordPageMOdalViewModel =
                            new PasswordDialogViewModel(CurrentDocumentItemModel.Password.Trim());
                        var show = _dialogService.ShowCustomDialog<PasswordDialog>(this,
                            passwordPageMOdalViewModel);
                        if (show != true)
                        {
                            return;
                        }
                    }
                }

                //we do a refresh of the current document to current databaseentry
                RefreshCurrenDocumentItemModel();
                Mouse.OverrideCursor = Cursors.Wait;

                // The viewer is left untouched while it is disabled or while a reorder is in
                // progress.
                if (IsDocumentViewerEnabled && !IsReorderingStructureOfTheDocument)
                {
                    _bindersMyBindersUC.DocumentViewer.Container = _container;
                    _bindersMyBindersUC.DocumentViewer.UserAllowedToEditIDs =
                        CurrentDocumentItemModel.UsersAllowedToEditDocumentIDs;

                    // In a public binder of the mixed private and public type, a user who may not
                    // see this document gets a website-type view with an empty path instead of the
                    // attachment, plus a warning.
                    if (BinderTypeIsPrivateAndPublicAndBinderIsPublic(SelectedBinderNow)
                        && !UserCanSeeAttachment(
                            CurrentDocumentItemModel.PrivateDocumentIsVisibleForPublicMembers))
                    {
                        //invisible web
                        AbsolutePathToAttachmentDocumentViewer = null;
                        CurrentAttachementToShow = null;
                        PathToDocumentCacheDocumentViewer =
                            GetPathToDocumentCache();
                        FileTypeOfAttachmentDocumentViewer = FileType.WebSite;
                        AbsolutePathToAttachmentDocumentViewer = "";
                        _log.Warning(
                            LanguageBinderTranslator.Instance[
                                "Binder.BindersMyBinders.YouAreNotAllowedToSeeTheContentOfTheDocument"], true);
                    }
                    else
                    {
                        InitializeAttachmentVersionsWithNull();
                        InitalizeDocumentViewerOnCurrentDocumentItemModelChanged(CurrentDocumentItemModel);
                    }
                }

                //load document comments
                DocumentComments.Clear();
                if (IsDocumentViewerCommentPartEnabled)
                {
                    InitializeDocumentComments();
                    OnPropertyChanged(nameof(DocumentHasGoComments));
                }

                OnPropertyChanged(nameof(DocumentHasGoComments));

                // A completed click also ends add and edit mode.
                SetAllActiveButtonsOnInactive();
                IsDocumentItemClicked = false;
            }
            catch (Exception e)
            {
                _log.Error($"BindersMyBindersVM.SelectedTreeViewItemClickedCommandExecute. Reload the item please " +
                           e.Message, true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Empty handler: selection changes routed through it have no effect.
        /// </summary>
        public void SelectedItemChanged(object sender, RoutedEventArgs routedEventArgs)
        {
        }

        /// <summary>
        /// Copies the stored fields of the current document back onto the tree item, including
        /// LockedBy, and fresh attachment and version collections. Nothing happens when there is no
        /// current item or its ID is 0. After the copy the viewer is reinitialised if it is idle;
        /// otherwise a warning is logged.
        /// </summary>
        private void
            RefreshCurrenDocumentItemModel() //bo po wczytaniu następnego rekordu nie mamyinformacji o tym co bylo np: na LockedBy
        {
            if (CurrentDocumentItemModel == null || CurrentDocumentItemModel.ID == 0)
            {
                return;
            }
            
            var documentFromDatabase = _manageDatabase.GetDocumentAsync(CurrentDocumentItemModel.ID,true).Result;
            CurrentDocumentItemModel.ID = documentFromDatabase.ID;
            CurrentDocumentItemModel.Name = documentFromDatabase.Name;
            CurrentDocumentItemModel.IsVirtual = documentFromDatabase.IsVirtual;
            CurrentDocumentItemModel.LockedBy = documentFromDatabase.LockedBy;
            CurrentDocumentItemModel.Index = documentFromDatabase.Index;
            CurrentDocumentItemModel.Description = documentFromDatabase.Description;
            CurrentDocumentItemModel.PrivateDocumentIsVisibleForPublicMembers = documentFromDatabase.IsVisibleForPublic;
            CurrentDocumentItemModel.Description = documentFromDatabase.Description;
            CurrentDocumentItemModel.Tags = documentFromDatabase.Tags;
            CurrentDocumentItemModel.IsVirtual = documentFromDatabase.IsVirtual;
            CurrentDocumentItemModel.IsArchived = documentFromDatabase.IsArchived;
            CurrentDocumentItemModel.AllowComments = documentFromDatabase.AllowComments;
            CurrentDocumentItemModel.FontColor = documentFromDatabase.FontColor;
            CurrentDocumentItemModel.FontIsBold = documentFromDatabase.FontIsBold;
            CurrentDocumentItemModel.NumberCommonKey = documentFromDatabase.NumberCommonKey;
            CurrentDocumentItemModel.Responsible = documentFromDatabase.Responsible;
            // New collections are built from the loaded lists, so the item no longer shares its
            // previous Attachments and Versions instances.
            CurrentDocumentItemModel.Attachments =
                new ObservableCollection<Attachment>(documentFromDatabase.Attachments.ToList());
            CurrentDocumentItemModel.Versions = new ObservableCollection<Verssion>(
                documentFromDatabase.Versions.ToList());
            //to jest w celu przekazania do document viewera aktualizacji informacji zwiazanych na przyklad z tym czy dalej moge edytowac dokument.
            if (DocumentViewerIsBusy == false)
            {
                InitializeAttachmentVersionsWithNull();
                InitalizeDocumentViewerOnCurrentDocumentItemModelChanged(CurrentDocumentItemModel);
            }
            else
                _log.Warning("DocumenViewer is busy try later please to refresh the document", true);
        }

        /// <summary>
        /// Empty override: refresh requests of any type are ignored by this view model.
        /// </summary>
        protected override void Refresh(RefreshType? refreshType = default)
        {
        }
    }
}
