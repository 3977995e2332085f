/*
 * Loads an attachment for display on a background worker. The DoWork handler reads an
 * AttachmentParameter and, depending on its FileType, does one of three things: it turns Office
 * documents into an XPS document in the cache's temporary folder, it copies PDFs, photos, HTML,
 * music and video into that folder, or it passes the path through unchanged. The outcome goes into
 * e.Result. Failures inside a case become an error string instead of an exception. Loaded and
 * Unloaded attach and detach the worker's three handlers. Unloaded also closes the shown XPS
 * document and sets a flag, so that Loaded reruns the AbsolutePath change handler to load it
 * again.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Net.NetworkInformation;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Constants = Caldaria.WorkOrganizer.CommonLayout.Constants;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.DocumentViewer
{
    public partial class DocumentViewerUC : UserControl
    {
        /// <summary>
        /// Runs on the worker thread with the AttachmentParameter passed to RunWorkerAsync. Its
        /// only output is e.Result, or e.Cancel when cancellation is pending. For the Office types
        /// e.Result is an XpsDocument opened for reading, for the other handled types it is a path
        /// string, and for failures it is an error string, so whoever reads the result has to check
        /// its type.
        /// </summary>
        private void BackgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Removing and re-adding the handler while it runs does not affect the current run. If
            // the handler was attached once before, it is still attached once afterwards for the
            // next RunWorkerAsync.
            _backgroundWorker.DoWork -= BackgroundWorker_DoWork!;
            _backgroundWorker.DoWork += BackgroundWorker_DoWork!;

            // Filled only by the Word, OpenOffice, Excel and PowerPoint branches. It is handed on
            // through e.Result and is not closed here.
            System.Windows.Xps.Packaging.XpsDocument? _xpsDocument = null;

            // The argument is cast with as, so any other argument type yields null. The next line
            // then throws outside every try block, and BackgroundWorker reports that exception as
            // the completion error.
            AttachmentParameter attachmentParameter = e.Argument as AttachmentParameter;
            string absolutePath = attachmentParameter.AbsolutePath;
            string pathTodocumentCache = attachmentParameter.PathTodocumentCache;
            FileType fileType = attachmentParameter.FileType;
            // The try, catch and finally below all set this flag, so the loop body runs at most
            // once. The loop condition only skips the work when cancellation is already pending
            // before the first pass.
            bool lockWhile = false;

            while (!_backgroundWorker.CancellationPending && !lockWhile)
            {
                try
                {
                    // When the path is null or empty, no case runs and e.Result stays null.
                    if (!string.IsNullOrEmpty(absolutePath))
                    {
                        try
                        {
                            switch (fileType)
                            {
                                // Word and OpenOffice text files share one path. For
                                // C:\docs\Report.docx and cache D:\cache, the target is
                                // D:\cache\TEMPORARY_CACHE_FOLDER_NAME\Report followed by
                                // XPS_DOCUMENT_EXTENSION. Only the file name is kept, so two
                                // sources with the same name in different folders map to the same
                                // cache file.
                                case FileType.WordDocument:
                                case FileType.OpenOfficeTextDocument:
                                    string fileNameDocx = Path.GetFileNameWithoutExtension(absolutePath);
                                    string pathToReferenceDotXps = System.IO.Path.Combine(pathTodocumentCache, Constants.Constants.TEMPORARY_CACHE_FOLDER_NAME, fileNameDocx + Constants.Constants.XPS_DOCUMENT_EXTENSION);
                                    CreateDocumentsDirectoryIfNotExists(System.IO.Path.Combine(pathTodocumentCache, Constants.Constants.TEMPORARY_CACHE_FOLDER_NAME));
                                    // An XPS file with the same base name next to the source, such
                                    // as C:\docs\Report plus the XPS extension, is reused by
                                    // copying it instead of converting the source.
                                    string pathToStandardXPS = GetPathToXpsFormat(absolutePath);

                                    // With no XPS file beside the source, the primary converter
                                    // writes the cache file, which is then opened. Any failure
                                    // there tries the fallback converter, which returns the
                                    // document itself. If the fallback also throws, the exception
                                    // is rethrown to the outer catch and becomes an error string.
                                    if (!File.Exists(pathToStandardXPS))
                                    {
                                        try
                                        {
                                            string pathToTempFile = Helper.ConvertWordToXps(absolutePath, pathToReferenceDotXps) ?? "";
                                            // Marks the cache copy with the Temporary attribute
                                            // before it is opened for reading.
                                            File.SetAttributes(pathToReferenceDotXps ?? "", FileAttributes.Temporary);
                                            _xpsDocument = new System.Windows.Xps.Packaging.XpsDocument(pathToReferenceDotXps ?? "", FileAccess.Read);
                                        }
                                        catch (Exception)
                                        {
                                            try
                                            {
                                                _xpsDocument = Helper.ConvertWordDocumentToXPSDocument(absolutePath ?? "", pathToReferenceDotXps ?? "");
                                            }
                                            catch
                                            {
                                                throw;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // Overwrites any earlier cache copy. A failed copy is
                                            // only logged, and the code goes on with whatever file
                                            // is already at the target. If none exists, the next
                                            // line throws and the outer catch turns that into an
                                            // error string.
                                            File.Copy(pathToStandardXPS ?? "", pathToReferenceDotXps ?? "", true);
                                        }
                                        catch (Exception) 
                                        {
                                            _log.Warning("File could not be copy 321456", false);
                                        }

                                        File.SetAttributes(pathToReferenceDotXps ?? "", FileAttributes.Temporary);
                                        _xpsDocument = new System.Windows.Xps.Packaging.XpsDocument(pathToReferenceDotXps ?? "", FileAccess.Read);
                                    }
                                    // The same XpsDocument instance is stored whichever branch
                                    // produced it.
                                    e.Result = _xpsDocument;
                                    break;
                                // Same flow as the Word case, but with the Excel converter pair.
                                // The target name is again the source base name plus the XPS
                                // extension in the temporary cache folder.
                                case FileType.ExcelDocument:
                                    string fileNameXlsx = Path.GetFileNameWithoutExtension(absolutePath);
                                    string pathToReferenceDotXlsxXps = System.IO.Path.Combine(pathTodocumentCache, Constants.Constants.TEMPORARY_CACHE_FOLDER_NAME, fileNameXlsx + Constants.Constants.XPS_DOCUMENT_EXTENSION);
                                    CreateDocumentsDirectoryIfNotExists(System.IO.Path.Combine(pathTodocumentCache, Constants.Constants.TEMPORARY_CACHE_FOLDER_NAME));
                                    string pathToStandardXPSXlsx = GetPathToXpsFormat(absolutePath);
                                    if (!File.Exists(pathToStandardXPSXlsx))
                                    {
                                        try
                                        {
                                            string pathToTempFile = Helper.ConvertEXCELToXpsFile(absolutePath, pathToReferenceDotXlsxXps) ?? "";
                                            File.SetAttributes(pathToReferenceDotXlsxXps ?? "", FileAttributes.Temporary);
                                            _xpsDocument = new System.Windows.Xps.Packaging.XpsDocument(pathToReferenceDotXlsxXps ?? "", FileAccess.Read);
                                        }
                                        catch (Exception)
                                        {
                                            try
                                            {
                                                _xpsDocument = Helper.ConvertXLSXExcelDocumentToXPSDocument(absolutePath ?? "", pathToReferenceDotXlsxXps ?? "");
                                            }
                                            catch
                                            {
                                                throw;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        try
                                        {
                                            File.Copy(pathToStandardXPSXlsx ?? "", pathToReferenceDotXlsxXps ?? "", true);
                                        }
                                        catch (Exception)
                                        {
                                            _log.Warning("File could not be copy 321456xyz", true);
                                        }
                                        File.SetAttributes(pathToReferenceDotXlsxXps ?? "", FileAttributes.Temporary);
                                        _xpsDocument = new System.Windows.Xps.Packaging.XpsDocument(pathToReferenceDotXlsxXps ?? "", FileAccess.Read);
                                    }
                                    e.Result = _xpsDocument;
                                    break;
                                // Same flow as the Word case, using the PowerPoint converter pair.
                                case FileType.PowerPoint:
                                    string fileNamePptx = Path.GetFileNameWithoutExtension(absolutePath);
                                    string pathToReferenceDotPptxXps = System.IO.Path.Combine(pathTodocumentCache, Constants.Constants.TEMPORARY_CACHE_FOLDER_NAME, fileNamePptx + Constants.Constants.XPS_DOCUMENT_EXTENSION);
                                    CreateDocumentsDirectoryIfNotExists(System.IO.Path.Combine(pathTodocumentCache, Constants.Constants.TEMPORARY_CACHE_FOLDER_NAME));
                                    string pathToStandardXPSPptx = GetPathToXpsFormat(absolutePath);

                                    if (!File.Exists(pathToStandardXPSPptx))
                                    {
                                        try
                                        {
                                            string pathToTempFile = Helper.ConvertPowerPointToXpsFile(absolutePath, pathToReferenceDotPptxXps) ?? "";
                                            File.SetAttributes(pathToReferenceDotPptxXps ?? "", FileAttributes.Temporary);
                                            _xpsDocument = new System.Windows.Xps.Packaging.XpsDocument(pathToReferenceDotPptxXps ?? "", FileAccess.Read);
                                        }
                                        catch (Exception)
                                        {
                                            try
                                            {
                                                _xpsDocument = Helper.ConvertPowerPointToXps(absolutePath ?? "", pathToReferenceDotPptxXps ?? "");
                                            }
                                            catch
                                            {
                                                throw;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        try
                                        {
                                            File.Copy(pathToStandardXPSPptx ?? "", pathToReferenceDotPptxXps ?? "", true);
                                        }
                                        catch (Exception)
                                        {
                                            _log.Warning("File could not be copy 321456xyz111", true);
                                        }
                                        File.SetAttributes(pathToReferenceDotPptxXps ?? "", FileAttributes.Temporary);
                                        _xpsDocument = new System.Windows.Xps.Packaging.XpsDocument(pathToReferenceDotPptxXps ?? "", FileAccess.Read);
                                    }
                                    e.Result = _xpsDocument;
                                    break;
                                // Unlike the Office cases, the full file name with its extension
                                // is kept. A report.pdf source becomes
                                // TEMPORARY_CACHE_FOLDER_NAME\report.pdf under the cache path.
                                case FileType.PortableDocumentFormat:
                                    string fileName = Path.GetFileName(absolutePath);
                                    string PathToReferencePdf = Path.Combine(pathTodocumentCache, Constants.Constants.TEMPORARY_CACHE_FOLDER_NAME, fileName ?? "");
                                    CreateDocumentsDirectoryIfNotExists(System.IO.Path.Combine(pathTodocumentCache, Constants.Constants.TEMPORARY_CACHE_FOLDER_NAME));

                                    // A missing source throws here. The catch below turns that
                                    // into an error string built from this message.
                                    if (!System.IO.File.Exists(absolutePath))
                                    {
                                        throw new ArgumentException("Path to pdf does not exist" + absolutePath);
                                    }
                                    // Overwrites an earlier copy and resets the attributes to
                                    // Normal. The result is the cache copy's path, not the source
                                    // path.
                                    File.Copy(absolutePath ?? "", PathToReferencePdf ?? "", true);
                                    File.SetAttributes(PathToReferencePdf ?? "", FileAttributes.Normal);
                                    e.Result = PathToReferencePdf;
                                    break;
                                // Web sites, emails, contact and task XML are neither copied nor
                                // checked for existence. The original path is the result.
                                case FileType.WebSite:
                                    e.Result = absolutePath;
                                    break;
                                case FileType.Email:
                                    e.Result = absolutePath;
                                    break;
                                case FileType.ContactXml:
                                    e.Result = absolutePath;
                                    break;
                                case FileType.TasksXml:
                                    e.Result = absolutePath;
                                    break;
                                // Same steps as the PDF case: check that the source exists, copy
                                // it to the cache folder under its own name, and return the copy's
                                // path.
                                case FileType.Photo:
                                    string fileNamePhoto = Path.GetFileName(absolutePath);
                                    string PathToReferencePhoto = Path.Combine(pathTodocumentCache, Constants.Constants.TEMPORARY_CACHE_FOLDER_NAME, fileNamePhoto ?? "");
                                    CreateDocumentsDirectoryIfNotExists(System.IO.Path.Combine(pathTodocumentCache, Constants.Constants.TEMPORARY_CACHE_FOLDER_NAME));

                                    if (!System.IO.File.Exists(absolutePath))
                                    {
                                        throw new ArgumentException("Path to PHOTO does not exist" + absolutePath);
                                    }
                                    File.Copy(absolutePath ?? "", PathToReferencePhoto ?? "", true);
                                    File.SetAttributes(PathToReferencePhoto ?? "", FileAttributes.Normal);
                                    e.Result = PathToReferencePhoto;
                                    break;
                                // The HTML file is copied into the cache like the PDF, but the
                                // result is the original absolutePath, not the copy.
                                case FileType.HTML:
                                    string fileNameHtml = Path.GetFileName(absolutePath);
                                    string PathToReferenceHtml = Path.Combine(pathTodocumentCache, Constants.Constants.TEMPORARY_CACHE_FOLDER_NAME, fileNameHtml ?? "");
                                    CreateDocumentsDirectoryIfNotExists(System.IO.Path.Combine(pathTodocumentCache, Constants.Constants.TEMPORARY_CACHE_FOLDER_NAME));

                                    if (!System.IO.File.Exists(absolutePath))
                                    {
                                        throw new ArgumentException("Path to HTML does not exist" + absolutePath);
                                    }
                                    File.Copy(absolutePath ?? "", PathToReferenceHtml ?? "", true);
                                    File.SetAttributes(PathToReferenceHtml ?? "", FileAttributes.Normal);
                                    e.Result = absolutePath;
                                    break;
                                // Same steps as the PDF case. The result is the cache copy's path.
                                case FileType.Music:
                                    string fileNameMusik = Path.GetFileName(absolutePath);
                                    string PathToReferenceMusik = Path.Combine(pathTodocumentCache, Constants.Constants.TEMPORARY_CACHE_FOLDER_NAME, fileNameMusik ?? "");
                                    CreateDocumentsDirectoryIfNotExists(System.IO.Path.Combine(pathTodocumentCache, Constants.Constants.TEMPORARY_CACHE_FOLDER_NAME));

                                    if (!System.IO.File.Exists(absolutePath))
                                    {
                                        throw new ArgumentException("Path to MUSIC does not exist" + absolutePath);
                                    }
                                    File.Copy(absolutePath ?? "", PathToReferenceMusik ?? "", true);
                                    File.SetAttributes(PathToReferenceMusik ?? "", FileAttributes.Normal);
                                    e.Result = PathToReferenceMusik;
                                    break;
                                // Same steps as the PDF case. The result is the cache copy's path.
                                case FileType.Video:
                                    string fileNameVideo = Path.GetFileName(absolutePath);
                                    string PathToReferenceVideo = Path.Combine(pathTodocumentCache, Constants.Constants.TEMPORARY_CACHE_FOLDER_NAME, fileNameVideo ?? "");
                                    CreateDocumentsDirectoryIfNotExists(System.IO.Path.Combine(pathTodocumentCache, Constants.Constants.TEMPORARY_CACHE_FOLDER_NAME));

                                    if (!System.IO.File.Exists(absolutePath))
                                    {
                                        throw new ArgumentException("Path to VIDEO does not exist" + absolutePath);
                                    }
                                    File.Copy(absolutePath ?? "", PathToReferenceVideo ?? "", true);
                                    File.SetAttributes(PathToReferenceVideo ?? "", FileAttributes.Normal);
                                    e.Result = PathToReferenceVideo;
                                    break;
                                // These types, like the ones above, pass the path through without
                                // touching the file system. Any FileType value not listed leaves
                                // e.Result null.
                                case FileType.ManagerTextFile:
                                    e.Result = absolutePath;
                                    break;
                                case FileType.ManagerCalendarFile:
                                    e.Result = absolutePath;
                                    break;
                                case FileType.FileCommander:
                                    e.Result = absolutePath;
                                    break;
                                case FileType.Scan:
                                    e.Result = absolutePath;
                                    break;
                            }

                        }
                        catch (Exception ex)
                        {
                            // Turns any failure from the cases into a string result, so the worker
                            // still completes normally. A missing PDF, for example, gives the
                            // fixed prefix followed by the ArgumentException message with the
                            // path.
                            e.Result = "22062023 Error:" + ex.Message;
                        }
                    }
                    lockWhile = true;
                }
                catch
                {
                    lockWhile = true;
                    _backgroundWorker.CancelAsync();
                }
                finally
                {
                    // Ensures the loop ends after one pass, even when an exception escapes both
                    // catch blocks.
                    lockWhile = true;
                }
                // Delays the end of the single pass, and so the completion event, by 222
                // milliseconds.
                System.Threading.Thread.Sleep(222);
            }
            // Once e.Cancel is set, BackgroundWorker treats the run as cancelled, and reading
            // Result in RunWorkerCompleted throws InvalidOperationException.
            if (_backgroundWorker.CancellationPending)
                e.Cancel = true;
        }

        /// <summary>
        /// Collapses all ten display areas, the progress ring and the no-content message included.
        /// Afterwards nothing in the viewer is visible until a caller sets one area back to
        /// Visible.
        /// </summary>
        private static void ResetAllVisibleElements(DocumentViewerUC documentViewerUC)
        {
            documentViewerUC.NoContentMessage.Visibility = Visibility.Collapsed;
            documentViewerUC.ProgressRing.Visibility = Visibility.Collapsed;
            documentViewerUC.XpsDocumentViewer.Visibility = Visibility.Collapsed;
            documentViewerUC.WebViewer.Visibility = Visibility.Collapsed;
            documentViewerUC.FileExplorerArea.Visibility = Visibility.Collapsed;
            documentViewerUC.ExecuteFileArea.Visibility = Visibility.Collapsed;
            documentViewerUC.CalendarNotesArea.Visibility = Visibility.Collapsed;
            documentViewerUC.TxtFileArea.Visibility = Visibility.Collapsed;
            documentViewerUC.OpinionPollArea.Visibility = Visibility.Collapsed;
            documentViewerUC.FileCommanderArea.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// C:\docs\Report.docx gives C:\docs\Report followed by XPS_DOCUMENT_EXTENSION. For a bare
        /// file name, the directory part is empty and the result is just the new file name, which
        /// resolves against the current directory.
        /// </summary>
        private static string GetPathToXpsFormat(string absolutePathToDocument)
        {
            string pathToDirectory = Path.GetDirectoryName(absolutePathToDocument);
            string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(absolutePathToDocument);
            string pathToXpsFileFormat = System.IO.Path.Combine(pathToDirectory, fileNameWithoutExtension + Constants.Constants.XPS_DOCUMENT_EXTENSION);
            return pathToXpsFileFormat;
        }

        /// <summary>
        /// Both go through GetValue and SetValue, so bindings and any change callback registered on
        /// these dependency properties take effect. Setting a value through the property is how a
        /// change handler gets triggered.
        /// </summary>
        public string AbsolutePath { get => (string)GetValue(AbsolutePathProperty); set => SetValue(AbsolutePathProperty, value); }
        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }

        /// <summary>
        /// Create a folder, if the folder allready exists, nothing happens
        /// </summary>
        /// <param name="pathToDirectory"></param>
        private static void CreateDocumentsDirectoryIfNotExists(string pathToDirectory)
        {
            // Called from DoWork, so the MessageBox below appears from the worker thread. Only
            // IOException is caught. Other exceptions, such as UnauthorizedAccessException,
            // propagate to the caller, where DoWork turns them into an error string.
            try
            {
                if (!System.IO.Directory.Exists(pathToDirectory))
                {
                    // CreateDirectory also creates any missing parent folders.
                    var directoryInfo = System.IO.Directory.CreateDirectory(pathToDirectory);
                }
            }
            catch (System.IO.IOException ioex)
            {
                var message = ioex.Message;
                MessageBox.Show(message);
            }
        }

        /// <summary>
        /// WPF can raise Loaded more than once for the same control, for example when it is removed
        /// and put back into the tree. Detaching before attaching each of the three handlers keeps
        /// a single subscription each time. This matters because Unloaded detached them.
        /// </summary>
        private void DocumentViewerUCName_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_backgroundWorker != null)
                {
                    _backgroundWorker.DoWork -= BackgroundWorker_DoWork!;
                    _backgroundWorker.ProgressChanged -= BackgroundWorker_ProgressChanged!;
                    _backgroundWorker.RunWorkerCompleted -= BackgroundWorker_RunWorkerCompleted!;
                    _backgroundWorker.DoWork += BackgroundWorker_DoWork!;
                    _backgroundWorker.ProgressChanged += BackgroundWorker_ProgressChanged!;
                    _backgroundWorker.RunWorkerCompleted += BackgroundWorker_RunWorkerCompleted!;
                }
                // The XPS document closed at Unloaded is loaded again.
                if (_reloadXpsDocumentOnLoaded)
                {
                    // The flag is cleared before reloading, so a further Loaded without an
                    // Unloaded in between does not load the document again.
                    _reloadXpsDocumentOnLoaded = false;
                    // Calls the AbsolutePath change handler directly with an old value of null and
                    // the current path as the new value. This repeats the load that a real
                    // property change would start, without changing the property itself.
                    OnAbsolutePathPropertyChanged(this, new DependencyPropertyChangedEventArgs(AbsolutePathProperty, null, AbsolutePath));
                }
            }
            catch (Exception)
            {
                // Any failure here is only logged. The control stays loaded without handlers or a
                // reloaded document.
                _log.Warning("Can not load application manager. Try later", true);
            }
        }

        private void DocumentViewerUCName_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The shown XPS document is closed so its cache file is free; Loaded loads it again.
                if (_shownXpsDocument != null)
                {
                    // Closing releases the read handle on the cache XPS file, so a later
                    // conversion or copy can overwrite it.
                    _shownXpsDocument.Close();
                    _shownXpsDocument = null;
                    _reloadXpsDocumentOnLoaded = true;
                }
                // After this, the worker's events no longer reference this control's handlers. The
                // worker is then disposed, and Loaded attaches the handlers to the same worker
                // again. Unlike Loaded, there is no null check here; a null worker ends in the
                // catch below.
                _backgroundWorker.DoWork -= BackgroundWorker_DoWork!;
                _backgroundWorker.ProgressChanged -= BackgroundWorker_ProgressChanged!;
                _backgroundWorker.RunWorkerCompleted -= BackgroundWorker_RunWorkerCompleted!;
                _backgroundWorker.Dispose();
            }
            catch (Exception)
            {
                _log.Warning("Can not unload application manager. Try later", true);
            }
        }

        /// <summary>
        /// A plain field-backed property, not a dependency property, so setting it raises no change
        /// notification for bindings.
        /// </summary>
        public string CalendarDayDescriptionHtml { get => _calendarDayDescriptionHtml; set => _calendarDayDescriptionHtml = value; }
    }

}
