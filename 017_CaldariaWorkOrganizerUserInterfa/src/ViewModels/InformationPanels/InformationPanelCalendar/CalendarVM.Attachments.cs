/*
 * Handles the attachment and guest actions of the calendar panel's current meeting. It copies
 * attachments to the clipboard, downloads one to a local copy and opens it, and uploads an edited
 * local copy back over the attachment. On upload it rebuilds an XPS file for Word, Excel and
 * PowerPoint files, and it fills the meeting's guest list with a summary tooltip. Download and
 * upload share DownloadPath: upload copies the file of the same name from DownloadPath back, so it
 * expects an earlier download. The command handlers with try blocks log failures through _log with
 * translated texts instead of throwing, and reset the cursor in finally.
 */
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Constants;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;
using Caldaria.WorkOrganizer.UserInterface.Models.Calendar;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelCalendar
{
    internal partial class CalendarVM : BaseMvvmViewModel, ICalendarVM, IDataSynchronizationObserver
    {
        /// <summary>
        /// Copy all attachments command execute
        /// </summary>
        /// <param name="obj"></param>
        private void OnCopyAllAttachmentsCommandExecute(object obj)
        {
            try
            {
                // Set inside the try so the finally block resets the cursor on every path,
                // including exceptions.
                Mouse.OverrideCursor = Cursors.Wait;
                // A null or empty attachment list only logs a warning and leaves the clipboard
                // untouched.
                if (AtachmentModelsOfCurrentDocument != null && AtachmentModelsOfCurrentDocument.Count > 0)
                {
                    // StringCollection is the type Clipboard.SetFileDropList takes, so paths are
                    // gathered into it directly.
                    StringCollection filesPath = new StringCollection();
                    foreach (var attachement in AtachmentModelsOfCurrentDocument)
                    {
                        // Inline attachments are skipped before any type or existence check, so
                        // they never reach the clipboard.
                        if (attachement.Inline)
                        {
                            continue;
                        }
                        // Only attachments whose type is outside this list become file-drop
                        // candidates; the listed types are skipped without any log. For example,
                        // an existing Foto attachment is added, while a TxtFile attachment never
                        // is.
                        if (attachement.FileType != FileType.Document &&
                           attachement.FileType != FileType.Folder &&
                           attachement.FileType != FileType.FileExplorer &&
                           attachement.FileType != FileType.CalendarNotes &&
                           attachement.FileType != FileType.ExecutableFile &&
                           attachement.FileType != FileType.FolderCommander &&
                           attachement.FileType != FileType.HTML &&
                           attachement.FileType != FileType.OpinionPoll &&
                           attachement.FileType != FileType.TxtFile)
                        {
                            // A missing file logs one error per attachment, but the loop goes on,
                            // so the remaining existing files are still copied.
                            if (File.Exists(attachement.AbsolutePath))
                            {
                                filesPath.Add(attachement.AbsolutePath);
                            }
                            else
                            {
                                _log.Error(LanguageTranslator.Instance["Projects.Projects.TheAttachmentDoesNotExists"], true);
                            }
                        }
                    }
                    // The clipboard is replaced only when at least one path was gathered; if every
                    // candidate was skipped or missing, the earlier clipboard contents stay and no
                    // success is logged.
                    if (filesPath.Count > 0)
                    {
                        Clipboard.SetFileDropList(filesPath);
                        _log.Info("Attachmenets was copied", true);

                    }
                }
                else
                {
                    _log.Warning(LanguageTranslator.Instance["Projects.Projects.YouCanNotOpenTheAttachmentIsEmpty"], true);

                }

            }
            catch (Exception ex)
            {
                // Catches any failure in the method, clipboard errors included, and appends the
                // exception message to the translated prefix.
                _log.Error(LanguageTranslator.Instance["Projects.Projects.1130522120398t"] + ex.Message, true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Does anything only when the document viewer is enabled; it then switches the panel from
        /// the document view back to the meeting view. SetAllActiveButtonsOnInactive runs first, so
        /// the flags assigned after it are the values that stand.
        /// </summary>
        private void CloseTaskCommandExecute(object obj)
        {
            if (IsDocumentViewerEnabled)
            {
                SetAllActiveButtonsOnInactive();

                IsCalendarMainContentActive = true;
                IsMainContentActive = false;
                IsAddTaskButtonActive = false;
                IsEditTaskButtonEnabled = false;
                IsAddMeetingViewActive = false;
                IsEditMeetingViewActive = false;
                IsShowMeetingViewActive = true;

            }
            // Reset even when the viewer is disabled; this handler never sets the wait cursor
            // itself.
            Mouse.OverrideCursor = null;
        }

        private void OnPrintEmailCommandExecute(object obj)
        {
            // Runs window.print() in the page loaded in the document viewer's WebViewer, so what
            // gets printed is whatever that page shows at the time of the call.
            _calendarUC.DocumentViewer.WebViewer.ExecuteScriptAsync("window.print();");
        }

        /// <summary>
        /// Copy document command execute
        /// </summary>
        /// <param name="obj"></param>
        private void OnCopyCommandExecute(object obj)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // With no attachment shown, only an error is logged.
                if (CurrentAttachementToShow != null)
                {
                    // The path comes from the current meeting and the shown attachment; an empty
                    // result logs its own error rather than an exception.
                    string fullFileName = GetAbsolutePathToEmailAttachmentDocumentViewer(CurrentMeetingModel, CurrentAttachementToShow);
                    if (!string.IsNullOrEmpty(fullFileName))
                    {
                        // Document, Folder and FileExplorer attachments pass even when no file
                        // exists at the path, because they are copied as text; every other type
                        // needs an existing file.
                        if (File.Exists(fullFileName) ||
                          (CurrentAttachementToShow.FileType == FileType.Document ||
                           CurrentAttachementToShow.FileType == FileType.Folder ||
                           CurrentAttachementToShow.FileType == FileType.FileExplorer)
                          )
                        {

                            // File types go to the clipboard as a one-entry file drop list, so
                            // they can be pasted as files. For example, a PDF attachment pastes as
                            // the file itself, while a Folder attachment gives only its path
                            // string.
                            if (CurrentAttachementToShow.FileType != FileType.Document &&
                           CurrentAttachementToShow.FileType != FileType.Folder &&
                           CurrentAttachementToShow.FileType != FileType.FileExplorer
                           )
                            {
                                StringCollection filesPath = new StringCollection();
                                filesPath.Add(fullFileName);
                                Clipboard.SetFileDropList(filesPath);
                            }
                            else if (CurrentAttachementToShow.FileType == FileType.Document ||
                           CurrentAttachementToShow.FileType == FileType.Folder ||
                           CurrentAttachementToShow.FileType == FileType.FileExplorer
                         )
                            {
                                // This condition is the exact complement of the one above, so one
                                // of the two branches always runs once the existence check has
                                // passed.
                                Clipboard.SetText(fullFileName);
                            }

                        }
                        else
                        {
                            _log.Error(LanguageTranslator.Instance["Projects.Projects.TheAttachmentDoesNotExists"], true);

                        }
                    }
                    else
                    {
                        _log.Error(LanguageTranslator.Instance["Projects.Projects.TheAbsolutePathOfTheAttachmentIsEmpty"], true);
                    }
                }
                else
                {
                    _log.Error(LanguageTranslator.Instance["Projects.Projects.YouCanNotOpenTheAttachmentIsEmpty"], true);

                }

            }
            catch (Exception ex)
            {
                // Catches any failure in the method, clipboard errors included, and logs it after
                // the translated prefix.
                _log.Error(LanguageTranslator.Instance["Projects.Projects.11305221203gz"] + ex.Message, true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Copies the shown attachment into DownloadPath under its own file name and opens the copy
        /// through _manageProcess.ProcessStart. This handler does not set the wait cursor, but its
        /// finally block still clears it.
        /// </summary>
        private void OnDownloadDocumentCommandExecute(object obj)
        {
            try
            {
                if (CurrentAttachementToShow != null)
                {
                    string fullFileName = GetAbsolutePathToEmailAttachmentDocumentViewer(CurrentMeetingModel, CurrentAttachementToShow);
                    if (!string.IsNullOrEmpty(fullFileName))
                    {
                        // Only the file name is kept, so attachments with the same name from
                        // different folders land on the same local path. For example, report.docx
                        // in any attachment folder becomes DownloadPath joined with report.docx.
                        string copiedFileName = System.IO.Path.GetFileName(fullFileName);

                        string localFilePath = System.IO.Path.Combine(DownloadPath, copiedFileName);
                        // Overwrite is on, so a repeated download replaces the earlier local copy,
                        // including edits not yet uploaded. If the source file is missing,
                        // File.Copy throws and the outer catch logs it.
                        System.IO.File.Copy(fullFileName, localFilePath, true);

                        // The copy is checked before the file is opened, and the process start
                        // runs only when the local file exists.
                        if (File.Exists(localFilePath))
                        {
                            _manageProcess.ProcessStart(localFilePath);
                            _log.Info("Attachment was downloaded:/" + localFilePath + "/", true);
                        }
                        else
                        {
                            _log.Error(LanguageTranslator.Instance["Project.ProjectsProjects.TheAttachmentWasNotCopiedToDownloadPath"], true);

                        }

                    }
                    else
                    {
                        _log.Error(LanguageTranslator.Instance["Project.ProjectsProjects.TheAbsolutePathOfTheAttachmentIsEmpty"], true);
                    }
                }
                else
                {
                    _log.Error(LanguageTranslator.Instance["Project.ProjectsProjects.YouCanNotDownloadTheDocumentItIsEmpty"], true);

                }

            }
            catch (Exception ex)
            {
                // Catches copy and process-start failures alike and logs them after the translated
                // prefix.
                _log.Error(LanguageTranslator.Instance["Project.ProjectsProjects.12052209289"] + ex.Message, true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Writes the local copy in DownloadPath back over the attachment, and then refreshes the
        /// viewer. Word, Excel and PowerPoint files are converted to XPS before the refresh. Only
        /// the organizer of the meeting, as reported by
        /// IsSelectedCalendarUserOrganizerOfTheMeeting, may do this.
        /// </summary>
        private void OnUploadDocumentCommandExecute(object obj)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // Both conditions must hold, so a missing attachment and a non-organizer both
                // reach the same permission error at the end.
                if (CurrentAttachementToShow != null && IsSelectedCalendarUserOrganizerOfTheMeeting())
                {
                    string fullFileName = GetAbsolutePathToEmailAttachmentDocumentViewer(CurrentMeetingModel, CurrentAttachementToShow);
                    if (!string.IsNullOrEmpty(fullFileName))
                    {
                        string copiedFileName = System.IO.Path.GetFileName(fullFileName);

                        string localFilePath = System.IO.Path.Combine(DownloadPath, copiedFileName);
                        // The local file is looked up the same way download names it, so an upload
                        // without an earlier download logs the "not exists" error and changes
                        // nothing.
                        if (File.Exists(localFilePath))
                        {
                            // Overwrites the attachment at its own path with the local copy; any
                            // copy failure, such as a locked file, goes to the outer catch.
                            File.Copy(localFilePath, fullFileName, true);

                            // The chain below passes ext to Helper.FileIs. For the five types that
                            // follow, a fixed marker string replaces the real file extension, and
                            // each later match overrides an earlier one.
                            var ext = System.IO.Path.GetExtension(fullFileName);
                            if (CurrentAttachementToShow.FileType == FileType.FileExplorer)
                            {
                                ext = ".FileExplorer";
                            }
                            if(CurrentAttachementToShow.FileType == FileType.CalendarNotes)
                            {
                                ext = ".CalendarNotes";
                            }
                            if (CurrentAttachementToShow.FileType == FileType.TxtFile)
                            {
                                ext = ".TxtFile";
                            }
                            if (CurrentAttachementToShow.FileType == FileType.OpinionPoll)
                            {
                                ext = ".OpinionPoll";
                            }
                            if (CurrentAttachementToShow.FileType == FileType.FolderCommander)
                            {
                                ext = ".FolderCommander";
                            }

                            // The name without its extension is used to build the XPS output name
                            // in the conversion branches.
                            var filename = System.IO.Path.GetFileNameWithoutExtension(fullFileName);

                            // Only the first matching branch runs. Word, Excel and PowerPoint
                            // convert before refreshing, and the remaining listed types only
                            // refresh. An ext that matches no branch leaves the file copied but
                            // logs nothing and does not refresh.
                            if (Helper.FileIs(ext, FileType.Word))
                            {
                                try
                                {
                                    // The XPS file goes in the attachment's own folder, named
                                    // after the original file without its extension, plus
                                    // Constants.XPS_DOCUMENT_EXTENSION. For example, report.docx
                                    // gives report followed by that constant.
                                    string newFileName = System.IO.Path.GetFullPath(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(fullFileName), filename + Constants.XPS_DOCUMENT_EXTENSION));
                                    // Blocks the calling thread for 333 milliseconds between the
                                    // copy back and the conversion.
                                    System.Threading.Thread.Sleep(333);

                                    try
                                    {
                                        // The first converter is tried first. If it throws, the
                                        // second one runs with the same paths. If that also
                                        // throws, the exception reaches the Word catch below,
                                        // which logs a warning and skips the refresh.
                                        Helper.ConvertWordToXps(fullFileName ?? "", newFileName ?? "");
                                    }
                                    catch (Exception)
                                    {
                                        try
                                        {
                                            Helper.ConvertWordDocumentToXPSDocument(fullFileName ?? "", newFileName ?? "");
                                        }
                                        catch
                                        {
                                            throw;
                                        }
                                    }
                                    // Reached only after one of the two conversions returned
                                    // without throwing, so the viewer is refreshed with the new
                                    // XPS in place.
                                    RefreshDocumentCommandExecute(null);
                                    _log.Info("TheDocumentWasUploaded", true);

                                }
                                catch (Exception ex)
                                {
                                    _log.Warning("13052214223WordCouldNotBeConvertedToXps" + ex.Message, true);
                                }
                            }
                            else if (Helper.FileIs(ext, FileType.Excel))
                            {
                                try
                                {
                                    // Same output naming as the Word branch: the attachment's
                                    // folder, the name without extension, plus the XPS extension
                                    // constant.
                                    string newFileName = System.IO.Path.GetFullPath(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(fullFileName), filename + Constants.XPS_DOCUMENT_EXTENSION));
                                    System.Threading.Thread.Sleep(333);
                                    // The fallback converter runs only when the first call throws;
                                    // a failure in both ends in the Excel warning and no refresh.
                                    try
                                    {
                                        var result = Helper.ConvertEXCELToXpsFile(fullFileName ?? "", newFileName ?? "");
                                    }
                                    catch (Exception)
                                    {
                                        try
                                        {
                                            Helper.ConvertXLSXExcelDocumentToXPSDocument(fullFileName ?? "", newFileName ?? "");
                                        }
                                        catch
                                        {
                                            throw;
                                        }
                                    }
                                    RefreshDocumentCommandExecute(null);
                                    _log.Info("TheDocumentWasUploaded", true);

                                }
                                catch (Exception ex)
                                {
                                    _log.Warning("25052220163ExcelCouldNotBeConvertedToXps" + ex.Message, true);
                                }
                            }

                            else if (Helper.FileIs(ext, FileType.TxtFile))
                            {
                                // Text files need no conversion, so this branch only refreshes the
                                // viewer and logs the upload.
                                try
                                {

                                    RefreshDocumentCommandExecute(null);
                                    _log.Info("TheDocumentWasUploaded", true);

                                }
                                catch (Exception ex)
                                {
                                    _log.Warning("25052220163ExcelCouldNotBeConvertedToXps" + ex.Message, true);
                                }
                            }
                            else if (Helper.FileIs(ext, FileType.PowerPoint))
                            {
                                try
                                {
                                    // Same output naming as the Word and Excel branches.
                                    string newFileName = System.IO.Path.GetFullPath(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(fullFileName), filename + Constants.XPS_DOCUMENT_EXTENSION));
                                    System.Threading.Thread.Sleep(333);

                                    // The same two-step fallback as Word and Excel: first
                                    // converter, then the second one on any exception, and a
                                    // warning with no refresh if both fail.
                                    try
                                    {
                                        var result = Helper.ConvertPowerPointToXpsFile(fullFileName ?? "", newFileName ?? "");
                                    }
                                    catch (Exception)
                                    {
                                        try
                                        {
                                            Helper.ConvertPowerPointToXps(fullFileName ?? "", newFileName ?? "");
                                        }
                                        catch
                                        {
                                            throw;
                                        }
                                    }

                                    RefreshDocumentCommandExecute(null);
                                    _log.Info("TheDocumentWasUploaded", true);

                                }
                                catch (Exception ex)
                                {
                                    _log.Warning("26052210243PowerPOintCouldNotBeConvertedToXps" + ex.Message, true);
                                }
                            }
                            else if (Helper.FileIs(ext, FileType.PDF))
                            {
                                // PDF files are shown without conversion, so the copied file is
                                // only refreshed in the viewer.
                                try
                                {

                                    RefreshDocumentCommandExecute(null);

                                    _log.Info("TheDocumentWasUploaded", true);

                                }
                                catch (Exception ex)
                                {
                                    _log.Warning("26052211553PDF error" + ex.Message, true);
                                }
                            }
                            else if (Helper.FileIs(ext, FileType.FileExplorer))
                            {
                                // Matches through the marker extension set above for FileExplorer
                                // attachments; only a refresh follows.
                                try
                                {

                                    RefreshDocumentCommandExecute(null);
                                    _log.Info("TheDocumentWasUploaded", true);

                                }
                                catch (Exception ex)
                                {
                                    _log.Warning("27052218383FileExplorer error" + ex.Message, true);
                                }
                            }
                            else if (Helper.FileIs(ext, FileType.ExecutableFile))
                            {
                                // Executable files are only refreshed; no conversion is attempted.
                                try
                                {

                                    RefreshDocumentCommandExecute(null);
                                    _log.Info("TheDocumentWasUploaded", true);

                                }
                                catch (Exception ex)
                                {
                                    _log.Warning("27052221453ExecutableFile error" + ex.Message, true);
                                }
                            }
                            else if (Helper.FileIs(ext, FileType.Foto))
                            {
                                // Photos, like the other media branches below, only refresh the
                                // viewer after the copy.
                                try
                                {

                                    RefreshDocumentCommandExecute(null);
                                    _log.Info("TheDocumentWasUploaded", true);

                                }
                                catch (Exception ex)
                                {
                                    _log.Warning("28052208493FOTO error" + ex.Message, true);
                                }
                            }
                            else if (Helper.FileIs(ext, FileType.HTML))
                            {
                                try
                                {

                                    RefreshDocumentCommandExecute(null);
                                    _log.Info("TheDocumentWasUploaded", true);

                                }
                                catch (Exception ex)
                                {
                                    _log.Warning("280522084943HTML error" + ex.Message, true);
                                }
                            }
                            else if (Helper.FileIs(ext, FileType.Music))
                            {
                                try
                                {

                                    RefreshDocumentCommandExecute(null);
                                    _log.Info("TheDocumentWasUploaded", true);

                                }
                                catch (Exception ex)
                                {
                                    _log.Warning("28052219373MUSIC error" + ex.Message, true);
                                }
                            }
                            else if (Helper.FileIs(ext, FileType.Video))
                            {
                                try
                                {

                                    RefreshDocumentCommandExecute(null);
                                    _log.Info("TheDocumentWasUploaded", true);

                                }
                                catch (Exception ex)
                                {
                                    _log.Warning("28052221273VIDEO error" + ex.Message, true);
                                }
                            }
                            else if (Helper.FileIs(ext, FileType.CalendarNotes))
                            {
                                // Matches through the marker extension set above for CalendarNotes
                                // attachments.
                                try
                                {

                                    RefreshDocumentCommandExecute(null);
                                    _log.Info("TheDocumentWasUploaded", true);

                                }
                                catch (Exception ex)
                                {
                                    _log.Warning("29052211343CalendarNotes error" + ex.Message, true);
                                }
                            }
                            else if (Helper.FileIs(ext, FileType.TxtFile))
                            {
                                try
                                {

                                    RefreshDocumentCommandExecute(null);
                                    _log.Info("TheDocumentWasUploaded", true);

                                }
                                catch (Exception ex)
                                {
                                    _log.Warning("2905221139989743TxtFile error" + ex.Message, true);
                                }
                            }
                            else if (Helper.FileIs(ext, FileType.OpinionPoll))
                            {
                                // Matches through the marker extension set above for OpinionPoll
                                // attachments.
                                try
                                {

                                    RefreshDocumentCommandExecute(null);
                                    _log.Info("TheDocumentWasUploaded", true);

                                }
                                catch (Exception ex)
                                {
                                    _log.Warning("29052211353OpinionPoll error" + ex.Message, true);
                                }
                            }
                            else if (Helper.FileIs(ext, FileType.FolderCommander))
                            {
                                // Matches through the marker extension set above for
                                // FolderCommander attachments.
                                try
                                {

                                    RefreshDocumentCommandExecute(null);
                                    _log.Info("TheDocumentWasUploaded", true);

                                }
                                catch (Exception ex)
                                {
                                    _log.Warning("03062208563FolderCommander error" + ex.Message, true);
                                }
                            }
                        }
                        else
                        {
                            // Logged when no local copy exists in DownloadPath under the
                            // attachment's file name.
                            _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.TheDocumentWasNotUploadedNotExists"], true);
                        }
                    }
                    else
                    {
                        _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.TheAbsolutePathOfTheDocumentIsEmpty"], true);
                    }
                }
                else
                {
                    // Reached both when no attachment is shown and when the selected calendar user
                    // is not the organizer.
                    _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.YouCanNotUploadTheDocumentYouHaveGotNoPermissionOnlyOrganisatorCanUplkoadIt"], true);

                }

            }
            catch (Exception ex)
            {
                // Catches failures outside the per-type blocks, such as the copy back, and logs
                // them after the translated prefix.
                _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.1305221413"] + ex.Message, true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// The first read creates an empty collection. Each later read replaces the backing field
        /// with a new collection sorted by GuestMeetingDecisionType, so callers holding an earlier
        /// instance do not see items added afterwards. OrderBy is stable, so guests with equal
        /// decision types keep the order they were added in.
        /// </summary>
        public ObservableCollection<GuestModel> ListOfGuestsOfCurrentMeetingModels
        {
            get
            {
                if (_listOfGuestsOfCurrentMeetingModels == null)
                {
                    _listOfGuestsOfCurrentMeetingModels = new ObservableCollection<GuestModel>();
                }
                else
                {
                    _listOfGuestsOfCurrentMeetingModels = new ObservableCollection<GuestModel>(_listOfGuestsOfCurrentMeetingModels.OrderBy(x => x.GuestMeetingDecisionType).ToList());

                }
                return _listOfGuestsOfCurrentMeetingModels;
            }
        }

        /// <summary>
        /// current meeting guests
        /// </summary>
        /// <param name="guests"></param>
        private void InitializeListOfGuestsOfCurrentMeetingModels(List<GuestMeeting> guests, string invitedViaEmailUsers)
        {
            // Filling the list and building the tooltip happen under _lock, so other code locking
            // _lock never sees a half-filled list.
            lock (_lock)
            {
                // Clearing through the property first makes the getter swap in a fresh sorted
                // collection, so the field then points at the cleared collection that the loops
                // below add to.
                ListOfGuestsOfCurrentMeetingModels.Clear();

                // A null or empty guest list adds no registered guests; the email guests are still
                // processed.
                if (guests != null&&guests.Count>0)
                {
                    foreach (var item in guests)
                    {
                        // Each registered guest is converted by GetGuestModelFromGuest and added
                        // straight to the backing field, which avoids a re-sort on every add.
                        GuestModel guestModel = GetGuestModelFromGuest(item);
                        _listOfGuestsOfCurrentMeetingModels.Add(guestModel);


                    }
                }
                if (!string.IsNullOrEmpty(invitedViaEmailUsers))
                {
                    // Splits on spaces and semicolons, and Distinct drops exact, case-sensitive
                    // repeats. For example, "ann;bob ann" gives ann and bob. "ann; bob" also
                    // yields one empty string, which Distinct keeps only once.
                    var emailGuests = invitedViaEmailUsers.Split(new char[] { ' ', ';' }).Distinct().ToList();

                    if (emailGuests != null && emailGuests.Count > 0)
                    {
                        foreach (var guest in emailGuests)
                        {
                            // Empty entries come from adjacent delimiters or from a delimiter at
                            // either end.
                            if (string.IsNullOrEmpty(guest))  //  for double delimiter
                            {
                                continue;
                            }
                            // Email guests get only IsRemotelyEmailGuest and FirstName. Their
                            // GuestMeetingDecisionType is not set here, so how they count in the
                            // tooltip depends on GuestModel's default value.
                            GuestModel guestModel = new GuestModel();

                            guestModel.IsRemotelyEmailGuest = true;

                            guestModel.FirstName = guest;
                            _listOfGuestsOfCurrentMeetingModels.Add(guestModel);
                        }
                    }
                }
                // All counts use the list as it stands after both loops, inside the lock. The
                // second line subtracts the entries whose GuestMeetingDecisionType is
                // RemoteEmailUser. For example, 5 entries with 2 of that type gives a second
                // line of 3. Accepted, Declined and In progress count decision types only. Any
                // other decision type appears in the totals but on none of those three lines.
                MeetingGuestsToolTip = $"Guests count: {_listOfGuestsOfCurrentMeetingModels.Count} " + System.Environment.NewLine +
                    $"Guests count without email guests : {(_listOfGuestsOfCurrentMeetingModels.Count - _listOfGuestsOfCurrentMeetingModels.Where(x => x.GuestMeetingDecisionType == GuestMeetingDecisionType.RemoteEmailUser).Count())} " + System.Environment.NewLine +
                    $"Accepted: {_listOfGuestsOfCurrentMeetingModels.Where(x => x.GuestMeetingDecisionType == GuestMeetingDecisionType.Accepted).Count()}" + System.Environment.NewLine +
                    $"Declined: {_listOfGuestsOfCurrentMeetingModels.Where(x => x.GuestMeetingDecisionType == GuestMeetingDecisionType.Declined).Count()}" + System.Environment.NewLine +
                    $"In progress: {_listOfGuestsOfCurrentMeetingModels.Where(x => x.GuestMeetingDecisionType == GuestMeetingDecisionType.InProgress).Count()}" + System.Environment.NewLine +
                    $"Remote email guests count: {_listOfGuestsOfCurrentMeetingModels.Where(x => x.GuestMeetingDecisionType == GuestMeetingDecisionType.RemoteEmailUser).Count()}";
            }


            // Raised after the lock is released. A binding that re-reads the property gets a newly
            // sorted collection from the getter.
            OnPropertyChanged(nameof(ListOfGuestsOfCurrentMeetingModels));
        }

        /// <summary>
        /// Text of the guest summary tooltip; every set raises PropertyChanged, even when the value
        /// is unchanged.
        /// </summary>
        public String MeetingGuestsToolTip
        {
            get
            {
                return _meetingGuestsToolTip;
            }

            set
            {
                _meetingGuestsToolTip = value;

                OnPropertyChanged(nameof(MeetingGuestsToolTip));
            }
        }
    }
}
