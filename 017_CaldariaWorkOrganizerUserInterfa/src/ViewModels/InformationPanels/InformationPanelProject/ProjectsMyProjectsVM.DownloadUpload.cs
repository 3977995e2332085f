/*
 * Supplies part of the project view model: an acceptance-criteria list and a list of recently
 * touched documents that are both re-sorted on every read, a selection property that drives the
 * document viewer, and handlers that move the shown attachment out to a download folder and back
 * in. Downloading copies the attachment file into DownloadPath and opens the copy. Uploading
 * copies the same-named file from DownloadPath back over the attachment, converts Word, Excel and
 * PowerPoint files to XPS beside it, and refreshes the document. Both handlers read
 * CurrentAttachementToShow, resolve its path with GetAbsoluteAttachmentPath, log failures instead
 * of throwing, and clear Mouse.OverrideCursor when they finish.
 */
using Autofac;
using Newtonsoft.Json;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Permissions.Interfaces;
using Caldaria.WorkOrganizer.Common.OperationHelper.Types;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout.Constants;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Models;
using Caldaria.WorkOrganizer.UserInterface.Models.Calendar;
using Caldaria.WorkOrganizer.UserInterface.Models.Document;
using Caldaria.WorkOrganizer.UserInterface.Models.Task;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    internal partial class ProjectsMyProjectsVM : BaseMvvmViewModel, IProjectsMyProjectsVM
        , IBindersMyBindersVM
    {
        #region Properties
        #region TabItem Übersicht

        /// <summary>
        /// Each read after the first replaces the backing field with a new collection ordered
        /// descending by IsSuccesfull, so for a boolean flag the successful criteria come first.
        /// OrderByDescending is stable, so entries with equal flags keep their relative order.
        /// Because the instance changes on every get, a caller holding an earlier instance does not
        /// see the ordering of later reads. Items must be added to the current field for the next
        /// read to include them.
        /// </summary>
        public ObservableCollection<TaskAcceptanceCriteriaModel> TaskAcceptanceCriteriaModels
        {
            get
            {
                // The first read only creates an empty collection; sorting starts from the second
                // read.
                if (_taskAcceptanceCriteriaModels == null)
                {
                    _taskAcceptanceCriteriaModels = new ObservableCollection<TaskAcceptanceCriteriaModel>();
                }
                else
                {
                    _taskAcceptanceCriteriaModels = new ObservableCollection<TaskAcceptanceCriteriaModel>(_taskAcceptanceCriteriaModels.OrderByDescending(x => x.IsSuccesfull));
                }

                return _taskAcceptanceCriteriaModels;
            }
        }

        public TaskModel SelectedLastUpdatedByMeDocumentsItemModel
        {
            get { return _selectedLastUpdatedByMeDocumentsItemModel; }
            set
            {
                // Assigning the value already held does nothing, so neither the change
                // notification nor the viewer adjustment is repeated.
                if (value == _selectedLastUpdatedByMeDocumentsItemModel)
                {
                    return;
                }

                _selectedLastUpdatedByMeDocumentsItemModel = value;
                OnPropertyChanged(nameof(SelectedLastUpdatedByMeDocumentsItemModel));

                // The viewer is adjusted only after the notification has been raised, and it
                // receives the new value, which is null when the selection is cleared.
                AdjustTreeViewAndCurrentDocumentViewer(value);
            }
        }
        /// <summary>
        /// Rebuilds LastUpdatedByMeDocumentsItemModels for the selected project. It takes documents
        /// whose binder is SelectedProjectNow and that the current user last updated, created or is
        /// responsible for. It loads all documents through GetDocumentsAsync and waits for the
        /// result synchronously, keeps the 33 most recently updated, skips virtual ones and maps
        /// the rest to DocumentItemModel items.
        /// </summary>
        private void InitializeLastUpdatedBeMeDocumentsItemModels()
        {
            // Clearing through the property first lets the getter create or replace the backing
            // field. The later adds to _lastUpdatedByMeDocumentsItemModels therefore go into the
            // same instance that was just emptied.
            LastUpdatedByMeDocumentsItemModels.Clear();
            // A document with no binder yields a null ID and fails the project match. Each user
            // reference is null-checked, so a missing LastUpdatedBy, CreatedBy or Responsible
            // simply does not count as a match. The Take(33) here keeps the newest 33: with 50
            // matches, the 17 oldest are dropped.
            var tempList = _manageDatabase
                                     .GetDocumentsAsync(
                                         true
                                     )
                                     .Result.Where(x => x.Binder?.ID == SelectedProjectNow.ID && (x.LastUpdatedBy?.ID == CurrentLoggedUser.ID || x.CreatedBy?.ID == CurrentLoggedUser.ID || x.Responsible?.ID == CurrentLoggedUser.ID))
                                     .OrderByDescending(x => x.LastUpdatedDate)
                                     .Take(33)
                                     .ToList();

            // Reorders the kept documents oldest first, so items are appended from oldest to
            // newest. This second Take cannot drop anything because the list already holds at most
            // 33. The getter sorts them newest first again when the list is read.
            tempList = tempList.OrderBy(x => x.LastUpdatedDate)
                                     .Take(33)
                                     .ToList();                         

            if (tempList != null && tempList.Count > 0)
            {
                foreach (Document document in tempList)
                {
                    // Virtual documents are skipped after the limit has been applied, so the list
                    // can hold fewer than 33 items: if 3 of the 33 kept documents are virtual, 30
                    // are added.
                    if (document.IsVirtual)
                    {
                        continue;
                    }

                    // The user ID and the open-and-edit permission flag are captured when the item
                    // is built, so they reflect the state at this call, not later changes.
                    // Password holds the result of GetDecryptedPassword. Versions and Attachments
                    // are new collections over the document's current entries, so adding or
                    // removing entries on the item leaves the document's own lists unchanged.
                    var documentItemModel = new DocumentItemModel()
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
                        UserCanOpenAndEditDocumentDirectInBinder = _managePermissions.UserCanOpenAndEditDocumentDirectInBinder,
                        VersionOfDocument = document.Version,
                        CreatedBy = document.CreatedBy,
                        NotificationShowLevelType = document.NotificationShowLevelType,
                        Password = GetDecryptedPassword(document.Password),
                        LockedBy = document.LockedBy,

                        Versions = new ObservableCollection<Verssion>(document.Versions.ToList()),

                        Attachments = new ObservableCollection<Attachment>(document.Attachments.ToList())
                    };

                    
                    _lastUpdatedByMeDocumentsItemModels.Add(documentItemModel);   

                }
            }

            // Raising the notification makes bindings read the getter, which returns a fresh
            // collection sorted newest first.
            OnPropertyChanged(nameof(LastUpdatedByMeDocumentsItemModels));
        }
        /// <summary>
        /// As with TaskAcceptanceCriteriaModels, every read after the first replaces the backing
        /// field with a new collection. Here the collection is ordered by LastUpdatedDate, newest
        /// first, and cut to 33 items. Any entries added directly to the field beyond 33 are
        /// dropped by the next read.
        /// </summary>
        public ObservableCollection<DocumentItemModel> LastUpdatedByMeDocumentsItemModels
        {
            get
            {
                if (_lastUpdatedByMeDocumentsItemModels == null)
                {
                    _lastUpdatedByMeDocumentsItemModels = new ObservableCollection<DocumentItemModel>();
                }
                else
                {
                    _lastUpdatedByMeDocumentsItemModels = new ObservableCollection<DocumentItemModel>(_lastUpdatedByMeDocumentsItemModels.OrderByDescending(x => x.LastUpdatedDate).Take(33));
                }

                return _lastUpdatedByMeDocumentsItemModels;
            }
        }
        #endregion

        #endregion

        #region Commands

        /// <summary>
        /// Copies the shown attachment into DownloadPath and opens the copy; web links and
        /// attachments stored only as a path are opened in place instead. A null
        /// CurrentAttachementToShow is logged with the missing-permission message. Any exception is
        /// logged with its message rather than propagated.
        /// </summary>
        private void OnDownloadDocumentCommandExecute(object obj)
        {

            try
            {
                if (CurrentAttachementToShow != null)
                {

                    string currentAttachementAbsolutePath = GetAbsoluteAttachmentPath(CurrentAttachementToShow);
                    
                    // An empty resolved path is logged as an error, and nothing is copied or
                    // opened.
                    if (!string.IsNullOrEmpty(currentAttachementAbsolutePath))
                    {
                        // These two file types are not copied: the resolved path is handed
                        // straight to ProcessStart.
                        if (CurrentAttachementToShow.FileType == FileType.Youtube 
                                || CurrentAttachementToShow.FileType == FileType.OnlyPathToFileWithoutCopy)
                        {
                            _manageProcess.ProcessStart(currentAttachementAbsolutePath ?? "");
                        }
                        else
                        {
                            var currentFileName = Path.GetFileName(currentAttachementAbsolutePath);
                            // The copy keeps the attachment's file name, so an attachment stored
                            // as plan.docx lands as plan.docx inside DownloadPath. The true
                            // overwrite flag replaces an earlier download of the same name.
                            var resultPath = Path.Combine(DownloadPath, currentFileName ?? "");
                            File.Copy(currentAttachementAbsolutePath ?? "", resultPath ?? "", true);

                            // XAML documents also bring their folder along. The whole source
                            // directory is handed to CommonHelper.Copy with the DownloadPath
                            // directory as target, but only when both folders exist.
                            if (CurrentAttachementToShow.FileType == FileType.XamlDocument)
                            {
                                var folderSourcePath = Path.GetDirectoryName(currentAttachementAbsolutePath);
                                var folderDescPath = Path.GetDirectoryName(resultPath);


                                if(Directory.Exists(folderSourcePath) && Directory.Exists(folderDescPath))
                                {
                                    CommonHelper.Copy(folderSourcePath, folderDescPath);
                                }
                            }


                            // The copied file is opened and the download logged only when it is
                            // found at the target; otherwise an error is logged and nothing is
                            // opened.
                            if (File.Exists(resultPath))
                            {
                                _manageProcess.ProcessStart(resultPath ?? "");

                                _log.Info("Attachment was downloaded:/" + resultPath + "/");
                            }
                            else
                            {
                                _log.Error(LanguageTranslator.Instance["Project.ProjectsProjects.TheAttachmentWasNotCopiedToDownloadPath"]);
                            }
                        }
                    }
                    else
                    {
                        _log.Error(LanguageTranslator.Instance["Project.ProjectsProjects.TheAbsolutePathOfTheAttachmentIsEmpty"]);
                    }
                    
                }
                else
                {
                    _log.Error(LanguageTranslator.Instance["Project.ProjectsProjects.YouCanNotDownloadTheDocumentYouHaveGotNoPermission"]);
                }
            }
            catch (Exception ex)
            {
                _log.Error(LanguageTranslator.Instance["Project.ProjectsProjects.1205220928"] + ex.Message);
            }
            finally
            {
                // Clears any override cursor whatever the outcome, including after an exception.
                Mouse.OverrideCursor = null;
            }

        }



        /// <summary>
        /// Takes the file with the attachment's name from DownloadPath and copies it back over the
        /// attachment. Depending on the file type, it then converts Word, Excel and PowerPoint
        /// files to an XPS file beside the attachment and refreshes the document. The wait cursor
        /// is shown for the whole run and cleared in the finally block.
        /// </summary>
        private void OnUploadDocumentCommandExecute(object obj)
        {
            try
            {
                // Set first, so the cursor stays on through the blocking copy, the pause and the
                // conversion.
                Mouse.OverrideCursor = Cursors.Wait;

                if (CurrentAttachementToShow != null)
                {

                    string currentAttachementAbsolutePath = GetAbsoluteAttachmentPath(CurrentAttachementToShow);

                    if (!string.IsNullOrEmpty(currentAttachementAbsolutePath))
                    {
                        var currentFileName = Path.GetFileName(currentAttachementAbsolutePath);

                        // The upload source is looked up by file name only, matching the download
                        // target, so the edited copy must keep the same name in DownloadPath.
                        var sourcePath = Path.Combine(DownloadPath, currentFileName ?? "");

                        // Without that file nothing is copied, and an error is logged.
                        if (File.Exists(sourcePath))
                        {
                            // Overwrites the stored attachment before any type check. A type that
                            // matches no branch below therefore ends with the file replaced but
                            // with no refresh and no log entry.
                            File.Copy(sourcePath ?? "", currentAttachementAbsolutePath ?? "", true);
                            // The real extension is taken first. For five attachment types, the
                            // following checks swap it for a marker string named after the type.
                            // That string is what every Helper.FileIs call below receives.
                            var newExtention = System.IO.Path.GetExtension(currentAttachementAbsolutePath);

                            if (CurrentAttachementToShow.FileType == FileType.FileExplorer)
                            {
                                newExtention = ".FileExplorer";
                            }

                            if (CurrentAttachementToShow.FileType == FileType.CalendarNotes)
                            {
                                newExtention = ".CalendarNotes";
                            }

                            if (CurrentAttachementToShow.FileType == FileType.TxtFile)
                            {
                                newExtention = ".TxtFile";
                            }

                            if (CurrentAttachementToShow.FileType == FileType.OpinionPoll)
                            {
                                newExtention = ".OpinionPoll";
                            }
                            if (CurrentAttachementToShow.FileType == FileType.FolderCommander)
                            {
                                newExtention = ".FolderCommander";
                            }

                            var currentFileNameWithoutExctentsion = Path.GetFileNameWithoutExtension(currentAttachementAbsolutePath);

                            // The branches form an else-if chain, so only the first type that
                            // Helper.FileIs accepts is handled.
                            if (Helper.FileIs(newExtention, FileType.Word))
                            {
                                try
                                {
                                    // The XPS target sits in the attachment's folder with the same
                                    // base name. report.docx in a folder becomes report plus
                                    // Constants.XPS_DOCUMENT_EXTENSION in that folder, and
                                    // GetFullPath makes the path absolute.
                                    var pathToFile = System.IO.Path.GetFullPath(Path.Combine(Path.GetDirectoryName(currentAttachementAbsolutePath), currentFileNameWithoutExctentsion + Constants.XPS_DOCUMENT_EXTENSION));

                                    // The calling thread is paused for 333 milliseconds between
                                    // the copy and the conversion.
                                    Thread.Sleep(333);

                                    
                                    
                                    // ConvertWordToXps is tried first. If it throws,
                                    // ConvertWordDocumentToXPSDocument is tried, and its exception
                                    // is rethrown to the catch below.
                                    try
                                    {
                                        Helper.ConvertWordToXps(currentAttachementAbsolutePath ?? "", pathToFile ?? "");
                                    }
                                    catch (Exception)
                                    {
                                        try
                                        {
                                            Helper.ConvertWordDocumentToXPSDocument(currentAttachementAbsolutePath ?? "", pathToFile ?? "");
                                        }
                                        catch
                                        {
                                            throw;
                                        }
                                    }


                                    // The refresh and the info log run only when one of the two
                                    // converters succeeded.
                                    RefreshDocumentCommandExecute(null);

                                    _log.Info("TheAttachmentWasUploaded");
                                }
                                catch (Exception ee)
                                {
                                    // A failed conversion is logged as a warning. The attachment
                                    // has already been overwritten, but the document is not
                                    // refreshed.
                                    _log.Warning("11305221422WordCouldNotBeConvertedToXps" + ee.Message);
                                }
                            }
                            else if (Helper.FileIs(newExtention, FileType.Excel))
                            {
                                try
                                {
                                    // Uses the same XPS target rule and fallback order as the Word
                                    // branch, with ConvertEXCELToXpsFile first and
                                    // ConvertXLSXExcelDocumentToXPSDocument second.
                                    var pathToFile = System.IO.Path.GetFullPath(Path.Combine(Path.GetDirectoryName(currentAttachementAbsolutePath), currentFileNameWithoutExctentsion + Constants.XPS_DOCUMENT_EXTENSION));

                                    Thread.Sleep(333);

                                   
                                    try
                                    {
                                        Helper.ConvertEXCELToXpsFile(currentAttachementAbsolutePath ?? "", pathToFile ?? "");
                                    }
                                    catch (Exception)
                                    {
                                        try
                                        {
                                            Helper.ConvertXLSXExcelDocumentToXPSDocument(currentAttachementAbsolutePath ?? "", pathToFile ?? "");
                                        }
                                        catch
                                        {
                                            throw;
                                        }
                                    }


                                    RefreshDocumentCommandExecute(null);

                                    _log.Info("TheDAttachmentWasUploaded");
                                }
                                catch (Exception ee)
                                {
                                    _log.Warning("12505222016bbbExcelCouldNotBeConvertedToXps" + ee.Message);
                                }

                            }
                            else if (Helper.FileIs(newExtention, FileType.Markdown))
                            {
                                // Markdown, like every branch below except PowerPoint, needs no
                                // conversion: the copied file is kept as is, and only the document
                                // is refreshed.
                                try
                                {
                                    RefreshDocumentCommandExecute(null);

                                    _log.Info("TheAttachmentWasUploaded");

                                    
                                }
                                catch (Exception ee)
                                {
                                    _log.Warning("12505222016nnnExcelCouldNotBeConvertedToXps" + ee.Message);
                                }
                            }
                            else if (Helper.FileIs(newExtention, FileType.PowerPoint))
                            {
                                try
                                {
                                    // ConvertPowerPointToXpsFile is tried first and
                                    // ConvertPowerPointToXps second. As in the other Office
                                    // branches, an exception from the second converter reaches the
                                    // outer catch and skips the refresh.
                                    var pathToFile = System.IO.Path.GetFullPath(Path.Combine(Path.GetDirectoryName(currentAttachementAbsolutePath), currentFileNameWithoutExctentsion + Constants.XPS_DOCUMENT_EXTENSION));

                                    Thread.Sleep(333);

                                   
                                    try
                                    {
                                        Helper.ConvertPowerPointToXpsFile(currentAttachementAbsolutePath ?? "", pathToFile ?? "");
                                    }
                                    catch (Exception)
                                    {
                                        try
                                        {
                                            Helper.ConvertPowerPointToXps(currentAttachementAbsolutePath ?? "", pathToFile ?? "");
                                        }
                                        catch
                                        {
                                            throw;
                                        }
                                    }

                                    RefreshDocumentCommandExecute(null);

                                    _log.Info("TheAttachmentWasUploaded");
                                }
                                catch (Exception ee)
                                {
                                    _log.Warning("12605221024PowerPOintCouldNotBeConvertedToXps" + ee.Message);
                                }
                            }
                            else if (Helper.FileIs(newExtention, FileType.PDF))
                            {
                                try
                                {
                                    RefreshDocumentCommandExecute(null);

                                    _log.Info("TheAttachmentWasUploaded");
                                }
                                catch (Exception ee)
                                {
                                    _log.Warning("12605221155PDF error" + ee.Message);
                                }
                            }
                            else if (Helper.FileIs(newExtention, FileType.Youtube, CurrentAttachementToShow.WwwAddress))
                            {
                                // The Youtube check and the path-only check also pass WwwAddress
                                // to Helper.FileIs, unlike the other checks.
                                try
                                {
                                    RefreshDocumentCommandExecute(null);

                                    _log.Info("TheAttachmentWasUploaded");
                                }
                                catch (Exception ee)
                                {
                                    _log.Warning("12705221302WWW error" + ee.Message);
                                }
                            }
                            else if (Helper.FileIs(newExtention, FileType.OnlyPathToFileWithoutCopy, CurrentAttachementToShow.WwwAddress))
                            {
                                try
                                {
                                    RefreshDocumentCommandExecute(null);

                                    _log.Info("TheAttachmentWasUploaded");
                                }
                                catch (Exception ee)
                                {
                                    _log.Warning("12705221302OnlyPathToFileWithoutCopy error" + ee.Message);
                                }
                            }
                            else if (Helper.FileIs(newExtention, FileType.FileExplorer))
                            {
                                try
                                {
                                    RefreshDocumentCommandExecute(null);

                                    _log.Info("TheAttachmentWasUploaded");
                                }
                                catch (Exception ee)
                                {
                                    _log.Warning("12705221838FileExplorer error" + ee.Message);
                                }
                            }

                            else if (Helper.FileIs(newExtention, FileType.ExecutableFile))
                            {
                                try
                                {
                                    RefreshDocumentCommandExecute(null);

                                    _log.Info("TheAttachmentWasUploaded");
                                }
                                catch (Exception ee)
                                {
                                    _log.Warning("12705222145ExecutableFile error" + ee.Message);
                                }
                            }
                            else if (Helper.FileIs(newExtention, FileType.Image))
                            {
                                try
                                {
                                    RefreshDocumentCommandExecute(null);

                                    _log.Info("TheAttachmentWasUploaded");
                                }
                                catch (Exception ee)
                                {
                                    _log.Warning("12805220849FOTO error" + ee.Message);
                                }

                            }
                            else if (Helper.FileIs(newExtention, FileType.XamlDocument))
                            {
                                try
                                {
                                    RefreshDocumentCommandExecute(null);

                                    _log.Info("TheAttachmentWasUploaded");
                                }
                                catch (Exception ee)
                                {
                                    _log.Warning("12805220849xHTML error" + ee.Message);
                                }

                            }
                            else if (Helper.FileIs(newExtention, FileType.Music))
                            {
                                try
                                {
                                    RefreshDocumentCommandExecute(null);

                                    _log.Info("TheAttachmentWasUploaded");
                                }
                                catch (Exception ee)
                                {
                                    _log.Warning("12805221937MUSIC error" + ee.Message);
                                }

                            }
                            else if (Helper.FileIs(newExtention, FileType.Video))
                            {
                                try
                                {
                                    RefreshDocumentCommandExecute(null);

                                    _log.Info("TheAttachmenttWasUploaded");
                                }
                                catch (Exception ee)
                                {
                                    _log.Warning("12805222127VIDEO error" + ee.Message);
                                }

                            }
                            else if (Helper.FileIs(newExtention, FileType.CalendarNotes))
                            {
                                try
                                {
                                    RefreshDocumentCommandExecute(null);

                                    _log.Info("TheAttachmenrtWasUploaded");
                                }
                                catch (Exception ee)
                                {
                                    _log.Warning("12905221134CalendarNotes error" + ee.Message);
                                }

                            }
                            else if (Helper.FileIs(newExtention, FileType.TxtFile))
                            {
                                try
                                {
                                    RefreshDocumentCommandExecute(null);

                                    _log.Info("TheAttachmenrtWasUploaded");
                                }
                                catch (Exception ee)
                                {
                                    _log.Warning("129052211343333TxtFile error" + ee.Message);
                                }

                            }
                            else if (Helper.FileIs(newExtention, FileType.OpinionPoll))
                            {
                                try
                                {
                                    RefreshDocumentCommandExecute(null);

                                    _log.Info("TheAttachmenrtWasUploaded");
                                }
                                catch (Exception ee)
                                {
                                    _log.Warning("1290522113455OpinionPoll error" + ee.Message);
                                }

                            }
                            else if (Helper.FileIs(newExtention, FileType.FolderCommander))
                            {
                                try
                                {
                                    RefreshDocumentCommandExecute(null);

                                    _log.Info("TheDocumentWasUploaded");
                                }
                                catch (Exception ee)
                                {
                                    _log.Warning("01306220856FolderCommander error" + ee.Message);
                                }

                            }
                        }
                        else
                        {
                            // Reached when DownloadPath holds no file with the attachment's name.
                            _log.Error(LanguageTranslator.Instance["Projectss.ProjectsProjects.TheAttachmentWasNotUploadedNotExists"]);
                        }
                    }
                    else
                    {
                        _log.Error(LanguageTranslator.Instance["Projectss.ProjectsProjects.TheAbsolutePathOfTheAttachmentIsEmpty"]);
                    }

                    
                }
                else
                {
                    // A null attachment is reported with the permission message, as in the
                    // download handler.
                    _log.Error(LanguageTranslator.Instance["Projectss.ProjectsProjects.YouCanNotDownloadTheAttachmentYouHaveGotNoPermission"]);
                }
            }
            catch (Exception ex)
            {
                // Exceptions outside the per-type blocks, such as a failing File.Copy, end the
                // upload here, with the message appended to the log entry.
                _log.Error(LanguageTranslator.Instance["Projectss.ProjectsProjects.11305221413"] + ex.Message);
            }
            finally
            {
                // Clears the wait cursor set at the start, on every path.
                Mouse.OverrideCursor = null;
            }
        }

        #endregion

    }

}
