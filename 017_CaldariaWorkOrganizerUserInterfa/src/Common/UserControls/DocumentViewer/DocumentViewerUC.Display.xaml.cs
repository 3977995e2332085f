/*
 * Shows the result of a background load in one of several display areas and runs the text-note and
 * calendar-note views that some of those areas host. The worker's result is either an XpsDocument
 * or a string path, and FileTypeOfAttachment decides which branch handles it. A handler branch
 * calls ResetAllVisibleElements before making its own area visible. Path fields such as
 * _pathTxtFile and _pathCalendarNotes are set when a result is shown, and later button handlers
 * read them. The calendar grid is rebuilt from PrefixInMonths each time the month changes, and
 * note text is converted from HTML into a FlowDocument for display.
 */
using HTMLConverter;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.Common.Plugins;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Navigation;
using System.Windows.Xps.Packaging;
using Path = System.IO.Path;
using System.Collections.ObjectModel;
using Caldaria.WorkOrganizer.UserInterface.Models.CalendarNote;
using System.Globalization;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.DocumentViewer
{
    /// <summary>
    /// Interaction logic for DocumentViewerUC.xaml
    /// </summary>
    public partial class DocumentViewerUC : UserControl
    {
        /// <summary>
        /// Holds the document most recently handed to the XPS viewer.
        /// </summary>
        private XpsDocument _shownXpsDocument;
        private bool _reloadXpsDocumentOnLoaded;

        /// <summary>
        /// Handles the end of the background load. The result is tested against every file-type
        /// branch in turn. An XpsDocument result makes every string cast below null, and a string
        /// result makes the XPS cast null, so at most one kind of branch can act. The ring is
        /// hidden, the wait cursor cleared and IsBusy reset whether the load succeeded, failed or
        /// was cancelled.
        /// </summary>
        private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _documentViewerUC.ProgressRing.Visibility = Visibility.Hidden;
            // A cancelled run or a null result skips all display work, but the cleanup at the end
            // of the method still runs.
            if (!e.Cancelled && e.Result != null)
            {
                XpsDocument xpsDoc = e.Result as XpsDocument;
                if (xpsDoc != null)
                {
                    try
                    {
                        // If reading the sequence throws, the exception is swallowed and the
                        // viewer keeps its previous document. The fit calls and the assignment
                        // below still run.
                        var documentTmp = xpsDoc.GetFixedDocumentSequence();
                        _documentViewerUC.XpsDocumentViewer.Document = documentTmp;
                    }
                    catch (Exception ex)
                    {

                    }
                    finally
                    {

                    }

                    // Limits the layout to one page across before fitting to width, so the page
                    // fills the viewer horizontally.
                    _documentViewerUC.XpsDocumentViewer.FitToMaxPagesAcross(1);
                    _documentViewerUC.XpsDocumentViewer.FitToWidth();
                    // The document stays open so its pages can load on demand. It is closed when
                    // the next load starts or the control is unloaded.
                    _shownXpsDocument = xpsDoc;

                    // Only these four types reveal the XPS viewer. For any other type the document
                    // is assigned but the visible area is left as it was.
                    if (FileTypeOfAttachment == FileType.ImageFile
                        || FileTypeOfAttachment == FileType.PdfFile || FileTypeOfAttachment == FileType.XpsFile || FileTypeOfAttachment == FileType.Unknown)
                    {
                        ResetAllVisibleElements(_documentViewerUC);
                        _documentViewerUC.XpsDocumentViewer.Visibility = Visibility.Visible;
                    }
                }

                // String results are file paths or URIs. Path.GetExtension can throw on characters
                // that are invalid in a path, so each extension lookup below is wrapped and falls
                // back to an empty extension, which then fails its branch check.
                string htmlContent = e.Result as string;
                string extension = string.Empty;
                try
                {
                    if (htmlContent != null)
                        extension = Path.GetExtension(htmlContent);
                }
                catch (Exception e1)
                {
                }
                if (FileTypeOfAttachment == FileType.HtmlFile && !string.IsNullOrEmpty(extension) && Helper.FileIs(extension, FileType.HtmlFile, ""))
                {
                    ResetAllVisibleElements(_documentViewerUC);
                    // Assigns a different URI first so that the second assignment is a real change
                    // of the Source property. WPF does not report a change when a dependency
                    // property is set to its current value, so without this step the same page
                    // would not be loaded again.
                    _documentViewerUC.WebViewer.Source = new Uri(htmlContent + "0");
                    _documentViewerUC.WebViewer.Source = new Uri(htmlContent);
                    _documentViewerUC.WebViewer.Visibility = Visibility.Visible;
                }

                string textContent = e.Result as string;
                if (FileTypeOfAttachment == FileType.TextFile && !string.IsNullOrEmpty(textContent) && Helper.FileIs("", FileType.TextFile, textContent))
                {
                    ResetAllVisibleElements(_documentViewerUC);
                    // If CoreWebView2 is not yet initialized, the null-conditional skips
                    // navigation, but the browser area is still made visible.
                    _documentViewerUC.WebViewer.CoreWebView2?.Navigate(new Uri(textContent).ToString());
                    _documentViewerUC.WebViewer.Visibility = Visibility.Visible;
                }


                string osPathContent = e.Result as string;
                // The attachment is only a reference to a file on disk. The file's own extension
                // picks the sub-branch, for example "D:\docs\plan.pdf" gives ".pdf" and lands in
                // the PDF branch.
                if (FileTypeOfAttachment == FileType.OnlyPathToFileWithoutCopy && !string.IsNullOrEmpty(osPathContent) && Helper.FileIs(".OnlyPathToFileWithoutCopy", FileType.OnlyPathToFileWithoutCopy, osPathContent))
                {
                    string extension2 = Path.GetExtension(osPathContent);
                    if (Helper.FileIs(extension2, FileType.PdfFile, ""))
                    {
                        // Here the path is shown directly in the browser view instead of coming
                        // from the worker.
                        ResetAllVisibleElements(_documentViewerUC);
                        _documentViewerUC.WebViewer.CoreWebView2?.Navigate(new Uri(osPathContent).ToString());
                        _documentViewerUC.WebViewer.Visibility = Visibility.Visible;
                    }
                    else if (Helper.FileIs(extension2, FileType.ExecutableFile, ""))
                    {
                        // Executables are not started here. The path goes into the text box and
                        // the file name into the run button's tooltip.
                        string fileName2 = Path.GetFileName(osPathContent);
                        ResetAllVisibleElements(_documentViewerUC);
                        _documentViewerUC.PathExecutableFileTextBox.Text = osPathContent;
                        _documentViewerUC.ExecutableFileButton.ToolTip = "Run: " + fileName2;
                        _documentViewerUC.ExecuteFileArea.Visibility = Visibility.Visible;
                    }
                    else if (Helper.FileIs(extension2, FileType.HtmlFile, "") || Helper.FileIs(extension2, FileType.WordFile, "") || Helper.FileIs(extension2, FileType.ExcelFile, "") || Helper.FileIs(extension2, FileType.PowerPointFile, ""))
                    {
                        ResetAllVisibleElements(_documentViewerUC);
                        _documentViewerUC.WebViewer.CoreWebView2?.Navigate(new Uri(osPathContent).ToString());
                        _documentViewerUC.WebViewer.Visibility = Visibility.Visible;
                    }
                    else if (Helper.FileIs(extension2, FileType.OnlineFile, ""))
                    {
                        ResetAllVisibleElements(_documentViewerUC);
                        _documentViewerUC.WebViewer.CoreWebView2?.Navigate(new Uri(osPathContent).ToString());
                        _documentViewerUC.WebViewer.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        ResetAllVisibleElements(_documentViewerUC);
                        _documentViewerUC.NoContentMessage.Visibility = Visibility.Visible;
                        // Fallback for any extension not matched above. The message names the
                        // attachment's file type through its enum description.
                        _documentViewerUC.NoContentMessage.ToolTip = @"The document with the file type" + (Helper.GetDescriptionFromEnumValue(_documentViewerUC.FileTypeOfAttachment, typeof(FileType))) + " is not supported by and can not can not be show in the DocumentViewer change the FileType to see a content.";
                    }

                }

                string pathFileExplorerContent = e.Result as string;
                // The FileIs call here gets only fixed arguments, so it does not depend on the
                // path. The path is shown as text in the explorer area.
                if (FileTypeOfAttachment == FileType.FileExplorer && !string.IsNullOrEmpty(pathFileExplorerContent) && Helper.FileIs(".FileExplorer", FileType.FileExplorer, ""))
                {
                    ResetAllVisibleElements(_documentViewerUC);
                    _documentViewerUC.PathFileExplorerTextBox.Text = pathFileExplorerContent;
                    _documentViewerUC.FileExplorerArea.Visibility = Visibility.Visible;
                }


                string execPathContent = e.Result as string;
                string execExtension = string.Empty;
                try
                {
                    if (execPathContent != null)
                        execExtension = Path.GetExtension(execPathContent);
                }
                catch (Exception e1)
                {
                }
                // Same presentation as the executable sub-branch above, but for attachments typed
                // as executables directly.
                if (FileTypeOfAttachment == FileType.ExecutableFile && !string.IsNullOrEmpty(execExtension) && Helper.FileIs(execExtension, FileType.ExecutableFile, ""))
                {
                    string fileName2 = Path.GetFileName(execPathContent);
                    ResetAllVisibleElements(_documentViewerUC);
                    _documentViewerUC.PathExecutableFileTextBox.Text = execPathContent;
                    _documentViewerUC.ExecutableFileButton.ToolTip = "Run: " + fileName2;
                    _documentViewerUC.ExecuteFileArea.Visibility = Visibility.Visible;
                }


                string webPathContent = e.Result as string;
                string webExtension = string.Empty;
                try
                {
                    if (webPathContent != null)
                        webExtension = Path.GetExtension(webPathContent);
                }
                catch (Exception e1)
                {
                }
                // Unlike the other branches, the full path is also passed as the third argument to
                // FileIs.
                if (FileTypeOfAttachment == FileType.OnlineFile && !string.IsNullOrEmpty(webExtension) && Helper.FileIs(webExtension, FileType.OnlineFile, webPathContent))
                {
                    ResetAllVisibleElements(_documentViewerUC);
                    _documentViewerUC.WebViewer.CoreWebView2?.Navigate(new Uri(webPathContent).ToString());
                    _documentViewerUC.WebViewer.Visibility = Visibility.Visible;
                }

                string wordPathContent = e.Result as string;
                string wordExtension = string.Empty;
                try
                {
                    if (wordPathContent != null)
                        wordExtension = Path.GetExtension(wordPathContent);
                }
                catch (Exception e1)
                {
                }
                if (FileTypeOfAttachment == FileType.WordFile && !string.IsNullOrEmpty(wordExtension) && Helper.FileIs(wordExtension, FileType.WordFile, ""))
                {
                    ResetAllVisibleElements(_documentViewerUC);
                    _documentViewerUC.WebViewer.CoreWebView2?.Navigate(new Uri(wordPathContent).ToString());
                    _documentViewerUC.WebViewer.Visibility = Visibility.Visible;
                }

                string excelPathContent = e.Result as string;
                string excelExtension = string.Empty;
                try
                {
                    if (excelPathContent != null)
                        excelExtension = Path.GetExtension(excelPathContent);
                }
                catch (Exception e1)
                {
                }
                if (FileTypeOfAttachment == FileType.ExcelFile && !string.IsNullOrEmpty(excelExtension) && Helper.FileIs(excelExtension, FileType.ExcelFile, ""))
                {
                    ResetAllVisibleElements(_documentViewerUC);
                    _documentViewerUC.WebViewer.CoreWebView2?.Navigate(new Uri(excelPathContent).ToString());
                    _documentViewerUC.WebViewer.Visibility = Visibility.Visible;
                }

                string pptPathContent = e.Result as string;
                string pptExtension = string.Empty;
                try
                {
                    if (pptPathContent != null)
                        pptExtension = Path.GetExtension(pptPathContent);
                }
                catch (Exception e1)
                {
                }
                if (FileTypeOfAttachment == FileType.PowerPointFile && !string.IsNullOrEmpty(pptExtension) && Helper.FileIs(pptExtension, FileType.PowerPointFile, ""))
                {
                    ResetAllVisibleElements(_documentViewerUC);
                    _documentViewerUC.WebViewer.CoreWebView2?.Navigate(new Uri(pptPathContent).ToString());
                    _documentViewerUC.WebViewer.Visibility = Visibility.Visible;
                }

                // The path is kept in a field because the month navigation buttons rebuild the
                // grid from it later.
                string calendarNotesPathContent = e.Result as string;
                if (FileTypeOfAttachment == FileType.CalendarNotes && !string.IsNullOrEmpty(calendarNotesPathContent) && Helper.FileIs(".CalendarNotes", FileType.CalendarNotes, ""))
                {
                    ResetAllVisibleElements(_documentViewerUC);
                    _pathCalendarNotes = calendarNotesPathContent;
                    InitializeCalendarNoteModels(_pathCalendarNotes, true);
                    _documentViewerUC.CalendarNotesArea.Visibility = Visibility.Visible;

                    // Users without edit rights get the calendar view without its save control.
                    if (!UserCanSeeEditOrAddButtons)
                    {
                        _documentViewerUC.CalendarNoteSaveBorder.Visibility = Visibility.Hidden;
                    }
                }

                string txtFilePathContent = e.Result as string;
                // _pathTxtFile is shared with the edit and save handlers, so it must be set before
                // the note is rendered.
                if (FileTypeOfAttachment == FileType.FileTextNotes && !string.IsNullOrEmpty(txtFilePathContent) && Helper.FileIs(".TxtFile", FileType.FileTextNotes, ""))
                {                 
                    ResetAllVisibleElements(_documentViewerUC);
                    _pathTxtFile= txtFilePathContent;

                    InitializeWithTextShowTxtFileNote();
                    _documentViewerUC.TxtFileArea.Visibility = Visibility.Visible;

                    // The view starts in read mode. The rendered text and the edit button are
                    // shown, while the editor and the save button are hidden.
                    _documentViewerUC.SaveTextFileDockPanel.Visibility = Visibility.Hidden;
                    _documentViewerUC.EditTextFileDockPanel.Visibility = Visibility.Visible;
                    _documentViewerUC.ShowViewDockPanel.Visibility = Visibility.Visible;
                    _documentViewerUC.EditViewDockPanel.Visibility = Visibility.Hidden;

                    // Without edit rights, both mode buttons are hidden, so the note stays
                    // read-only.
                    if (!UserCanSeeEditOrAddButtons)
                    {
                        _documentViewerUC.SaveTextFileDockPanel.Visibility = Visibility.Hidden;
                        _documentViewerUC.EditTextFileDockPanel.Visibility = Visibility.Hidden;
                    }
                }


                string opinionPollPathContent = e.Result as string;
                if (FileTypeOfAttachment == FileType.OpinionPool && !string.IsNullOrEmpty(opinionPollPathContent) && Helper.FileIs(".OpinionPoll", FileType.OpinionPool, ""))
                {
                    ResetAllVisibleElements(_documentViewerUC);
                    // Keeps only the file name without directory or extension, for example
                    // "C:\polls\abc.xml" gives "abc".
                    _pathOpinionPollGuid = Path.GetFileNameWithoutExtension(opinionPollPathContent);

                    InitializeOpinionPollModels(opinionPollPathContent, true);
                    _documentViewerUC.OpinionPollArea.Visibility = Visibility.Visible;
                }

                string fileCommanderPathContent = e.Result as string;
                if (FileTypeOfAttachment == FileType.FileCommander && !string.IsNullOrEmpty(fileCommanderPathContent) && Helper.FileIs(".FolderCommander", FileType.FileCommander, "") )
                {
                    ResetAllVisibleElements(_documentViewerUC);
                    _pathToFolderCommander = fileCommanderPathContent;
                    InitializeFolderCommander(fileCommanderPathContent);
                    _documentViewerUC.FileCommanderArea.Visibility = Visibility.Visible;
                }

                string resultContent = e.Result as string;
                // Error text from the worker is copied into ErrorMessage whatever the file type.
                // This step changes no visibility by itself.
                if (!string.IsNullOrEmpty(resultContent) && resultContent.StartsWith("Error:"))
                {
                    _documentViewerUC.ErrorMessage.Text = resultContent;
                }
            }

            if (e.Cancelled)
                _log.Warning("BackgroundWorker was cancelled", true);

            // Cleared on every path so that a failed or cancelled load does not leave the wait
            // cursor or the busy flag set.
            Mouse.OverrideCursor = null;
            _documentViewerUC.IsBusy = false;
        }

        /// <summary>
        /// Renders the first note from the file at _pathTxtFile into the read-only RichTextBox.
        /// Line breaks become &lt;br&gt;, the HTML is converted to XAML and parsed into a
        /// FlowDocument, and hyperlink handlers are attached to it. An empty notes list renders an
        /// empty document.
        /// </summary>
        private void InitializeWithTextShowTxtFileNote()
        {
            TxtFileNotes txtFileNotes = StringOperationHelper.DeserializeUseStreaming<TxtFileNotes>(_pathTxtFile);

            TxtFileNote txtFileNote = txtFileNotes.TextFileNotes.FirstOrDefault();
            string tmp = "";
            if (txtFileNote != null)
            {
                // Replaces both real line breaks and the two-character sequence backslash-n,
                // because the verbatim string @"\n" is a literal backslash followed by n.
                tmp = txtFileNote.Description?.Replace(Environment.NewLine, "<br>");
                tmp = tmp?.Replace(@"\n", "<br>");
            }


            RichTextBox richText2 = _documentViewerUC.ShowViewTextContent;
            var htmlString = tmp ?? string.Empty;
            string outputXamlString = HtmlToXamlConverter.ConvertHtmlToXaml(htmlString, true);
            outputXamlString = outputXamlString.Replace(Environment.NewLine, "<br>").Replace(@"\n", "<br>");
            // The as cast yields null if the parsed root is not a FlowDocument.
            // HyperlinksSubscriptions returns early in that case.
            var flowDocumentHtml = XamlReader.Parse(outputXamlString) as FlowDocument;
            HyperlinksSubscriptions(flowDocumentHtml);
            richText2.Document = flowDocumentHtml;            
        }


        /// <summary>
        /// Attaches HyperlinkNavigate to every Hyperlink found anywhere inside the document.
        /// </summary>
        private void HyperlinksSubscriptions(FlowDocument flowDocument)
        {
            if (flowDocument == null) return;

            GetVisualChildren(flowDocument).OfType<Hyperlink>().ToList()
                .ForEach(i => i.RequestNavigate += HyperlinkNavigate);
        }

        /// <summary>
        /// Walks the logical tree depth-first, yielding each node before its descendants. For a
        /// Paragraph holding a Hyperlink that holds a Run, it yields Paragraph, Hyperlink, Run in
        /// that order. The OfType filter drops logical children that are not DependencyObjects,
        /// such as plain strings.
        /// </summary>
        private IEnumerable<DependencyObject> GetVisualChildren(DependencyObject root)
        {
            foreach (var child in LogicalTreeHelper.GetChildren(root).OfType<DependencyObject>())
            {
                yield return child;
                foreach (var descendants in GetVisualChildren(child))
                    yield return descendants;
            }
        }

        /// <summary>
        /// Opens only absolute http, https and mailto links through the operating system. Relative
        /// links and other schemes such as file are ignored. Handled is set in every case, so no
        /// other navigation takes place.
        /// </summary>
        private void HyperlinkNavigate(object sender, RequestNavigateEventArgs e)
        {
            Uri uri = e.Uri;
            if (uri != null && uri.IsAbsoluteUri
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeMailto))
            {
                Process.Start(new ProcessStartInfo(uri.AbsoluteUri));
            }
            e.Handled = true;
        }


        /// <summary>
        /// After a successful WebView2 initialization, turns off the developer tools for that
        /// browser instance. A failed initialization is ignored here.
        /// </summary>
        private void WebViewer_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            if (e.IsSuccess)
            {
                WebView2 _sender = (WebView2)sender;
                _sender.CoreWebView2.Settings.AreDevToolsEnabled = false;
            }
        }

        private void BackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Stored as given. Setting the same value again is a no-op.
        /// </summary>
        public double PrefixInDays
        {
            get => _prefixInDays;
            set
            {
                if (value == _prefixInDays)
                    return;
                _prefixInDays = value;
            }
        }

        /// <summary>
        /// Month offset from the current month used by the calendar grid: 0 is this month and -1
        /// the previous one. The month buttons change it by one, then rebuild the grid.
        /// </summary>
        public int PrefixInMonths
        {
            get => _prefixInMonths;
            set
            {
                if (value == _prefixInMonths)
                    return;
                _prefixInMonths = value;
            }
        }

        /// <summary>
        /// Besides storing the value, the setter writes it to the label. An unchanged value leaves
        /// the label untouched.
        /// </summary>
        public string DateBetweenText
        {
            get => _dateBetweenText;
            set
            {
                if (value == _dateBetweenText)
                    return;
                _documentViewerUC.DateBetweenTextLabel.Content = value;

                _dateBetweenText= value;
            }
        }

        private void NextMonthButton_Click(object sender, RoutedEventArgs e)
        {
            // Changes the offset first, because InitializeCalendarNoteModels reads PrefixInMonths
            // to choose the month.
            PrefixInMonths++;
            Mouse.OverrideCursor = Cursors.Wait;
            InitializeCalendarNoteModels(_pathCalendarNotes, true);
            Mouse.OverrideCursor = null;
        }

        private void PreviousMonthButton_Click(object sender, RoutedEventArgs e)
        {
            PrefixInMonths--;
            Mouse.OverrideCursor = Cursors.Wait;
            InitializeCalendarNoteModels(_pathCalendarNotes, true);
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Builds the calendar cells for the month PrefixInMonths away from the current one. First
        /// come hidden padding cells so that the weekday order starts on Monday, then one visible
        /// cell per day, filled from the notes file. The method sets the list box source and label,
        /// optionally selects a day, and returns the collection.
        /// </summary>
        private ObservableCollection<CalendarNoteModel> InitializeCalendarNoteModels(string pathCalendarNotes, bool setDefaultSelectedDay)
        {
            ObservableCollection<CalendarNoteModel> calendarModels = new ObservableCollection<CalendarNoteModel>();

            CalendarNoteModel calendarModel;
            DateTime today = DateTime.Today.AddDays(PrefixInDays);
            int dayAdd;
            int cellsToPass;
            double maxCounter;
            int shift = 0;
            var now = DateTime.Today;
            today = new DateTime(now.Year, now.Month, 1);
            today = today.AddMonths(PrefixInMonths);
            DateBetweenText = today.ToString("m");
            dayAdd = 0;
            DateTime bookkingDate = today;
            cellsToPass = 0;
            maxCounter = (6 - dayAdd);

            var now2 = DateTime.Today;
            // Starts from the first day of the current month and moves by whole months. A
            // PrefixInMonths of -2 gives the first day of the month two before the current one.
            today = new DateTime(now2.Year, now2.Month, 1);
            today = today.AddMonths(PrefixInMonths);
            bookkingDate = today;
            var endOfMonth = today.AddMonths(1);
            // Number of days in the month, for example 30 for a 30-day month, which gives 30
            // visible cells.
            maxCounter = (endOfMonth - today).TotalDays;
            shift = GetShift(today);

            // One hidden cell per weekday before day 1. A month starting on a Wednesday gets a
            // shift of 2, so day 1 is the third cell.
            for (int i = 0; i < shift; i++)
            {
                calendarModel = new CalendarNoteModel();
                calendarModel.IsVisible = false;
                calendarModels.Add(calendarModel);
            }

            while (cellsToPass < maxCounter)
            {
                calendarModel = new CalendarNoteModel();
                // dayAdd is 0 on the first pass, so the first visible cell is day 1. After that
                // each pass advances one day.
                bookkingDate = bookkingDate.AddDays(dayAdd);
                dayAdd = 1;

                calendarModel.IsVisible = true;
                calendarModel.DayNumber = bookkingDate.Day;
                calendarModel.DateToday = new DateTime(bookkingDate.Year, bookkingDate.Month, bookkingDate.Day);
                calendarModel.IsFreeDay = GetIsFreeDay(calendarModel.DateToday);


                // The notes file is read and deserialized again for every day cell.
                CalendarNotes calendarNote = StringOperationHelper.DeserializeUseStreaming<CalendarNotes>(pathCalendarNotes);
                // If several notes share a date, only the first one is used.
                CalendarNote calendarNoteCurrent = calendarNote.CalendarsNotes.Where(x => x.Date.Date == bookkingDate.Date).FirstOrDefault();
                if (calendarNoteCurrent != null)
                {
                    calendarModel.Description = calendarNoteCurrent.Description;
                    // HasNote must be set before GetHasNoteBeforeCurrentDay is called, because that
                    // method reads it.
                    calendarModel.HasNote = GetHasNote(calendarNoteCurrent.Description);
                    calendarModel.HasNoteBeforeCurrentDay = GetHasNoteBeforeCurrentDay(calendarModel);
                }
                else
                {
                    calendarModel.HasNote = false;
                }

                calendarModels.Add(calendarModel);

                cellsToPass++;
            }

            DateBetweenText += " - " + bookkingDate.ToString("m") + string.Format(" | {0}", bookkingDate.Year);
            // Overwrites the text built on the previous line. The label ends as the current
            // culture's month name followed by the year. After the loop, bookkingDate is the last
            // day of the month.
            DateBetweenText = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(bookkingDate.Month) + string.Format(" {0}", bookkingDate.Year);
            _documentViewerUC.CalendarNotesListBox.ItemsSource = calendarModels;

            // Selection order: today if the shown month is the current month, otherwise the first
            // day with a note, otherwise the first visible day, which is day 1.
            if (setDefaultSelectedDay)
            {
                if (DateTime.Today.Month == bookkingDate.Month)
                {
                    CalendarNoteModel calendarNoteModel = calendarModels.Where(x => x.DateToday.Date == DateTime.Today.Date && x.IsVisible).FirstOrDefault();
                    _documentViewerUC.CalendarNotesListBox.SelectedItem = calendarNoteModel;
                }
                else
                {
                    // Try to find  day with note
                    CalendarNoteModel calendarNoteModel = calendarModels.Where(x => x.HasNote && x.IsVisible).FirstOrDefault();
                    if (calendarNoteModel != null)
                        _documentViewerUC.CalendarNotesListBox.SelectedItem = calendarNoteModel;
                    else
                    {
                        // Try to find first day of month
                        calendarNoteModel = calendarModels.Where(x => x.IsVisible).FirstOrDefault();
                        _documentViewerUC.CalendarNotesListBox.SelectedItem = calendarNoteModel;
                    }
                }
            }


            return calendarModels;
        }

        /// <summary>
        /// Maps a weekday to its zero-based column in a Monday-first week: Monday 0 up to Sunday 6.
        /// The default case is reached only for values outside the DayOfWeek enum.
        /// </summary>
        public int GetShift(DateTime selectedDate)
        {
            int shift = 0;
            switch (selectedDate.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    shift = 0;
                    break;
                case DayOfWeek.Tuesday:
                    shift = 1;
                    break;
                case DayOfWeek.Wednesday:
                    shift = 2;
                    break;
                case DayOfWeek.Thursday:
                    shift = 3;
                    break;
                case DayOfWeek.Friday:
                    shift = 4;
                    break;
                case DayOfWeek.Saturday:
                    shift = 5;
                    break;
                case DayOfWeek.Sunday:
                    shift = 6;
                    break;
                default:
                    shift = 0;
                    break;
            }
            return shift;
        }

        /// <summary>
        /// True only for a day that has a note and lies strictly before today. A note on today
        /// itself returns false.
        /// </summary>
        private bool GetHasNoteBeforeCurrentDay(CalendarNoteModel calendarNoteModel)
        {

            if (calendarNoteModel.HasNote)
            {
                if (calendarNoteModel.DateToday.Date < DateTime.Today)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Saturdays and Sundays count as free days. No other dates do.
        /// </summary>
        private bool GetIsFreeDay(DateTime date)
        {
            if (date.DayOfWeek == DayOfWeek.Sunday || date.DayOfWeek == DayOfWeek.Saturday)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A description of only whitespace counts as no note. A null description throws on Trim.
        /// </summary>
        private bool GetHasNote(string description)
        {
            string nDescription = description.Trim();
            return !string.IsNullOrEmpty(nDescription);
        }

        /// <summary>
        /// Switches the text note into edit mode and loads the first stored note into the HTML
        /// editor. Only real line breaks are turned into &lt;br&gt; here, not the literal
        /// backslash-n sequence.
        /// </summary>
        private void EditTextFileButton_Click(object sender, RoutedEventArgs e)
        {
            var limitedInputHtmlArea = _documentViewerUC.EditViewHtmlArea;

            TxtFileNotes txtFileNotes = StringOperationHelper.DeserializeUseStreaming<TxtFileNotes>(_pathTxtFile);

            TxtFileNote txtFileNote = txtFileNotes.TextFileNotes.FirstOrDefault();
            string tmp = "";
            if (txtFileNote != null)
            {
                tmp = txtFileNote.Description?.Replace(Environment.NewLine, "<br>");
            }

            limitedInputHtmlArea.Tekst = tmp;

            _documentViewerUC.SaveTextFileDockPanel.Visibility = Visibility.Visible;
            _documentViewerUC.EditTextFileDockPanel.Visibility = Visibility.Hidden;
            _documentViewerUC.ShowViewDockPanel.Visibility = Visibility.Hidden;
            _documentViewerUC.EditViewDockPanel.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Saves the editor text as the first note in the file, adding a new note if the file has
        /// none. It then writes the file, re-renders the read view from disk and switches back to
        /// read mode.
        /// </summary>
        private void SaveTextFileButton_Click(object sender, RoutedEventArgs e)
        {
            var limitedInputHtmlArea = _documentViewerUC.EditViewHtmlArea;

            string newDescriptionContent = string.Empty;
            if (limitedInputHtmlArea != null)
            {
                newDescriptionContent = limitedInputHtmlArea.Tekst;
                newDescriptionContent = newDescriptionContent?.Replace(Environment.NewLine, "<br>");
            }



            // Reads the file again just before writing, so the save replaces the first note while
            // keeping the rest of the current file content.
            TxtFileNotes txtFileNotes = StringOperationHelper.DeserializeUseStreaming<TxtFileNotes>(_pathTxtFile);

            TxtFileNote txtFileNote = txtFileNotes.TextFileNotes.FirstOrDefault();
            if (txtFileNote != null)
            {
                txtFileNote.Description = newDescriptionContent;
                txtFileNote.Date = DateTime.Now;
            }
            else
            {
                TxtFileNote newTxtFileNote = new TxtFileNote();

                newTxtFileNote.Description = newDescriptionContent;
                newTxtFileNote.Date = DateTime.Now;

                txtFileNotes.TextFileNotes.Add(newTxtFileNote);
            }

            StringOperationHelper.SerializeUseStreaming<TxtFileNotes>(txtFileNotes, _pathTxtFile, true);


            // Renders from the file just written, so the read view shows exactly what was saved.
            InitializeWithTextShowTxtFileNote();

            
            _documentViewerUC.SaveTextFileDockPanel.Visibility = Visibility.Hidden;
            _documentViewerUC.EditTextFileDockPanel.Visibility = Visibility.Visible;
            _documentViewerUC.ShowViewDockPanel.Visibility = Visibility.Visible;
            _documentViewerUC.EditViewDockPanel.Visibility = Visibility.Hidden;
        }
    }
}
