/*
 * Runs a two-pane file commander inside a WPF user control. A source and a target text box each
 * hold a folder path, and every change of that text reloads the matching list with the folder's
 * subfolders and files, newest first. An orientation toggle, held in static fields, decides two
 * things: which pane is the origin for copy and move, and which pane remove, rename and new folder
 * act on. SelectedDir reads that state to build the selected entry's relative name. File
 * operations join a pane path with that name, report most errors in ErrorMessageFileCommander, and
 * call both TextChanged handlers again to refresh the lists. Visited paths are stored in the
 * logged user's settings and shown in two history lists, and the last paths are restored on Loaded
 * and saved on Unloaded.
 */
namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelApplication
{
    using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
    using static Caldaria.WorkOrganizer.CommonLayout.Helpers.StringOperationHelper;
    using Caldaria.WorkOrganizer.CommonLayout.Models;
    using Caldaria.WorkOrganizer.UserInterface.Common;
    using Caldaria.WorkOrganizer.UserInterface.Common.UserControls.DocumentViewer;
    using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelApplication;
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Interaction logic for ApplicationManagerUC.xaml
    /// </summary>
    public partial class ApplicationManagerUC : UserControl
    {
        /// <summary>
        /// When true, the next path change is shown but not added to the path history. Drive
        /// selection, the return buttons and the desktop buttons set it; list selection and double
        /// click clear it. Because it is static, every instance of this control shares the same
        /// value.
        /// </summary>
        private static bool _comesFromReturn = false;
        //True is directio to target on the right side
        private static bool _sourceToTargetDirection = true;

        /// <summary>
        /// Chooses which list SelectedDir reads. It is false for copy and move, which read the
        /// origin pane, and true for remove, rename and new folder, which read the pane the
        /// direction points at. Each button handler sets it before reading SelectedDir.
        /// </summary>
        private static bool _isRemoveAddRename = false;

        /// <summary>
        /// Toggled by the source history button. While it is true, both file lists are 111 units
        /// shorter to make room for the history list. Because it is static, the state outlives a
        /// single control instance.
        /// </summary>
        private static bool _showLastSelectedPathButton = false;
        /// <summary>
        /// The same state for the target history button. When both panels are shown, each file list
        /// is 222 units shorter.
        /// </summary>
        private static bool _showLastSelectedPathButtonRight = false;

        /// <summary>
        /// Reference to this instance for the static ShowAimOrHide. It is assigned at the end of
        /// the constructor, so it is still null while InitializeFolderCommander runs.
        /// </summary>
        private ApplicationManagerUC _applicationMAngerUC = null;
        /// <summary>
        /// View model that supplies the logged user and its settings, the database updater and the
        /// log; it is also the DataContext.
        /// </summary>
        private IApplicationManagerVM _applicationManagerVM = null;
        /// <summary>
        /// Backing store for both DirSource and DirTarget, so it holds whichever list was assigned
        /// last.
        /// </summary>
        private FileObject[] dir;
        private object _documentViewerUC;

        /// <summary>
        /// Compared with the current target path in ReturnTargetPath and with the proposed rename
        /// name in both selection handlers.
        /// </summary>
        private string _pathToFolderCommander = "";

        /// <summary>
        /// Set by the list selection handlers to record which pane was used last; a selection in
        /// one pane clears the other pane's flag.
        /// </summary>
        private bool SourceAreaActive = false;
        private bool TargetAreaActive = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationManagerUC" /> class.
        /// </summary>
        public ApplicationManagerUC(IApplicationManagerVM applicationManagerVM)
        {
            this.InitializeComponent();
            this.DataContext = applicationManagerVM;
            _applicationManagerVM = applicationManagerVM;

            // Fills the drives, sets the default source-to-target layout and loads both history
            // lists. It reads CurrentLoggedUser from the view model, so _applicationManagerVM has
            // to be assigned before this call.
            this.InitializeFolderCommander(string.Empty);
            _applicationMAngerUC = this;
        }

        private void InitializeFolderCommander(string pathToFolderCommander)
        {
            // Each call to LoadDrives builds a new array, so the two combo boxes don't share one
            // items source.
            this.DriveSourceComboBox.ItemsSource = this.LoadDrives();
            this.DriveTargetComboBox.ItemsSource = this.LoadDrives();
            // OrientationButton.Tag starts with the static direction value;
            // OrientationButton_Click flips both of them together.
            this.OrientationButton.Tag = _sourceToTargetDirection;

            // Applies the source-to-target layout on the source side: the target icon is shown,
            // and the source box gets no right margin and a maximum width of 523.
            this.AimSourceImage.Visibility = Visibility.Hidden;
            this.TargetSourceImage.Visibility = Visibility.Visible;
            this.SourcePathTextBox.Margin = new Thickness(left: SourcePathTextBox.Margin.Left, right: 0, top: SourcePathTextBox.Margin.Top, bottom: SourcePathTextBox.Margin.Bottom);
            this.SourcePathTextBox.MaxWidth = (521 + 2);

            this.SourceLastSelectedPathsListBox.Visibility = Visibility.Hidden;
            TargetLastSelectedPathsListBox.Visibility = Visibility.Hidden;
            // Items are cleared here and again inside the two initializers, which rebuild them
            // from the user settings.
            this.SourceLastSelectedPathsListBox.Items.Clear();
            this.TargetLastSelectedPathsListBox.Items.Clear();
            this.InitializeLastSelectedPaths();
            this.InitializeLastSelectedPathsTarget();
        }

        /// <summary>
        /// Show last selected paths
        /// </summary>
        private void InitializeLastSelectedPaths()
        {
            this.SourceLastSelectedPathsListBox.Items.Clear();

            UserSettings userSettings = _applicationManagerVM.CurrentLoggedUser.GetUserSettings();
            List<string> selectedList = userSettings.CommanderSelectedPathsList;
            // List.Reverse reorders the stored list in place, so its last entry is shown at the
            // top. A null or empty list leaves the box empty.
            selectedList?.Reverse();
            if (selectedList != null && selectedList.Count > 0)
            {
                foreach (string path in selectedList)
                {
                    this.SourceLastSelectedPathsListBox.Items.Add(path);
                }
            }
        }

        /// <summary>
        /// Mirror of InitializeLastSelectedPaths for the target history list. It reads
        /// CommanderRightSelectedPathsList and also shows it in reversed order.
        /// </summary>
        private void InitializeLastSelectedPathsTarget()
        {
            this.TargetLastSelectedPathsListBox.Items.Clear();
            UserSettings userSettings = _applicationManagerVM.CurrentLoggedUser.GetUserSettings();
            List<string> selectedList = userSettings.CommanderRightSelectedPathsList;
            selectedList?.Reverse();
            if (selectedList != null && selectedList.Count > 0)
            {
                foreach (string path in selectedList)
                {
                    this.TargetLastSelectedPathsListBox.Items.Add(path);
                }
            }
        }

        /// <summary>
        /// Runs on every edit of the source path, and also when file operations and the refresh
        /// button call it directly with null arguments. It always reloads the source list. Unless
        /// _comesFromReturn is set, it then records an existing folder or file path in the source
        /// history, stores it as the last source path and writes the user to the database.
        /// </summary>
        private void SourcePathTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // An empty path clears the drive selection. If a drive was selected, this raises
            // DriveSourceComboBox_SelectionChanged, which sets _comesFromReturn.
            if (string.IsNullOrEmpty(this.CurrentSourcePath))
            {
                this.DriveSourceComboBox.SelectedItem = null;
            }

            // The list is cleared before DirSource is assigned because the DirSource setter only
            // adds items. A path that can't be listed leaves the list empty.
            this.SourceListBox.Items.Clear();
            this.DirSource = this.GetLoadDir(this.CurrentSourcePath);
            if (!_comesFromReturn)
                if (!string.IsNullOrEmpty(this.CurrentSourcePath) && (Directory.Exists(this.CurrentSourcePath) || File.Exists(this.CurrentSourcePath)))
                {
                    UserSettings userSettings = _applicationManagerVM.CurrentLoggedUser.GetUserSettings();
                    if (userSettings?.CommanderSelectedPathsList == null) userSettings.CommanderSelectedPathsList = new List<string>();
                    // Only the first 66 stored entries are kept, so after a new path is added the
                    // list holds at most 67.
                    List<string> selectedPathsList = userSettings?.CommanderSelectedPathsList.Take(66).ToList();
                    if (!selectedPathsList.Contains(this.CurrentSourcePath))
                    {
                        // Reverse, add, reverse puts the new path first: [A, B] becomes [B, A],
                        // then [B, A, C], then [C, B, A]. InitializeLastSelectedPaths reverses the
                        // list again for display, so a new path appears last in the box.
                        selectedPathsList.Reverse();
                        selectedPathsList.Add(this.CurrentSourcePath);
                        selectedPathsList.Reverse();
                        userSettings.CommanderSelectedPathsList = selectedPathsList;
                        userSettings.LastSelectredSourcePath = this.CurrentSourcePath;
                        _applicationManagerVM.CurrentLoggedUser.SetUserSettings(userSettings);
                        _applicationManagerVM.ManageDatabase.UpdateUser(_applicationManagerVM.CurrentLoggedUser);
                        InitializeLastSelectedPaths();
                    }
                    else
                    {
                        // A path already in the list moves to the end: [C, B, A] with B becomes
                        // [C, A, B], which the display then shows at the top.
                        selectedPathsList.Remove(this.CurrentSourcePath);
                        selectedPathsList.Add(this.CurrentSourcePath);
                        userSettings.CommanderSelectedPathsList = selectedPathsList;
                        userSettings.LastSelectredSourcePath = this.CurrentSourcePath;
                        _applicationManagerVM.CurrentLoggedUser.SetUserSettings(userSettings);
                        _applicationManagerVM.ManageDatabase.UpdateUser(_applicationManagerVM.CurrentLoggedUser);
                        InitializeLastSelectedPaths();
                    }
                }
        }

        /// <summary>
        /// Only drives that report IsReady are listed, so, for example, a drive with no medium is
        /// left out. DriveInfo.ToString gives the drive name, such as "C:\", which LoadPath accepts
        /// because it is longer than two characters.
        /// </summary>
        internal string[] LoadDrives()
        {
            List<string> strings = new List<string>();
            System.IO.DriveInfo[] drives = System.IO.DriveInfo.GetDrives();
            foreach (var drive in drives)
            {
                if (drive.IsReady)
                {
                    strings.Add(drive.ToString());
                }
            }

            return strings.ToArray();
        }

        /// <summary>
        /// Reads and writes the source text box, so setting this property raises
        /// SourcePathTextBox_TextChanged and reloads the list.
        /// </summary>
        public string CurrentSourcePath
        {
            get
            {
                return this.SourcePathTextBox.Text;
            }

            set
            {
                // A value containing "<D>" has three characters removed at its first "<", so
                // "C:\Work<D>\Docs" becomes "C:\Work\Docs". Any other value is written as is.
                if (value != null && value.Contains("<D>"))
                {
                    int indexOf = value.IndexOf("<");
                    this.SourcePathTextBox.Text = value.Remove(indexOf, 3);
                }
                else
                {
                    this.SourcePathTextBox.Text = value;
                    // The first assignment has already raised TextChanged with the file path, so
                    // LoadPath hands that file to the shell before the box moves to the file's
                    // folder. This is how a double click on a file both opens the file and shows
                    // its folder.
                    if (System.IO.File.Exists(value))
                    {
                        this.SourcePathTextBox.Text = System.IO.Path.GetDirectoryName(value);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the selected drive into the target path box, not the source box, and sets
        /// _comesFromReturn so the drive root isn't added to history. A cleared selection writes
        /// null, which empties the box.
        /// </summary>
        private void DriveSourceComboBox111_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _comesFromReturn = true;
            ComboBox cmb = sender as ComboBox;
            this.TargetPathTextBox.Text = cmb.SelectedItem?.ToString();
        }

        /// <summary>
        /// Selecting a drive loads its root in the source pane without recording it in history;
        /// clearing the selection empties the path.
        /// </summary>
        private void DriveSourceComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _comesFromReturn = true;
            ComboBox cmb = sender as ComboBox;
            this.SourcePathTextBox.Text = cmb.SelectedItem?.ToString();
        }

        /// <summary>
        /// Wraps LoadPath and turns three failures into null: a failed shell start
        /// (Win32Exception), an InvalidOperationException and an access denial. The Dir setters
        /// treat null as an empty list. Other exceptions, such as an IOException from an unreadable
        /// drive, are not caught here.
        /// </summary>
        private FileObject[] GetLoadDir(object currentPath, bool showProcess = true)
        {
            try
            {
                return this.LoadPath(currentPath.ToString(), showProcess);
            }
            catch (System.ComponentModel.Win32Exception)
            {
                return null;
            }
            catch (InvalidOperationException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }

        /// <summary>
        /// Lists a folder's subfolders and files together as FileObjects, sorted by last write time
        /// with the newest first. Entries whose time can't be read get a null date and sort after
        /// dated ones under the default nullable ordering. Paths of two characters or fewer, such
        /// as "C:", are never listed.
        /// </summary>
        internal FileObject[] LoadPath(string path, bool showProcess = true)
        {
            if (Directory.Exists(path) && path.Length > 2)
            {
                // A failure while listing the folder itself, such as UnauthorizedAccessException,
                // leaves the method; the reads for single entries below swallow their own errors.
                string[] directories = Directory.GetDirectories(path);
                string[] files = Directory.GetFiles(path);

                List<FileObject> fileObjects = new List<FileObject>();
                foreach (string dirName in directories)
                {
                    DateTime? modifiedTime = null;

                    try
                    {
                        modifiedTime = File.GetLastWriteTime(dirName);
                    }
                    catch { }

                    // The name is the path minus its parent, so it keeps the leading separator:
                    // "C:\Work\Docs" gives "\Docs". At a drive root, "C:\Docs" gives "Docs",
                    // because the parent "C:\" already ends in a separator. SelectedDir and
                    // SelectedDirr add the missing separator back.
                    fileObjects.Add(new FileObject(dirName.Remove(0, Path.GetDirectoryName(dirName).Length), true, null, modifiedTime, ""));
                }

                foreach (string f in files)
                {
                    DateTime? modifiedTime = null;

                    try
                    {
                        modifiedTime = File.GetLastWriteTime(f);
                    }
                    catch { }

                    // The size text is FormatSize's result followed by the size in whole
                    // kilobytes. For 5000 bytes, 5000 >> 10 = 4, so " (4KB)" is appended. Below
                    // 1024 bytes the brackets stay empty.
                    string sizeText = "";
                    try
                    {
                        FileInfo fi = new FileInfo(f);
                        if (fi.Exists)
                        {
                            sizeText = FileSizeFormatter.FormatSize(fi.Length);
                            var text = string.Empty;
                            if (fi.Length >= (0x1 << 10))
                                text = string.Format("{0}KB", fi.Length >> 10);
                            sizeText += " (" + text + ")";
                        }
                    }
                    catch { }

                    fileObjects.Add(new FileObject(f.Remove(0, Path.GetDirectoryName(f).Length), false, this.GetFileType(f), modifiedTime, sizeText));
                }

                return fileObjects?.OrderByDescending(x => x.ModifiedDate)?.ToArray();
            }
            else
            {
                // The non-short-circuit & still evaluates both operands. An existing file path
                // longer than two characters is handed to the shell to open.
                if (path.Length > 2 & showProcess && File.Exists(path))
                    Process.Start(path);
                // The warning is logged whenever showProcess is false and the path couldn't be
                // listed, whether or not the path was a file.
                if (!showProcess)
                {
                    _applicationManagerVM.Log.Warning("You can not open application in target area. You need permissions", true);
                }
                return null;
            }
        }

        /// <summary>
        /// The type depends only on the extension, which Path.GetExtension returns with its leading
        /// dot; Helper.GetFileType receives that extension and null.
        /// </summary>
        private FileType? GetFileType(string f)
        {
            string ex = System.IO.Path.GetExtension(f);
            return Helper.GetFileType(ex, null);
        }

        /// <summary>
        /// Gets or sets the entries shown in the source list
        /// </summary>
        public FileObject[] DirSource
        {
            get
            {
                return this.dir;
            }

            set
            {
                // Assigning adds every entry to SourceListBox without clearing it first, so
                // callers clear the list before assigning; null adds nothing. The value lands in
                // the shared dir field, which DirTarget also writes.
                this.dir = value;
                if (this.dir != null)
                {
                    foreach (FileObject item in this.dir)
                    {
                        this.SourceListBox.Items.Add((object)item);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the entries shown in the target list
        /// </summary>
        public FileObject[] DirTarget
        {
            get
            {
                return this.dir;
            }

            set
            {
                // Adds every entry to TargetListBox without clearing it, and overwrites the same
                // dir field that DirSource uses.
                this.dir = value;
                if (this.dir != null)
                {
                    foreach (FileObject item in this.dir)
                    {
                        this.TargetListBox.Items.Add((object)item);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the source pane to its parent folder. The selection handler runs first with the
        /// button as sender, which clears the selection state and resets _comesFromReturn to false.
        /// The flag is then set to true so the parent folder isn't recorded in history. At a drive
        /// root the path becomes empty.
        /// </summary>
        private void ReturnSourcePathButton_Click(object sender, RoutedEventArgs e)
        {
            this.SourceListBox_SelectionChanged(sender, null);

            _comesFromReturn = true;
            this.CurrentSourcePath = this.GetReturnPath(this.CurrentSourcePath);
        }

        /// <summary>
        /// Returns null when Path.GetDirectoryName rejects the path, and assigning null empties the
        /// source box.
        /// </summary>
        private string GetReturnPath(object path)
        {
            try
            {
                return this.ReturnPath(path.ToString());
            }
            catch (ArgumentException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }

        /// <summary>
        /// Gives the parent folder: "C:\Work\Docs" becomes "C:\Work". A root such as "C:\" has no
        /// parent and gives an empty string.
        /// </summary>
        internal string ReturnPath(string path)
        {
            if (System.IO.Path.GetDirectoryName(path) == null)
                return "";

            return System.IO.Path.GetDirectoryName(path);
        }

        public string SelectedSourceItem { get; set; }

        /// <summary>
        /// Marks the source pane as active. When the direction runs from target to source, it also
        /// fills the rename box with the selected entry's name, since rename then acts on the
        /// source pane. A folder keeps its full name and a file loses its extension: "\report.txt"
        /// gives "report", and RenameDir adds the extension back.
        /// </summary>
        private void SourceListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clears _comesFromReturn so the next path change made by browsing is recorded in
            // history.
            _comesFromReturn = false;

            TargetAreaActive = false;
            SourceAreaActive = true;
            ListBox listBox = sender as ListBox;
            // A sender that isn't a ListBox, such as the return button, takes the else branch,
            // which marks the source pane inactive and clears SelectedSourceItem.
            if (listBox != null)
            {
                if (listBox.SelectedItem != null)
                {
                    SourceAreaActive = true;
                }
                else
                {
                    listBox.SelectedItem = null;
                    SelectedSourceItem = null;
                }
            }
            else
            {
                SelectedSourceItem = null;
                SourceAreaActive = false;
            }

            if (SourceAreaActive && !_sourceToTargetDirection)
            {
                string selectedName = SelectedDirr(true);
                if (Directory.Exists(this.CurrentSourcePath + selectedName))
                {
                    selectedName = Path.GetFileName(this.CurrentSourcePath + selectedName);
                }
                else
                {
                    selectedName = Path.GetFileNameWithoutExtension(this.CurrentSourcePath + selectedName);
                }

                // A name equal to the last part of _pathToFolderCommander leaves the rename box
                // empty.
                if (System.IO.Path.GetFileName(_pathToFolderCommander) != selectedName)
                    this.RenameFileOrFolderTextBox.Text = selectedName;
                else
                    this.RenameFileOrFolderTextBox.Text = "";
            }
            else
            {
                RenameFileOrFolderTextBox.Text = "";
            }
        }

        /// <summary>
        /// Appends the selected entry's name to the current path: "C:\Work" plus "\Docs" gives
        /// "C:\Work\Docs", and "C:\" plus "Docs" gives "C:\Docs". For a folder this opens it in the
        /// pane; for a file, the path setter opens the file and then shows its folder. The
        /// selection handler runs again afterwards to update the rename box.
        /// </summary>
        private void SourceListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _comesFromReturn = false;
            ListBox listBox = sender as ListBox;
            if (listBox.SelectedItem != null)
            {
                this.CurrentSourcePath = this.CurrentSourcePath + ((FileObject)listBox.SelectedItem).Name.ToString();
            }

            this.SourceListBox_SelectionChanged(sender, null);
        }

        /// <summary>
        /// Applies the same "&lt;D&gt;" and file-to-folder conversion as CurrentSourcePath to the
        /// target box; every assignment raises TargetPathTextBox_TextChanged.
        /// </summary>
        public string CurrentTargetPath
        {
            get
            {
                return this.TargetPathTextBox.Text;
            }

            set
            {
                if (value != null && value.Contains("<D>"))
                {
                    int indexOf = value.IndexOf("<");
                    this.TargetPathTextBox.Text = value.Remove(indexOf, 3);
                }
                else
                {
                    this.TargetPathTextBox.Text = value;
                    if (System.IO.File.Exists(value))
                    {
                        this.TargetPathTextBox.Text = System.IO.Path.GetDirectoryName(value);
                    }
                }
            }
        }

        /// <summary>
        /// Target counterpart of SourcePathTextBox_TextChanged, storing into
        /// CommanderRightSelectedPathsList and LastSelectredTArgetPath. Unlike the source side, any
        /// non-empty path is recorded, even one that doesn't exist on disk.
        /// </summary>
        private void TargetPathTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(CurrentTargetPath))
            {
                this.DriveTargetComboBox.SelectedItem = null;
            }

            this.TargetListBox.Items.Clear();
            this.DirTarget = this.GetLoadDir(this.CurrentTargetPath);
            if (!_comesFromReturn)
                if (!string.IsNullOrEmpty(this.CurrentTargetPath))
                {
                    UserSettings userSettings = _applicationManagerVM.CurrentLoggedUser.GetUserSettings();
                    if (userSettings?.CommanderRightSelectedPathsList == null) userSettings.CommanderRightSelectedPathsList = new List<string>();
                    // Uses the same trimming to 66 entries and the same reverse-add-reverse and
                    // move-to-end steps as the source history.
                    List<string> selectedPathsList = userSettings?.CommanderRightSelectedPathsList?.Take(66).ToList();
                    if (selectedPathsList != null)
                        if (!selectedPathsList.Contains(this.CurrentTargetPath))
                        {
                            selectedPathsList.Reverse();
                            selectedPathsList.Add(this.CurrentTargetPath);
                            selectedPathsList.Reverse();
                            userSettings.CommanderRightSelectedPathsList = selectedPathsList;
                            userSettings.LastSelectredTArgetPath = this.CurrentTargetPath;
                            _applicationManagerVM.CurrentLoggedUser.SetUserSettings(userSettings);
                            _applicationManagerVM.ManageDatabase.UpdateUser(_applicationManagerVM.CurrentLoggedUser);
                            InitializeLastSelectedPathsTarget();
                        }
                        else
                        {
                            selectedPathsList.Remove(this.CurrentTargetPath);
                            selectedPathsList.Add(this.CurrentTargetPath);
                            userSettings.CommanderRightSelectedPathsList = selectedPathsList;
                            userSettings.LastSelectredTArgetPath = this.CurrentTargetPath;
                            _applicationManagerVM.CurrentLoggedUser.SetUserSettings(userSettings);
                            _applicationManagerVM.ManageDatabase.UpdateUser(_applicationManagerVM.CurrentLoggedUser);
                            InitializeLastSelectedPathsTarget();
                        }
                }
        }

        /// <summary>
        /// Moves the target pane to its parent. It uses the same call order as the source return
        /// button, so the parent folder isn't recorded.
        /// </summary>
        private void ReturnTargetPathButton_Click(object sender, RoutedEventArgs e)
        {
            this.TargetListBox_SelectionChanged(sender, null);
            _comesFromReturn = true;
            this.CurrentTargetPath = this.GetReturnTargetPath(this.CurrentTargetPath);
        }

        /// <summary>
        /// Returns null on ArgumentException or UnauthorizedAccessException, and assigning null
        /// empties the target box.
        /// </summary>
        private string GetReturnTargetPath(object path)
        {
            try
            {
                return this.ReturnTargetPath(path.ToString());
            }
            catch (ArgumentException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }

        /// <summary>
        /// Works like ReturnPath, except that a path equal to _pathToFolderCommander is returned
        /// unchanged, so the return button stays in that folder.
        /// </summary>
        internal string ReturnTargetPath(string path)
        {
            if (System.IO.Path.GetDirectoryName(path) == null)
                return "";
            else
            {
                if (path == _pathToFolderCommander)
                {
                    return path;
                }
                string dirName = Path.GetDirectoryName(path);
                return dirName;
            }
        }

        /// <summary>
        /// Loads the chosen drive's root in the target pane without recording it in history; a
        /// cleared selection empties the target path.
        /// </summary>
        private void DriveTargetComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _comesFromReturn = true;
            ComboBox cmb = sender as ComboBox;
            this.TargetPathTextBox.Text = cmb.SelectedItem?.ToString();
        }

        public string SelectedTargetItem { get; set; }

        /// <summary>
        /// Mirror of SourceListBox_SelectionChanged for the target pane. It marks the target pane
        /// as active and fills the rename box when the direction is source to target, which is the
        /// case where rename acts on the target pane.
        /// </summary>
        private void TargetListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _comesFromReturn = false;
            TargetAreaActive = true;
            SourceAreaActive = false;

            ListBox listBox = sender as ListBox;
            if (listBox != null)
            {
                if (listBox.SelectedItem != null)
                {
                    TargetAreaActive = true;
                }
                else
                {
                    listBox.SelectedItem = null;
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
                // A selected entry's combined path has to exist, because IsDirectory reads its
                // attributes with File.GetAttributes.
                string selectedName = SelectedDirr(false);
                // Without a selection, selectedName is null and the name is taken from the current path
                // itself.
                if (selectedName != null && IsDirectory(this.CurrentTargetPath + selectedName))
                {
                    selectedName = Path.GetFileName(this.CurrentTargetPath + selectedName);
                }
                else
                {
                    selectedName = Path.GetFileNameWithoutExtension(this.CurrentTargetPath + selectedName);
                }

                if (System.IO.Path.GetFileName(_pathToFolderCommander) != selectedName)
                    this.RenameFileOrFolderTextBox.Text = selectedName;
                else
                    this.RenameFileOrFolderTextBox.Text = "";
            }
            else
            {
                RenameFileOrFolderTextBox.Text = "";
            }
        }

        /// <summary>
        /// Opens the selected folder in the target pane, or hands a selected file to the shell, by
        /// appending the entry's name to the current target path.
        /// </summary>
        private void TargetListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _comesFromReturn = false;
            ListBox listBox = sender as ListBox;
            if (listBox.SelectedItem != null)
            {
                this.CurrentTargetPath = this.CurrentTargetPath + ((FileObject)listBox.SelectedItem).Name.ToString();
            }

            this.TargetListBox_SelectionChanged(sender, null);
        }

        /// <summary>
        /// Flips the direction and stores it in OrientationButton.Tag, the static field and
        /// MoveFile.Tag. Clearing both selections raises the selection handlers for any list that
        /// had a selection. The icons and path box widths are then updated for the new direction.
        /// </summary>
        private void OrientationButton_Click(object sender, RoutedEventArgs e)
        {
            // The Tag is written first and the static field then copied from it, so both hold the
            // new value: true becomes false and false becomes true.
            this.OrientationButton.Tag = !_sourceToTargetDirection;
            _sourceToTargetDirection = (bool)this.OrientationButton.Tag;
            this.SourceListBox.SelectedItem = null;
            this.TargetListBox.SelectedItem = null;

            this.MoveFile.Tag = (bool)this.OrientationButton.Tag;

            ShowAimOrHide(_sourceToTargetDirection, _applicationMAngerUC);
        }

        /// <summary>
        /// Reapplies the direction layout when the list gains focus, using _applicationMAngerUC,
        /// which the constructor has set by then.
        /// </summary>
        private void TargetListBox_GotFocus(object sender, RoutedEventArgs e)
        {
            ShowAimOrHide(_sourceToTargetDirection, _applicationMAngerUC);
        }

        /// <summary>
        /// Switches the layout of the given instance by direction. From target to source, the aim
        /// icon is shown, the source box gets a right margin of 28 and a maximum width of 493, and
        /// the target box gets no left margin and a width of 523. From source to target, these
        /// settings are swapped. Only margins, widths and icon visibility change.
        /// </summary>
        private static void ShowAimOrHide(bool sourceToTargetDirection, ApplicationManagerUC applicationMAngerUC)
        {
            if (!sourceToTargetDirection)
            {
                applicationMAngerUC.AimSourceImage.Visibility = Visibility.Visible;
                applicationMAngerUC.TargetSourceImage.Visibility = Visibility.Hidden;
                applicationMAngerUC.SourcePathTextBox.Margin = new Thickness(left: applicationMAngerUC.SourcePathTextBox.Margin.Left, right: 28, top: applicationMAngerUC.SourcePathTextBox.Margin.Top, bottom: applicationMAngerUC.SourcePathTextBox.Margin.Bottom);
                applicationMAngerUC.SourcePathTextBox.MaxWidth = 493;
                applicationMAngerUC.TargetPathTextBox.Margin = new Thickness(left: 0, right: applicationMAngerUC.TargetPathTextBox.Margin.Right, top: applicationMAngerUC.TargetPathTextBox.Margin.Top, bottom: applicationMAngerUC.TargetPathTextBox.Margin.Bottom);
                applicationMAngerUC.TargetPathTextBox.MaxWidth = (521 + 2);
            }
            else
            {
                applicationMAngerUC.AimSourceImage.Visibility = Visibility.Hidden;
                applicationMAngerUC.TargetSourceImage.Visibility = Visibility.Visible;
                applicationMAngerUC.SourcePathTextBox.Margin = new Thickness(left: applicationMAngerUC.SourcePathTextBox.Margin.Left, right: 0, top: applicationMAngerUC.SourcePathTextBox.Margin.Top, bottom: applicationMAngerUC.SourcePathTextBox.Margin.Bottom);
                applicationMAngerUC.SourcePathTextBox.MaxWidth = (521 + 2);
                applicationMAngerUC.TargetPathTextBox.Margin = new Thickness(left: 28, right: applicationMAngerUC.TargetPathTextBox.Margin.Right, top: applicationMAngerUC.TargetPathTextBox.Margin.Top, bottom: applicationMAngerUC.TargetPathTextBox.Margin.Bottom);
                applicationMAngerUC.TargetPathTextBox.MaxWidth = 493;
            }
        }

        /// <summary>
        /// Same layout refresh as TargetListBox_GotFocus, raised by the source list.
        /// </summary>
        private void SourceListBox_GotFocus(object sender, RoutedEventArgs e)
        {
            ShowAimOrHide(_sourceToTargetDirection, _applicationMAngerUC);
        }


        /// <summary>
        /// Returns the selected entry of one list as a name starting with a single separator, or
        /// null when nothing is selected. The list depends on _sourceToTargetDirection and
        /// _isRemoveAddRename. With the flag false, for copy and move, the origin list is read;
        /// with the flag true, for remove, rename and new folder, the other list is read. Assigning
        /// this property does nothing.
        /// </summary>
        public string SelectedDir
        {
            set
            {

            }
            get
            {
                ListBox lisBoxFile = null;
                if (!_isRemoveAddRename)
                {
                    if (_sourceToTargetDirection)
                    {
                        lisBoxFile = this.SourceListBox;
                    }
                    else
                    {
                        lisBoxFile = this.TargetListBox;
                    }
                }
                else
                {
                    if (_sourceToTargetDirection)
                    {
                        lisBoxFile = this.TargetListBox;
                    }
                    else
                    {
                        lisBoxFile = this.SourceListBox;
                    }
                }
                // A leading "<D>" is stripped, and a separator is added when the name has none. So
                // "<D>Docs" gives "\Docs", "\report.txt" stays as is, and "report.txt" gives
                // "\report.txt". Callers append the result directly to a pane path.
                if (lisBoxFile.SelectedItem != null)
                {
                    string fileDir = ((FileObject)lisBoxFile.SelectedItem).Name;
                    if (fileDir.ToString().StartsWith("<D>"))
                    {
                        if (!fileDir.ToString().Contains("\\"))
                            return "\\" + fileDir.ToString().Remove(0, 3);
                        else
                            return fileDir.ToString().Remove(0, 3);
                    }
                    else
                        if (!fileDir.ToString().Contains("\\"))
                        return "\\" + fileDir.ToString();
                    else
                        return fileDir.ToString();
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Uses the same name handling as SelectedDir, but the argument picks the list: true reads
        /// SourceListBox and false reads TargetListBox. The selection handlers use it to fill the
        /// rename box.
        /// </summary>
        public string SelectedDirr(bool isSourceActive)
        {
            ListBox lisBoxFile = null;
            if (isSourceActive)
            {
                lisBoxFile = this.SourceListBox;
            }
            else
            {
                lisBoxFile = this.TargetListBox;
            }
            if (lisBoxFile.SelectedItem != null)
            {
                string fileDir = ((FileObject)lisBoxFile.SelectedItem).Name;
                if (((FileObject)lisBoxFile.SelectedItem).Name.ToString().StartsWith("<D>"))
                {
                    if (!fileDir.ToString().Contains("\\"))
                        return "\\" + fileDir.ToString().Remove(0, 3);
                    else
                        return fileDir.ToString().Remove(0, 3);
                }
                else
                    if (!fileDir.Contains("\\"))
                    return "\\" + fileDir.ToString();
                else
                    return fileDir.ToString();
            }
            else
                return null;
        }

        /// <summary>
        /// Copies the selected entry from the origin pane to the same name in the other pane. With
        /// source "C:\A", target "D:\B" and selection "\x.txt", CopyDir copies "C:\A\x.txt" to
        /// "D:\B\x.txt". The flag is cleared before SelectedDir is read so that the origin list is
        /// used.
        /// </summary>
        private void CopyFileButton_Click(object sender, RoutedEventArgs e)
        {
            _isRemoveAddRename = false;
            this.ErrorMessageFileCommander.Text = string.Empty;
            string selectedSourceItem = this.SelectedSourceItem;
            string selectedTargetItem = this.SelectedTargetItem;
            string sourcePath = this.CurrentSourcePath;
            string targetPath = this.CurrentTargetPath;
            string dir = this.SelectedDir;
            if (!string.IsNullOrEmpty(dir))
            {
                if (_sourceToTargetDirection)
                {
                    if (!string.IsNullOrEmpty(this.CurrentTargetPath))
                    {
                        if (this.CopyDir(this.CurrentSourcePath + dir, this.CurrentTargetPath + dir))
                        {
                            // Calling the handlers reloads both lists; while _comesFromReturn is
                            // false they also record the current paths in history again.
                            this.TargetPathTextBox_TextChanged(sender, null);
                            this.SourcePathTextBox_TextChanged(sender, null);
                        }
                    }
                    else
                    {
                        this.ErrorMessageFileCommander.Text = "TArget path is null";
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(this.CurrentSourcePath))
                    {
                        if (this.CopyDir(this.CurrentTargetPath + dir, this.CurrentSourcePath + dir))
                        {
                            this.TargetPathTextBox_TextChanged(sender, null);
                            this.SourcePathTextBox_TextChanged(sender, null);
                        }
                    }
                    else
                    {
                        this.ErrorMessageFileCommander.Text = "TArget path is null";
                    }
                }
            }
            else
            {
                this.ErrorMessageFileCommander.Text = "No selected file or folder. Select File or folder";
            }
        }

        /// <summary>
        /// Accepts only file drops and shows them as a copy; any other data keeps the default
        /// effect and leaves the event unhandled.
        /// </summary>
        private void ListView_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop, false) == true)
            {
                e.Effects = DragDropEffects.Copy;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Copies each dropped file or folder into the destination pane's folder under its own
        /// name, so "E:\in\a.txt" dropped with target "D:\B" goes to "D:\B\a.txt". Only a ListView
        /// sender is handled, and both panes reload after every successful item.
        /// </summary>
        private void ListView_Drop(object sender, DragEventArgs e)
        {
            _isRemoveAddRename = false;
            this.ErrorMessageFileCommander.Text = string.Empty;
            if (sender is ListView)
            {
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (files == null) return;
                foreach (var item in files)
                {
                    string filename = Path.GetFileName(item);
                    if (_sourceToTargetDirection)
                    {
                        if (!string.IsNullOrEmpty(this.CurrentTargetPath))
                        {
                            if (this.CopyDir(item, Path.Combine(this.CurrentTargetPath, filename)))
                            {
                                this.TargetPathTextBox_TextChanged(sender, null);
                                this.SourcePathTextBox_TextChanged(sender, null);
                            }
                        }
                        else
                        {
                            this.ErrorMessageFileCommander.Text = "TArget path is null";
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(this.CurrentSourcePath))
                        {
                            if (this.CopyDir(item, Path.Combine(this.CurrentSourcePath, filename)))
                            {
                                this.TargetPathTextBox_TextChanged(sender, null);
                                this.SourcePathTextBox_TextChanged(sender, null);
                            }
                        }
                        else
                        {
                            this.ErrorMessageFileCommander.Text = "TArget path is null";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pastes into the destination pane's folder. A clipboard image is saved as a new PNG, and
        /// each entry of a file drop list is copied by CopyDir under its own name. Both kinds are
        /// handled when both are present. The panes reload only after successful file copies, not
        /// after an image is saved.
        /// </summary>
        private void PasteFromClipboardButton_Click(object sender, RoutedEventArgs e)
        {
            _isRemoveAddRename = false;
            this.ErrorMessageFileCommander.Text = string.Empty;
            if (_sourceToTargetDirection)
            {
                if (!string.IsNullOrEmpty(this.CurrentTargetPath))
                {
                    BitmapSource im = null;
                    if (Clipboard.ContainsImage())
                    {
                        im = Clipboard.GetImage();
                        // A fresh GUID for every paste keeps image names from clashing with
                        // existing files in the folder.
                        string filename = Guid.NewGuid().ToString() + ".png";
                        string filenameWithPath = Path.Combine(this.CurrentTargetPath, filename);
                        try
                        {
                            SaveClipboardImageToFile(im, filenameWithPath);
                        }
                        catch (Exception ex)
                        {
                            this.ErrorMessageFileCommander.Text = ex.Message;
                        }
                    }

                    StringCollection fileDrops = null;
                    if (Clipboard.ContainsFileDropList())
                    {
                        fileDrops = Clipboard.GetFileDropList();
                        foreach (string source in fileDrops)
                        {
                            string extensions = Path.GetExtension(source);
                            string filename = Path.GetFileName(source);
                            if (this.CopyDir(source, Path.Combine(this.CurrentTargetPath, filename)))
                            {
                                this.TargetPathTextBox_TextChanged(sender, null);
                                this.SourcePathTextBox_TextChanged(sender, null);
                            }
                        }
                    }
                }
                else
                {
                    this.ErrorMessageFileCommander.Text = "TArget path is null";
                }
            }
            else
            {
                // Runs the same steps with the source pane as the destination when the direction
                // is reversed.
                if (!string.IsNullOrEmpty(this.CurrentSourcePath))
                {
                    BitmapSource im = null;
                    if (Clipboard.ContainsImage())
                    {
                        im = Clipboard.GetImage();
                        string filename = Guid.NewGuid().ToString() + ".png";
                        string filenameWithPath = Path.Combine(this.CurrentSourcePath, filename);
                        try
                        {
                            SaveClipboardImageToFile(im, filenameWithPath);
                        }
                        catch (Exception ex)
                        {
                            this.ErrorMessageFileCommander.Text = ex.Message;
                        }
                    }

                    StringCollection fileDrops = null;
                    if (Clipboard.ContainsFileDropList())
                    {
                        fileDrops = Clipboard.GetFileDropList();
                        foreach (string source in fileDrops)
                        {
                            string extensions = Path.GetExtension(source);
                            string filename = Path.GetFileName(source);
                            if (this.CopyDir(source, Path.Combine(this.CurrentSourcePath, filename)))
                            {
                                this.TargetPathTextBox_TextChanged(sender, null);
                                this.SourcePathTextBox_TextChanged(sender, null);
                            }
                        }
                    }
                }
                else
                {
                    this.ErrorMessageFileCommander.Text = "TArget path is null";
                }
            }
        }

        /// <summary>
        /// Encodes the bitmap as a single-frame PNG. FileMode.Create replaces an existing file, and
        /// exceptions reach the caller, which shows their message.
        /// </summary>
        public static void SaveClipboardImageToFile(BitmapSource image, string filePath)
        {
            using (FileStream fileStream = new FileStream(filePath, FileMode.Create))
            {
                BitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(image));
                encoder.Save(fileStream);
            }
        }

        /// <summary>
        /// Copies a whole folder tree or a single file and asks before overwriting. A true result
        /// tells the caller to reload the panes. It comes after a copy, a declined overwrite, a
        /// same-path message or an error caught during the retry. False comes with a message when
        /// the first attempt throws UnauthorizedAccessException or ArgumentException.
        /// </summary>
        internal bool CopyDir(string sourceDir, string targetDir)
        {
            this.ErrorMessageFileCommander.Text = string.Empty;
            try
            {
                // A path that isn't an existing folder takes the file branch.
                if (Directory.Exists(sourceDir))
                {
                    try
                    {
                        DirectoryCopy(sourceDir, targetDir, true);
                        _applicationManagerVM.Log.Info("Directory was copied", true);
                    }
                    catch (System.IO.IOException)
                    {
                        try
                        {
                            // An IOException here can mean the source and target are the same
                            // folder, or that a file already exists in the target; DirectoryCopy
                            // may already have copied some files before it failed. The same-path
                            // case only shows a message.
                            if (IsSamePath(sourceDir, targetDir))
                            {
                                this.ErrorMessageFileCommander.Text = "The directory " + sourceDir + " can not be copied. Try again later. Maybe You try to copy to the same source ";
                                return true;
                            }
                            MessageBoxResult result = MessageBox.Show("The directory " + sourceDir + " exists already. Do You want to overwrite?", "", MessageBoxButton.YesNo);
                            if (result == MessageBoxResult.Yes)
                            {
                                // Answering Yes deletes the whole target folder, including any
                                // partial copy, and copies the tree again from the start.
                                Directory.Delete(targetDir, true);
                                DirectoryCopy(sourceDir, targetDir, true);
                                _applicationManagerVM.Log.Info("Dirrectory was copied", true);
                            }
                        }
                        catch (UnauthorizedAccessException Ex)
                        {
                            this.ErrorMessageFileCommander.Text = Ex.Message;
                        }
                        catch (ArgumentException ex)
                        {
                            this.ErrorMessageFileCommander.Text = ex.Message;
                        }
                        catch (Exception)
                        {
                            this.ErrorMessageFileCommander.Text = "The directory " + sourceDir + " can not be copied. Try again later. Maybe You try to copy to the same source ";
                        }
                    }
                }
                else
                {
                    try
                    {
                        // File.Copy without overwrite throws IOException when the target exists,
                        // which leads to the prompt; on Yes the copy runs again with overwrite on.
                        File.Copy(sourceDir, targetDir);
                        _applicationManagerVM.Log.Info("File was copied", true);
                    }
                    catch (System.IO.IOException)
                    {
                        try
                        {
                            MessageBoxResult result = MessageBox.Show("The file " + sourceDir + " exists already. Do You want to overwrite?", "", MessageBoxButton.YesNo);
                            if (result == MessageBoxResult.Yes)
                            {
                                File.Copy(sourceDir, targetDir, true);
                                _applicationManagerVM.Log.Info("File was copied", true);
                            }
                        }
                        catch (UnauthorizedAccessException Ex)
                        {
                            this.ErrorMessageFileCommander.Text = Ex.Message;
                        }
                        catch (ArgumentException ex)
                        {
                            this.ErrorMessageFileCommander.Text = ex.Message;
                        }
                        catch (Exception)
                        {
                            this.ErrorMessageFileCommander.Text = "The file " + sourceDir + " can not be copied. Try again later. Maybe You try to copy to the same source ";
                        }
                    }
                }
                return true;
            }
            catch (System.IO.IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException Ex)
            {
                this.ErrorMessageFileCommander.Text = Ex.Message;
                return false;
            }
            catch (ArgumentException ex)
            {
                this.ErrorMessageFileCommander.Text = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Rebuilds a folder tree recursively. It creates the destination if needed, copies this
        /// level's files without overwriting, then recurses into each subfolder when copySubDirs is
        /// true. An existing file with the same name throws IOException and stops the copy, leaving
        /// the files already copied in place. The subfolder list is read before the destination is
        /// created.
        /// </summary>
        private static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            DirectoryInfo[] dirs = dir.GetDirectories();
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                string temppath = Path.Combine(destDirName, file.Name);
                file.CopyTo(temppath, false);
            }

            if (copySubDirs)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = Path.Combine(destDirName, subdir.Name);
                    DirectoryCopy(subdir.FullName, temppath, copySubDirs);
                }
            }
        }

        /// <summary>
        /// Moves the selected entry of the origin pane to the same name in the other pane. It reads
        /// the selection with the flag cleared, as CopyFileButton_Click does, and reloads both
        /// panes when MoveDir returns true.
        /// </summary>
        private void MoveFile_Click(object sender, RoutedEventArgs e)
        {
            _isRemoveAddRename = false;

            this.ErrorMessageFileCommander.Text = string.Empty;
            string selectedSourceItem = this.SelectedSourceItem;
            string selectedTargetItem = this.SelectedTargetItem;
            string sourcePath = this.CurrentSourcePath;
            string targetPath = this.CurrentTargetPath;
            string dir = this.SelectedDir;
            if (!string.IsNullOrEmpty(dir))
            {
                if (_sourceToTargetDirection)
                {
                    if (!string.IsNullOrEmpty(this.CurrentTargetPath))
                    {
                        if (this.MoveDir(this.CurrentSourcePath + dir, this.CurrentTargetPath + dir))
                        {
                            this.TargetPathTextBox_TextChanged(sender, null);
                            this.SourcePathTextBox_TextChanged(sender, null);
                        }
                    }
                    else
                    {
                        this.ErrorMessageFileCommander.Text = "TArget path is null";
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(this.CurrentSourcePath))
                    {
                        if (this.MoveDir(this.CurrentTargetPath + dir, this.CurrentSourcePath + dir))
                        {
                            this.TargetPathTextBox_TextChanged(sender, null);
                            this.SourcePathTextBox_TextChanged(sender, null);
                        }
                    }
                    else
                    {
                        this.ErrorMessageFileCommander.Text = "TArget path is null";
                    }
                }
            }
            else
            {
                this.ErrorMessageFileCommander.Text = "No selected file or folder. Select File or folder";
            }
        }

        /// <summary>
        /// Moves a folder or a file and asks before overwriting; the return values follow the same
        /// rules as CopyDir. Directory.Move works only within one volume, so a folder moving to a
        /// different root is copied with DirectoryCopy and the source deleted afterwards. For
        /// example, "C:\A" to "D:\A" takes the copy path because "C:\" differs from "D:\".
        /// </summary>
        internal bool MoveDir(string sourceDir, string targetDir)
        {
            try
            {
                this.ErrorMessageFileCommander.Text = string.Empty;
                if (Directory.Exists(sourceDir))
                {
                    //check  if on the same volume, only than you can move
                    try
                    {
                        if (Directory.GetDirectoryRoot(sourceDir) == Directory.GetDirectoryRoot(targetDir))
                        {
                            Directory.Move(sourceDir, targetDir);

                        }
                        else
                        {
                            DirectoryCopy(sourceDir, targetDir, true);
                            Directory.Delete(sourceDir, true);
                        }

                    }
                    catch (System.IO.IOException)
                    {
                        try
                        {
                            // The same-path check comes first, so moving a folder onto itself only
                            // shows a message and never reaches the deletes below.
                            if (IsSamePath(sourceDir, targetDir))
                            {
                                this.ErrorMessageFileCommander.Text = "The directory " + sourceDir + " can not be moved. Try again later. Maybe You try to copy to the same source ";
                                return true;
                            }
                            MessageBoxResult result = MessageBox.Show("The direcory " + sourceDir + " exists already. Do You want to overwrite?", "", MessageBoxButton.YesNo);
                            if (result == MessageBoxResult.Yes)
                            {
                                // Overwriting deletes the target folder, copies the source tree
                                // and then deletes the source, even when both are on the same
                                // volume.
                                Directory.Delete(targetDir, true);
                                DirectoryCopy(sourceDir, targetDir, true);
                                Directory.Delete(sourceDir, true);
                                _applicationManagerVM.Log.Info("File was moved", true);
                            }
                        }
                        catch (UnauthorizedAccessException Ex)
                        {
                            this.ErrorMessageFileCommander.Text = Ex.Message;
                        }
                        catch (ArgumentException ex)
                        {
                            this.ErrorMessageFileCommander.Text = ex.Message;
                        }
                        catch (Exception)
                        {
                            this.ErrorMessageFileCommander.Text = "The directory " + sourceDir + " can not be moved. Try again later. Maybe You try to copy to the same source ";
                        }
                    }
                }
                else
                {
                    try
                    {
                        // File.Move throws IOException when the target exists; on Yes the target
                        // is deleted first and the move is repeated.
                        File.Move(sourceDir, targetDir);
                        _applicationManagerVM.Log.Info("File was moved", true);
                    }
                    catch (System.IO.IOException)
                    {
                        try
                        {
                            MessageBoxResult result = MessageBox.Show("The file " + sourceDir + " exists already. Do You want to overwrite?", "", MessageBoxButton.YesNo);
                            if (result == MessageBoxResult.Yes)
                            {
                                File.Delete(targetDir);
                                File.Move(sourceDir, targetDir);
                                _applicationManagerVM.Log.Info("File was moved", true);
                            }
                        }
                        catch (UnauthorizedAccessException Ex)
                        {
                            this.ErrorMessageFileCommander.Text = Ex.Message;
                        }
                        catch (ArgumentException ex)
                        {
                            this.ErrorMessageFileCommander.Text = ex.Message;
                        }
                        catch (Exception)
                        {
                            this.ErrorMessageFileCommander.Text = "The file " + sourceDir + " can not be moved. Try again later. Maybe You try to copy to the same source ";
                        }
                    }
                }
                return true;
            }
            catch (System.IO.IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException Ex)
            {
                this.ErrorMessageFileCommander.Text = Ex.Message;
                return false;
            }
            catch (ArgumentException ex)
            {
                this.ErrorMessageFileCommander.Text = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Deletes the selected entry of the pane the direction points at. With the flag set,
        /// SelectedDir reads TargetListBox in source-to-target direction, and the path is built
        /// from CurrentTargetPath. This handler asks for no confirmation.
        /// </summary>
        private void RemoveFile_Click(object sender, RoutedEventArgs e)
        {
            _isRemoveAddRename = true;

            this.ErrorMessageFileCommander.Text = string.Empty;
            string selectedSourceItem = this.SelectedSourceItem;
            string selectedTargetItem = this.SelectedTargetItem;
            string sourcePath = this.CurrentSourcePath;
            string targetPath = this.CurrentTargetPath;
            string dir = this.SelectedDir;
            if (!string.IsNullOrEmpty(dir))
            {
                if (_sourceToTargetDirection)
                {
                    if (!string.IsNullOrEmpty(this.CurrentTargetPath))
                    {
                        if (this.RemoveDir(this.CurrentTargetPath + dir))
                        {
                            this.TargetPathTextBox_TextChanged(sender, null);
                            this.SourcePathTextBox_TextChanged(sender, null);
                        }
                    }
                    else
                    {
                        this.ErrorMessageFileCommander.Text = "Target path is null";
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(this.CurrentSourcePath))
                    {
                        if (this.RemoveDir(this.CurrentSourcePath + dir))
                        {
                            this.TargetPathTextBox_TextChanged(sender, null);
                            this.SourcePathTextBox_TextChanged(sender, null);
                        }
                    }
                    else
                    {
                        this.ErrorMessageFileCommander.Text = "Target path is null";
                    }
                }
            }
            else
            {
                this.ErrorMessageFileCommander.Text = "No selected file or folder. Select File or folder";
            }
        }

        /// <summary>
        /// Deletes a folder with all its contents, or a single file. A path that exists as neither
        /// goes to File.Delete, which doesn't throw when only the file is missing, so the result is
        /// still true. I/O, access and argument errors set the message and return false.
        /// </summary>
        internal bool RemoveDir(string dir)
        {
            try
            {
                if (Directory.Exists(dir))
                {
                    Directory.Delete(dir, true);
                }
                else
                {
                    File.Delete(dir);
                }

                return true;
            }
            catch (System.IO.IOException Ex)
            {
                this.ErrorMessageFileCommander.Text = Ex.Message;
                return false;
            }
            catch (UnauthorizedAccessException Ex)
            {
                this.ErrorMessageFileCommander.Text = Ex.Message;
                return false;
            }
            catch (ArgumentException ex)
            {
                this.ErrorMessageFileCommander.Text = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Creates a folder in the destination pane's folder, named by the trimmed text of
        /// AddNewFolderNameTextBox, and then reloads both panes. An empty name, an existing folder
        /// or an empty pane path only sets a message. In source-to-target direction the name is
        /// joined with a backslash; in the reverse direction Path.Combine is used.
        /// </summary>
        private void AddNewFolder_Click(object sender, RoutedEventArgs e)
        {
            _isRemoveAddRename = true;
            this.ErrorMessageFileCommander.Text = string.Empty;
            string dir = this.SelectedDir;
            if (_sourceToTargetDirection)
            {
                if (!string.IsNullOrEmpty(this.CurrentTargetPath))
                {
                    string newFolder = AddNewFolderNameTextBox.Text.Trim();
                    if (!string.IsNullOrEmpty(newFolder))
                    {
                        string path = this.CurrentTargetPath + "\\" + newFolder;
                        if (!System.IO.Directory.Exists(path))
                        {
                            try
                            {
                                System.IO.Directory.CreateDirectory(path);
                            }
                            catch (Exception ex)
                            {
                                this.ErrorMessageFileCommander.Text = ex.Message;
                                return;
                            }
                            this.TargetPathTextBox_TextChanged(sender, null);
                            this.SourcePathTextBox_TextChanged(sender, null);
                            this.AddNewFolderNameTextBox.Text = string.Empty;
                        }
                        else
                        {
                            this.ErrorMessageFileCommander.Text = "Directory with the name exist yet";
                        }
                    }
                    else
                    {
                        this.ErrorMessageFileCommander.Text = "The name of the folder is empty";
                    }
                }
                else
                {
                    this.ErrorMessageFileCommander.Text = "Target path is null";
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(this.CurrentSourcePath))
                {
                    string newFolder = AddNewFolderNameTextBox.Text.Trim();
                    if (!string.IsNullOrEmpty(newFolder))
                    {
                        string path;
                        try
                        {
                            // Path.Combine can throw ArgumentException for the given name; the
                            // message is shown and no folder is created.
                            path = Path.Combine(this.CurrentSourcePath ?? "", newFolder);
                        }
                        catch (ArgumentException ex)
                        {
                            this.ErrorMessageFileCommander.Text = ex.Message;
                            return;
                        }
                        if (!Directory.Exists(path))
                        {
                            try
                            {
                                Directory.CreateDirectory(path);
                            }
                            catch (Exception ex)
                            {
                                this.ErrorMessageFileCommander.Text = ex.Message;
                                return;
                            }
                            this.TargetPathTextBox_TextChanged(sender, null);
                            this.SourcePathTextBox_TextChanged(sender, null);
                        }
                        else
                        {
                            this.ErrorMessageFileCommander.Text = "Directory with the name exist yet";
                        }
                    }
                    else
                    {
                        this.ErrorMessageFileCommander.Text = "The name of the folder is empty";
                    }
                }
                else
                {
                    this.ErrorMessageFileCommander.Text = "Target path is null";
                }
            }
        }

        /// <summary>
        /// Renames the selected entry in the pane the direction points at to the trimmed text of
        /// RenameFileOrFolderTextBox, which the selection handlers prefill. With target "D:\B",
        /// selection "\a.txt" and new name "b", RenameDir moves "D:\B\a.txt" to "D:\B\b" plus the
        /// original extension.
        /// </summary>
        private void RenameFileOrFolder_Click(object sender, RoutedEventArgs e)
        {
            _isRemoveAddRename = true;
            this.ErrorMessageFileCommander.Text = string.Empty;
            string selectedSourceItem = this.SelectedSourceItem;
            string selectedTargetItem = this.SelectedTargetItem;
            string sourcePath = this.CurrentSourcePath;
            string targetPath = this.CurrentTargetPath;
            string dir = this.SelectedDir;
            if (!string.IsNullOrEmpty(dir))
            {
                if (_sourceToTargetDirection)
                {
                    if (!string.IsNullOrEmpty(this.CurrentTargetPath))
                    {
                        string newName = RenameFileOrFolderTextBox.Text.Trim();
                        if (!string.IsNullOrEmpty(newName))
                        {
                            if (this.RenameDir(this.CurrentTargetPath + dir, this.CurrentTargetPath + "\\" + newName))
                            {
                                this.TargetPathTextBox_TextChanged(sender, null);
                                this.SourcePathTextBox_TextChanged(sender, null);
                            }
                        }
                        else
                        {
                            this.ErrorMessageFileCommander.Text = "The new name of the folder is empty";
                        }
                    }
                    else
                    {
                        this.ErrorMessageFileCommander.Text = "Target path is null";
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(this.CurrentSourcePath))
                    {
                        string newName = RenameFileOrFolderTextBox.Text.Trim();
                        if (!string.IsNullOrEmpty(newName))
                        {
                            if (this.RenameDir(this.CurrentSourcePath + dir, this.CurrentSourcePath + "\\" + newName))
                            {
                                this.TargetPathTextBox_TextChanged(sender, null);
                                this.SourcePathTextBox_TextChanged(sender, null);
                            }
                        }
                        else
                        {
                            this.ErrorMessageFileCommander.Text = "The new name of the folder is empty";
                        }
                    }
                    else
                    {
                        this.ErrorMessageFileCommander.Text = "Target path is null";
                    }
                }
            }
            else
            {
                this.ErrorMessageFileCommander.Text = "No selected file or folder. Select File or folder";
            }
        }

        /// <summary>
        /// A folder moves to the new name as given, but a file keeps its original extension
        /// appended to newName. So "report.txt" renamed to "summary" becomes "summary.txt", while a
        /// name typed as "summary.txt" becomes "summary.txt.txt". A missing original makes
        /// IsDirectory throw FileNotFoundException, which shows the IOException message.
        /// </summary>
        public bool RenameDir(string originalName, string newName)
        {
            try
            {
                if (IsDirectory(originalName))
                {
                    // CreateDirectory on a folder that already exists does nothing, so the move
                    // below still sees the original folder.
                    Directory.CreateDirectory(originalName);
                    Directory.Move(originalName, newName);
                    return true;
                }
                else
                {
                    string name = Path.GetDirectoryName(originalName);
                    string extension = Path.GetExtension(originalName);
                    File.Move(originalName, newName + extension);
                    return true;
                }
            }
            catch (System.IO.IOException)
            {
                this.ErrorMessageFileCommander.Text = "Can not rename the folder or path maybe it exists yet";
                return false;
            }
            catch (Exception Ex)
            {
                this.ErrorMessageFileCommander.Text = Ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Reads the attributes of an existing path and tests the Directory flag;
        /// File.GetAttributes throws when the path is missing.
        /// </summary>
        private static bool IsDirectory(string path)
        {
            FileAttributes attributes = File.GetAttributes(path);

            return (attributes & FileAttributes.Directory) == FileAttributes.Directory;
        }

        /// <summary>
        /// Compares full paths without trailing backslashes and ignoring case, so "C:\Work\" and
        /// "c:\work" are equal. Relative paths resolve against the current directory.
        /// </summary>
        private static bool IsSamePath(string first, string second)
        {
            return string.Equals(Path.GetFullPath(first).TrimEnd('\\'), Path.GetFullPath(second).TrimEnd('\\'), StringComparison.OrdinalIgnoreCase);
        }

        #region open pathes on Id
        /// <summary>
        /// Shows an open-file dialog on a new STA thread, which the Win32 dialog needs, starting in
        /// the target folder. The path is read into a local on the UI thread first, because WPF
        /// controls can't be read from another thread.
        /// </summary>
        private void OpenTargetFolderButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string initializedFolderToOpen = CurrentTargetPath;
                var ts = new ThreadStart(() => { OpenFolder(initializedFolderToOpen); });
                Thread thread = new Thread(ts);
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
            }
            catch (Exception ex)
            {
                _applicationManagerVM.Log.Warning("Can not open folder try later", true);
            }
        }

        /// <summary>
        /// Does the same as OpenTargetFolderButton_Click, starting in the source folder.
        /// </summary>
        private void OpenFolderButton_Click(object sender, RoutedEventArgs e)
        {
            string initializedFolderToOpen = CurrentSourcePath;

            try
            {
                var ts = new ThreadStart(() => { OpenFolder(initializedFolderToOpen); });
                Thread thread = new Thread(ts);
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
            }
            catch (Exception ex)
            {
                _applicationManagerVM.Log.Warning("Can not open folder try later", true);
            }
        }
        /// <summary>
        /// Open the file
        /// </summary>
        public void OpenFolder(string initializedFolderToOpen)
        {
            // Shows an open-file dialog starting in the given folder, then starts the chosen file
            // as a process with the file's folder as working directory. WaitForExit blocks the
            // calling thread, which is the background thread when the buttons call this, until
            // that process ends. Failures to start are ignored; other failures are logged as a
            // warning.
            try
            {
                Microsoft.Win32.OpenFileDialog openFileDlg = new Microsoft.Win32.OpenFileDialog();
                openFileDlg.InitialDirectory = initializedFolderToOpen ?? "";
                if (openFileDlg.ShowDialog() == true)
                {
                    var imagePath = openFileDlg.FileName;

                    try
                    {
                        var filename = Path.GetFileName(imagePath);
                        var rootPath = Path.GetDirectoryName(imagePath);
                        Process process = new Process();
                        process.StartInfo = new ProcessStartInfo();
                        process.StartInfo.FileName = filename ?? "";
                        process.StartInfo.WorkingDirectory = rootPath ?? "";
                        process.Start();
                        process.WaitForExit();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                _applicationManagerVM.Log.Warning("Can not open folder try later", true);
            }
        }
        #endregion

        #region  refresh path


        /// <summary>
        /// Reloads the source list by running its TextChanged handler again, which may also record
        /// the path in history.
        /// </summary>
        private void RefreshFolderSourceButton_Click(object sender, RoutedEventArgs e)
        {
            this.SourcePathTextBox_TextChanged(sender, null);
        }

        /// <summary>
        /// Reloads the target list through its TextChanged handler, with the same history side
        /// effect.
        /// </summary>
        private void RefreshFolderTargetButton_Click(object sender, RoutedEventArgs e)
        {
            this.TargetPathTextBox_TextChanged(sender, null);
        }

        #endregion

        #region  go to desktop

        /// <summary>
        /// Sets the flag before clearing the drive selection. Clearing it can raise
        /// DriveSourceComboBox_SelectionChanged, which empties the box; the desktop path is then
        /// written and loaded without entering history.
        /// </summary>
        private void GoToDesktopButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _comesFromReturn = true;
                this.DriveSourceComboBox.SelectedItem = null;
                this.SourcePathTextBox.Text = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            }
            catch (Exception ex)
            {
                _applicationManagerVM.Log.Warning("Can not go to desktop. Try later", true);
            }
        }

        /// <summary>
        /// Does the same for the target pane: it clears the drive selection, then loads the desktop
        /// path without recording it.
        /// </summary>
        private void GoToDesktopTargetButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _comesFromReturn = true;
                this.DriveTargetComboBox.SelectedItem = null;
                this.TargetPathTextBox.Text = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            }
            catch (Exception ex)
            {
                _applicationManagerVM.Log.Warning("Can not go to desktop. Try later", true);

            }
        }
        #endregion

        #region Show last selected pathes



        /// <summary>
        /// Toggles the source history list. Showing it shrinks both file lists by 111 and hiding it
        /// grows them back, so the heights return to normal only when each show is paired with a
        /// hide. The button's Tag holds the opposite of the list's visibility.
        /// </summary>
        private void ShowLastSelectedPathButton_Click(object sender, RoutedEventArgs e)
        {
            _showLastSelectedPathButton = !_showLastSelectedPathButton;
            if (_showLastSelectedPathButton)
            {
                this.SourceListBox.Height = this.SourceListBox.Height - 111;
                this.TargetListBox.Height = this.TargetListBox.Height - 111;

                this.SourceLastSelectedPathsListBox.Visibility = Visibility.Visible;
                this.ShowLastSelectedPathButton.Tag = false;
            }
            else
            {
                this.SourceListBox.Height = this.SourceListBox.Height + 111;
                this.TargetListBox.Height = this.TargetListBox.Height + 111;

                this.SourceLastSelectedPathsListBox.Visibility = Visibility.Hidden;
                this.ShowLastSelectedPathButton.Tag = true;
            }
        }

        /// <summary>
        /// Performs the same toggle for the target history list, and it also resizes both file
        /// lists.
        /// </summary>
        private void ShowLastSelectedTargetPathButton_Click(object sender, RoutedEventArgs e)
        {
            _showLastSelectedPathButtonRight = !_showLastSelectedPathButtonRight;
            if (_showLastSelectedPathButtonRight)
            {
                this.SourceListBox.Height = this.SourceListBox.Height - 111;
                this.TargetListBox.Height = this.TargetListBox.Height - 111;

                TargetLastSelectedPathsListBox.Visibility = Visibility.Visible;
                this.ShowLastSelectedTargetPathButton.Tag = false;
            }
            else
            {
                this.SourceListBox.Height = this.SourceListBox.Height + 111;
                this.TargetListBox.Height = this.TargetListBox.Height + 111;

                TargetLastSelectedPathsListBox.Visibility = Visibility.Hidden;
                this.ShowLastSelectedTargetPathButton.Tag = true;
            }
        }

        /// <summary>
        /// Loads the clicked history path into the source pane. It doesn't change _comesFromReturn
        /// itself, so whether TextChanged records the path again depends on the flag's current
        /// value. If a drive was selected, clearing it first raises the combo handler, which sets
        /// the flag.
        /// </summary>
        private void SourceLastSelectedPathsListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var senders = sender as ListBox;
                this.DriveSourceComboBox.SelectedItem = null;
                if (senders != null && senders.SelectedItem != null)
                    this.SourcePathTextBox.Text = senders.SelectedItem.ToString();
            }
            catch (Exception ex)
            {
                _applicationManagerVM.Log.Warning("Can not change source application manager. Try later", true);
            }
        }

        /// <summary>
        /// Loads the clicked history path into the target pane, following the same rules as the
        /// source history list.
        /// </summary>
        private void TargetLastSelectedPathsListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var senders = sender as ListBox;
                this.DriveTargetComboBox.SelectedItem = null;
                if (senders != null && senders.SelectedItem != null)
                    this.TargetPathTextBox.Text = senders.SelectedItem.ToString();
            }
            catch (Exception ex)
            {
                _applicationManagerVM.Log.Warning("Can not change target application manager. Try later", true);
            }
        }
        #endregion



        #region Load and Unload
        /// <summary>
        /// Reloads the logged user from the database, blocking the UI thread on the Result of
        /// GetUserAsync. It then opens the last saved source and target paths, or the desktop when
        /// none is saved. Both the path property and the text box are set, and any failure is only
        /// logged.
        /// </summary>
        private void DocumentViewerUCName_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                _applicationManagerVM.CurrentLoggedUser = _applicationManagerVM.ManageDatabase.GetUserAsync(_applicationManagerVM.CurrentLoggedUser.ID, true).Result;
                UserSettings settings = _applicationManagerVM.CurrentLoggedUser.GetUserSettings();
                if (!string.IsNullOrEmpty(settings.LastSelectredSourcePath))
                {
                    this.CurrentSourcePath = settings.LastSelectredSourcePath;
                    this.SourcePathTextBox.Text = settings.LastSelectredSourcePath;
                }
                else
                {
                    this.CurrentSourcePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                    this.SourcePathTextBox.Text = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                }

                if (!string.IsNullOrEmpty(settings.LastSelectredTArgetPath))
                {
                    this.CurrentTargetPath = settings.LastSelectredTArgetPath;
                    this.TargetPathTextBox.Text = settings.LastSelectredTArgetPath;
                }
                else
                {
                    this.TargetPathTextBox.Text = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                    this.CurrentTargetPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                }
            }
            catch (Exception ex)
            {
                _applicationManagerVM.Log.Warning("Can not load application manager. Try later", true);
            }
        }

        /// <summary>
        /// Saves the current text of both path boxes as the last paths and writes the user to the
        /// database, so Loaded can restore them next time. Failures are logged rather than shown.
        /// </summary>
        private void DocumentViewerUCName_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                UserSettings settings = _applicationManagerVM.CurrentLoggedUser.GetUserSettings();
                settings.LastSelectredSourcePath = this.SourcePathTextBox.Text;
                settings.LastSelectredTArgetPath = this.TargetPathTextBox.Text;
                _applicationManagerVM.CurrentLoggedUser.SetUserSettings(settings);
                _applicationManagerVM.ManageDatabase.UpdateUser(_applicationManagerVM.CurrentLoggedUser);
            }
            catch (Exception ex)
            {
                _applicationManagerVM.Log.Warning("Can not unload application manager. Try later", true);
            }
        }
        #endregion
    }
}
