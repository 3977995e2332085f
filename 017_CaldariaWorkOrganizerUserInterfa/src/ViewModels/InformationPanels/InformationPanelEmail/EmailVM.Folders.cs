/*
 * Manages the email folder tree: it adds, edits, deletes and reorders folders, stores each change
 * through _manageDatabase, and then re-expands the WPF tree so the affected folder stays selected.
 * Adding and editing take two steps. AddNewEmailFolderCommandExecute or
 * OnEditEmailFolderCommandExecute sets CurrentEmailFolderModel and one of the mode flags
 * IsAddEmailFolderButtonActive and IsEditEmailFolderButtonActive.
 * SaveAddEditEmailFolderCommandExecute then reads those flags to choose between insert and update.
 * Folder passwords are encrypted with the same int-array key on every write and decrypted by
 * GetDecryptedPassword. The class also prepares a new email draft after checking the selected
 * account's owner or permission, and exposes the font-colour and number-key lists and several
 * button-state properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;
using Autofac;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;
using HtmlAgilityPack;
using Microsoft.Web.WebView2.Wpf;
using MvvmDialogs;
using OpenPop.Pop3;
using OpenPop.Pop3.Exceptions;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.Common;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization.Email;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Question;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;
using Color = System.Windows.Media.Color;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelEmail;

internal partial class EmailVM : BaseMvvmViewModel, IEmailVM, IDataSynchronizationObserver
{
    #region ContactFolder Methods

    /// <summary>
    /// Starts adding a child under the folder passed as obj. It refuses while an edit is open,
    /// because it would replace CurrentEmailFolderModel, which the pending edit is using.
    /// </summary>
    private void AddNewEmailFolderCommandExecute(object obj)
    {
        if (IsEditEmailFolderButtonActive)
        {
            _log.Error("Close or cancel the edition before going to next folder");
            return;
        }

        Mouse.OverrideCursor = Cursors.Wait;

        SetAllActiveButtonsOnInactive();

        IsEmailMainContentActive = true;
        IsEditEmailFolderButtonActive = false;
        // This flag, not the edit flag, sends the later save to AddNewEmailFolderIntoDatabase.
        IsAddEmailFolderButtonActive = true;

        // obj must be an EmailFolderModel. Any other argument casts to null, and the next line
        // then throws.
        var currentFile = (obj as EmailFolderModel)!;
        currentFile.IsItemSelected = true;

        // The save attaches the new model to this parent's Children and looks the parent up in the
        // database by its ID.
        CurrentParentEmailFolderModel = currentFile;

        // The new model has no ID until the save assigns the database ID. Its Ordinal places it
        // after all existing siblings, and the FolderGuid generated here is carried into the
        // stored row.
        CurrentEmailFolderModel = new EmailFolderModel
        {
            Ordinal = GetHighestOrdinalToSortItems(currentFile),
            Parent = currentFile,
            CurrentLoggedUserID = CurrentLoggedUser.ID,
            Level = GetLevel(currentFile),
            FontColor = ColorDocumentType.Black,
            NumberCommonKey = null,
            Password = string.Empty,
            CreatedBy = CurrentLoggedUser,
            FolderGuid = Guid.NewGuid()
        };

        Mouse.OverrideCursor = null;
    }

    /// <summary>
    /// Edit Folder - Button clicked
    /// </summary>
    private void OnEditEmailFolderCommandExecute(object obj)
    {
        Mouse.OverrideCursor = Cursors.Wait;
            
        SetAllActiveButtonsOnInactive();

        IsEditEmailFolderButtonActive = true;
        IsAddEmailFolderButtonActive = false;

        // CurrentEmailFolderModel becomes a reference to the tree's own item, not a copy, so field
        // changes show on that tree item at once. The database row changes only when the save
        // runs.
        var emailFolderModel = (obj as EmailFolderModel)!;

        CurrentEmailFolderModel = emailFolderModel;
        CurrentEmailFolderModel.IsItemSelected = true;

        Mouse.OverrideCursor = null;
    }

    /// <summary>
    /// Returns one more than the largest Ordinal among the parent's children, or 1 when there are
    /// none. For example, children with ordinals 1, 4 and 2 give 5; gaps are not filled. Because
    /// the search starts at 0, children with only negative ordinals also give 1.
    /// </summary>
    private long GetHighestOrdinalToSortItems(EmailFolderModel parentEmailFolderModel)
    {
        long ordinal = 0;

        if (parentEmailFolderModel.Children != null && parentEmailFolderModel.Children.Count > 0)
        {
            foreach (var child in parentEmailFolderModel.Children)
            {
                if (ordinal < child.Ordinal) ordinal = child.Ordinal;
            }
        }

        ordinal += 1;

        return ordinal;
    }

    private void SaveAddEditEmailFolderCommandExecute(object obj)
    {
        Mouse.OverrideCursor = Cursors.Wait;

        // The name must be 1 to 222 characters. On failure only a log entry is written and the
        // cursor is restored. The mode flags stay set, so the user can correct the name and save
        // again.
        if (string.IsNullOrEmpty(CurrentEmailFolderModel.Name) || CurrentEmailFolderModel.Name.Length > 222)
        {
            _log.Error(LanguageEmailTranslator.Instance["Email.TheEmailFolderNameCanNotBeEmptyOrBiggerThan222Signs"]);
            Mouse.OverrideCursor = null;
            return;
        }
            
        try
        {
            if (IsAddEmailFolderButtonActive)
            {
                // The returned database ID replaces the unset ID, so later lookups and the tree
                // expansion can match this folder by ID.
                long emailFolderID = AddNewEmailFolderIntoDatabase(CurrentParentEmailFolderModel, CurrentEmailFolderModel);

                CurrentEmailFolderModel.ID = emailFolderID;

                // The model is attached to the in-memory parent. After the tree is initialised
                // again, GetRootEmailFolderStructureModel climbs the Parent links to the top and
                // resolves that root among the tree view's items by ID.
                CurrentParentEmailFolderModel.Children.Add(CurrentEmailFolderModel);

                InitialiseTreeViewEmailFolders();
                SetAllActiveButtonsOnInactive();
                EmailFolderModel rootUpChainModel = GetRootEmailFolderStructureModel(CurrentEmailFolderModel);
                // Only the root is passed in. The recursion then selects and expands the new
                // folder and opens its ancestors.
                ExpandEmailFolderStructureItem(null, null, new List<EmailFolderModel>() { rootUpChainModel }, CurrentEmailFolderModel.ID);

                _log.Info(string.Format(LanguageEmailTranslator.Instance["Email.TheNewEmailFolderWasAdded"], CurrentEmailFolderModel.Name));

                SetAllActiveButtonsOnInactive();
                
                IsTaskShowViewActive = false;
                IsEmailMainContentActive = true;
                IsMainContentActive = false;

                // Clears the selected message, blanks the WebView2 body with a single space and
                // empties the message list, so nothing from the previously shown folder remains.
                CurrentEmailMessageModel = null;
                _emailUC.EmailBodyWebView.NavigateToString(" ");
                ListWithEmailMessageModels.Clear();
                OnPropertyChanged("ListWithEmailMessageModels");
            }
            else if (IsEditEmailFolderButtonActive)
            {
                // Loads the stored entity by ID and copies the editable fields onto it before
                // writing it back. The tree items are only refreshed here, since the in-memory
                // model already holds the changes.
                EmailFolder xamlFileToUpdate;
                xamlFileToUpdate = _manageDatabase.GetEmailFolderAsync(CurrentEmailFolderModel.ID).Result;
                xamlFileToUpdate = MapUpdateEmailFolder(xamlFileToUpdate, CurrentEmailFolderModel);
                _manageDatabase.UpdateEmailFolderAsync(xamlFileToUpdate);

                long emailFolderToExpandID = CurrentEmailFolderModel.ID;
                SetAllActiveButtonsOnInactive();
                EmailFolderModel rootUpChainModel = GetRootEmailFolderStructureModel(CurrentEmailFolderModel);
                ExpandEmailFolderStructureItem(null, null, new List<EmailFolderModel>() {rootUpChainModel}, CurrentEmailFolderModel.ID);
                _treeViewEmailFolders.Items.Refresh();

                _log.Info(string.Format(LanguageEmailTranslator.Instance["Email.TheEmailFolderWasAdjusted"], CurrentEmailFolderModel.Name));
            }
                
            // Reached after either branch succeeds. Clearing both mode flags means a further save
            // persists nothing until add or edit is started again.
            SetAllActiveButtonsOnInactive();
            IsEmailMainContentActive = true;
            IsEditEmailFolderButtonActive = false;
            IsAddEmailFolderButtonActive = false;
        }
        catch (Exception ex)
        {
            // A failure in either branch is only logged. The flag reset above is skipped, so the
            // mode flags remain set.
            _log.Error("SaveEmailModelIntoStructure" + ex.Message);
        }
        finally
        {
            Mouse.OverrideCursor = null;
        }
    }

    /// <summary>
    /// Copies only Name, Index, FontColor, FontIsBold, NumberCommonKey and Password. Ordinal,
    /// Parent, CreatedBy and FolderGuid keep their stored values, so an edit cannot move a folder
    /// or change who created it.
    /// </summary>
    private EmailFolder MapUpdateEmailFolder(EmailFolder emailFolderToUpdate, EmailFolderModel currentEmailFolderModel)
    {
        emailFolderToUpdate.Name = currentEmailFolderModel.Name;
        emailFolderToUpdate.Index = currentEmailFolderModel.Index;
        emailFolderToUpdate.FontColor = currentEmailFolderModel.FontColor;
        emailFolderToUpdate.FontIsBold = currentEmailFolderModel.FontIsBold;
        emailFolderToUpdate.NumberCommonKey = currentEmailFolderModel.NumberCommonKey;
        // The model holds the plain password, which is encrypted again on every save. The int
        // array must match the one used in AddNewEmailFolderIntoDatabase and GetDecryptedPassword,
        // or stored values will not decrypt.
        emailFolderToUpdate.Password = StringOperationHelper.EncryptWithDefaultPublicKey(currentEmailFolderModel.Password, new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 });

        return emailFolderToUpdate;
    }

    /// <summary>
    /// An empty or null password is returned unchanged. One that cannot be decrypted, as a
    /// password stored before it was encrypted on insert, is returned as it is stored.
    /// </summary>
    private string GetDecryptedPassword(string password)
    {
        if (string.IsNullOrEmpty(password))
        {
            return password;
        }

        // Every exception from the decryption is caught, so any failure yields the stored text
        // instead of an error.
        try
        {
            return StringOperationHelper.DecryptWithDefaultPublicKey(password, new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 });
        }
        catch
        {
            return password;
        }
    }

    /// <summary>
    /// Walks the given items and, recursively, their Children. Each item's IsItemSelected and
    /// IsItemExpanded are set from whether its ID equals emailFolderIdToExpand, so all non-matching
    /// items are first collapsed and deselected.
    /// </summary>
    private void ExpandEmailFolderStructureItem(EmailFolderModel? _mailFolderParent, EmailFolderModel? _rootEmailFolder, IList<EmailFolderModel> _emailFolders, long emailFolderIdToExpand)
    {
        try
        {
            foreach (EmailFolderModel _item in _emailFolders)
            {
                if (_item == null)
                {
                    continue;
                }

                // Parents are visited before their children, so expanding a match's ancestors is
                // not undone afterwards. For example, in A > B > C with C as the target, A and B
                // are first set to false. Visiting C then expands C, B and A, marks A selected,
                // and sets C selected and expanded.
                _item.IsItemSelected = _item.IsItemExpanded = GetIsItemStructureSelected(_item, emailFolderIdToExpand);

                if (_rootEmailFolder == null)
                {
                    _rootEmailFolder = _item;
                }

                if (_item.Children?.Count > 0)
                {
                    ExpandEmailFolderStructureItem(_item, _rootEmailFolder, _item.Children, emailFolderIdToExpand);
                }
            }
        }
        catch (Exception)
        {
        }
    }

    private bool GetIsItemStructureSelected(EmailFolderModel emailFolderModelItem, long emailFolderIdToExpand)
    {
        if (emailFolderIdToExpand == emailFolderModelItem.ID)
        {
            ExpandWithParents(emailFolderModelItem);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Sets IsItemExpanded on the item and every ancestor through Parent. Only the topmost item,
    /// the one with no Parent, is also marked selected.
    /// </summary>
    private void ExpandWithParents(EmailFolderModel emailFolderItem)
    {
        emailFolderItem.IsItemExpanded = true;

        if (emailFolderItem.Parent != null)
        {
            ExpandWithParents(emailFolderItem.Parent);
        }
        else
        {
            emailFolderItem.IsItemSelected = true;
        }
    }

    /// <summary>
    /// Delete Folder - Button clicked
    /// </summary>
    private void DeleteDocumentItemCommandExecute(object obj)
    {
        try
        {
            var emailFolderToDelete = (obj as EmailFolderModel)!;

            CurrentEmailFolderModel = emailFolderToDelete;
                
            CurrentEmailFolderModel.IsItemSelected = true;
                
            QuestionDialogViewModel viewModel = new(LanguageTranslator.Instance["Email.DELETE_FOLDER"], string.Format(LanguageTranslator.Instance["Email.DoYouReallyWantToDeleteTheFolderWithTheContent"], emailFolderToDelete.Name));
            // Only a dialog result of true continues. False or null go straight to resetting the
            // buttons.
            if (_dialogService.ShowCustomDialog<QuestionDialog>(this, viewModel) == true)
            {
                CurrentEmailFolderModel.IsItemSelected = true;

                // A root folder is checked after the user has confirmed. The early return also
                // skips SetAllActiveButtonsOnInactive.
                if (CurrentEmailFolderModel.IsRoot)
                {
                    _log.Error("Deleting the main folder /" + CurrentEmailFolderModel.Name + "/ is not allowed");
                    return;
                }

                // The model is removed from its parent's Children before the stored rows are read
                // and deleted.
                CurrentEmailFolderModel.Parent?.Children?.Remove(CurrentEmailFolderModel);

                var currentEmailFolderModelToDelete = _manageDatabase.GetEmailFolderAsync(CurrentEmailFolderModel.ID).Result;

                // The parent is found through the stored entity's Parent. This is loaded before
                // the delete so it can be passed to AdjustParentEmailFolder afterwards.
                var parentEmailFolderModel = _manageDatabase.GetEmailFolderAsync(currentEmailFolderModelToDelete.Parent.ID).Result;

                string emailFolderToDeleteName = currentEmailFolderModelToDelete.Name ?? "";

                try
                {
                    // Blocks until the delete finishes. The catch rethrows, so a failure reaches
                    // the outer catch and is logged, and the parent adjustment and tree
                    // initialisation are skipped.
                    _manageDatabase.DeleteEmailFolderAsync(currentEmailFolderModelToDelete.ID).GetAwaiter().GetResult();
                }
                catch
                {
                    throw;
                }

                AdjustParentEmailFolder(parentEmailFolderModel);

                InitialiseTreeViewEmailFolders();

                _log.Info("Folder was deleted");
            }
                
            SetAllActiveButtonsOnInactive();
        }
        catch (Exception ex)
        {
            _log.Error(ex.Message);
        }
    }

    /// <summary>
    /// Down Folder - Button clicked
    /// </summary>
    private void DownDocumentItemCommandExecute(object obj)
    {
        try
        {
            var fileToMove = (obj as EmailFolderModel)!;

            CurrentEmailFolderModel = fileToMove;
                
            // A move needs a parent with at least two children; otherwise only the buttons are
            // reset.
            if (fileToMove.Parent != null && fileToMove.Parent.Children != null && fileToMove.Parent.Children.Count > 1)
            {
                EmailFolderModel? emailFolderWithHigherOrdinal = null;

                // With siblings sorted by descending Ordinal, the first one with a strictly
                // smaller Ordinal is the nearest one below. For ordinals 1, 3 and 5, moving 5
                // picks 3. Moving 1 finds nothing and changes nothing, and siblings sharing the
                // same ordinal are passed over.
                var fileToMoveParentChildren = fileToMove.Parent.Children.OrderByDescending(x => x.Ordinal).ToList();

                foreach (var file in fileToMoveParentChildren)
                {
                    if (file.Ordinal < CurrentEmailFolderModel.Ordinal)
                    {
                        emailFolderWithHigherOrdinal = file;
                        break;
                    }
                }

                if (emailFolderWithHigherOrdinal != null)
                {
                    // Swaps the ordinals of the two stored entities, for example 5 and 3 become 3
                    // and 5. Both values come from the in-memory models, whose Ordinal is not
                    // changed here, so the neighbour receives the moved folder's old value.
                    var fileToMoveself = _manageDatabase.GetEmailFolderAsync(CurrentEmailFolderModel.ID).Result;
                    fileToMoveself.Ordinal = emailFolderWithHigherOrdinal.Ordinal;

                    var fileToMoveReplace = _manageDatabase.GetEmailFolderAsync(emailFolderWithHigherOrdinal.ID).Result;
                    fileToMoveReplace.Ordinal = CurrentEmailFolderModel.Ordinal;
                        
                    _manageDatabase.UpdateEmailFolderAsync(fileToMoveself).GetAwaiter().GetResult();
                    _manageDatabase.UpdateEmailFolderAsync(fileToMoveReplace).GetAwaiter().GetResult();

                    // After the tree is initialised again, the moved folder is expanded and
                    // selected by its ID.
                    InitialiseTreeViewEmailFolders();
                    EmailFolderModel rootUpChainModel = GetRootEmailFolderStructureModel(CurrentEmailFolderModel);
                    ExpandEmailFolderStructureItem(null, null, new List<EmailFolderModel>() { rootUpChainModel }, CurrentEmailFolderModel.ID);
                }
            }

            SetAllActiveButtonsOnInactive();
        }
        catch (Exception ex)
        {
            _log.Error("65463439991" + ex.Message);
        }
    }

    /// <summary>
    /// Up Folder - Button clicked
    /// </summary>
    private void UpDocumentItemCommandExecute(object obj)
    {
        try
        {
            var fileToMove = (obj as EmailFolderModel)!;

            CurrentEmailFolderModel = fileToMove;
                
            if (fileToMove.Parent != null && fileToMove.Parent.Children != null && fileToMove.Parent.Children.Count > 1)
            {
                EmailFolderModel? emailFolderModelWithLowerOrdinal = null;

                // Sorted ascending, the first sibling with a strictly larger Ordinal is the
                // nearest one above. For ordinals 1, 3 and 5, moving 1 picks 3, and the two stored
                // entities become 3 and 1. Moving 5 finds nothing.
                var fileToMoveParentChildren = fileToMove.Parent.Children.OrderBy(x => x.Ordinal).ToList();

                foreach (var file in fileToMoveParentChildren)
                {
                    if (file.Ordinal > CurrentEmailFolderModel.Ordinal)
                    {
                        emailFolderModelWithLowerOrdinal = file;
                        break;
                    }
                }

                if (emailFolderModelWithLowerOrdinal != null)
                {
                    var fileToMoveself = _manageDatabase.GetEmailFolderAsync(CurrentEmailFolderModel.ID).Result;
                    fileToMoveself.Ordinal = emailFolderModelWithLowerOrdinal.Ordinal;

                    var fileToMoveReplace = _manageDatabase.GetEmailFolderAsync(emailFolderModelWithLowerOrdinal.ID).Result;
                    fileToMoveReplace.Ordinal = CurrentEmailFolderModel.Ordinal;
                        
                    _manageDatabase.UpdateEmailFolderAsync(fileToMoveself).GetAwaiter().GetResult();
                    _manageDatabase.UpdateEmailFolderAsync(fileToMoveReplace).GetAwaiter().GetResult();

                    InitialiseTreeViewEmailFolders();
                    EmailFolderModel rootUpChainModel = GetRootEmailFolderStructureModel(CurrentEmailFolderModel);
                    ExpandEmailFolderStructureItem(null, null, new List<EmailFolderModel>() { rootUpChainModel }, CurrentEmailFolderModel.ID);
                }
            }

            SetAllActiveButtonsOnInactive();
        }
        catch (Exception ex)
        {
            _log.Error("654634320221006" + ex.Message);
        }
    }

    /// <summary>
    /// Cancel Folder - Button clicked
    /// </summary>
    private void CancelDocumentCommandExecute(object obj)
    {
        Mouse.OverrideCursor = Cursors.Wait;

        SetAllActiveButtonsOnInactive();

        Mouse.OverrideCursor = null;
    }

    #endregion

    #region EmailMessageManagement

    /// <summary>
    /// Abandons a draft: it resets the contact email buttons, shows the main email content with the
    /// task view, turns off the draft flag and clears the navigation parameter.
    /// </summary>
    private void CancelEmailCommandExecute(object obj)
    {
        ResetContactEmailButtons();

        SetAllActiveButtonsOnInactive();

        IsEmailMainContentActive = true;
        IsTaskShowViewActive = true;

        IsButtonEmailDraftActive = false;

        _navigationManager.NavigationParameter = null;
    }
    #endregion

    #region EmailFolderMethods

    /// <summary>
    /// Writes the parent back only when its Children collection exists and is empty. With a null
    /// Children, null?.Count == 0 is false, so nothing is written.
    /// </summary>
    private void AdjustParentEmailFolder(EmailFolder parentEmailFolder)
    {
        if (parentEmailFolder.Children?.Count == 0)
        {
            _manageDatabase.UpdateEmailFolderAsync(parentEmailFolder);
        }
    }

    /// <summary>
    /// Recurses up through Parent to the top model. It then returns the tree view item with the
    /// same ID, which may be a different instance from the model chain's top.
    /// </summary>
    private EmailFolderModel GetRootEmailFolderStructureModel(EmailFolderModel emailFolderModel)
    {
        if (emailFolderModel.Parent != null)
            return GetRootEmailFolderStructureModel(emailFolderModel.Parent);
        else
            return GetEmailFolderFromTreeView(emailFolderModel);
    }

    /// <summary>
    /// Searches only the top-level Items of _treeViewEmailFolders, casting each to
    /// EmailFolderModel. It returns null when no item has the requested ID.
    /// </summary>
    private EmailFolderModel GetEmailFolderFromTreeView(EmailFolderModel emailFolderModel)
    {
        foreach (var s in _treeViewEmailFolders.Items)
        {
            if (((EmailFolderModel)s).ID == emailFolderModel.ID)
            {
                return (EmailFolderModel)s;
            }
        }

        return null;
    }


    /// <summary>
    /// Builds the stored entity from the new model under the parent loaded by ID, with the password
    /// encrypted and the current user as creator. It then returns the ID that AddEmailFolderAsync
    /// yields.
    /// </summary>
    private long AddNewEmailFolderIntoDatabase(EmailFolderModel currentParentEmailFolderModel, EmailFolderModel newEmailFolderModel)
    {
        var parentEmailFolder = _manageDatabase.GetEmailFolderAsync(currentParentEmailFolderModel.ID).Result;

        EmailFolder emailFolderToAdd = new EmailFolder
        {
            Parent = parentEmailFolder,
            Ordinal = newEmailFolderModel.Ordinal,
            Name = newEmailFolderModel.Name,
            Index = newEmailFolderModel.Index,
            FontColor = newEmailFolderModel.FontColor,
            FontIsBold = newEmailFolderModel.FontIsBold,
            NumberCommonKey = newEmailFolderModel.NumberCommonKey,
            CreatedBy = CurrentLoggedUser,
            Password = StringOperationHelper.EncryptWithDefaultPublicKey(newEmailFolderModel.Password, new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 }),
            FolderGuid = newEmailFolderModel.FolderGuid
        };

        long emailFolderID = _manageDatabase.AddEmailFolderAsync(emailFolderToAdd).Result;

        // The new entity is also appended to the loaded parent entity's Children collection after
        // it has been stored.
        parentEmailFolder.Children.Add(emailFolderToAdd);

        return emailFolderID;
    }

    #endregion

    /// <summary>
    /// Created empty on first read so a binding never receives null. InitializeFontColors fills it.
    /// </summary>
    public ObservableCollection<EnumEnumerationMember> FontColorsTypes
    { 
        get
        {
            if (_fontColorsTypes == null)
            {
                _fontColorsTypes = new ObservableCollection<EnumEnumerationMember>();
            }
                
            return _fontColorsTypes;
        } 
    }

    /// <summary>
    /// Replaces the collection with a new one built from the ColorDocumentType values, so the
    /// change is raised for FontColorsTypes. If a folder model is current, its FontColor is reset
    /// to the Black entry from the list.
    /// </summary>
    private void InitializeFontColors()
    {
        // Necessary for restart ViewModel.
        _fontColorsTypes?.Clear();

        var contactTypes = new ObservableCollection<EnumEnumerationMember>(Helper.GetEnumValues(typeof(ColorDocumentType)));
        _fontColorsTypes = contactTypes;

        if(CurrentEmailFolderModel != null)
            CurrentEmailFolderModel.FontColor = (ColorDocumentType)_fontColorsTypes.FirstOrDefault(x => (ColorDocumentType)x.Value == ColorDocumentType.Black).Value;

        OnPropertyChanged("FontColorsTypes");
    }

    public ObservableCollection<EnumEnumerationMember> NumberCommonKeyTypesWithNull
    {
        get
        {
            if (_numberCommonKeyTypesWithNull == null)
            {
                _numberCommonKeyTypesWithNull = new ObservableCollection<EnumEnumerationMember>();
            }

            return _numberCommonKeyTypesWithNull;
        }
    }

    /// <summary>
    /// True when the current user created the selected account, or holds a permission entry on it
    /// of type All. Any other permission type, no entry, or no selected account gives false.
    /// </summary>
    public bool UserCanWriteNewEmail
    {
        get
        {
            if (SelectedUserEmailAccount?.CreatedBy.ID == CurrentLoggedUser.ID)
            {
                return true;
            }
            else
            {
                var emailAccountPermission = SelectedUserEmailAccount?.Permissions.FirstOrDefault(x => x.User.ID == CurrentLoggedUser.ID);

                if (emailAccountPermission != null)
                {
                    if (emailAccountPermission.EmailPermissionType == EmailPermissionType.All)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }

    private void InitializeBinderTypesWithNull()
    {
        // Necessary for restart ViewModel.
        _numberCommonKeyTypesWithNull?.Clear();

        // Helper.GetEnumValues is called with true here, unlike for the font-colour list. The
        // current folder's NumberCommonKey is then reset to null.
        var binderTypes = new ObservableCollection<EnumEnumerationMember>(Helper.GetEnumValues(typeof(NumberCommonKeyType), true));
        _numberCommonKeyTypesWithNull = binderTypes;

        if(CurrentEmailFolderModel != null) CurrentEmailFolderModel.NumberCommonKey = null;
        OnPropertyChanged("NumberCommonKeyTypesWithNull");
    }
        

    /// <summary>
    /// The editor download path and the new-email flag are set before the permission check. A
    /// refused user therefore gets those changes plus a logged error and nothing more.
    /// </summary>
    private void OnWriteNewEmailCommandExecute(object obj)
    {
        ResetContactEmailButtons();
        _emailUC.HtmlEmailEditor.DownloadPath = DownloadPath;
        ResponseEmailProxyMessageModel.IsNewEmail = true;

        if (CurrentEmailMessageModel != null) CurrentEmailMessageModel.IsItemSelected = false;

        if (!UserCanWriteNewEmail)
        {
            _log.Error(string.Format(LanguageEmailTranslator.Instance["Email.YouAreNotAllowedToWriteEmailsFromAccount{0}ContactWitheTheOwner{1}{2}"], SelectedUserEmailAccount?.EmailSmtp, SelectedUserEmailAccount?.CreatedBy.FirstName, SelectedUserEmailAccount?.CreatedBy.LastName));
        }
        else
        {
            EmailAutocompleteList = GetEmailAutocompleteList();
            OnPropertyChanged("EmailAutocompleteList");

            Mouse.OverrideCursor = Cursors.Wait;

            SetAllActiveButtonsOnInactive();

            IsEmailMainContentActive = true;
            IsEditTaskButtonEnabled = false;
            IsAddTaskButtonActive = true;

            ResponseEmailProxyMessageModel.EmailPriority = EmailPriority.Normal;
            ResponseEmailProxyMessageModel.Subject = string.Empty;
            ResponseEmailProxyMessageModel.ToListString = string.Empty;
            // Each recipient string is cleared and then announced through PropertyChangedTrigger
            // on the draft model.
            ResponseEmailProxyMessageModel.PropertyChangedTrigger("ToListString");
            ResponseEmailProxyMessageModel.CcListString = string.Empty;
            ResponseEmailProxyMessageModel.PropertyChangedTrigger("CcListString");
            ResponseEmailProxyMessageModel.BccListString = string.Empty;
            ResponseEmailProxyMessageModel.PropertyChangedTrigger("BccListString");
            // Setting null first means the final empty-string assignment is a change, even if the
            // property already held an empty string.
            AbsolutePathToEmailBodyHtmlEditor = null; 
            AbsolutePathToEmailBodyHtmlEditor = "";

            ResetListWithEmailHstoryEtc();

            // The sender is the first entry in _userFromEmailAccountsList whose Description ends
            // with the selected account's SMTP address, or null if none matches.
            SelectedFromEmailAccount = (EmailAccount)_userFromEmailAccountsList.FirstOrDefault(x => x.Description.EndsWith(SelectedUserEmailAccount.EmailSmtp))?.Value;
            OnPropertyChanged("SelectedFromEmailAccount");

            Mouse.OverrideCursor = null;
        } 
    }

    #region Event triggers

    #region Buttons

    /// <summary>
    /// Equal values return without notifying. A change also raises
    /// IsDocumentViewerEnabledOrSendEmailEditOrNew, which depends on this flag.
    /// </summary>
    public bool IsAddTaskButtonActive
    {
        get => _isAddTaskButtonActive;
        set
        {
            if (value == _isAddTaskButtonActive) return;
            _isAddTaskButtonActive = value;
            OnPropertyChanged("IsAddTaskButtonActive");
            OnPropertyChanged("IsDocumentViewerEnabledOrSendEmailEditOrNew");
        }
    }

    /// <summary>
    /// Like IsAddTaskButtonActive, a change here also raises
    /// IsDocumentViewerEnabledOrSendEmailEditOrNew.
    /// </summary>
    public bool IsEditTaskButtonEnabled
    {
        get => _isEditTaskButtonEnabled;
        set
        {
            if (value == _isEditTaskButtonEnabled) return;
            _isEditTaskButtonEnabled = value;
            OnPropertyChanged("IsEditTaskButtonEnabled");
            OnPropertyChanged("IsDocumentViewerEnabledOrSendEmailEditOrNew");
        }
    }

    /// <summary>
    /// Unlike the two flags above, this one raises only its own change.
    /// </summary>
    public bool IsAddNewTaskButtonActive
    {
        get => _isAddNewTaskButtonActive;
        set
        {
            if (value == _isAddNewTaskButtonActive) return;
            _isAddNewTaskButtonActive = value;
            OnPropertyChanged("IsAddNewTaskButtonActive");
        }
    }

    #endregion

    #endregion
}
