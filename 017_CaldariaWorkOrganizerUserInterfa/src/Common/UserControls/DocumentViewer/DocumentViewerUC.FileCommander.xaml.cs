/*
 * Drives a two-pane file commander and a calendar-notes panel inside the document viewer, plus
 * buttons that start a chosen file or executable. Calendar notes are read from and written to the
 * file at _pathCalendarNotes on each save or search, and afterwards the day list is rebuilt and
 * the day is selected again by date. In the commander, writing a path into SourcePathTextBox or
 * TargetPathTextBox raises TextChanged, which clears that pane and refills it through GetLoadDir,
 * LoadPath and the DirSource or DirTarget setter. The path can come from a drive combo box, a
 * double-click, an Up button or initialization. _sourceToTargetDirection decides which pane a copy
 * reads from and which pane fills the rename box, and _isRemoveAddRename flips which list
 * SelectedDir reads. Controls are reached through the static _documentViewerUC reference, and
 * waiting on a started process happens on separate threads.
 */
using Microsoft.Win32;
using Caldaria.WorkOrganizer.BusinessLayout.Permissions.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.UserInterface.Models.CalendarNote;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Xps.Packaging;
using DataFormats = System.Windows.DataFormats;
using Path = System.IO.Path;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.DocumentViewer
{
    public partial class DocumentViewerUC
    {
        #region CalendarNote

        private void SaveCalendarNoteButton_Click(object sender, RoutedEventArgs e)
        {
            // If the comment box is missing, an empty string is saved as the day's description
            // instead of skipping the save.
            TextBox textBox = _documentViewerUC.DocumentCommentRichTextBox;

            string textToSave = string.Empty;
            if (textBox != null)
            {
                textToSave = textBox.Text;
            }

            // The notes file is read fresh on every save, so edits made elsewhere since the last
            // load are kept rather than overwritten by a stale copy. Without a selected day in
            // CalendarNotesListBox there is nothing to save to, so the handler returns.
            CalendarNotes calendarNotes = StringOperationHelper.DeserializeUseStreaming<CalendarNotes>(_pathCalendarNotes);

            CalendarNoteModel selectedDay = (CalendarNoteModel)_documentViewerUC.CalendarNotesListBox.SelectedItem;
            if (selectedDay == null)
                return;

            // Notes are matched on the calendar date alone, with the time of day dropped on both
            // sides, so one stored note per day is updated in place.
            CalendarNote calendarNoteToEdit = calendarNotes.CalendarsNotes
                .Where(x => x.Date.Date == selectedDay.DateToday.Date).FirstOrDefault();

            if (calendarNoteToEdit != null)
            {
                calendarNoteToEdit.Description = textToSave;
            }
            else
            {
                // No note exists yet for this day, so a new one is added, stored at midnight of
                // the selected day.
                CalendarNote newCalendarNotes = new CalendarNote();
                newCalendarNotes.Description = textToSave;
                newCalendarNotes.Date = selectedDay.DateToday.Date;
                calendarNotes.CalendarsNotes.Add(newCalendarNotes);
            }

            // The whole notes collection is written back, including every day that was not edited.
            StringOperationHelper.SerializeUseStreaming(calendarNotes, _pathCalendarNotes, true);

            // The day list is rebuilt from the file just written, so the edited day's note is
            // shown at once.
            InitializeCalendarNoteModels(_pathCalendarNotes, false);

            // The day is found again by date in the list's current ItemsSource rather than reusing
            // selectedDay, so the selection points at an item of the refreshed list. The cast
            // requires ItemsSource to be an ObservableCollection.
            CalendarNoteModel calendarNoteModelTmp = ((ObservableCollection<CalendarNoteModel>)_documentViewerUC.CalendarNotesListBox.ItemsSource).Where(x => x.DateToday.Date == selectedDay.DateToday.Date).FirstOrDefault();

            _documentViewerUC.CalendarNotesListBox.SelectedItem = calendarNoteModelTmp;
        }

        private static void OnTextPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Wraps the TextProperty dependency property; CalendarNotesListBox_SelectionChanged writes
        /// the selected day's description through it.
        /// </summary>
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        private void CalendarNotesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When the selection becomes null, Text and the group box header keep their previous
            // values.
            CalendarNoteModel calendarNoteModelTmp = (CalendarNoteModel)_documentViewerUC.CalendarNotesListBox.SelectedItem;
            if (calendarNoteModelTmp != null)
            {
                _documentViewerUC.Text = calendarNoteModelTmp?.Description;
                // The header shows the day in the current culture's long date format.
                _documentViewerUC.GroupBoxListDays.Header = calendarNoteModelTmp != null ? calendarNoteModelTmp.DateToday.ToLongDateString() : null;
            }
        }

        public static XpsDocument OpenXpsDocument(string url)
        {
            // The whole resource is downloaded into memory before parsing, so the download must
            // finish before any page can be read.
            WebClient client = new WebClient();

            // If the url is an invalid XPS document, this will
            // throw an exception.
            var data = client.DownloadData(url);

            // This allows us to open the data without closing
            // the stream
            Package package = Package.Open(new MemoryStream(data));

            // The url becomes the package's path inside the XpsDocument, and parts written to it
            // use the fastest compression setting.
            XpsDocument doc = new XpsDocument(package, CompressionOption.SuperFast, url);

            return doc;
        }

        #endregion //CalendarNote

        private void FileExplorerButton_Click(object sender, RoutedEventArgs e)
        {
            // The path is read here on the UI thread, because WPF controls cannot be touched from
            // the worker thread started below.
            var initializedFolderToOpen = _documentViewerUC.PathFileExplorerTextBox.Text;
            ThreadStart threadDelegate = new ThreadStart(() => OpenFolder(initializedFolderToOpen));
            Thread newThread = new Thread(threadDelegate);
            // The file dialog in OpenFolder needs a single-threaded apartment. The separate thread
            // keeps the UI responsive while OpenFolder waits for the started process to exit.
            newThread.SetApartmentState(ApartmentState.STA);
            newThread.Start();
        }

        //Only open we cann not selected folder to open
        public void OpenFolder(string initializedFolderToOpen)
        {
            try
            {
                // The dialog opens in the folder typed into PathFileExplorerTextBox; it is run on
                // the worker thread created by FileExplorerButton_Click.
                OpenFileDialog dialog = new OpenFileDialog
                {
                    InitialDirectory = $"{initializedFolderToOpen}",
                };

                if (dialog.ShowDialog() == true)
                {
                    var docPath = dialog.FileName;

                    try
                    {
                        var appName = Path.GetFileName(docPath);
                        var appFolder = Path.GetDirectoryName(docPath);

                        // The picked file is started by its bare file name with its own folder as
                        // the working directory. For a path of C:\Tools\app.exe, FileName is
                        // app.exe and WorkingDirectory is C:\Tools.
                        Process process = new Process();
                        process.StartInfo = new ProcessStartInfo();
                        process.StartInfo.FileName = $"{appName}";
                        process.StartInfo.WorkingDirectory = $"{appFolder}";
                        process.Start();

                        // This blocks only the worker thread until the started program exits.
                        process.WaitForExit();
                    }
                    catch (Exception exe)
                    {

                    }
                }
            }
            catch (Exception ex)
            {
                // Only failures outside the inner try, such as showing the dialog, reach this log
                // entry.
                _log.Info($"Can not open folder try later", true);
            }
        }

        private void ExecutableFileButton_Click(object sender, RoutedEventArgs e)
        {
            // The path is captured on the UI thread. No apartment state is set here because
            // StartExecutable shows no dialog.
            var initializedExeFileToOpen = _documentViewerUC.PathExecutableFileTextBox.Text;
            ThreadStart threadDelegate = new ThreadStart(() => StartExecutable(initializedExeFileToOpen));
            Thread newThread = new Thread(threadDelegate);
            newThread.Start();
        }

        public void StartExecutable(string executablePath)
        {
            try
            {
                // The path is split the same way as in OpenFolder. A null path leaves both parts
                // null, and they become empty strings below.
                var appName = Path.GetFileName(executablePath);
                var appFolder = Path.GetDirectoryName(executablePath);

                Process process = new Process();
                process.StartInfo = new ProcessStartInfo();
                process.StartInfo.FileName = appName ?? "";
                process.StartInfo.WorkingDirectory = appFolder ?? "";
                process.Start();
                // Waiting keeps this worker thread alive until the program closes; the UI thread
                // is not blocked.
                process.WaitForExit();
            }
            catch (Exception exe)
            {

            }
        }

        /// <summary>
        /// Searches every stored note, not only the displayed month, and lists the matching days in
        /// FindListBox.
        /// </summary>
        private void FindButton_Click(object sender, RoutedEventArgs e)
        {
            var findTextBox = _documentViewerUC.FindTextBox.Text;
            if (!string.IsNullOrEmpty(findTextBox))
            {
                // The notes file is read fresh, so notes saved since the calendar was loaded are
                // searched too.
                CalendarNotes calendarNotes = StringOperationHelper.DeserializeUseStreaming<CalendarNotes>(_pathCalendarNotes);

                List<CalendarNote> calendarNotesFounded = new List<CalendarNote>();
                if (!string.IsNullOrEmpty(findTextBox))
                {
                    // string.Contains is an ordinal, case-sensitive match, so searching Meeting
                    // does not find meeting. Notes with a null description are skipped.
                    calendarNotesFounded = calendarNotes.CalendarsNotes.Where(x => x.Description != null && x.Description.Contains(findTextBox)).ToList();
                }

                // The result models mirror the calendar's day models, so
                // FindListBox_SelectionChanged can match them by DateToday.
                List<CalendarNoteModel> calendarNoteModels = new List<CalendarNoteModel>();
                foreach (var calendarNote in calendarNotesFounded)
                {
                    CalendarNoteModel calendarModel = new CalendarNoteModel();
                    calendarModel.Date = calendarNote.Date;
                    calendarModel.DayNumber = calendarNote.Date.Day;
                    calendarModel.DateToday = calendarNote.Date;
                    calendarModel.Description = calendarNote.Description;
                    calendarModel.HasNote = GetHasNote(calendarNote.Description);
                    calendarNoteModels.Add(calendarModel);
                }

                if (calendarNoteModels != null && calendarNoteModels.Count > 0)
                {
                    _documentViewerUC.FindListBox.Visibility = Visibility.Visible;
                    // The find list gets a plain List rather than an ObservableCollection, so
                    // later changes to the notes file do not show here until the next search.
                    _documentViewerUC.FindListBox.ItemsSource = calendarNoteModels;
                }
                else
                {
                    _documentViewerUC.FindListBox.Visibility = Visibility.Collapsed;
                }

                if (calendarNotesFounded.Count == 0)
                {
                    _documentViewerUC.FindListBox.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                _documentViewerUC.FindListBox.Visibility = Visibility.Collapsed;
            }
        }
        #region FileCommander

        #region FileCommanderINITIALIZED

        /// <summary>
        /// Both drive combo boxes get their own array from separate LoadDrives calls. The starting
        /// layout matches the source-to-target arrangement that ShowAimOrHide(true) sets.
        /// </summary>
        private void InitializeFolderCommander(string pathToFolderCommander)
        {

            try
            {
                _documentViewerUC.DriveSourceComboBox.ItemsSource = LoadDrives();
                _documentViewerUC.DriveTargetComboBox.ItemsSource = LoadDrives();

                // Setting the text raises TargetPathTextBox_TextChanged, which loads the target
                // pane from this root folder.
                _documentViewerUC.TargetPathTextBox.Text = pathToFolderCommander;
                _documentViewerUC.OrientationButton.Tag = _sourceToTargetDirection;
                _documentViewerUC.AimSourceImage.Visibility = Visibility.Collapsed;
                _documentViewerUC.TargetSourceImage.Visibility = Visibility.Visible;

                // Margin is a struct, so it is copied, changed and assigned back for the change to
                // take effect.
                var newMargin = _documentViewerUC.SourcePathTextBox.Margin;
                newMargin.Right = 0;
                _documentViewerUC.SourcePathTextBox.Margin = newMargin;
                _documentViewerUC.SourcePathTextBox.MaxWidth = 373;

                // This assignment raises SourcePathTextBox_TextChanged, which fills the source
                // pane with the desktop folder.
                _documentViewerUC.SourcePathTextBox.Text = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }
            catch (Exception)
            {
                _log.Warning($"{"Can not load application manager. Try later"}", true);
            }
        }

        /// <summary>
        /// Only ready drives are listed, so an empty card reader or disc drive is left out. Each
        /// entry is the drive's root name, such as C:\.
        /// </summary>
        internal string[] LoadDrives()
        {
            List<string> driversList = new List<string>();
            DriveInfo[] drives = DriveInfo.GetDrives();
            foreach (var drive in drives)
            {
                if (drive.IsReady)
                {
                    driversList.Add(drive.ToString());
                }
            }
            return driversList.ToArray();
        }

        #endregion

        #region SourcePath
        /// <summary>
        /// The setter removes the first three characters starting at the first '&lt;' when the
        /// value contains &lt;D&gt;. For example, C:\&lt;D&gt;Docs becomes C:\Docs.
        /// </summary>
        public string CurrentSourcePath
        {
            get
            {
                return _documentViewerUC.SourcePathTextBox.Text;
            }
            set
            {
                if (value != null && value.Contains("<D>"))
                {
                    var ind = value.IndexOf("<");
                    _documentViewerUC.SourcePathTextBox.Text = value.Remove(ind, 3);
                }
                else
                    _documentViewerUC.SourcePathTextBox.Text = value;
            }
        }

        private void FindListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The calendar day with the same date is selected, which raises
            // CalendarNotesListBox_SelectionChanged and shows that day's note.
            var selectedCalender = _documentViewerUC.FindListBox.SelectedItem as CalendarNoteModel;
            if (selectedCalender == null)
                return;

            // When the found day is not in the displayed month, dayInCalendar is null and the
            // calendar selection is cleared.
            var dayInCalendar = ((ObservableCollection<CalendarNoteModel>)_documentViewerUC.CalendarNotesListBox.ItemsSource)
                .Where(x => x.DateToday.Date == selectedCalender.DateToday.Date).FirstOrDefault();

            _documentViewerUC.CalendarNotesListBox.SelectedItem = dayInCalendar;
        }

        private void FindListBox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var findListBox = sender as ListBox;

            CalendarNoteModel selectedNoteFindCalendar = findListBox.SelectedItem as CalendarNoteModel;

            if (selectedNoteFindCalendar == null)
                return;

            CalendarNoteModel selectedNoteCalendarNote = _documentViewerUC.CalendarNotesListBox.SelectedItem as CalendarNoteModel;

            // When the found note lies in another month, the calendar is shifted by the month
            // difference and rebuilt before selecting. For a note in March seen from January,
            // PrefixInMonths grows by 2. The year and month are both compared.
            if (selectedNoteCalendarNote != null && (selectedNoteFindCalendar.DateToday.Year != selectedNoteCalendarNote.DateToday.Year || selectedNoteFindCalendar.DateToday.Month != selectedNoteCalendarNote.DateToday.Month))
            {
                // Worked example: a note in month 2 seen from month 11 of the year before gives
                // 1*12 + 2 - 11 = 3 months forward.
                var monthDifference = (selectedNoteFindCalendar.DateToday.Year - selectedNoteCalendarNote.DateToday.Year) * 12 + selectedNoteFindCalendar.DateToday.Month - selectedNoteCalendarNote.DateToday.Month;
                PrefixInMonths = PrefixInMonths + monthDifference;

                // The calendar is rebuilt for the shifted month before selecting, so the found day
                // exists in CalendarNotesListBox.ItemsSource.
                InitializeCalendarNoteModels(_pathCalendarNotes, true);
            }

            // The found model is passed as sender, but the handler ignores sender and reads
            // FindListBox.SelectedItem itself.
            FindListBox_SelectionChanged(selectedNoteFindCalendar, null);
        }

        private void DriveSourceComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var currentItem = sender as System.Windows.Controls.ComboBox;

            // A cleared combo selection writes null, which leaves the path box empty.
            _documentViewerUC.SourcePathTextBox.Text = currentItem.SelectedItem?.ToString();
        }

        private void SourcePathTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            //Wenn wir mit <return> folder genden dan wird auch ein event erstellt.  
            if (string.IsNullOrEmpty(CurrentSourcePath))
            {
                // Clearing the combo box writes a null path back into the text box, which is
                // already empty, so no further text change follows.
                DriveSourceComboBox.SelectedItem = null;
            }

            // The list is emptied first because the DirSource setter only appends items.
            _documentViewerUC.SourceListBox.Items.Clear();

            DirSource = GetLoadDir(CurrentSourcePath, true);
        }


        /// <summary>
        /// Failures from starting a file, invalid operations and denied folder access all become
        /// null, leaving the pane empty after it was cleared.
        /// </summary>
        private FileObject[] GetLoadDir(object currentPath, bool showProcess = true)
        {
            try
            {
                return LoadPath(currentPath.ToString(), showProcess);
            }

            catch (System.ComponentModel.Win32Exception ex)
            {
                return null;
            }
            catch (System.InvalidOperationException ex)
            {
                return null;
            }
            catch (System.UnauthorizedAccessException ex)
            {
                return null;
            }
        }

        //здесь мы конвертируем информацию о файле или папке в нужном нам формате и создаем коллекцию для отображения в ListBox
        internal FileObject[] LoadPath(string path, bool showProcess = true)
        {
            // Paths of two characters or fewer, such as C:, are not listed; a drive root such as
            // C:\ is. Folders are added before files, and the final ordering puts the most
            // recently modified entries first.
            if (Directory.Exists(path) && path.Length > 2)
            {
                var dirs = Directory.GetDirectories(path);
                var files = Directory.GetFiles(path);

                var fileObjects = new List<FileObject>();

                foreach (var dir in dirs)
                {
                    DateTime? lastmodified = null;
                    try { lastmodified = File.GetLastWriteTime(dir); }
                    catch { }

                    // The name is what remains after the parent path is cut off. For C:\Data\Sub
                    // the parent is C:\Data, so the name is \Sub with a leading backslash. For
                    // C:\Sub the parent C:\ already ends in a backslash, so the name is Sub.
                    // SelectedDir adds the missing backslash in that case.
                    fileObjects.Add(new FileObject(dir.Remove(0, System.IO.Path.GetDirectoryName(dir).Length), true, null, lastmodified, ""));
                }
                foreach (var f in files)
                {
                    DateTime? lastModified = null;
                    try { lastModified = File.GetLastWriteTime(f); }
                    catch { }

                    var fileSize = "";
                    try
                    {
                        System.IO.FileInfo fileInfo = new System.IO.FileInfo(f);
                        if (fileInfo.Exists)
                        {
                            fileSize = CommonLayout.Helpers.StringOperationHelper.FileSizeFormatter.FormatSize(fileInfo.Length);
                            var kb = string.Empty;
                            // A kilobyte count is added only from 1024 bytes up, by shifting right
                            // by ten bits. 5000 bytes gives 4KB; smaller files get empty brackets
                            // after the formatted size.
                            if (fileInfo.Length >= (1 << 10))
                                kb = $"{fileInfo.Length >> 10}KB";
                            fileSize = fileSize + $" ({kb})";
                        }
                    }
                    catch
                    {
                        //In some cases, files cannot be read, so the file is invisible to the system. In Windows, these are hidden, system files.Because of this, the program cannot get information about the size of the file, and therefore crash or turn off
                    }

                    // Unlike folders, files carry a type taken from their extension, and entries
                    // that could not be read keep a null date and an empty size.
                    fileObjects.Add(new FileObject(f.Remove(0, System.IO.Path.GetDirectoryName(f).Length), false, GetFileType(f), lastModified, fileSize));
                }

                // Entries whose last-write time could not be read have a null date, and these sort
                // after all dated entries in descending order.
                return fileObjects?.OrderByDescending(x => x.ModifiedDate).ToArray();
            }
            else
            {
                // An existing file, such as a double-clicked one, is opened with its associated
                // program, but only when showProcess is true.
                if (path.Length > 2 & showProcess && File.Exists(path))
                    System.Diagnostics.Process.Start(path);

                // Whenever showProcess is false and the path is not a listable folder, this
                // warning is logged, whether or not a file was actually asked for.
                if (!showProcess)
                {
                    _log.Warning($"You can not open application in target area. You need permissions. Contact administrator", true);
                }

                return null;
            }
        }

        private FileType? GetFileType(string f)
        {
            // The extension includes its dot, such as .txt, and is empty for a file without one.
            string fileExtension = System.IO.Path.GetExtension(f);
            return Helper.GetFileType(fileExtension);

        }

        /// <summary>
        /// The setter appends each entry to SourceListBox without clearing it, so callers clear the
        /// list first. A null value adds nothing.
        /// </summary>
        public FileObject[] DirSource
        {
            get { return dir; }
            set
            {
                dir = value;

                if (dir != null)
                    foreach (var d in dir)
                    {
                        _documentViewerUC.SourceListBox.Items.Add(d);
                    }
            }
        }

        /// <summary>
        /// Like DirSource, the setter appends to TargetListBox only, and
        /// TargetPathTextBox_TextChanged clears that list before assigning.
        /// </summary>
        public FileObject[] DirTarget
        {
            get { return dir; }
            set
            {
                dir = value;

                if (dir != null)
                    foreach (var d in dir)
                    {
                        _documentViewerUC.TargetListBox.Items.Add(d);
                    }
            }
        }


        private void ReturnSourcePathButton_Click(object sender, RoutedEventArgs e)
        {
            // Passing the button as sender makes the handler see no list box, so the source pane
            // loses its active state and the rename box is cleared before moving up.
            SourceListBox_SelectionChanged(sender, null);
            // Moving to the parent raises SourcePathTextBox_TextChanged, which reloads the pane.
            // From a drive root the result is empty, which leaves the pane blank and clears the
            // drive combo box.
            CurrentSourcePath = GetReturnPath(CurrentSourcePath);
        }

        private string GetReturnPath(object path)
        {
            try
            {
                return ReturnPath(path.ToString());
            }
            catch (System.ArgumentException ex)
            {
                return null;
            }

            catch (System.UnauthorizedAccessException ex)
            {
                return null;
            }
        }

        internal string ReturnPath(string path)
        {
            // GetDirectoryName returns null for a root such as C:\, which becomes an empty path
            // here. For C:\Data\Sub the result is C:\Data.
            if (System.IO.Path.GetDirectoryName(path) == null) return "";
            else
                return System.IO.Path.GetDirectoryName(path);
        }

        public string SelectedSourceItem { get; set; }

        /// <summary>
        /// The source pane is marked active and the target pane inactive. When sender is not a list
        /// box, both are inactive and the rename box is cleared.
        /// </summary>
        private void SourceListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TargetAreaActive = false;
            SourceAreaActive = true;
            var currentItem = sender as ListBox;
            if (currentItem != null)
            {
                if (currentItem.SelectedItem != null)
                {
                    SourceAreaActive = true;
                }
                else
                {
                    currentItem.SelectedItem = null;
                    SelectedSourceItem = null;
                }
            }
            else
            {
                SelectedSourceItem = null;
                SourceAreaActive = false;
            }
            // The rename box is filled from the source pane only when the direction points from
            // target to source, matching the list that SelectedDir uses for remove, add and rename
            // in that direction.
            if (SourceAreaActive && !_sourceToTargetDirection)
            {
                var step = SelectedDirr(true);
                if (Directory.Exists(CurrentSourcePath + step))
                {
                    step = System.IO.Path.GetFileName(CurrentSourcePath + step);
                }
                else
                {
                    // Files are shown without their extension. Selecting \report.txt in C:\Data
                    // puts report into the rename box.
                    step = System.IO.Path.GetFileNameWithoutExtension(CurrentSourcePath + step);
                }
                // When the name equals the commander's root folder name, the rename box stays
                // empty so that folder is not offered for renaming.
                if (System.IO.Path.GetFileName(_pathToFolderCommander) != step)
                    _documentViewerUC.RenameFileOrFolderTextBox.Text = step;
                else
                    _documentViewerUC.RenameFileOrFolderTextBox.Text = "";
            }
            else
            {
                _documentViewerUC.RenameFileOrFolderTextBox.Text = "";
            }
        }

        private void SourceListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var currentItem = sender as ListBox;
            if (currentItem.SelectedItem != null)
            {
                // Appending the entry name works because names from LoadPath already begin with a
                // backslash below a drive root. For example, C:\Data plus \Sub gives C:\Data\Sub.
                // The path change reloads the pane or, for a file, opens it.
                CurrentSourcePath += ((FileObject)currentItem.SelectedItem).Name.ToString();
            }

            SourceListBox_SelectionChanged(sender, null);
        }
        #endregion

        #region TargetPath
        /// <summary>
        /// The same &lt;D&gt; removal as in CurrentSourcePath applies to target paths.
        /// </summary>
        public string CurrentTargetPath
        {
            get
            {
                return _documentViewerUC.TargetPathTextBox.Text;
            }
            set
            {
                if (value != null && value.Contains("<D>"))
                {
                    var ind = value.IndexOf("<");
                    _documentViewerUC.TargetPathTextBox.Text = value.Remove(ind, 3);
                }
                else
                    _documentViewerUC.TargetPathTextBox.Text = value;
            }
        }


        private void TargetPathTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(CurrentTargetPath))
            {
                DriveTargetComboBox.SelectedItem = null;
            }

            _documentViewerUC.TargetListBox.Items.Clear();

            // Users without the permission to start programs directly get showProcess false, so
            // double-clicking a file in the target pane only logs a warning instead of opening it.
            if (!_managePermissions.UserCanStartProgramDirectlyINContainer)
            {
                DirTarget = GetLoadDir(CurrentTargetPath, false);
            }
            else
            {
                DirTarget = GetLoadDir(CurrentTargetPath, true);
            }

            // The visible path is shown relative to the commander root. With root D:\Store and
            // path D:\Store\A, it shows \A.
            _documentViewerUC.TargetPathShowTextBox.Text = _documentViewerUC.TargetPathTextBox.Text.Replace(_pathToFolderCommander, string.Empty);
        }

        private void ReturnTargetPathButton_Click(object sender, RoutedEventArgs e)
        {
            // As with the source pane, the target pane is made inactive and the rename box cleared
            // before moving up.
            TargetListBox_SelectionChanged(sender, null);
            CurrentTargetPath = GetReturnTargetPath(CurrentTargetPath);
        }

        private string GetReturnTargetPath(object path)
        {
            try
            {
                return ReturnTargetPath(path.ToString());
            }
            catch (System.ArgumentException ex)
            {
                return null;
            }

            catch (System.UnauthorizedAccessException ex)
            {
                return null;
            }
        }

        internal string ReturnTargetPath(string path)
        {
            if (System.IO.Path.GetDirectoryName(path) == null) return "";
            else
            {
                // At the commander root the path is returned unchanged, so the Up button cannot
                // leave that folder.
                if (path == _pathToFolderCommander)
                {
                    return path;
                }
                else
                {
                    var result = System.IO.Path.GetDirectoryName(path);
                    return result;
                }
            }
        }

        private void DriveTargetComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var currentItem = sender as System.Windows.Controls.ComboBox;

            _documentViewerUC.TargetPathTextBox.Text = currentItem.SelectedItem?.ToString();
        }

        public string SelectedTargetItem { get; set; }

        /// <summary>
        /// Mirrors SourceListBox_SelectionChanged, but this pane fills the rename box only when the
        /// direction points from source to target.
        /// </summary>
        private void TargetListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TargetAreaActive = true;
            SourceAreaActive = false;
            var currentItem = sender as ListBox;
            if (currentItem != null)
            {
                if (currentItem.SelectedItem != null)
                {
                    TargetAreaActive = true;
                }

                else
                {
                    currentItem.SelectedItem = null;
                    SelectedTargetItem = null;
                }
            }
            else
            {
                TargetAreaActive = false;
                SelectedTargetItem = null;
            }

            if (TargetAreaActive && _sourceToTargetDirection)
            {
                var step = SelectedDirr(false);
                // A null step is sent to the file-name branch, which yields the last segment of
                // the current target path without its extension.
                if (step != null && IsDirectory(CurrentTargetPath + step))
                {
                    step = System.IO.Path.GetFileName(CurrentTargetPath + step);
                }
                else
                {
                    step = System.IO.Path.GetFileNameWithoutExtension(CurrentTargetPath + step);
                }

                if (System.IO.Path.GetFileName(_pathToFolderCommander) != step)
                    _documentViewerUC.RenameFileOrFolderTextBox.Text = step;
                else
                    _documentViewerUC.RenameFileOrFolderTextBox.Text = "";
            }
            else
            {
                _documentViewerUC.RenameFileOrFolderTextBox.Text = "";
            }
        }

        private void TargetListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var currentItem = sender as ListBox;

            if (currentItem.SelectedItem != null)
            {
                // Appending the entry name to the target path moves into a folder or, with
                // permission, opens a file through TargetPathTextBox_TextChanged.
                CurrentTargetPath += ((FileObject)currentItem.SelectedItem).Name.ToString();
            }

            TargetListBox_SelectionChanged(sender, null);
        }
        #endregion

        #region BUTTONS
        private void OrientationButton_Click(object sender, RoutedEventArgs e)
        {
            // The direction flag is inverted through the button's Tag, and the field is read back
            // from the Tag so both always agree.
            _documentViewerUC.OrientationButton.Tag = !_sourceToTargetDirection;
            _sourceToTargetDirection = (bool)_documentViewerUC.OrientationButton.Tag;

            // Clearing both selections raises their SelectionChanged handlers, which empty the
            // rename box, so no item chosen for the old direction stays selected.
            _documentViewerUC.SourceListBox.SelectedItem = null;
            _documentViewerUC.TargetListBox.SelectedItem = null;

            _documentViewerUC.MoveFile.Tag = _sourceToTargetDirection;
            ShowAimOrHide(_sourceToTargetDirection);
        }

        private void TargetListBox_GotFocus(object sender, RoutedEventArgs e)
        {
            ShowAimOrHide(_sourceToTargetDirection);
        }

        /// <summary>
        /// Static, so it reaches the controls only through the static _documentViewerUC reference.
        /// Each direction shows one of the two images and gives the path box beside it a 28-unit
        /// margin and a width 30 units smaller.
        /// </summary>
        private static void ShowAimOrHide(bool sourceToTargetDirection)
        {
            if (!sourceToTargetDirection)
            {
                _documentViewerUC.AimSourceImage.Visibility = Visibility.Visible;
                _documentViewerUC.TargetSourceImage.Visibility = Visibility.Collapsed;

                var newMargin = _documentViewerUC.SourcePathTextBox.Margin;
                newMargin.Right = 28;
                _documentViewerUC.SourcePathTextBox.Margin = newMargin;
                _documentViewerUC.SourcePathTextBox.MaxWidth = 343;

                var newMargin1 = _documentViewerUC.TargetPathShowTextBox.Margin;
                newMargin1.Left = 0;
                _documentViewerUC.TargetPathShowTextBox.Margin = newMargin1;
                _documentViewerUC.TargetPathShowTextBox.MaxWidth = 373;

            }
            else
            {
                _documentViewerUC.AimSourceImage.Visibility = Visibility.Collapsed;
                _documentViewerUC.TargetSourceImage.Visibility = Visibility.Visible;

                var newMargin = _documentViewerUC.SourcePathTextBox.Margin;
                newMargin.Right = 0;
                _documentViewerUC.SourcePathTextBox.Margin = newMargin;
                _documentViewerUC.SourcePathTextBox.MaxWidth = 373;

                var newMargin1 = _documentViewerUC.TargetPathShowTextBox.Margin;
                newMargin1.Left = 28;
                _documentViewerUC.TargetPathShowTextBox.Margin = newMargin1;
                _documentViewerUC.TargetPathShowTextBox.MaxWidth = 343;
            }
        }

        private void SourceListBox_GotFocus(object sender, RoutedEventArgs e)
        {
            ShowAimOrHide(_sourceToTargetDirection);
        }

        /// <summary>
        /// Returns the selected entry's name as a path suffix: a leading &lt;D&gt; is removed and a
        /// backslash is added when there is none. For example, &lt;D&gt;Sub becomes \Sub, and
        /// \report.txt stays as it is. When _isRemoveAddRename is false, it reads the pane the
        /// direction points from, which is the source for copying; when true, it reads the pane
        /// pointed to. It returns null when that pane has no selection.
        /// </summary>
        public string SelectedDir
        {
            get
            {
                System.Windows.Controls.ListBox lb = null;

                if (!_isRemoveAddRename)
                {
                    if (_sourceToTargetDirection)
                    {
                        lb = _documentViewerUC.SourceListBox;
                    }
                    else
                    {
                        lb = _documentViewerUC.TargetListBox;
                    }
                }
                else
                {
                    if (_sourceToTargetDirection)
                    {
                        lb = _documentViewerUC.TargetListBox;
                    }
                    else
                    {
                        lb = _documentViewerUC.SourceListBox;
                    }
                }

                if (lb.SelectedItem != null)
                {
                    var resul = ((FileObject)lb.SelectedItem).Name;
                    if (resul.ToString().StartsWith("<D>"))
                    {
                        if (!resul.ToString().Contains("\\"))
                            return "\\" + resul.ToString().Remove(0, 3);
                        else
                            return resul.ToString().Remove(0, 3);
                    }
                    else
                    {
                        if (!resul.ToString().Contains("\\"))
                            return "\\" + resul.ToString();
                        else
                            return resul.ToString();
                    }
                }
                else return null;
            }
            // Assignments are ignored; the value is always computed from the current selection.
            set { }
        }

        /// <summary>
        /// Same name handling as SelectedDir, but the caller chooses the list directly, regardless
        /// of direction or _isRemoveAddRename.
        /// </summary>
        public string SelectedDirr(bool isSourceActive)
        {
            System.Windows.Controls.ListBox lb = null;

            if (isSourceActive)
            {
                lb = _documentViewerUC.SourceListBox;
            }
            else
            {
                lb = _documentViewerUC.TargetListBox;
            }

            if (lb.SelectedItem != null)
            {
                var resul = ((FileObject)lb.SelectedItem).Name;
                if (((FileObject)lb.SelectedItem).Name.ToString().StartsWith("<D>"))
                {
                    if (!resul.ToString().Contains("\\"))
                        return "\\" + resul.ToString().Remove(0, 3);
                    else
                        return resul.ToString().Remove(0, 3);
                }
                else
                {
                    if (!resul.Contains("\\"))
                        return "\\" + resul.ToString();
                    else
                        return resul.ToString();
                }
            }
            else return null;
        }



        private void CopyFileButton_Click(object sender, RoutedEventArgs e)
        {
            // Resetting this flag makes SelectedDir read the pane the direction points from.
            _isRemoveAddRename = false;

            _documentViewerUC.ErrorMessageFileCommander.Text = string.Empty;

            var selectedItemStop = SelectedSourceItem;
            var selectedTargetItemStop = SelectedTargetItem;
            var sourcePathStop = CurrentSourcePath;
            var targetPathStop = CurrentTargetPath;

            ///////////////////FILE COPY
            var selectedDir = SelectedDir;
            if (!string.IsNullOrEmpty(selectedDir))
            {
                if (_sourceToTargetDirection)
                {
                    if (!string.IsNullOrEmpty(CurrentTargetPath))
                    {
                        // The same suffix is appended to both folders. For example, C:\Data plus
                        // \Sub is copied to D:\Work plus \Sub. Both panes are reloaded only when
                        // CopyDir reports success.
                        if (CopyDir(CurrentSourcePath + selectedDir, CurrentTargetPath + selectedDir))
                        {
                            TargetPathTextBox_TextChanged(sender, null);
                            SourcePathTextBox_TextChanged(sender, null);
                        }
                    }
                    else
                    {
                        _documentViewerUC.ErrorMessageFileCommander.Text = "TArget path is null";
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(CurrentSourcePath))
                    {
                        // In the reverse direction, the target pane's entry is copied into the
                        // source folder.
                        if (CopyDir(CurrentTargetPath + selectedDir, CurrentSourcePath + selectedDir))
                        {
                            TargetPathTextBox_TextChanged(sender, null);
                            SourcePathTextBox_TextChanged(sender, null);
                        }
                    }
                    else
                    {
                        _documentViewerUC.ErrorMessageFileCommander.Text = "TArget path is null";
                    }
                }
            }
            else
            {
                _documentViewerUC.ErrorMessageFileCommander.Text = "No selected file or folder. Select File or folder";
            }
        }
        #endregion
        private void ListView_DragEnter(object sender, System.Windows.DragEventArgs e)
        {
            // Only file drops from the shell are accepted, with the copy effect; other data keeps
            // the default drop effects.
            if (e.Data.GetDataPresent(DataFormats.FileDrop, false) == true)
            {
                e.Effects = DragDropEffects.Copy;
                e.Handled = true;
            }
        }

        #endregion
    }
}
