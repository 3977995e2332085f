using Autofac;
using Autofac.Core.Lifetime;
using Microsoft.Win32;
using Caldaria.WorkOrganizer.BusinessLayout.Process.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Models.Binder;
using Caldaria.WorkOrganizer.UserInterface.Models.Document;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Collections.Specialized;
using System.Collections.Generic;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Newtonsoft.Json.Linq;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBinder
{
    internal partial class BindersMyBindersVM : BaseMvvmViewModel, IBindersMyBindersVM
    {
        /* Here are not events, fields, properties, constructors and methods which aren't directly releated to binders of current user.
         * Components for different Binders are placed in other files with partial-class.
         */

        #region CopyLinkOfDocumentCommand

        /// <summary>
        /// Copying the FileLink into the Clipboard
        /// </summary>
        /// <param name="obj"></param>
        private void OnCopyLinkOfDocumentCommandExecute(object obj)
        {
            // Here we have to target a new window with new address. 
            // This link will consists of structure of binders
            // The name is equal ot the index because there is a task to use the index by the user which leads to the resource
            string command = $@"lovevol://Binders/{SelectedBinderNow.Name}({SelectedBinderNow.Index})({SelectedBinderNow.ID})/{CurrentDocumentItemModel.Name}({CurrentDocumentItemModel.Index})({CurrentDocumentItemModel.ID})";
            // Clipboard.SetText throws if the string is null or empty; here the interpolated
            // string always has its fixed prefix, so only clipboard access failures can throw, and
            // they are not caught.
            Clipboard.SetText(command);
        }

        #endregion

        #region OpenDirectDocumentCommand, CopyCommand
        /// <summary>
        /// If the document should be opened directly, start up the Windows directive to open the file itselve
        /// </summary>
        /// <param name="obj"></param>
        private void OnOpenDirectDocumentCommandExecute(object obj)
        {
            // Failures from locking, path lookup or starting the program are caught below and
            // shown to the user with the exception message instead of escaping to the command.
            try
            {
                // We set IsDocumentOpenedDirectly to false always when the method was executed.
                IsDocumentOpenedDirectly = false;

                // Lock our attachment for editing...
                if (!CurrentDocumentItemModel.IsLockedDuringEditing)
                {
                    // Locking happens before the permission and existence checks, so a document
                    // the user cannot see or that is missing still ends up locked and flagged as
                    // locked.
                    LockUnlockDocumentCommandExecute(null);
                    // The flag is set here after the command, so the next open does not run the
                    // lock command again.
                    CurrentDocumentItemModel.IsLockedDuringEditing = true;
                }

                // Both the attachment and the private document must pass the visibility check;
                // failing either one leads to the permission message.
                if (CurrentAttachementToShow != null && UserCanSeeAttachment(CurrentAttachementToShow.IsVisibleForPublic) && UserCanSeeAttachment(CurrentDocumentItemModel.PrivateDocumentIsVisibleForPublicMembers))
                {

                    // Load the document base address
                    string file = GetAbsoluteAttachmentPath(CurrentAttachementToShow);

                    // Sometimes, paths in database could be empty
                    if (!String.IsNullOrEmpty(file))
                    {
                        // Unlike copying, opening accepts only an existing file; shortcuts,
                        // folders and links with no file at the path report the missing-document
                        // message.
                        if (File.Exists(file))
                        {
                            // The path is non-empty here, so the null fallback never applies.
                            _manageProcess.ProcessStart(file ?? "");
                        }
                        else
                        {
                            _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.TheDocumentDoesNotExists"],true);
                        }

                    }
                    else
                    {
                        _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.TheAbsolutePathOfTheDocumentIsEmpty"],true);
                    }

                }
                else
                {
                    _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.YouCanNotOpenTheDocumentYouHaveGotNoPermission"],true);
                }

            }
            catch (Exception ex)
            {
                _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.1205221827"] + ex.Message,true);
            }
        }

        /// <summary>
        /// Copying the file or directory-list into the Clipboard
        /// </summary>
        /// <param name="obj"></param>
        private void OnCopyCommandExecute(object obj)
        {
            try
            {
                // The wait cursor can stay up during a large directory listing; the finally block
                // resets it even when an exception or a permission failure occurs.
                Mouse.OverrideCursor = Cursors.Wait; // Set the hourglass cursor 
                if (CurrentAttachementToShow != null && UserCanSeeAttachment(CurrentAttachementToShow.IsVisibleForPublic) && UserCanSeeAttachment(CurrentDocumentItemModel.PrivateDocumentIsVisibleForPublicMembers))
                {
                    // Load the document base address
                    string file = GetAbsoluteAttachmentPath(CurrentAttachementToShow);

                    // Sometimes, paths in database could be empty
                    if (!String.IsNullOrEmpty(file))
                    {
                        // Shortcuts, folders and links may not exist as a file at the path, so
                        // they skip the existence check.
                        if (File.Exists(file) || CurrentAttachementToShow.FileType == FileType.Shortcut || CurrentAttachementToShow.FileType == FileType.Folder || CurrentAttachementToShow.FileType == FileType.Link)
                        {
                            // Links and folders go to the clipboard as text; everything else
                            // becomes a file drop list.
                            if (CurrentAttachementToShow.FileType != FileType.Link && CurrentAttachementToShow.FileType != FileType.Folder)
                            {
                                // The file can not be empty when it is a file and not a link or folder
                                if (CurrentAttachementToShow.FileType == FileType.Folder && CurrentLoggedUser.Role == UserRole.Administrator)
                                {
                                    // For a Directory attachment the path is taken as a file
                                    // inside the folder, so the parent folder's files are copied.
                                    // Example: "C:\A\B\x.doc" copies every file directly in
                                    // "C:\A\B".
                                    var pathOfFile = Path.GetDirectoryName(file);

                                    // Only files at the top level are listed, with no subfolders.
                                    // A missing folder throws and ends up in the catch below.
                                    List<string> filePaths = Directory.GetFiles(pathOfFile).ToList();
                                    var collection = new System.Collections.Specialized.StringCollection();

                                    // An empty folder leaves the collection empty, and an empty
                                    // list is still passed to SetFileDropList.
                                    if (filePaths != null && filePaths.Count > 0)
                                    {
                                        foreach (string filePath in filePaths)
                                        {
                                            collection.Add(filePath ?? "");
                                        }
                                    }
                                    // SetFileDropList rejects an empty collection with an
                                    // exception, which then shows the copy-error message.
                                    Clipboard.SetFileDropList(collection);
                                }
                                else
                                {
                                    // Non-admins copying a Directory attachment fall through to
                                    // here and get only the single path, not the folder contents.
                                    var collection = new System.Collections.Specialized.StringCollection();
                                    collection.Add(file ?? "");
                                    Clipboard.SetFileDropList(collection);
                                }
                            }
                            else if (CurrentAttachementToShow.FileType == FileType.Link || CurrentAttachementToShow.FileType == FileType.Folder)
                            {
                                // Since it is only a link, we set a corresponding text to the clipboard
                                Clipboard.SetText(file);
                            }
                        }
                        else
                        {
                            _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.TheDocumentDoesNotExists"],true);
                        }

                    }
                    else
                    {
                        _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.TheAbsolutePathOfTheDocumentIsEmpty"],true);
                    }

                }
                else
                {
                    _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.YouCanNotOpenTheDocumentYouHaveGotNoPermission"],true);
                }
            }
            catch (Exception ex)
            {
                // Every failure in this method, including clipboard errors, ends up here with the
                // exception message appended.
                _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.1305221203"] + ex.Message,true);
            }
            finally
            {
                // Null gives cursor control back to the controls instead of forcing a specific
                // cursor.
                Mouse.OverrideCursor = null;    // Set it back to normal    
            }
        }
        #endregion
    }
}
