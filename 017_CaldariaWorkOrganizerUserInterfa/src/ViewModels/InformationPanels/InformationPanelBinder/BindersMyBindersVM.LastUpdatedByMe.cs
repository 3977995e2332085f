/*
 * Builds two document lists for the selected binder, and downloads or opens the attachment
 * currently shown. The first list holds the binder's most recently updated documents. The second
 * holds the documents the current user last updated, created or is responsible for.
 * InitializeLastUpdatedByMeDocumentsItemModels reads the documents on the calling thread, blocking
 * on each database task through Result. It then queues clears and refills of both observable
 * collections to the UI dispatcher at Background priority; actions at the same priority run in
 * queue order, so each clear runs before its fill. OnDownloadDocumentCommandExecute checks
 * visibility, then either launches the target directly or copies it to DownloadPath and opens the
 * copy.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Autofac;
using CodeHollow.FeedReader;
using GalaSoft.MvvmLight.Command;
using Microsoft.WindowsAPICodePack.Dialogs;
using QRCoder;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Permissions.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Process.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.Common.OperationHelper.Types;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Models.Attachment;
using Caldaria.WorkOrganizer.UserInterface.Models.Document;
using MvvmDialogs;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Directory = System.IO.Directory;
using File = System.IO.File;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBinder
{
    /// <summary>
    ///     Defines the <see cref="BindersMyBindersVM" />
    /// </summary>
    internal partial class BindersMyBindersVM : BaseMvvmViewModel, IBindersMyBindersVM
    {
        #region Methods

        /// <summary>
        ///     The InitializeLastUpdatedByMeDocumentsItemModels
        /// </summary>
        /// <returns>The <see cref="Task" /></returns>
        private async Task InitializeLastUpdatedByMeDocumentsItemModels()
        {
            // The catch only sees failures on this thread, such as database errors or a null
            // Versions or Attachments list; exceptions thrown inside the queued dispatcher actions
            // run later on the UI thread and never reach it.
            try
            {
                // The flag stays false while the load runs and is set back to true in finally, so
                // callers checking it can tell whether a previous request is still in progress.
                _lastUpdatedDocumentsTaskFinished = false;

                //binder my directly attachment 
                Application.Current?.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                    new Action(() => { _lastUpdatedDocumentsItemModels.Clear(); }));

                // Loads every document without sub objects, then keeps those whose Binder ID
                // equals the selected binder's; a document with a null Binder yields a null ID and
                // does not match a set binder ID. Each survivor is then reloaded with sub objects,
                // falling back to the shallow copy when the detailed load returns null.
                var documents = _manageDatabase?.GetDocumentsAsync(false).Result
                    .Where(x => x.Binder?.ID == SelectedBinderNow.ID)
                    .ToList();

                //update all include sub objects
                documents = documents.Select(x => _manageDatabase?.GetDocumentAsync(x.ID, true).Result ?? x).ToList();

                //take top 33
                var documentsOrderedByDate = documents.OrderByDescending(x => x.LastUpdatedDate).Take(33).ToList();

                // Re-sorts the newest 33 oldest-first; the second Take(33) cannot drop anything.
                // For example, 50 binder documents become their 33 most recent, ordered oldest to
                // newest. The projection builds detached Document copies with the password already
                // decrypted and the Versions and Attachments copied into new collections.
                documentsOrderedByDate = documentsOrderedByDate.OrderBy(x => x.LastUpdatedDate).Take(33).ToList()
                    .Select(document => new Document
                    {
                        ID = document.ID,
                        Name = document.Name,
                        Index = document.Index,
                        LastUpdatedDate = document.LastUpdatedDate,
                        LastUpdatedBy = document.LastUpdatedBy,
                        Binder = document.Binder,
                        IsVirtual = document.IsVirtual,
                        Description = document.Description,
                        IsArchived = document.IsArchived,
                        Ordinal = document.Ordinal,
                        CreatedDate = document.CreatedDate,
                        IsVisibleForPublic = document.IsVisibleForPublic,
                        Tags = document.Tags,
                        AllowComments = document.AllowComments,

                        FontColor = document.FontColor,
                        FontIsBold = document.FontIsBold,

                        NumberCommonKey = document.NumberCommonKey,
                        Responsible = document.Responsible,
                        Version = document.Version,
                        CreatedBy = document.CreatedBy,
                        NotificationShowLevelType = document.NotificationShowLevelType,
                        Password = GetDecryptedPassword(document.Password),
                        LockedBy = document.LockedBy,
                        Versions = new ObservableCollection<Verssion>(
                            (document.Versions).ToList()), //copy list
                        Attachments =
                            new ObservableCollection<Attachment>(
                                (document.Attachments).ToList()) //copy list
                    }).ToList();


                //binder my directly attachment 
                Application.Current?.Dispatcher?.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    // The lambda captures documentsOrderedByDate, which is not reassigned after
                    // this point. Items are added oldest-first, so the newest document ends up
                    // last in this collection.
                    if (documentsOrderedByDate != null && documentsOrderedByDate.Count > 0)
                        foreach (var document in documentsOrderedByDate)
                        {
                            // Password is copied without GetDecryptedPassword because the
                            // projection above has already decrypted it. CurrentLoggedUserID and
                            // the permission flag are read when this action runs on the UI thread,
                            // not when it was queued.
                            var documentItemModel = new DocumentItemModel
                            {
                                ID = document.ID,
                                Name = document.Name,
                                Index = document.Index,
                                LastUpdatedDate = document.LastUpdatedDate,
                                LastUpdatedBy = document.LastUpdatedBy,
                                Binder = document.Binder,
                                IsVirtual = document.IsVirtual,
                                Description = document.Description,
                                IsArchived = document.IsArchived,
                                Ordinal = document.Ordinal,
                                CreatedDate = document.CreatedDate,
                                PrivateDocumentIsVisibleForPublicMembers = document.IsVisibleForPublic,
                                Tags = document.Tags,
                                AllowComments = document.AllowComments,

                                FontColor = document.FontColor,
                                FontIsBold = document.FontIsBold,

                                NumberCommonKey = document.NumberCommonKey,
                                Responsible = document.Responsible,
                                CurrentLoggedUserID = CurrentLoggedUser.ID,

                                UserCanOpenAndEditDocumentDirectInBinder = _managePermissions
                                    .UserCanOpenAndEditDocumentDirectInBinder,
                                VersionOfDocument = document.Version,
                                CreatedBy = document.CreatedBy,
                                NotificationShowLevelType = document.NotificationShowLevelType,
                                Password = document.Password,
                                LockedBy = document.LockedBy,
                                Versions = new ObservableCollection<Verssion>(
                                    (document.Versions).ToList()), //copy list
                                Attachments =
                                    new ObservableCollection<Attachment>(
                                        (document.Attachments).ToList()) //copy list
                            };


                            // The document is added to whatever collection instance the field
                            // holds when this action runs.
                            _lastUpdatedDocumentsItemModels.Add(documentItemModel);
                        }

                    // Raises the notification so that bindings re-read the property and pick up
                    // the refilled collection.
                    OnPropertyChanged("LastUpdatedDocumentsItemModels");
                }));


                //binder my directly attachment 
                Application.Current?.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                    new Action(() => { _lastUpdatedByMeDocumentsItemModels.Clear(); }));

                // Filters the full set of detail-loaded binder documents, not the 33 projected
                // copies. A document qualifies if the current user matches any one of
                // LastUpdatedBy, CreatedBy or Responsible; a null reference in any of these never
                // matches. The newest 33 of the matches are then kept.
                documents = documents.Where(x =>
                        x.Binder?.ID == SelectedBinderNow.ID &&
                        (x.LastUpdatedBy?.ID == CurrentLoggedUser.ID ||
                         x.CreatedBy?.ID == CurrentLoggedUser.ID ||
                         x.Responsible?.ID == CurrentLoggedUser.ID)
                    ).OrderByDescending(x => x.LastUpdatedDate)
                    .Take(33).ToList();

                //take top 33
                documents = documents.OrderBy(x => x.LastUpdatedDate).Take(33).ToList();


                //binder my directly attachment 
                Application.Current?.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    // These are the original database documents, not the decrypted copies, so the
                    // password is decrypted here. The lambda reads documents only after its last
                    // reassignment above, so it sees the filtered list.
                    if (documents != null && documents.Count > 0)
                        foreach (var document in documents)
                        {
                            var documentItemModel = new DocumentItemModel
                            {
                                ID = document.ID,
                                Name = document.Name,
                                Index = document.Index,
                                LastUpdatedDate = document.LastUpdatedDate,
                                LastUpdatedBy = document.LastUpdatedBy,
                                Binder = document.Binder,
                                IsVirtual = document.IsVirtual,
                                Description = document.Description,
                                IsArchived = document.IsArchived,
                                Ordinal = document.Ordinal,
                                CreatedDate = document.CreatedDate,
                                PrivateDocumentIsVisibleForPublicMembers = document.IsVisibleForPublic,
                                Tags = document.Tags,
                                AllowComments = document.AllowComments,

                                FontColor = document.FontColor,
                                FontIsBold = document.FontIsBold,

                                NumberCommonKey = document.NumberCommonKey,
                                Responsible = document.Responsible,
                                CurrentLoggedUserID = CurrentLoggedUser.ID,

                                UserCanOpenAndEditDocumentDirectInBinder = _managePermissions
                                    .UserCanOpenAndEditDocumentDirectInBinder,
                                VersionOfDocument = document.Version,
                                CreatedBy = document.CreatedBy,
                                NotificationShowLevelType = document.NotificationShowLevelType,
                                Password = GetDecryptedPassword(document.Password),
                                LockedBy = document.LockedBy,
                                Versions = new ObservableCollection<Verssion>(
                                    (document.Versions).ToList()), //copy list
                                Attachments =
                                    new ObservableCollection<Attachment>(
                                        (document.Attachments).ToList()) //copy list
                            };


                            // The document is added oldest-first; the property getter later
                            // reverses this to newest-first.
                            _lastUpdatedByMeDocumentsItemModels.Add(documentItemModel);
                        }

                    // The getter rebuilds the collection on each read, so this notification makes
                    // bound views fetch the fresh, reordered instance.
                    OnPropertyChanged("LastUpdatedByMeDocumentsItemModels");
                }));
            }
            catch (Exception)
            {
                // The user is told to retry, and the flag is released so a new request can start;
                // finally sets it again either way.
                _log.Info("last updated documents not refreshed try again please", true);
                _lastUpdatedDocumentsTaskFinished = true;
            }
            finally
            {
                //important set the property for the next request, limited
                _lastUpdatedDocumentsTaskFinished = true;
            }
        }

        #endregion

        /// <summary>
        /// Each read after the first replaces the backing field with a new collection sorted
        /// newest-first and capped at 33 items. Views therefore hold the instance from their last
        /// read, and only see later additions after a property-changed notification makes them read
        /// the property again.
        /// </summary>
        public ObservableCollection<DocumentItemModel> LastUpdatedByMeDocumentsItemModels
        {
            get
            {
                // On the first read, an empty collection is created so bindings never receive
                // null.
                if (_lastUpdatedByMeDocumentsItemModels == null)
                {
                    _lastUpdatedByMeDocumentsItemModels = new ObservableCollection<DocumentItemModel>();
                }
                else
                {
                    //more tabs open, only one document
                    _lastUpdatedByMeDocumentsItemModels =
                        new ObservableCollection<DocumentItemModel>(_lastUpdatedByMeDocumentsItemModels
                            .OrderByDescending(x => x.LastUpdatedDate).Take(33));
                }


                // The returned instance is the one that later dispatcher fills add to, until the
                // next read replaces it.
                return _lastUpdatedByMeDocumentsItemModels;
            }
        }


        /// <summary>
        ///     The OnDownloadDocumentCommandExecute
        /// </summary>
        /// <param name="obj">The obj<see cref="object" /></param>
        private void OnDownloadDocumentCommandExecute(object obj)
        {
            // Any exception from the path lookup, file copy or process start is logged with a
            // localized prefix followed by the exception message, instead of propagating to the
            // command.
            try
            {
                // Both the attachment's public-visibility flag and the current document's flag
                // must pass UserCanSeeAttachment. If CurrentDocumentItemModel is null, the access
                // throws and the catch below reports it.
                if (CurrentAttachementToShow != null &&
                    UserCanSeeAttachment(CurrentAttachementToShow.IsVisibleForPublic) &&
                    UserCanSeeAttachment(CurrentDocumentItemModel.PrivateDocumentIsVisibleForPublicMembers))
                {
                    // Resolves the attachment to an absolute path; an empty result stops the
                    // download with its own localized error.
                    var absPath = GetAbsoluteAttachmentPath(CurrentAttachementToShow);

                    if (!string.IsNullOrEmpty(absPath))
                    {
                        // URL attachments are opened by handing the path to the process starter,
                        // without copying anything.
                        if (CurrentAttachementToShow.FileType == FileType.Url)
                        {
                            _manageProcess.ProcessStart(absPath ?? "");
                            return;
                        }

                        //binder
                        if (CurrentAttachementToShow.FileType == FileType.Binder)
                        {
                            // Binder attachments are likewise launched directly from their
                            // resolved path.
                            _manageProcess.ProcessStart(absPath ?? "");
                            return;
                        }

                        // The copy keeps the source file name inside DownloadPath.
                        var fileName = Path.GetFileName(absPath);

                        var destPath = Path.Combine(DownloadPath, fileName ?? "");

                        // The overwrite flag is true, so an earlier download with the same name is
                        // replaced rather than causing an exception.
                        File.Copy(absPath ?? "", destPath ?? "", true);

                        // Continues only if the copy actually produced the destination file;
                        // otherwise the binder "not copied" error is logged.
                        if (File.Exists(destPath))
                        {
                            //if FileType.Folder then also copy Content
                            if (CurrentAttachementToShow.FileType == FileType.Folder)
                            {
                                // For folder attachments, the directory containing the attachment
                                // file becomes the source. The destination directory is the parent
                                // of destPath, which is DownloadPath itself.
                                var sourceDirPath = Path.GetDirectoryName(absPath);
                                var destDirPath = Path.GetDirectoryName(destPath);

                                //copy
                                if (Directory.Exists(sourceDirPath) && Directory.Exists(destDirPath))
                                {
                                    // The directory copy runs only when both directories exist;
                                    // otherwise it is skipped silently.
                                    CommonHelper.Copy(sourceDirPath, destDirPath);
                                }
                            }


                            //again for the folder object existing
                            if (File.Exists(destPath))
                            {
                                // Opens the downloaded copy, not the original, and logs its full
                                // path between slashes.
                                _manageProcess.ProcessStart(destPath ?? "");
                                _log.Info("Document was downloaded:/" + destPath + "/", true);
                            }
                            else
                            {
                                // Logs a localized error when the destination file is gone by the
                                // time of this second existence check.
                                _log.Error(LanguageTranslator.Instance[
                                               "Project.ProjectsProjects.TheDocumentWasNotCopiedToDownloadPath"],
                                    true);
                            }
                        }
                        else
                        {
                            _log.Error(LanguageTranslator.Instance[
                                           "Binders.BindersBinders.TheDocumentWasNotCopiedToDownloadPath"],
                                true);
                        }
                    }
                    else
                    {
                        _log.Error(
                            LanguageTranslator.Instance["Binders.BindersBinders.TheAbsolutePathOfTheDocumentIsEmpty"],
                            true);
                    }
                }
                else
                {
                    // Reached when no attachment is selected or either visibility check fails;
                    // nothing is copied or opened.
                    _log.Error(LanguageTranslator.Instance[
                                   "Binders.BindersBinders.YouCanNotDownloadTheDocumentYouHaveGotNoPermission"],
                        true);
                }
            }
            catch (Exception ex)
            {
                // The exception message is appended directly after the localized text, with no
                // separator.
                _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.1205220928"] + ex.Message,
                    true);
            }
        }
    }
}
