/*
 * Copies an attachment back from the download folder over its stored file, then refreshes the view
 * and records the change. The one command handler first ends the process held by _manageProcess
 * and shows a wait cursor. It then checks both visibility rules and builds the stored path from
 * CurrentAttachementToShow and the download path from DownloadPath. After the copy it picks one
 * branch by extension or FileType: the Word, ExcelDocument and PowerPoint branches also write an
 * XPS file next to the stored attachment, and the other branches only refresh. Each successful
 * branch calls RefreshDocumentCommandExecute, shows a title-panel message and queues a
 * DocumentHistory entry. Failures go to _log, and the cursor is reset on every exit path.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Caldaria.WorkOrganizer.CommonLayout.Constants;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using File = System.IO.File;
using Mouse = System.Windows.Input.Mouse;
using Path = System.IO.Path;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBinder
{
    internal partial class BindersMyBindersVM: BaseMvvmViewModel, IBindersMyBindersVM
    {
        #region Commands
        
        /// <summary>
        /// Handles the upload command and ignores its parameter. Order matters: end the tracked
        /// process, set the wait cursor, check permission and paths, copy the downloaded file over
        /// the stored one, then do the per-type work. Nothing is returned. Success or failure shows
        /// only through _log messages, the refresh and the history entry.
        /// </summary>
        private void OnUploadDocumentCommandExecute(object obj)
        {
            // Every exception not handled further in, for example one thrown by File.Copy or by
            // the existence check's fallbacks, ends here. It is logged with the localized text at
            // the bottom, and the finally block still clears the cursor.
            try
            {
                // Any exception while ending the process is swallowed by the empty catch, so a
                // failed kill or wait never stops the upload. The copy below is then attempted
                // whatever state that process is in.
                try
                {
                    // Null means no process is tracked, and the whole termination step is skipped.
                    Process process = _manageProcess.CurrentRunningProcess;
                    if (process != null)
                    {
                        // Kill asks the operating system to end the process. The wait further down
                        // is what actually blocks until it is gone.
                        process.Kill();
                        // Collect, then run pending finalizers, then collect again. Objects that
                        // only became unreachable once their finalizers ran are reclaimed in the
                        // second pass. This blocks the calling thread for as long as the
                        // collections take.
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        GC.Collect();
                        // WaitForExit blocks with no timeout until the killed process has ended.
                        // So the file copy below never starts while that process is still running,
                        // unless this call throws and the empty catch lets execution go on.
                        process.WaitForExit();
                        // A fixed extra pause of 333 ms after the process has exited. It blocks
                        // the calling thread before the cursor changes.
                        Thread.Sleep(333);
                    }
                }
                catch (Exception)
                {
                    
                }
                
                
                // The wait cursor stays for the rest of the handler, including the conversions and
                // sleeps. Only the finally block at the end clears it, so no path can leave it
                // set.
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                // Three conditions joined with short-circuit AND. A null CurrentAttachementToShow
                // stops evaluation before either UserCanSeeAttachment call. Both the attachment's
                // own IsVisibleForPublic flag and the document's
                // PrivateDocumentIsVisibleForPublicMembers flag must pass. For example, a visible
                // attachment inside a document whose flag is refused still gets the no-permission
                // error at the end.
                if (CurrentAttachementToShow != null && UserCanSeeAttachment(CurrentAttachementToShow.IsVisibleForPublic) && UserCanSeeAttachment(CurrentDocumentItemModel.PrivateDocumentIsVisibleForPublicMembers))
                {
                    // The resolved stored location of the attachment. It is the target of the copy
                    // below, not its source.
                    string attachmentPath = GetAbsoluteAttachmentPath(CurrentAttachementToShow);

                    // A null or empty path skips all file work and logs the localized empty-path
                    // error instead.
                    if (!string.IsNullOrEmpty(attachmentPath))
                    {
                        // Only the file name and extension are kept, so the downloaded copy is
                        // matched by name alone. For example, D:\Store\B12\offer.docx gives
                        // offer.docx.
                        string fileOnlyNameAndExtension = Path.GetFileName(attachmentPath);
                        // With DownloadPath D:\Downloads and the name above, this gives
                        // D:\Downloads\offer.docx.
                        string destinationPath = Path.Combine(this.DownloadPath, fileOnlyNameAndExtension ?? "");
                        // This flag decides between copying and the not-exists error. The catch
                        // blocks below set it from the kind of exception.
                        bool destinationExists = false;


                        // An access or IO exception counts as the file being present, so the copy
                        // is still attempted and any real failure is reported by File.Copy through
                        // the outer catch. Any other exception counts as absent and leads to the
                        // not-exists error.
                        try
                        {
                            if (File.Exists(destinationPath))
                            {
                                destinationExists = true;
                            }
                            else
                            {
                                destinationExists = false;
                            }
                        }
                        catch (UnauthorizedAccessException)
                        {
                            destinationExists = true;
                        }
                        catch (IOException)
                        {
                            destinationExists = true;
                        }
                        catch (Exception)
                        {
                            destinationExists = false;
                        }

                        // When the download copy is present it becomes the source, and the third
                        // argument true lets it overwrite the stored attachment. If the copy
                        // throws, no branch runs and the outer catch reports the error.
                        if (destinationExists)
                        {
                            File.Copy(destinationPath ?? "", attachmentPath ?? "", true);

                            // The extension includes the leading dot, for example ".docx". It is
                            // the default key for the branch choice below.
                            string extension;
                            extension = Path.GetExtension(attachmentPath);
                            
                            // For five FileType values the real extension is replaced by a marker
                            // string naming the type. FileIs then matches these attachments by
                            // kind rather than by their file extension. A FileType equals only one
                            // value, so at most one of these five overwrites applies. Every other
                            // type keeps the real extension.
                            if (CurrentAttachementToShow.FileType == FileType.FileExplorer)
                            {
                                extension = ".FileExplorer";
                            }
                            
                            if (CurrentAttachementToShow.FileType == FileType.CalendarNotes)
                            {
                                extension = ".CalendarNotes";
                            }
                            
                            if (CurrentAttachementToShow.FileType == FileType.TxtFile)
                            {
                                extension = ".TxtFile";
                            }
                            
                            if (CurrentAttachementToShow.FileType == FileType.OpinionPoll)
                            {
                                extension = ".OpinionPoll";
                            }
                            
                            if (CurrentAttachementToShow.FileType == FileType.FolderCommander)
                            {
                                extension = ".FolderCommander";
                            }
                            
                            // The bare name, for example offer from offer.docx. It names the XPS
                            // file the conversion branches write.
                            string fileName = Path.GetFileNameWithoutExtension(attachmentPath);

                            // An else-if chain: the first branch whose FileIs test passes wins,
                            // and no later test runs. If FileIs accepted the same extension for
                            // two types, the earlier branch would take it. If no branch matches,
                            // the file has already been copied but there is no refresh, message or
                            // history entry.
                            if (Helper.FileIs(extension, FileType.WordDocument))
                            {
                                try
                                {
                                    // The XPS target sits in the stored attachment's folder.
                                    // D:\Store\B12\offer.docx gives D:\Store\B12\offer followed by
                                    // Constants.XPS_DOCUMENT_EXTENSION, made absolute by
                                    // GetFullPath.
                                    string initialXpsDocument =
                                        Path.GetFullPath(
                                            Path.Combine(Path.GetDirectoryName(attachmentPath),
                                                fileName + Constants.XPS_DOCUMENT_EXTENSION));

                                    // Another fixed 333 ms pause blocks the calling thread before
                                    // the conversion starts.
                                    Thread.Sleep(333);

                                    // Two converters are tried in turn, and the second runs only
                                    // if the first throws. If the second also throws, the rethrow
                                    // reaches this branch's catch. Refresh, success message and
                                    // history are then all skipped, and only a warning is shown.
                                    try
                                    {
                                        var xpsDocument = Helper.ConvertWordToXps(attachmentPath ?? "", initialXpsDocument ?? "");
                                    }
                                    catch
                                    {
                                        try
                                        {
                                            Helper.ConvertWordDocumentToXPSDocument(attachmentPath ?? "", initialXpsDocument ?? "");
                                        }
                                        catch
                                        {
                                            // A bare throw keeps the original exception and stack
                                            // trace for the branch catch, whose warning includes
                                            // ex.Message.
                                            throw;
                                        }
                                    }

                                    // The refresh handler is called with a null parameter after
                                    // the copy and conversion have finished, so it sees the
                                    // replaced file and the new XPS file.
                                    RefreshDocumentCommandExecute(null);

                                    // The text is a key, not a translated sentence.
                                    // isShownInTitlePanel set to true sends the message to the
                                    // title panel, like every other _log call in this handler.
                                    _log.Info("TheDocumentWasUploaded", isShownInTitlePanel: true);

                                    //save a document histriy for Log
                                    _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                                    {
                                        Binder = this.SelectedBinderNow,
                                        CurrentDocument = this.CurrentAttachementToShow.CurrentDocument,
                                        Who = this.CurrentLoggedUser,
                                        When = DateTime.Now,
                                        What = $"{"In the document " ?? $"{""}"}{this.CurrentAttachementToShow.CurrentDocument.Name ?? $"{""}"} ({this.CurrentAttachementToShow.CurrentDocument.Index ?? $"{""}"}) {"the attachment " ?? $"{""}"}/{this.CurrentAttachementToShow.Name ?? $"{""}"}/ {"was uploaded and refreshed " ?? $"{""}"}" ?? $"{""}{""}{""}"
                                    });
                                }
                                catch (Exception ex)
                                {
                                    // The prefix string is passed as it stands, with the exception
                                    // text appended directly and no separator. Because this catch
                                    // handles the failure, the outer error handler does not see
                                    // conversion failures.
                                    _log.Warning("1305221422vvcWordCouldNotBeConvertedToXps" + ex.Message, isShownInTitlePanel: true);
                                }
                                
                            } //end MS. WORD
                            else if (Helper.FileIs(extension, FileType.ExcelDocument))
                            {
                                // Same steps as the Word branch, with the Excel converters
                                // instead. The first converter's failure falls through to the
                                // second, and a failure of both skips refresh and history.
                                try
                                {
                                    // Same XPS path rule as for Word: the stored file's folder,
                                    // its bare name and the XPS extension constant.
                                    string initialXpsDocument =
                                        Path.GetFullPath(
                                            Path.Combine(Path.GetDirectoryName(attachmentPath),
                                                fileName + Constants.XPS_DOCUMENT_EXTENSION));

                                    // Fixed 333 ms blocking pause before the Excel conversion.
                                    Thread.Sleep(333);

                                    // The first Excel converter. Any exception it throws switches
                                    // to the alternative converter below.
                                    try
                                    {

                                        var xpsDocument = Helper.ConvertEXCELToXpsFile(attachmentPath ?? "", initialXpsDocument ?? "");

                                    }
                                    catch (Exception)
                                    {
                                        try
                                        {

                                            // The fallback converter gets the same source and
                                            // target paths. Its own failure is rethrown to the
                                            // branch catch.
                                            Helper.ConvertXLSXExcelDocumentToXPSDocument(attachmentPath ?? "",
                                                initialXpsDocument ?? "");

                                        }
                                        catch
                                        {
                                            throw;
                                        }
                                    }

                                    // The refresh runs only after one of the two converters has
                                    // returned without throwing.
                                    RefreshDocumentCommandExecute(null);

                                    // Same success key as the other converting branches.
                                    _log.Info("TheDocumentWasUploaded", isShownInTitlePanel: true);

                                    // The returned task is not awaited, so the handler goes on
                                    // without waiting for the database write. The entry stores the
                                    // selected binder, the attachment's document, the logged-in
                                    // user and the local time. With document Name Contract, Index
                                    // A-1 and attachment Name offer.docx, What becomes "In the
                                    // document Contract (A-1) the attachment /offer.docx/ was
                                    // uploaded and refreshed ", with a trailing space. Only the
                                    // fallbacks on Name, Index and the attachment Name can put an
                                    // empty string in place of a null. Every branch writes this
                                    // same text, so the history does not record which branch ran.
                                    _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                                    {
                                        Binder = this.SelectedBinderNow,
                                        CurrentDocument = this.CurrentAttachementToShow.CurrentDocument,
                                        Who = this.CurrentLoggedUser,
                                        When = DateTime.Now,
                                        What = $"{"In the document " ?? $"{""}"}{this.CurrentAttachementToShow.CurrentDocument.Name ?? $"{""}"} ({this.CurrentAttachementToShow.CurrentDocument.Index ?? $"{""}"}) {"the attachment " ?? $"{""}"}/{this.CurrentAttachementToShow.Name ?? $"{""}"}/ {"was uploaded and refreshed " ?? $"{""}"}" ?? $"{""}{""}{""}"
                                    });
                                }
                                catch (Exception e)
                                {
                                    // The warning prefix is followed by the exception message.
                                    // Nothing was refreshed or written to history in this case.
                                    _log.Warning("2505222016weweExcelCouldNotBeConvertedToXps" + e.Message, isShownInTitlePanel: true);
                                }
                            } //END MS. Excel
                            else if (Helper.FileIs(extension, FileType.ExcelFile))
                            {
                                // ExcelFile attachments get no XPS conversion: the copied file is
                                // only refreshed, announced and recorded. Because all three steps
                                // share one try, a refresh failure skips the message and the
                                // history entry.
                                try
                                {
                                    // No pause here, unlike the converting branches.
                                    RefreshDocumentCommandExecute(null);

                                    // The same success key as the converting branches, although no
                                    // conversion took place.
                                    _log.Info("TheDocumentWasUploaded", isShownInTitlePanel: true);

                                    // An identical history text to the converting branches,
                                    // including "uploaded and refreshed".
                                    _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                                    {
                                        Binder = this.SelectedBinderNow,
                                        CurrentDocument = this.CurrentAttachementToShow.CurrentDocument,
                                        Who = this.CurrentLoggedUser,
                                        When = DateTime.Now,
                                        What = $"{"In the document " ?? $"{""}"}{this.CurrentAttachementToShow.CurrentDocument.Name ?? $"{""}"} ({this.CurrentAttachementToShow.CurrentDocument.Index ?? $"{""}"}) {"the attachment " ?? $"{""}"}/{this.CurrentAttachementToShow.Name ?? $"{""}"}/ {"was uploaded and refreshed " ?? $"{""}"}" ?? $"{""}{""}{""}"
                                    });
                                }
                                catch (Exception ex)
                                {
                                    // Warning with the branch's prefix and the exception message.
                                    _log.Warning("2505222016rrrrExcelCouldNotBeConvertedToXps" + ex.Message, isShownInTitlePanel: true);
                                }
                            } //END Excel without conversion
                            else if (Helper.FileIs(extension, FileType.PowerPointFile))
                            {
                                // PowerPoint follows the Word pattern: the XPS path, a pause, two
                                // converters tried in order, then refresh, message and history.
                                try
                                {
                                    // The same folder, name and XPS-extension rule as the Word and
                                    // Excel branches.
                                    string initialXpsDocument = Path.GetFullPath(
                                        Path.Combine(Path.GetDirectoryName(attachmentPath),
                                            fileName + Constants.XPS_DOCUMENT_EXTENSION));

                                    // Fixed 333 ms blocking pause before the PowerPoint
                                    // conversion.
                                    Thread.Sleep(333);

                                    try
                                    {

                                        // The first PowerPoint converter. Any exception falls
                                        // through to the alternative one below.
                                        var xpsDocument = Helper.ConvertPowerPointToXpsFile(attachmentPath ?? "", initialXpsDocument ?? "");
                                    }
                                    catch (Exception)
                                    {
                                        try
                                        {
                                            // The fallback gets the same paths. If it fails, the
                                            // rethrow ends the branch with a warning and no
                                            // refresh.
                                            Helper.ConvertPowerPointToXps(attachmentPath ?? "", initialXpsDocument ?? "");
                                        }
                                        catch
                                        {
                                            throw;
                                        }
                                    }

                                    // The refresh runs only once a converter has succeeded.
                                    RefreshDocumentCommandExecute(null);

                                    // Same success key as the Word and Excel branches.
                                    _log.Info("TheDocumentWasUploaded", isShownInTitlePanel: true);

                                    // Queued without awaiting. The What text is the same as in
                                    // every other branch.
                                    _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                                    {
                                        Binder = this.SelectedBinderNow,
                                        CurrentDocument = this.CurrentAttachementToShow.CurrentDocument,
                                        Who = this.CurrentLoggedUser,
                                        When = DateTime.Now,
                                        What = $"{"In the document " ?? $"{""}"}{this.CurrentAttachementToShow.CurrentDocument.Name ?? $"{""}"} ({this.CurrentAttachementToShow.CurrentDocument.Index ?? $"{""}"}) {"the attachment " ?? $"{""}"}/{this.CurrentAttachementToShow.Name ?? $"{""}"}/ {"was uploaded and refreshed " ?? $"{""}"}" ?? $"{""}{""}{""}"
                                    });
                                    
                                }
                                catch (Exception ex)
                                {
                                    // The exception message is appended to the branch prefix.
                                    // Refresh and history were skipped.
                                    _log.Warning("2605221024PowerPOintCouldNotBeConvertedToXps" + ex.Message, isShownInTitlePanel: true);
                                }
                                
                            } //END MS. POWER POINT PPT
                            else if (Helper.FileIs(extension, FileType.PdfFile))
                            {
                                        
                                // PDF attachments are not converted. The copied file is only
                                // refreshed, announced and recorded, all inside one try.
                                try
                                {
                                    //refresh 
                                    RefreshDocumentCommandExecute(null);
                                    
                                    // Shown only if the refresh above returned without throwing.
                                    _log.Info("TheDocumentWasUploaded", isShownInTitlePanel: true);
                                    
                                    //save a document histriy for Log
                                    _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory 
                                    {
                                        Binder = this.SelectedBinderNow,
                                        CurrentDocument = this.CurrentAttachementToShow.CurrentDocument,
                                        Who = this.CurrentLoggedUser,
                                        When = DateTime.Now,
                                        What = $"{"In the document " ?? $"{""}"}{this.CurrentAttachementToShow.CurrentDocument.Name ?? $"{""}"} ({this.CurrentAttachementToShow.CurrentDocument.Index ?? $"{""}"}) {"the attachment " ?? $"{""}"}/{this.CurrentAttachementToShow.Name ?? $"{""}"}/ {"was uploaded and refreshed " ?? $"{""}"}" ?? $"{""}{""}{""}"
                                    });
                                }
                                catch (Exception ex)
                                {
                                    // Warning with the branch prefix and the exception text.
                                    _log.Warning("2605221155PDF error" + ex.Message, isShownInTitlePanel: true);
                                }
                                
                            } //end PDF
                            else if (Helper.FileIs(extension, FileType.OnlyFilePathWithCopy, this.CurrentAttachementToShow.WwwAddress))
                            {
                                // This test, and the next one, also passes the attachment's
                                // WwwAddress to FileIs, so the match can depend on the stored
                                // address and not only on the extension. The copy above has
                                // already run before this branch is chosen.
                                try
                                {
                                    
                                    // Refresh only. No conversion or pause for path-based
                                    // attachments.
                                    RefreshDocumentCommandExecute(null);
                                    
                                    // Same success key. Shown only after a successful refresh.
                                    _log.Info("TheDocumentWasUploaded", isShownInTitlePanel: true);
                                    
                                    //save a document histriy for Log
                                    _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                                    {
                                        Binder = this.SelectedBinderNow,
                                        CurrentDocument = this.CurrentAttachementToShow.CurrentDocument,
                                        Who = this.CurrentLoggedUser,
                                        When = DateTime.Now,
                                        What = $"{"In the document " ?? $"{""}"}{this.CurrentAttachementToShow.CurrentDocument.Name ?? $"{""}"} ({this.CurrentAttachementToShow.CurrentDocument.Index ?? $"{""}"}) {"the attachment " ?? $"{""}"}/{this.CurrentAttachementToShow.Name ?? $"{""}"}/ {"was uploaded and refreshed " ?? $"{""}"}" ?? $"{""}{""}{""}"
                                    });
                                }
                                catch (Exception ex)
                                {
                                    // Warning for this branch, with the exception message
                                    // appended.
                                    _log.Warning("2705221302WWW error" + ex.Message, isShownInTitlePanel: true);
                                }
                                
                            } //end OnlyPath WWW.
                            else if (Helper.FileIs(extension, FileType.OnlyWwwPathWithNoCopy, this.CurrentAttachementToShow.WwwAddress))
                            {
                                // Chosen only when none of the earlier tests matched and FileIs
                                // accepts this extension and WwwAddress for OnlyWwwPathWithNoCopy.
                                // The File.Copy above still ran first, as it does for every
                                // branch.
                                try
                                {
                                    
                                    // Refresh only, like the other non-converting branches.
                                    RefreshDocumentCommandExecute(null);
                                    
                                    // Same success key as the other branches.
                                    _log.Info("TheDocumentWasUploaded", isShownInTitlePanel: true);
                                    
                                    //save a document histriy for Log
                                    _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                                    {
                                        Binder = this.SelectedBinderNow,
                                        CurrentDocument = this.CurrentAttachementToShow.CurrentDocument,
                                        Who = this.CurrentLoggedUser,
                                        When = DateTime.Now,
                                        What = $"{"In the document " ?? $"{""}"}{this.CurrentAttachementToShow.CurrentDocument.Name ?? $"{""}"} ({this.CurrentAttachementToShow.CurrentDocument.Index ?? $"{""}"}) {"the attachment " ?? $"{""}"}/{this.CurrentAttachementToShow.Name ?? $"{""}"}/ {"was uploaded and refreshed " ?? $"{""}"}" ?? $"{""}{""}{""}"
                                    });
                                }
                                catch (Exception ex)
                                {
                                    // Warning with this branch's prefix and the exception message.
                                    _log.Warning("2705221302wOnlyPathToFileWithoutCopy error" + ex.Message, isShownInTitlePanel: true);
                                }
                                
                            } //end OnlyPath WWW.
                            else if (Helper.FileIs(extension, FileType.FileExplorer))
                            {
                                // Reached through the marker extension set earlier for
                                // FileType.FileExplorer, not through a real file extension.
                                try
                                {
                                    // Refresh only. Nothing is converted for this type.
                                    RefreshDocumentCommandExecute(null);
                                    
                                    // Shown only if the refresh did not throw.
                                    _log.Info("TheDocumentWasUploaded", isShownInTitlePanel: true);
                                    
                                    //save a document histriy for Log
                                    _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                                    {
                                        Binder = this.SelectedBinderNow,
                                        CurrentDocument = this.CurrentAttachementToShow.CurrentDocument,
                                        Who = this.CurrentLoggedUser,
                                        When = DateTime.Now,
                                        What = $"{"In the document " ?? $"{""}"}{this.CurrentAttachementToShow.CurrentDocument.Name ?? $"{""}"} ({this.CurrentAttachementToShow.CurrentDocument.Index ?? $"{""}"}) {"the attachment " ?? $"{""}"}/{this.CurrentAttachementToShow.Name ?? $"{""}"}/ {"was uploaded and refreshed " ?? $"{""}"}" ?? $"{""}{""}{""}"
                                    });
                                }
                                catch (Exception ex)
                                {
                                    // Warning with the branch prefix and the exception text.
                                    _log.Warning("2705221838FileExplorer error" + ex.Message, isShownInTitlePanel: true);
                                }
                                
                            } //End FileExplorer
                            else if (Helper.FileIs(extension, FileType.ExecutableFile))
                            {
                                // Executable attachments are only refreshed, announced and
                                // recorded. The copy above has already replaced the stored file.
                                try
                                {
                                    // The refresh runs with a null parameter, as in every branch.
                                    RefreshDocumentCommandExecute(null);
                                    
                                    // Same success key as the other branches.
                                    _log.Info("TheDocumentWasUploaded", isShownInTitlePanel: true);
                                    
                                    //save a document histriy for Log
                                    _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                                    {
                                        Binder = this.SelectedBinderNow,
                                        CurrentDocument = this.CurrentAttachementToShow.CurrentDocument,
                                        Who = this.CurrentLoggedUser,
                                        When = DateTime.Now,
                                        What = $"{"In the document " ?? $"{""}"}{this.CurrentAttachementToShow.CurrentDocument.Name ?? $"{""}"} ({this.CurrentAttachementToShow.CurrentDocument.Index ?? $"{""}"}) {"the attachment " ?? $"{""}"}/{this.CurrentAttachementToShow.Name ?? $"{""}"}/ {"was uploaded and refreshed " ?? $"{""}"}" ?? $"{""}{""}{""}"
                                    });
                                }
                                catch (Exception ex)
                                {
                                    // Warning with the branch prefix and the exception message.
                                    _log.Warning("2705222145ExecutableFile error" + ex.Message, isShownInTitlePanel: true);
                                }
                                
                            } //end Executable
                            else if (Helper.FileIs(extension, FileType.ImageFile))
                            {
                                // Image attachments take the refresh-only path.
                                try
                                {
                                    // The refresh comes first, so the message and history follow
                                    // only if it succeeds.
                                    RefreshDocumentCommandExecute(null);
                                    
                                    // Same success key as the other branches.
                                    _log.Info("TheDocumentWasUploaded", isShownInTitlePanel: true);
                                    
                                    //save a document histriy for Log
                                    _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                                    {
                                        Binder = this.SelectedBinderNow,
                                        CurrentDocument = this.CurrentAttachementToShow.CurrentDocument,
                                        Who = this.CurrentLoggedUser,
                                        When = DateTime.Now,
                                        What = $"{"In the document " ?? $"{""}"}{this.CurrentAttachementToShow.CurrentDocument.Name ?? $"{""}"} ({this.CurrentAttachementToShow.CurrentDocument.Index ?? $"{""}"}) {"the attachment " ?? $"{""}"}/{this.CurrentAttachementToShow.Name ?? $"{""}"}/ {"was uploaded and refreshed " ?? $"{""}"}" ?? $"{""}{""}{""}"
                                    });
                                }
                                catch (Exception ex)
                                {
                                    // Warning with the branch prefix and the exception message.
                                    _log.Warning("2805220849FOTO error" + ex.Message, isShownInTitlePanel: true);
                                }
                                
                                
                            } //end IMAGE MEDIA VIEERRR FOTO
                            else if (Helper.FileIs(extension, FileType.HtmlFile))
                            {
                                // HTML attachments take the refresh-only path.
                                try
                                {
                                    
                                    // The refresh runs with a null parameter.
                                    RefreshDocumentCommandExecute(null);
                                    
                                    // Same success key as the other branches.
                                    _log.Info("TheDocumentWasUploaded", isShownInTitlePanel: true);
                                    
                                    //save a document histriy for Log
                                    _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                                    {
                                        Binder = this.SelectedBinderNow,
                                        CurrentDocument = this.CurrentAttachementToShow.CurrentDocument,
                                        Who = this.CurrentLoggedUser,
                                        When = DateTime.Now,
                                        What = $"{"In the document " ?? $"{""}"}{this.CurrentAttachementToShow.CurrentDocument.Name ?? $"{""}"} ({this.CurrentAttachementToShow.CurrentDocument.Index ?? $"{""}"}) {"the attachment " ?? $"{""}"}/{this.CurrentAttachementToShow.Name ?? $"{""}"}/ {"was uploaded and refreshed " ?? $"{""}"}" ?? $"{""}{""}{""}"
                                    });
                                }
                                catch (Exception ex)
                                {
                                    // Warning with the branch prefix and the exception message.
                                    _log.Warning("28052208494HTML error" + ex.Message, isShownInTitlePanel: true);
                                }
                                
                            } //end HTML
                            else if (Helper.FileIs(extension, FileType.MaterialStyleWaterfallListView))
                            {
                                // Attachments of type MaterialStyleWaterfallListView take the
                                // refresh-only path.
                                try
                                {
                                    
                                    // The refresh runs with a null parameter.
                                    RefreshDocumentCommandExecute(null);
                                    
                                    // Same success key as the other branches.
                                    _log.Info("TheDocumentWasUploaded", isShownInTitlePanel: true);
                                    
                                    //save a document histriy for Log
                                    _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                                    {
                                        Binder = this.SelectedBinderNow,
                                        CurrentDocument = this.CurrentAttachementToShow.CurrentDocument,
                                        Who = this.CurrentLoggedUser,
                                        When = DateTime.Now,
                                        What = $"{"In the document " ?? $"{""}"}{this.CurrentAttachementToShow.CurrentDocument.Name ?? $"{""}"} ({this.CurrentAttachementToShow.CurrentDocument.Index ?? $"{""}"}) {"the attachment " ?? $"{""}"}/{this.CurrentAttachementToShow.Name ?? $"{""}"}/ {"was uploaded and refreshed " ?? $"{""}"}" ?? $"{""}{""}{""}"
                                    });
                                }
                                catch (Exception ex)
                                {
                                    // Warning with the branch prefix and the exception message.
                                    _log.Warning("2805221937MUSIC error" + ex.Message, isShownInTitlePanel: true);
                                }
                                
                            } //end MATERRIAL STYLE LIST VIEW
                            else if (Helper.FileIs(extension, FileType.Video))
                            {
                                // Video attachments take the refresh-only path.
                                try
                                {
                                    // The refresh runs with a null parameter.
                                    RefreshDocumentCommandExecute(null);
                                    
                                    // Same success key as the other branches.
                                    _log.Info("TheDocumentWasUploaded", isShownInTitlePanel: true);
                                    
                                    //save a document histriy for Log
                                    _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                                    {
                                        Binder = this.SelectedBinderNow,
                                        CurrentDocument = this.CurrentAttachementToShow.CurrentDocument,
                                        Who = this.CurrentLoggedUser,
                                        When = DateTime.Now,
                                        What = $"{"In the document " ?? $"{""}"}{this.CurrentAttachementToShow.CurrentDocument.Name ?? $"{""}"} ({this.CurrentAttachementToShow.CurrentDocument.Index ?? $"{""}"}) {"the attachment " ?? $"{""}"}/{this.CurrentAttachementToShow.Name ?? $"{""}"}/ {"was uploaded and refreshed " ?? $"{""}"}" ?? $"{""}{""}{""}"
                                    });
                                }
                                catch (Exception ex)
                                {
                                    // Warning with the branch prefix and the exception message.
                                    _log.Warning("2805222127VIDEO error" + ex.Message, isShownInTitlePanel: true);
                                }
                                
                            } //end VIDEO
                            else if (Helper.FileIs(extension, FileType.CalendarNotes))
                            {
                                // Reached through the marker extension set earlier for
                                // FileType.CalendarNotes.
                                try
                                {
                                    // Refresh only, with no conversion.
                                    RefreshDocumentCommandExecute(null);
                                    
                                    // Same success key as the other branches.
                                    _log.Info("TheDocumentWasUploaded", isShownInTitlePanel: true);
                                    
                                    //save a document histriy for Log
                                    _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                                    {
                                        Binder = this.SelectedBinderNow,
                                        CurrentDocument = this.CurrentAttachementToShow.CurrentDocument,
                                        Who = this.CurrentLoggedUser,
                                        When = DateTime.Now,
                                        What = $"{"In the document " ?? $"{""}"}{this.CurrentAttachementToShow.CurrentDocument.Name ?? $"{""}"} ({this.CurrentAttachementToShow.CurrentDocument.Index ?? $"{""}"}) {"the attachment " ?? $"{""}"}/{this.CurrentAttachementToShow.Name ?? $"{""}"}/ {"was uploaded and refreshed " ?? $"{""}"}" ?? $"{""}{""}{""}"
                                    });
                                }
                                catch (Exception ex)
                                {
                                    // Warning with the branch prefix and the exception message.
                                    _log.Warning("2905221134CalendarNotes error" + ex.Message, isShownInTitlePanel: true);
                                }

                            }//end CALENDAR NOTES
                            else if (Helper.FileIs(extension, FileType.TxtFile))
                            {
                                // Reached through the marker extension set earlier for
                                // FileType.TxtFile.
                                try
                                {
                                    // Refresh only, with no conversion.
                                    RefreshDocumentCommandExecute(null);
                                    
                                    // The only branch that uses its own success key instead of
                                    // TheDocumentWasUploaded. Its history text is still the shared
                                    // one.
                                    _log.Info("TheDocumentTxtFileWasUploaded", isShownInTitlePanel: true);
                                    
                                    //save a document histriy for Log
                                    _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                                    {
                                        Binder = this.SelectedBinderNow,
                                        CurrentDocument = this.CurrentAttachementToShow.CurrentDocument,
                                        Who = this.CurrentLoggedUser,
                                        When = DateTime.Now,
                                        What = $"{"In the document " ?? $"{""}"}{this.CurrentAttachementToShow.CurrentDocument.Name ?? $"{""}"} ({this.CurrentAttachementToShow.CurrentDocument.Index ?? $"{""}"}) {"the attachment " ?? $"{""}"}/{this.CurrentAttachementToShow.Name ?? $"{""}"}/ {"was uploaded and refreshed " ?? $"{""}"}" ?? $"{""}{""}{""}"
                                    });
                                }
                                catch (Exception ex)
                                {
                                    // Warning with the branch prefix and the exception message.
                                    _log.Warning("2905221189834TxtFile error" + ex.Message, isShownInTitlePanel: true);
                                }
                            }
                            else if (Helper.FileIs(extension, FileType.OpinionPoll))
                            {
                                // Reached through the marker extension set earlier for
                                // FileType.OpinionPoll.
                                try
                                {
                                    // Refresh only, with no conversion.
                                    RefreshDocumentCommandExecute(null);
                                    
                                    // Same success key as most branches.
                                    _log.Info("TheDocumentWasUploaded", isShownInTitlePanel: true);
                                    
                                    //save a document histriy for Log
                                    _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                                    {
                                        Binder = this.SelectedBinderNow,
                                        CurrentDocument = this.CurrentAttachementToShow.CurrentDocument,
                                        Who = this.CurrentLoggedUser,
                                        When = DateTime.Now,
                                        What = $"{"In the document " ?? $"{""}"}{this.CurrentAttachementToShow.CurrentDocument.Name ?? $"{""}"} ({this.CurrentAttachementToShow.CurrentDocument.Index ?? $"{""}"}) {"the attachment " ?? $"{""}"}/{this.CurrentAttachementToShow.Name ?? $"{""}"}/ {"was uploaded and refreshed " ?? $"{""}"}" ?? $"{""}{""}{""}"
                                    });
                                }
                                catch (Exception ex)
                                {
                                    // Warning with the branch prefix and the exception message.
                                    _log.Warning("2905221135OpinionPoll error" + ex.Message, isShownInTitlePanel: true);
                                }
                            }//End OPINION POLL
                            else if (Helper.FileIs(extension, FileType.FolderCommander))
                            {
                                // Reached through the marker extension set earlier for
                                // FileType.FolderCommander. It is the last branch, and an
                                // attachment that fails every test gets no refresh or history.
                                try
                                {
                                    // Refresh only, with no conversion.
                                    RefreshDocumentCommandExecute(null);
                                    
                                    // Same success key as most branches.
                                    _log.Info("TheDocumentWasUploaded", isShownInTitlePanel: true);
                                    
                                    //save a document histriy for Log
                                    _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                                    {
                                        Binder = this.SelectedBinderNow,
                                        CurrentDocument = this.CurrentAttachementToShow.CurrentDocument,
                                        Who = this.CurrentLoggedUser,
                                        When = DateTime.Now,
                                        What = $"{"In the document " ?? $"{""}"}{this.CurrentAttachementToShow.CurrentDocument.Name ?? $"{""}"} ({this.CurrentAttachementToShow.CurrentDocument.Index ?? $"{""}"}) {"the attachment " ?? $"{""}"}/{this.CurrentAttachementToShow.Name ?? $"{""}"}/ {"was uploaded and refreshed " ?? $"{""}"}" ?? $"{""}{""}{""}"
                                    });
                                }
                                catch (Exception ex)
                                {
                                    // Warning with the branch prefix and the exception message.
                                    _log.Warning("0306220856FolderCommander error" + ex.Message, isShownInTitlePanel: true);
                                }
                            }//end FolderCommander

                        }
                        else
                        {
                            // Reached when the download copy is missing, or when the existence
                            // check threw something other than an access or IO exception. Nothing
                            // was copied.
                            _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.TheDocumentWasNotUploadedNotExists"], isShownInTitlePanel: true);
                        }
                    }
                    else
                    {
                        // Reached when GetAbsoluteAttachmentPath gave a null or empty path. No
                        // file was touched.
                        _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.TheAbsolutePathOfTheDocumentIsEmpty"], isShownInTitlePanel: true);
                    }

                }
                else
                {
                    // Reached when there is no current attachment or either visibility check
                    // refuses. The localized key names downloading even though this handler
                    // uploads.
                    _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.YouCanNotDownloadTheDocumentYouHaveGotNoPermission"], isShownInTitlePanel: true);
                }

            }
            catch (Exception ex)
            {
                // The localized text is followed directly by the exception message. This covers
                // failures from the copy and from any code outside the branch-level catches.
                _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.1305221413"] + ex.Message, isShownInTitlePanel: true);
            }
            finally
            {
                // Runs on every exit path, so the wait cursor set at the start never stays after
                // the handler returns or throws.
                Mouse.OverrideCursor = null;
            }
        }

        #endregion
    }
}
