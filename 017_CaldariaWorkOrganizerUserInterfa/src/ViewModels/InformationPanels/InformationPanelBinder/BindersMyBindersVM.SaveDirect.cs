/*
 * Saves the attachment shown for the current document by stopping any process recorded by
 * _manageProcess, resolving the attachment's file on disk, and choosing a handling path from its
 * file type. Word, Excel and PowerPoint files are first converted to an XPS file beside the
 * source, with a fallback converter tried when the first one throws. The other recognised types
 * skip conversion. Every recognised branch then runs the same steps: refresh the shown document,
 * clear IsDocumentOpenedDirectly, reload the document record, queue a history entry naming the
 * attachment, and toggle the lock when the document is flagged as locked during editing. A failure
 * inside a branch is logged as a warning, while a missing path or file, or any other exception, is
 * logged as an error, and the wait cursor stays up for the whole run.
 */
using Microsoft.Win32;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Process.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Constants;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Models.Binder;
using Caldaria.WorkOrganizer.UserInterface.Models.Document;
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Binder = Caldaria.WorkOrganizer.CommonLayout.Database.Models.Binder;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBinder
{
    internal partial class BindersMyBindersVM : BaseMvvmViewModel, IBindersMyBindersVM
    {
        #region CommandExecute - private

        /// <summary>
        /// Command handler that does not read obj. Its steps run one after another with no awaits,
        /// so the caller waits through the pauses, the Office conversions and the blocking .Result
        /// calls below before the method returns.
        /// </summary>
        private void SaveDocumentDirectCommandExecute(object obj)
        {
            // The wait cursor is set before the outer try and cleared after its catch, so it
            // covers the process shutdown, the conversion and the database work on every path
            // through the method.
            Mouse.OverrideCursor = Cursors.Wait;
            // The outer try turns any exception that no branch handles into an error log entry,
            // for example one thrown while resolving the path or reading
            // CurrentAttachementToShow.FileType. Because of this, the cursor reset at the end is
            // still reached.
            try
            {
                // Stopping the process is best effort. Any exception from reading or killing the
                // process is discarded here, and the save carries on with the attachment as it is.
                try
                {
                    // A null CurrentRunningProcess means no process is recorded, and both the kill
                    // and the pause are skipped.
                    var process = _manageProcess.CurrentRunningProcess;
                    if (process != null)
                    {
                        // Process.Kill only requests termination and returns without waiting for
                        // the process to exit. The 333 ms pause that follows gives it time to end
                        // before the attachment file is checked and read.
                        process.Kill();
                        Thread.Sleep(333);
                    }
                }
                catch (Exception)
                {
                }

                // A null or empty result from GetAbsoluteAttachmentPath skips all handling, and
                // the run ends with the TheAbsolutePathOfTheDocumentIsEmpty error logged in the
                // else at the bottom.
                var pathName = GetAbsoluteAttachmentPath(CurrentAttachementToShow);
                if (!string.IsNullOrEmpty(pathName))
                {
                    // A path that resolves but names no existing file is logged with the
                    // TheDocumentDoesNotExists error, and nothing else happens. Every branch
                    // below, including the link and path-only ones, is reached only after this
                    // check passes.
                    if (File.Exists(pathName))
                    {
                        // Path.GetExtension keeps the leading dot, so C:\docs\report.docx gives
                        // .docx. A name with no dot gives an empty string.
                        var extension = Path.GetExtension(pathName);
                        // For FileExplorer, CalendarNotes, TxtFile, OpinionPoll and
                        // FolderCommander, the real suffix is replaced by a fixed
                        // pseudo-extension. That value, not the file's own suffix, is what each
                        // Helper.FileIs test below receives. The five checks are separate ifs, but
                        // FileType holds one value, so at most one override takes effect.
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

                        // The file name without its extension is used to place the preview beside
                        // the source. For example, C:\docs\report.docx gives C:\docs\report
                        // followed by Constants.XPS_DOCUMENT_EXTENSION.
                        var name = Path.GetFileNameWithoutExtension(pathName);
                        // The branches form one else-if chain tested in this order, so the first
                        // matching type wins. A file that matches none of them gets no refresh, no
                        // history entry and no log entry, only the cursor reset at the end.
                        if (Helper.FileIs(extension, FileType.Word))
                        {
                            // Any exception in this branch is logged below as a warning, and the
                            // remaining steps of the branch are skipped. This includes the rethrow
                            // from the fallback converter, the .Result read and the lock toggle.
                            try
                            {
                                // GetDirectoryName gives the source's folder, and GetFullPath
                                // normalises the combined path. The XPS target therefore sits in
                                // the same folder as the source under the same base name.
                                var convertedFilePath = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(pathName), name + Constants.XPS_DOCUMENT_EXTENSION));
                                // This pause runs whenever the Word branch is taken, even when no
                                // process was killed above, so Word saves wait at least 333 ms
                                // before conversion starts.
                                Thread.Sleep(333);
                                try
                                {
                                    // Primary Word conversion. If it throws, its exception is
                                    // dropped, and the fallback converter below receives the same
                                    // source and target paths.
                                    var xpsFile = Helper.ConvertWordToXps(pathName ?? "", convertedFilePath ?? "");
                                }
                                catch
                                {
                                    try
                                    {
                                        // Fallback conversion. If it also throws, the rethrow
                                        // hands this second exception, not the first one, to the
                                        // branch's catch, so the logged warning text comes from
                                        // the fallback's failure.
                                        Helper.ConvertWordDocumentToXPSDocument(pathName ?? "", convertedFilePath ?? "");
                                    }
                                    catch
                                    {
                                        throw;
                                    }
                                }

                                // This is reached only when one of the converters returned
                                // normally. A failed conversion therefore leaves the view, the
                                // direct-open flag, the history and the lock untouched.
                                RefreshDocumentCommandExecute(null);
                                // The flag is cleared only after the refresh call returns, so it
                                // still holds its earlier value while
                                // RefreshDocumentCommandExecute runs.
                                if (IsDocumentOpenedDirectly)
                                {
                                    IsDocumentOpenedDirectly = false;
                                }
                                // .Result blocks until the record loads. A faulted task throws an
                                // AggregateException here, which lands in this branch's catch, so
                                // the warning carries the aggregate's message. The record comes
                                // from _manageDatabase by the ID of CurrentDocumentItemModel, and
                                // its Name and Index fill the history text.
                                var x = _manageDatabase.GetDocumentAsync(CurrentDocumentItemModel.ID, false).Result;
                                // The returned task is discarded, so the method neither waits for
                                // the history row nor sees an exception stored in that task. For a
                                // document named Plan with Index 7 and an attachment named
                                // budget.xlsx, What reads "In the document Plan (7) the attachment
                                // /budget.xlsx/ was uploaded and refreshed " with a trailing
                                // space. When uses local time.
                                _ = _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                                {
                                    Binder = SelectedBinderNow,
                                    CurrentDocument = x,
                                    Who = CurrentLoggedUser,
                                    When = DateTime.Now,
                                    What = "In the document " + x.Name + " (" + x.Index + ") the attachment /" + CurrentAttachementToShow.Name + "/ was uploaded and refreshed "
                                });
                                // When the document is flagged as locked during editing, the lock
                                // command is called once. The flag is then cleared, so a later
                                // save through this method does not call the toggle again.
                                if (CurrentDocumentItemModel.IsLockedDuringEditing)
                                {
                                    LockUnlockDocumentCommandExecute(null);
                                    CurrentDocumentItemModel.IsLockedDuringEditing = false;
                                }
                            }
                            catch (Exception e)
                            {
                                ((IPanelLog)_log).Warning("2704221916yxcWordCouldNotBeConvertedToXps" + e.Message, true);
                            }
                        }
                        else if (Helper.FileIs(extension, FileType.Excel))
                        {
                            // Excel gets up to three attempts, in a fixed order:
                            // ConvertEXCELToXpsFile, then ConvertXLSXExcelDocumentToXPSDocument,
                            // then the Word converter ConvertWordToXps. If all three throw, only
                            // the third attempt's exception reaches the warning below.
                            try
                            {
                                // The target follows the same rule as the Word branch.
                                // C:\docs\budget.xlsx targets C:\docs\budget with the XPS
                                // extension, so a .docx and an .xlsx with the same base name in
                                // one folder resolve to the same target path.
                                var convertedFilePath = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(pathName), name + Constants.XPS_DOCUMENT_EXTENSION));
                                // As in the Word branch, this pause runs before every Excel
                                // conversion, independent of whether a process was stopped.
                                Thread.Sleep(333);
                                // This try wraps the first two converters and catches the rethrow
                                // from the second, so the Word converter runs only when both Excel
                                // converters have thrown.
                                try
                                {
                                    try
                                    {
                                        string filePath = Helper.ConvertEXCELToXpsFile(pathName ?? "", convertedFilePath ?? "");
                                    }
                                    catch (Exception)
                                    {
                                        try
                                        {
                                            // Second Excel converter, called with the same paths
                                            // once the first one has thrown. A throw here is
                                            // rethrown to the enclosing catch, which moves on to
                                            // the last attempt.
                                            Helper.ConvertXLSXExcelDocumentToXPSDocument(pathName ?? "", convertedFilePath ?? "");
                                        }
                                        catch
                                        {
                                            throw;
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                    try
                                    {
                                        // Last attempt: the workbook is passed to the Word
                                        // converter. If this throws as well, the rethrow ends the
                                        // branch in its warning catch, and the refresh and history
                                        // steps do not run.
                                        string filePath = Helper.ConvertWordToXps(pathName ?? "", convertedFilePath ?? "");
                                    }
                                    catch
                                    {
                                        throw;
                                    }
                                }

                                // Reached only after one of the three conversions returned
                                // normally. From here the steps match the Word branch.
                                RefreshDocumentCommandExecute(null);
                                if (IsDocumentOpenedDirectly)
                                {
                                    IsDocumentOpenedDirectly = false;
                                }
                                // The ID comes from CurrentDocumentItemModel, not from the
                                // attachment. The history entry is therefore attached to the
                                // document currently selected in the panel.
                                var x = _manageDatabase.GetDocumentAsync(CurrentDocumentItemModel.ID, false).Result;
                                _ = _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                                {
                                    Binder = SelectedBinderNow,
                                    CurrentDocument = x,
                                    Who = CurrentLoggedUser,
                                    When = DateTime.Now,
                                    What = "In the document " + x.Name + " (" + x.Index + ") the attachment /" + CurrentAttachementToShow.Name + "/ was uploaded and refreshed "
                                });
                                // The same lock rule as the Word branch: the toggle is called only
                                // while the flag is set, and the flag is cleared right after.
                                if (CurrentDocumentItemModel.IsLockedDuringEditing)
                                {
                                    LockUnlockDocumentCommandExecute(null);
                                    CurrentDocumentItemModel.IsLockedDuringEditing = false;
                                }
                            }
                            catch (Exception e)
                            {
                                ((IPanelLog)_log).Warning("2704221916iiiWordCouldNotBeConvertedToXps" + e.Message, true);
                            }
                        }
                        else if (Helper.FileIs(extension, FileType.PDF))
                        {
                            // PDF files are not converted, and this branch adds no pause beyond
                            // the one after the kill. It goes straight to the refresh, the history
                            // entry and the lock handling.
                            try
                            {
                                RefreshDocumentCommandExecute(null);
                                if (IsDocumentOpenedDirectly)
                                {
                                    IsDocumentOpenedDirectly = false;
                                }
                                // A failing database read throws here, inside this branch's try,
                                // and is logged with this branch's warning. The history call is
                                // then skipped.
                                var x = _manageDatabase.GetDocumentAsync(CurrentDocumentItemModel.ID, false).Result;
                                _ = _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                                {
                                    Binder = SelectedBinderNow,
                                    CurrentDocument = x,
                                    Who = CurrentLoggedUser,
                                    When = DateTime.Now,
                                    What = "In the document " + x.Name + " (" + x.Index + ") the attachment /" + CurrentAttachementToShow.Name + "/ was uploaded and refreshed "
                                });
                                // The lock toggle runs after the history call has been started,
                                // and that write is not awaited first.
                                if (CurrentDocumentItemModel.IsLockedDuringEditing)
                                {
                                    LockUnlockDocumentCommandExecute(null);
                                    CurrentDocumentItemModel.IsLockedDuringEditing = false;
                                }
                            }
                            catch (Exception e)
                            {
                                ((IPanelLog)_log).Warning("2704221917WordCouldNotBeConvertedToXps" + e.Message, true);
                            }
                        }
                        else if (Helper.FileIs(extension, FileType.PowerPoint))
                        {
                            // PowerPoint follows the Word pattern with two converters:
                            // ConvertPowerPointToXpsFile first, then ConvertPowerPointToXps if the
                            // first one throws.
                            try
                            {
                                // The target is built the same way as for Word and Excel: same
                                // folder, same base name and the XPS extension.
                                var convertedFilePath = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(pathName), name + Constants.XPS_DOCUMENT_EXTENSION));
                                // The same pre-conversion pause as the Word and Excel branches.
                                Thread.Sleep(333);
                                try
                                {
                                    string filePath = Helper.ConvertPowerPointToXpsFile(pathName ?? "", convertedFilePath ?? "");
                                }
                                catch (Exception)
                                {
                                    try
                                    {
                                        // Fallback PowerPoint converter with the same paths. Its
                                        // exception is rethrown to the branch's catch when it
                                        // fails too.
                                        Helper.ConvertPowerPointToXps(pathName ?? "", convertedFilePath ?? "");
                                    }
                                    catch
                                    {
                                        throw;
                                    }
                                }

                                // Reached only after one PowerPoint converter returned normally.
                                RefreshDocumentCommandExecute(null);
                                if (IsDocumentOpenedDirectly)
                                {
                                    IsDocumentOpenedDirectly = false;
                                }
                                var x = _manageDatabase.GetDocumentAsync(CurrentDocumentItemModel.ID, false).Result;
                                _ = _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                                {
                                    Binder = SelectedBinderNow,
                                    CurrentDocument = x,
                                    Who = CurrentLoggedUser,
                                    When = DateTime.Now,
                                    What = "In the document " + x.Name + " (" + x.Index + ") the attachment /" + CurrentAttachementToShow.Name + "/ was uploaded and refreshed "
                                });
                                if (CurrentDocumentItemModel.IsLockedDuringEditing)
                                {
                                    LockUnlockDocumentCommandExecute(null);
                                    CurrentDocumentItemModel.IsLockedDuringEditing = false;
                                }
                            }
                            catch (Exception e)
                            {
                                ((IPanelLog)_log).Warning("2605221026PowerPointCouldNotBeConvertedToXps" + e.Message, true);
                            }
                        }
                        else if (Helper.FileIs(extension, FileType.XPSWord))
                        {
                            // A file matching XPSWord needs no conversion, and this branch only
                            // runs the shared refresh, history and lock steps.
                            try
                            {
                                RefreshDocumentCommandExecute(null);
                                if (IsDocumentOpenedDirectly)
                                {
                                    IsDocumentOpenedDirectly = false;
                                }
                                // This read is also blocking, and its failure is logged with this
                                // branch's warning.
                                var x = _manageDatabase.GetDocumentAsync(CurrentDocumentItemModel.ID, false).Result;
                                _ = _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                                {
                                    Binder = SelectedBinderNow,
                                    CurrentDocument = x,
                                    Who = CurrentLoggedUser,
                                    When = DateTime.Now,
                                    What = "In the document " + x.Name + " (" + x.Index + ") the attachment /" + CurrentAttachementToShow.Name + "/ was uploaded and refreshed "
                                });
                                if (CurrentDocumentItemModel.IsLockedDuringEditing)
                                {
                                    LockUnlockDocumentCommandExecute(null);
                                    CurrentDocumentItemModel.IsLockedDuringEditing = false;
                                }
                            }
                            catch (Exception e)
                            {
                                ((IPanelLog)_log).Warning("2605221153PDF errpr" + e.Message, true);
                            }
                        }
                        else if (Helper.FileIs(extension, FileType.Link, CurrentAttachementToShow.WwwAddress))
                        {
                            // For links, Helper.FileIs also receives the attachment's WwwAddress.
                            // Because the File.Exists check above encloses the whole chain, this
                            // branch is reached only when the resolved path names an existing
                            // file.
                            try
                            {
                                RefreshDocumentCommandExecute(null);
                                if (IsDocumentOpenedDirectly)
                                {
                                    IsDocumentOpenedDirectly = false;
                                }
                                // The history entry uses the same wording as for uploaded files,
                                // with the attachment's Name between the slashes.
                                var x = _manageDatabase.GetDocumentAsync(CurrentDocumentItemModel.ID, false).Result;
                                _ = _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                                {
                                    Binder = SelectedBinderNow,
                                    CurrentDocument = x,
                                    Who = CurrentLoggedUser,
                                    When = DateTime.Now,
                                    What = "In the document " + x.Name + " (" + x.Index + ") the attachment /" + CurrentAttachementToShow.Name + "/ was uploaded and refreshed "
                                });
                                if (CurrentDocumentItemModel.IsLockedDuringEditing)
                                {
                                    LockUnlockDocumentCommandExecute(null);
                                    CurrentDocumentItemModel.IsLockedDuringEditing = false;
                                }
                            }
                            catch (Exception e)
                            {
                                ((IPanelLog)_log).Warning("2705551303WWW errpr" + e.Message, true);
                            }
                        }
                        else if (Helper.FileIs(extension, FileType.OnlyPathToFileWithoutCopy, CurrentAttachementToShow.WwwAddress))
                        {
                            // This test takes the same extra WwwAddress argument as the link test.
                            // The resolved path must still exist on disk to get this far.
                            try
                            {
                                RefreshDocumentCommandExecute(null);
                                if (IsDocumentOpenedDirectly)
                                {
                                    IsDocumentOpenedDirectly = false;
                                }
                                var x = _manageDatabase.GetDocumentAsync(CurrentDocumentItemModel.ID, false).Result;
                                _ = _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                                {
                                    Binder = SelectedBinderNow,
                                    CurrentDocument = x,
                                    Who = CurrentLoggedUser,
                                    When = DateTime.Now,
                                    What = "In the document " + x.Name + " (" + x.Index + ") the attachment /" + CurrentAttachementToShow.Name + "/ was uploaded and refreshed "
                                });
                                // The lock is toggled only for documents flagged as locked during
                                // editing, as in the other branches.
                                if (CurrentDocumentItemModel.IsLockedDuringEditing)
                                {
                                    LockUnlockDocumentCommandExecute(null);
                                    CurrentDocumentItemModel.IsLockedDuringEditing = false;
                                }
                            }
                            catch (Exception e)
                            {
                                ((IPanelLog)_log).Warning("2705551303OnlyPathToFileWithoutCopy errpr" + e.Message, true);
                            }
                        }
                        else if (Helper.FileIs(extension, FileType.FileExplorer))
                        {
                            // Whenever FileType is FileExplorer, extension holds the .FileExplorer
                            // value set by the override above, not the attachment's real suffix.
                            try
                            {
                                RefreshDocumentCommandExecute(null);
                                if (IsDocumentOpenedDirectly)
                                {
                                    IsDocumentOpenedDirectly = false;
                                }
                                // Blocking reload of the document record so its Name and Index can
                                // go into the history text.
                                var x = _manageDatabase.GetDocumentAsync(CurrentDocumentItemModel.ID, false).Result;
                                _ = _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                                {
                                    Binder = SelectedBinderNow,
                                    CurrentDocument = x,
                                    Who = CurrentLoggedUser,
                                    When = DateTime.Now,
                                    What = "In the document " + x.Name + " (" + x.Index + ") the attachment /" + CurrentAttachementToShow.Name + "/ was uploaded and refreshed "
                                });
                                if (CurrentDocumentItemModel.IsLockedDuringEditing)
                                {
                                    LockUnlockDocumentCommandExecute(null);
                                    CurrentDocumentItemModel.IsLockedDuringEditing = false;
                                }
                            }
                            catch (Exception e)
                            {
                                ((IPanelLog)_log).Warning("2705551836FileExplorer error" + e.Message, true);
                            }
                        }
                        else if (Helper.FileIs(extension, FileType.ExecutableFile))
                        {
                            // No conversion or pause here. The history text uses the same
                            // uploaded-and-refreshed wording as for every other type.
                            try
                            {
                                RefreshDocumentCommandExecute(null);
                                if (IsDocumentOpenedDirectly)
                                {
                                    IsDocumentOpenedDirectly = false;
                                }
                                var x = _manageDatabase.GetDocumentAsync(CurrentDocumentItemModel.ID, false).Result;
                                _ = _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                                {
                                    Binder = SelectedBinderNow,
                                    CurrentDocument = x,
                                    Who = CurrentLoggedUser,
                                    When = DateTime.Now,
                                    What = "In the document " + x.Name + " (" + x.Index + ") the attachment /" + CurrentAttachementToShow.Name + "/ was uploaded and refreshed "
                                });
                                // The same lock handling as the other branches: a single toggle,
                                // followed by clearing the flag.
                                if (CurrentDocumentItemModel.IsLockedDuringEditing)
                                {
                                    LockUnlockDocumentCommandExecute(null);
                                    CurrentDocumentItemModel.IsLockedDuringEditing = false;
                                }
                            }
                            catch (Exception e)
                            {
                                ((IPanelLog)_log).Warning("2705552143ExecutableFile error" + e.Message, true);
                            }
                        }
                        else if (Helper.FileIs(extension, FileType.Foto))
                        {
                            // Photos skip conversion and run only the shared refresh, history and
                            // lock steps.
                            try
                            {
                                RefreshDocumentCommandExecute(null);
                                if (IsDocumentOpenedDirectly)
                                {
                                    IsDocumentOpenedDirectly = false;
                                }
                                // A faulted read here is caught below and logged with the photo
                                // warning. No history entry is queued in that case.
                                var x = _manageDatabase.GetDocumentAsync(CurrentDocumentItemModel.ID, false).Result;
                                _ = _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                                {
                                    Binder = SelectedBinderNow,
                                    CurrentDocument = x,
                                    Who = CurrentLoggedUser,
                                    When = DateTime.Now,
                                    What = "In the document " + x.Name + " (" + x.Index + ") the attachment /" + CurrentAttachementToShow.Name + "/ was uploaded and refreshed "
                                });
                                if (CurrentDocumentItemModel.IsLockedDuringEditing)
                                {
                                    LockUnlockDocumentCommandExecute(null);
                                    CurrentDocumentItemModel.IsLockedDuringEditing = false;
                                }
                            }
                            catch (Exception e)
                            {
                                ((IPanelLog)_log).Warning("2805220850Foto error" + e.Message, true);
                            }
                        }
                        else if (Helper.FileIs(extension, FileType.HTML))
                        {
                            // HTML attachments are handled like photos, with no conversion, and
                            // their failures are logged with their own warning text.
                            try
                            {
                                RefreshDocumentCommandExecute(null);
                                if (IsDocumentOpenedDirectly)
                                {
                                    IsDocumentOpenedDirectly = false;
                                }
                                // This reload feeds the history entry queued just below. A failure
                                // here stops the branch before that entry is queued.
                                var x = _manageDatabase.GetDocumentAsync(CurrentDocumentItemModel.ID, false).Result;
                                _ = _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                                {
                                    Binder = SelectedBinderNow,
                                    CurrentDocument = x,
                                    Who = CurrentLoggedUser,
                                    When = DateTime.Now,
                                    What = "In the document " + x.Name + " (" + x.Index + ") the attachment /" + CurrentAttachementToShow.Name + "/ was uploaded and refreshed "
                                });
                                if (CurrentDocumentItemModel.IsLockedDuringEditing)
                                {
                                    LockUnlockDocumentCommandExecute(null);
                                    CurrentDocumentItemModel.IsLockedDuringEditing = false;
                                }
                            }
                            catch (Exception e)
                            {
                                ((IPanelLog)_log).Warning("280522085077HTML error" + e.Message, true);
                            }
                        }
                        else if (Helper.FileIs(extension, FileType.Music))
                        {
                            // Music files skip conversion and go straight to the shared steps.
                            try
                            {
                                RefreshDocumentCommandExecute(null);
                                if (IsDocumentOpenedDirectly)
                                {
                                    IsDocumentOpenedDirectly = false;
                                }
                                var x = _manageDatabase.GetDocumentAsync(CurrentDocumentItemModel.ID, false).Result;
                                _ = _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                                {
                                    Binder = SelectedBinderNow,
                                    CurrentDocument = x,
                                    Who = CurrentLoggedUser,
                                    When = DateTime.Now,
                                    What = "In the document " + x.Name + " (" + x.Index + ") the attachment /" + CurrentAttachementToShow.Name + "/ was uploaded and refreshed "
                                });
                                // The flag is cleared after the toggle, so a second save through
                                // this method leaves the lock state alone.
                                if (CurrentDocumentItemModel.IsLockedDuringEditing)
                                {
                                    LockUnlockDocumentCommandExecute(null);
                                    CurrentDocumentItemModel.IsLockedDuringEditing = false;
                                }
                            }
                            catch (Exception e)
                            {
                                ((IPanelLog)_log).Warning("2805221939Music error" + e.Message, true);
                            }
                        }
                        else if (Helper.FileIs(extension, FileType.Video))
                        {
                            // Video files skip conversion and go straight to the shared steps.
                            try
                            {
                                RefreshDocumentCommandExecute(null);
                                if (IsDocumentOpenedDirectly)
                                {
                                    IsDocumentOpenedDirectly = false;
                                }
                                // Blocking read of the document record. A failure is logged with
                                // the video warning.
                                var x = _manageDatabase.GetDocumentAsync(CurrentDocumentItemModel.ID, false).Result;
                                _ = _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                                {
                                    Binder = SelectedBinderNow,
                                    CurrentDocument = x,
                                    Who = CurrentLoggedUser,
                                    When = DateTime.Now,
                                    What = "In the document " + x.Name + " (" + x.Index + ") the attachment /" + CurrentAttachementToShow.Name + "/ was uploaded and refreshed "
                                });
                                if (CurrentDocumentItemModel.IsLockedDuringEditing)
                                {
                                    LockUnlockDocumentCommandExecute(null);
                                    CurrentDocumentItemModel.IsLockedDuringEditing = false;
                                }
                            }
                            catch (Exception e)
                            {
                                ((IPanelLog)_log).Warning("2805222129VIDEO error" + e.Message, true);
                            }
                        }
                        else if (Helper.FileIs(extension, FileType.CalendarNotes))
                        {
                            // Whenever FileType is CalendarNotes, extension holds the
                            // .CalendarNotes value set by the override above, whatever the real
                            // suffix of the resolved file.
                            try
                            {
                                RefreshDocumentCommandExecute(null);
                                if (IsDocumentOpenedDirectly)
                                {
                                    IsDocumentOpenedDirectly = false;
                                }
                                var x = _manageDatabase.GetDocumentAsync(CurrentDocumentItemModel.ID, false).Result;
                                _ = _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                                {
                                    Binder = SelectedBinderNow,
                                    CurrentDocument = x,
                                    Who = CurrentLoggedUser,
                                    When = DateTime.Now,
                                    What = "In the document " + x.Name + " (" + x.Index + ") the attachment /" + CurrentAttachementToShow.Name + "/ was uploaded and refreshed "
                                });
                                // The same single lock toggle and flag reset as the other
                                // branches.
                                if (CurrentDocumentItemModel.IsLockedDuringEditing)
                                {
                                    LockUnlockDocumentCommandExecute(null);
                                    CurrentDocumentItemModel.IsLockedDuringEditing = false;
                                }
                            }
                            catch (Exception e)
                            {
                                ((IPanelLog)_log).Warning("29052211636CalendarNotes error" + e.Message, true);
                            }
                        }
                        else if (Helper.FileIs(extension, FileType.TxtFile))
                        {
                            // Whenever FileType is TxtFile, extension holds .TxtFile from the
                            // override above. This test therefore sees that pseudo-extension
                            // rather than the file's own suffix.
                            try
                            {
                                RefreshDocumentCommandExecute(null);
                                if (IsDocumentOpenedDirectly)
                                {
                                    IsDocumentOpenedDirectly = false;
                                }
                                // A failure of this read skips the history entry and the lock
                                // toggle for text files.
                                var x = _manageDatabase.GetDocumentAsync(CurrentDocumentItemModel.ID, false).Result;
                                _ = _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                                {
                                    Binder = SelectedBinderNow,
                                    CurrentDocument = x,
                                    Who = CurrentLoggedUser,
                                    When = DateTime.Now,
                                    What = "In the document " + x.Name + " (" + x.Index + ") the attachment /" + CurrentAttachementToShow.Name + "/ was uploaded and refreshed "
                                });
                                if (CurrentDocumentItemModel.IsLockedDuringEditing)
                                {
                                    LockUnlockDocumentCommandExecute(null);
                                    CurrentDocumentItemModel.IsLockedDuringEditing = false;
                                }
                            }
                            catch (Exception e)
                            {
                                ((IPanelLog)_log).Warning("290522178245441636TxtFile error" + e.Message, true);
                            }
                        }
                        else if (Helper.FileIs(extension, FileType.OpinionPoll))
                        {
                            // Whenever FileType is OpinionPoll, extension holds .OpinionPoll from
                            // the override above.
                            try
                            {
                                RefreshDocumentCommandExecute(null);
                                if (IsDocumentOpenedDirectly)
                                {
                                    IsDocumentOpenedDirectly = false;
                                }
                                // Same blocking reload. A failure here is logged with the
                                // OpinionPoll warning.
                                var x = _manageDatabase.GetDocumentAsync(CurrentDocumentItemModel.ID, false).Result;
                                _ = _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                                {
                                    Binder = SelectedBinderNow,
                                    CurrentDocument = x,
                                    Who = CurrentLoggedUser,
                                    When = DateTime.Now,
                                    What = "In the document " + x.Name + " (" + x.Index + ") the attachment /" + CurrentAttachementToShow.Name + "/ was uploaded and refreshed "
                                });
                                if (CurrentDocumentItemModel.IsLockedDuringEditing)
                                {
                                    LockUnlockDocumentCommandExecute(null);
                                    CurrentDocumentItemModel.IsLockedDuringEditing = false;
                                }
                            }
                            catch (Exception e)
                            {
                                ((IPanelLog)_log).Warning("29052211638OpinionPoll error" + e.Message, true);
                            }
                        }
                        else if (Helper.FileIs(extension, FileType.FolderCommander))
                        {
                            // Whenever FileType is FolderCommander, extension holds
                            // .FolderCommander from the override above. This is the last test in
                            // the chain, so a file that fails it gets no branch at all.
                            try
                            {
                                RefreshDocumentCommandExecute(null);
                                if (IsDocumentOpenedDirectly)
                                {
                                    IsDocumentOpenedDirectly = false;
                                }
                                var x = _manageDatabase.GetDocumentAsync(CurrentDocumentItemModel.ID, false).Result;
                                _ = _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                                {
                                    Binder = SelectedBinderNow,
                                    CurrentDocument = x,
                                    Who = CurrentLoggedUser,
                                    When = DateTime.Now,
                                    What = "In the document " + x.Name + " (" + x.Index + ") the attachment /" + CurrentAttachementToShow.Name + "/ was uploaded and refreshed "
                                });
                                // The lock is toggled here only when the document is flagged, as
                                // in every other branch.
                                if (CurrentDocumentItemModel.IsLockedDuringEditing)
                                {
                                    LockUnlockDocumentCommandExecute(null);
                                    CurrentDocumentItemModel.IsLockedDuringEditing = false;
                                }
                            }
                            catch (Exception e)
                            {
                                ((IPanelLog)_log).Warning("0306220901FolderCommander error" + e.Message, true);
                            }
                        }
                    }
                    else
                    {
                        ((IPanelLog)_log).Error(LanguageTranslator.Instance["Binders.BindersBinders.TheDocumentDoesNotExists"], true);
                    }
                }
                else
                {
                    ((IPanelLog)_log).Error(LanguageTranslator.Instance["Binders.BindersBinders.TheAbsolutePathOfTheDocumentIsEmpty"], true);
                }
            }
            catch (Exception ex)
            {
                ((IPanelLog)_log).Error(LanguageTranslator.Instance["Binders.BindersBinders.120520221946 "] + ex.Message, true);
            }
            // Clears the override so the normal cursor returns. It runs after the outer catch, so
            // it is reached both after a successful save and after any logged error.
            Mouse.OverrideCursor = null;
        }

        #endregion CommandExecute - private
    }
}
