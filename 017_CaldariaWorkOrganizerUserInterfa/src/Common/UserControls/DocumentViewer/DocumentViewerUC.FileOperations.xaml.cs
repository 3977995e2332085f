/*
 * Runs the file-commander part of the document viewer control, together with the opinion-poll
 * form. Click, drop and paste handlers read the current pane paths and SelectedDir. They call
 * CopyDir, MoveDir, RemoveDir or RenameDir, and after a success refresh both panes by calling
 * TargetPathTextBox_TextChanged and SourcePathTextBox_TextChanged with a null event argument.
 * _sourceToTargetDirection chooses which pane is the destination, and _isRemoveAddRename records
 * which kind of command ran last. Failures are mostly reported as text in
 * ErrorMessageFileCommander, and overwrites are confirmed through a Yes/No message box. The
 * opinion-poll part fills and resets the poll form, switching between the list and the add/edit
 * group boxes.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Linq;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using System.Collections.Specialized;
using Caldaria.WorkOrganizer.BusinessLayout;
using MvvmDialogs;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Autofac;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using Caldaria.WorkOrganizer.UserInterface.Models.OpinionPoll;
using System.Windows.Markup;
using Microsoft.Web.WebView2.Core;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.DocumentViewer
{
    #region Copy Document
    /// <summary>
    /// Interaction logic for DocumentViewerUC.xaml
    /// </summary>
    public partial class DocumentViewerUC : UserControl
    {
        /// <summary>
        /// Encodes the bitmap as a single-frame PNG. FileMode.Create replaces any existing file at
        /// filePath. Encoder or IO exceptions propagate to the caller; the paste handler catches
        /// them and shows the message. The using block closes the stream even when Save throws.
        /// </summary>
        public static void SaveClipboardImageToFile(BitmapSource image, string filePath)
        {
            // The stream is opened before encoding, so a failed encode can leave an empty or
            // partial file behind.
            using (var fileStream = new FileStream(filePath, FileMode.Create))
            {
                BitmapEncoder encoder = new PngBitmapEncoder();

                // BitmapFrame.Create wraps the clipboard bitmap as the one frame the PNG encoder
                // writes.
                encoder.Frames.Add(BitmapFrame.Create(image));
                encoder.Save(fileStream);
            }
        }

        /// <summary>
        /// Copies a directory tree, or a single file, from sourceDir to targetDir, which are full
        /// paths including the item name. It returns true whenever the outer try completes: after a
        /// successful copy, after the user answers No to the overwrite prompt, and after a failed
        /// overwrite attempt whose message was already shown. It returns false when the first copy
        /// throws UnauthorizedAccessException or ArgumentException. Exception types not caught here
        /// reach the caller. Callers refresh the panes only on true.
        /// </summary>
        internal bool CopyDir(string sourceDir, string targetDir)
        {
            //если файл или директория скопировались то вернуть true иначе false
            _documentViewerUC.ErrorMessageFileCommander.Text = string.Empty;
            try
            {
                // Anything that is not an existing directory is treated as a file, including a
                // path that does not exist; File.Copy then throws.
                if (Directory.Exists(sourceDir))//значит это директория
                {
                    try
                    {
                        // DirectoryCopy never overwrites files, so an existing file in the target
                        // raises IOException, which leads to the overwrite prompt below. Files
                        // copied before that point stay in the target.
                        DirectoryCopy(sourceDir, targetDir, true);
                        _log.Info("Directory was copied", true);
                    }
                    catch (IOException ex)
                    {
                        try
                        {
                            MessageBoxResult question = MessageBox.Show("The directory " + sourceDir + " exists already. Do You want to overwrite?", "", MessageBoxButton.YesNo);
                            // The comparison uses full paths, trailing backslashes removed and
                            // case ignored. This stops the delete-then-copy from running when
                            // source and target are the same folder, because deleting the target
                            // would then delete the source. Example: "C:\Docs\" and "c:\docs"
                            // compare equal, so nothing is deleted or copied.
                            if (question == MessageBoxResult.Yes && !string.Equals(Path.GetFullPath(sourceDir).TrimEnd('\\'), Path.GetFullPath(targetDir).TrimEnd('\\'), StringComparison.OrdinalIgnoreCase))
                            {
                                // The target tree is deleted first so that the second
                                // DirectoryCopy starts from an empty folder and does not hit the
                                // same existing-file IOException.
                                Directory.Delete(targetDir, true);
                                DirectoryCopy(sourceDir, targetDir, true);
                                _log.Info("Dirrectory was copied", true);
                            }
                        }
                        catch (UnauthorizedAccessException ex1)
                        {
                            _documentViewerUC.ErrorMessageFileCommander.Text = ex1.Message;
                        }
                        catch (ArgumentException ex1)
                        {
                            _documentViewerUC.ErrorMessageFileCommander.Text = ex1.Message;
                        }
                        catch (Exception ex1)
                        {
                            // Catches every other failure of the overwrite attempt, including a
                            // second IOException, so none of them escapes this method.
                            ErrorMessageFileCommander.Text = "The directory " + sourceDir + " can not be copied. Try again later. Maybe You try to copy to the same source ";
                        }
                    }
                }
                else//значит это файл
                {
                    try
                    {
                        // Without the overwrite flag File.Copy throws IOException when targetDir
                        // already exists, which is what triggers the prompt.
                        File.Copy(sourceDir, targetDir);
                        _log.Info("File was copied", true);
                    }
                    catch (IOException ex)
                    {
                        try
                        {
                            MessageBoxResult question = MessageBox.Show("The file " + sourceDir + " exists already. Do You want to overwrite?", "", MessageBoxButton.YesNo);
                            if (question == MessageBoxResult.Yes)
                            {
                                // Copying a file onto its own path throws IOException here. The
                                // general handler below catches it and shows the "same source"
                                // message.
                                File.Copy(sourceDir, targetDir, true);
                                _log.Info("File was copied", true);
                            }
                        }
                        catch (UnauthorizedAccessException ex1)
                        {
                            _documentViewerUC.ErrorMessageFileCommander.Text = ex1.Message;
                        }
                        catch (ArgumentException ex1)
                        {
                            _documentViewerUC.ErrorMessageFileCommander.Text = ex1.Message;
                        }
                        catch (Exception ex1)
                        {
                            ErrorMessageFileCommander.Text = "The file " + sourceDir + " can not be copied. Try again later. Maybe You try to copy to the same source ";
                        }
                    }
                }
                // Reached after success, after a declined prompt, and after any handled retry
                // failure.
                return true;
            }
            catch (IOException ex)
            {

            }
            catch (UnauthorizedAccessException ex)
            {
                // Only exceptions from the first copy attempt that are not IOException reach these
                // handlers.
                _documentViewerUC.ErrorMessageFileCommander.Text = ex.Message;
            }
            catch (ArgumentException ex)
            {
                _documentViewerUC.ErrorMessageFileCommander.Text = ex.Message;
            }
            // Reached only through one of the outer catch blocks.
            return false;

        }

        /// <summary>
        /// Recursively copies every file of sourceDirName into destDirName and, when copySubDirs is
        /// true, every subfolder at any depth. Each level creates its destination folder if it is
        /// missing. A file that already exists in the destination stops the copy with IOException,
        /// leaving what was copied so far.
        /// </summary>
        private static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            // Get the subdirectories for the specified directory.
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            // The subfolder list is read before the destination is created. A destination created
            // directly inside the source is therefore not in this level's list and is not copied
            // into itself.
            DirectoryInfo[] dirs = dir.GetDirectories();

            // If the destination directory doesn't exist, create it.
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            // Get the files in the directory and copy them to the new location.
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                string temppath = Path.Combine(destDirName, file.Name);
                // Passing false makes CopyTo throw IOException when the file already exists;
                // CopyDir and MoveDir catch that exception to offer an overwrite.
                file.CopyTo(temppath, false);
            }

            // If copying subdirectories, copy them and their contents to new location.
            if (copySubDirs)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = Path.Combine(destDirName, subdir.Name);
                    // The recursion goes one level deeper for each nested folder and passes the
                    // same flag down.
                    DirectoryCopy(subdir.FullName, temppath, copySubDirs);
                }
            }
        }
        #endregion
        #region Interface: move, remove, add and rename files and folders
        /// <summary>
        /// Moves the selected item between panes under the same name. With _sourceToTargetDirection
        /// true it goes from the source pane to the target pane; otherwise the other way round.
        /// Both panes are refreshed only when MoveDir returns true.
        /// </summary>
        private void MoveFile_Click(object sender, RoutedEventArgs e)
        {
            // Move, drop and paste set this flag to false; remove, add-folder and rename set it to
            // true.
            _isRemoveAddRename = false;
            _documentViewerUC.ErrorMessageFileCommander.Text = string.Empty;
            string sourceItem = SelectedSourceItem;
            string targetItem = SelectedTargetItem;

            string currentSourcePath = CurrentSourcePath;
            string currentTargetPath = CurrentTargetPath;

            string selectedDir = SelectedDir;

            // A move needs a selection. With an empty SelectedDir the handler only shows a
            // message.
            if (!string.IsNullOrEmpty(selectedDir))
            {
                if (_sourceToTargetDirection == true)
                {
                    if (!string.IsNullOrEmpty(CurrentTargetPath))
                    {
                        // The paths are joined by plain string concatenation with no separator
                        // added, so the separator has to come from the pane path or from
                        // SelectedDir.
                        if (MoveDir(CurrentSourcePath + selectedDir, CurrentTargetPath + selectedDir))
                        {
                            // The text-changed handlers are called directly with a null event
                            // argument, to reload both listings after the files changed.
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
                        // Reverse direction: the item moves from the target pane back into the
                        // source pane.
                        if (MoveDir(CurrentTargetPath + selectedDir, CurrentSourcePath + selectedDir))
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
        /// <summary>
        /// Moves a directory tree or a file to targetDir and returns true or false on the same
        /// terms as CopyDir. For a directory on the same drive root it uses Directory.Move. Across
        /// roots it copies the tree and then deletes the source. An existing target raises
        /// IOException and leads to a Yes/No overwrite prompt.
        /// </summary>
        internal bool MoveDir(string sourceDir, string targetDir)
        {
            //если файл или директория переместились то вернуть true иначе false
            try
            {
                ErrorMessageFileCommander.Text = string.Empty;
                // Paths that are not existing directories are handled as files, so a missing path
                // ends up in File.Move.
                if (Directory.Exists(sourceDir))//значит это директория
                {
                    try
                    {
                        //реализую механизм перемещения файла на разные диски
                        if (Directory.GetDirectoryRoot(sourceDir) == Directory.GetDirectoryRoot(targetDir))
                        {
                            // Directory.Move only works within one volume. For example "C:\A\X"
                            // and "C:\B\X" both have root "C:\", so the folder is moved in place.
                            Directory.Move(sourceDir, targetDir);
                        }
                        else
                        {
                            // For different roots, such as "C:\" and "D:\", the tree is copied
                            // first and the source is deleted only after the copy has finished
                            // without an exception.
                            DirectoryCopy(sourceDir, targetDir, true);
                            Directory.Delete(sourceDir, true);
                        }
                    }
                    catch (IOException ex)
                    {
                        try
                        {
                            MessageBoxResult question = MessageBox.Show("The direcory " + sourceDir + " exists already. Do You want to overwrite?", "", MessageBoxButton.YesNo);
                            // The full-path comparison, which ignores case and trailing
                            // backslashes, keeps a move onto the same folder from deleting that
                            // folder.
                            if (question == MessageBoxResult.Yes && !string.Equals(Path.GetFullPath(sourceDir).TrimEnd('\\'), Path.GetFullPath(targetDir).TrimEnd('\\'), StringComparison.OrdinalIgnoreCase))
                            {
                                // Order matters: the old target is deleted, then the source is
                                // copied in full, and only then is the source removed.
                                Directory.Delete(targetDir, true);
                                DirectoryCopy(sourceDir, targetDir, true);
                                Directory.Delete(sourceDir, true);
                                _log.Info("File was moved", true);
                            }
                        }
                        catch (UnauthorizedAccessException ex1)
                        {
                            ErrorMessageFileCommander.Text = ex1.Message;
                        }
                        catch (ArgumentException ex1)
                        {
                            ErrorMessageFileCommander.Text = ex1.Message;
                        }
                        catch (Exception ex1)
                        {
                            // Any other failure of the overwrite attempt ends here, so it does not
                            // reach the outer handlers.
                            ErrorMessageFileCommander.Text = "The directory " + sourceDir + " can not be moved. Try again later. Maybe You try to copy to the same source ";
                        }
                    }
                }
                else//значит это файл
                {
                    try
                    {
                        // File.Move throws IOException when targetDir already exists, which leads
                        // to the overwrite prompt.
                        File.Move(sourceDir, targetDir);
                        _log.Info("File was moved", true);
                    }
                    catch (IOException ex)
                    {
                        try
                        {
                            MessageBoxResult question = MessageBox.Show("The file " + sourceDir + " exists already. Do You want to overwrite?", "", MessageBoxButton.YesNo);
                            if (question == MessageBoxResult.Yes)
                            {
                                // The existing target file is deleted first, so that the second
                                // File.Move does not throw again.
                                File.Delete(targetDir);
                                File.Move(sourceDir, targetDir);
                                _log.Info("File was moved", true);
                            }
                        }
                        catch (UnauthorizedAccessException ex1)
                        {
                            ErrorMessageFileCommander.Text = ex1.Message;
                        }
                        catch (ArgumentException ex1)
                        {
                            ErrorMessageFileCommander.Text = ex1.Message;
                        }
                        catch (Exception ex1)
                        {
                            ErrorMessageFileCommander.Text = "The file " + sourceDir + " can not be moved. Try again later. Maybe You try to copy to the same source ";
                        }
                    }
                }
                // True also covers a declined prompt and an overwrite failure that was already
                // reported.
                return true;
            }
            catch (IOException ex)
            {

            }
            catch (UnauthorizedAccessException ex)
            {
                // Only first-attempt exceptions that are not IOException reach these handlers and
                // make the method return false.
                ErrorMessageFileCommander.Text = ex.Message;
            }
            catch (ArgumentException ex)
            {
                ErrorMessageFileCommander.Text = ex.Message;
            }
            return false;
        }

        /// <summary>
        /// Deletes the selected item from the destination pane of the current direction. When
        /// _sourceToTargetDirection is true that is the target pane; otherwise it is the source
        /// pane. Both panes are refreshed on success.
        /// </summary>
        private void RemoveFile_Click(object sender, RoutedEventArgs e)
        {
            _isRemoveAddRename = true;
            _documentViewerUC.ErrorMessageFileCommander.Text = string.Empty;
            string sourceItem = SelectedSourceItem;
            string targetItem = SelectedTargetItem;

            string currentSourcePath = CurrentSourcePath;
            string currentTargetPath = CurrentTargetPath;

            string selectedDir = SelectedDir;

            if (!string.IsNullOrEmpty(selectedDir))
            {
                if (_sourceToTargetDirection == true)
                {
                    if (!string.IsNullOrEmpty(CurrentTargetPath))
                    {
                        // The path is built by string concatenation, as in MoveFile_Click, so the
                        // separator must already be part of one of the two parts.
                        if (RemoveDir(CurrentTargetPath + selectedDir))
                        {
                            TargetPathTextBox_TextChanged(sender, null);
                            SourcePathTextBox_TextChanged(sender, null);
                        }
                    }
                    else
                    {
                        _documentViewerUC.ErrorMessageFileCommander.Text = "Target path is null";
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(CurrentSourcePath))
                    {
                        if (RemoveDir(CurrentSourcePath + selectedDir))
                        {
                            TargetPathTextBox_TextChanged(sender, null);
                            SourcePathTextBox_TextChanged(sender, null);
                        }
                    }
                    else
                    {
                        _documentViewerUC.ErrorMessageFileCommander.Text = "Target path is null";
                    }
                }
            }
            else
            {
                _documentViewerUC.ErrorMessageFileCommander.Text = "No selected file or folder. Select File or folder";
            }
        }

        /// <summary>
        /// Deletes a directory with all of its contents, or a single file. The three handled
        /// exception types return false after the message is shown; other exceptions reach the
        /// caller.
        /// </summary>
        internal bool RemoveDir(string dir)
        {
            //если файл или директория удалились, то вернуть true иначе false
            try
            {
                // A path that is not an existing directory goes to File.Delete. File.Delete does
                // not throw for a missing file, so a name that no longer exists still returns
                // true.
                if (Directory.Exists(dir))//значит это директория
                {
                    // The true flag deletes the folder recursively, with all subfolders and files.
                    Directory.Delete(dir, true);
                }
                else//значит это файл
                {
                    File.Delete(dir);
                }
                return true;
            }
            catch (IOException ex)
            {
                _documentViewerUC.ErrorMessageFileCommander.Text = ex.Message;
            }
            catch (UnauthorizedAccessException ex)
            {
                _documentViewerUC.ErrorMessageFileCommander.Text = ex.Message;
            }
            catch (ArgumentException ex)
            {
                _documentViewerUC.ErrorMessageFileCommander.Text = ex.Message;
            }
            return false;
        }
        /// <summary>
        /// Creates a folder named by AddNewFolderNameTextBox in the destination pane of the current
        /// direction. This command does not use the selection. An empty name, an existing folder
        /// and a missing pane path are reported instead of acted on.
        /// </summary>
        private void AddNewFolder_Click(object sender, RoutedEventArgs e)
        {
            _isRemoveAddRename = true;
            _documentViewerUC.ErrorMessageFileCommander.Text = string.Empty;
            string selectedDir = SelectedDir;

            if (_sourceToTargetDirection == true)
            {
                if (!string.IsNullOrEmpty(CurrentTargetPath))
                {
                    // Trim removes surrounding spaces, so a name of only spaces counts as empty.
                    string folder = _documentViewerUC.AddNewFolderNameTextBox.Text.Trim();
                    if (!string.IsNullOrEmpty(folder))
                    {
                        // This branch joins the path with a fixed backslash. A pane path that
                        // already ends in one, such as a drive root "C:\", therefore yields a
                        // doubled separator.
                        string targetNewDir = CurrentTargetPath + @"\" + folder;
                        // Directory.CreateDirectory would succeed silently on an existing folder,
                        // so the existence check is what makes the duplicate-name message
                        // possible.
                        if (!Directory.Exists(targetNewDir))
                        {
                            try
                            {
                                // CreateDirectory also creates any missing parent folders, so a
                                // name such as "a\b" gives two nested folders.
                                Directory.CreateDirectory(targetNewDir);
                            }
                            catch (Exception ex)
                            {
                                _documentViewerUC.ErrorMessageFileCommander.Text = ex.Message;
                                return;
                            }
                            TargetPathTextBox_TextChanged(sender, null);
                            SourcePathTextBox_TextChanged(sender, null);
                            // Only this branch empties the name box after creating the folder; the
                            // source-pane branch below leaves it unchanged.
                            _documentViewerUC.AddNewFolderNameTextBox.Text = string.Empty;
                        }
                        else
                        {
                            _documentViewerUC.ErrorMessageFileCommander.Text = "Directory with the name exist yet";
                        }
                    }
                    else
                    {
                        _documentViewerUC.ErrorMessageFileCommander.Text = "The name of the folder is empty";
                    }
                }
                else
                {
                    _documentViewerUC.ErrorMessageFileCommander.Text = "Target path is null";
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(CurrentSourcePath))
                {
                    string folder = _documentViewerUC.AddNewFolderNameTextBox.Text.Trim();
                    if (!string.IsNullOrEmpty(folder))
                    {
                        string targetNewDir;
                        try
                        {
                            // Path.Combine adds a separator only when one is needed, and its
                            // ArgumentException is reported and ends the handler.
                            targetNewDir = Path.Combine(CurrentSourcePath ?? "", folder);
                        }
                        catch (ArgumentException ex)
                        {
                            _documentViewerUC.ErrorMessageFileCommander.Text = ex.Message;
                            return;
                        }
                        if (!Directory.Exists(targetNewDir))
                        {
                            try
                            {
                                Directory.CreateDirectory(targetNewDir);
                            }
                            catch (Exception ex)
                            {
                                _documentViewerUC.ErrorMessageFileCommander.Text = ex.Message;
                                return;
                            }
                            TargetPathTextBox_TextChanged(sender, null);
                            SourcePathTextBox_TextChanged(sender, null);
                        }
                        else
                        {
                            _documentViewerUC.ErrorMessageFileCommander.Text = "Directory with the name exist yet";
                        }
                    }
                    else
                    {
                        _documentViewerUC.ErrorMessageFileCommander.Text = "The name of the folder is empty";
                    }
                }
                else
                {
                    _documentViewerUC.ErrorMessageFileCommander.Text = "Target path is null";
                }
            }

        }

        /// <summary>
        /// Renames the selected item in the destination pane of the current direction to the
        /// trimmed text of RenameFileOrFolderTextBox. The old path is pane path plus SelectedDir,
        /// and the new path is pane path plus a backslash plus the new name. Both panes are
        /// refreshed when RenameDir returns true.
        /// </summary>
        private void RenameFileOrFolder_Click(object sender, RoutedEventArgs e)
        {
            _isRemoveAddRename = true;
            _documentViewerUC.ErrorMessageFileCommander.Text = string.Empty;
            string sourceItem = SelectedSourceItem;
            string targetItem = SelectedTargetItem;

            string currentSourcePath = CurrentSourcePath;
            string currentTargetPath = CurrentTargetPath;

            string selectedDir = SelectedDir;

            if (!string.IsNullOrEmpty(selectedDir))
            {
                if (_sourceToTargetDirection == true)
                {
                    if (!string.IsNullOrEmpty(CurrentTargetPath))
                    {
                        string newName = _documentViewerUC.RenameFileOrFolderTextBox.Text.Trim();
                        if (!string.IsNullOrEmpty(newName))
                        {
                            // For files RenameDir appends the original extension, so the new name
                            // is entered without one.
                            if (RenameDir(CurrentTargetPath + selectedDir, CurrentTargetPath + @"\" + newName))
                            {
                                TargetPathTextBox_TextChanged(sender, null);
                                SourcePathTextBox_TextChanged(sender, null);
                            }
                        }
                        else
                        {
                            _documentViewerUC.ErrorMessageFileCommander.Text = "The new name of the folder is empty";
                        }
                    }
                    else
                    {
                        _documentViewerUC.ErrorMessageFileCommander.Text = "Target path is null";
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(CurrentSourcePath))
                    {
                        string newName = _documentViewerUC.RenameFileOrFolderTextBox.Text.Trim();
                        if (!string.IsNullOrEmpty(newName))
                        {
                            if (RenameDir(CurrentSourcePath + selectedDir, CurrentSourcePath + @"\" + newName))
                            {
                                TargetPathTextBox_TextChanged(sender, null);
                                SourcePathTextBox_TextChanged(sender, null);
                            }
                        }
                        else
                        {
                            _documentViewerUC.ErrorMessageFileCommander.Text = "The new name of the folder is empty";
                        }
                    }
                    else
                    {
                        _documentViewerUC.ErrorMessageFileCommander.Text = "Target path is null";
                    }
                }
            }
            else
            {
                _documentViewerUC.ErrorMessageFileCommander.Text = "No selected file or folder. Select File or folder";
            }
        }

        /// <summary>
        /// Renames a directory or a file and returns false with a message shown on any exception. A
        /// directory is moved to newName as given. A file keeps its extension: "C:\T\report.pdf"
        /// with newName "C:\T\final" becomes "C:\T\final.pdf", and a new name typed as "final.pdf"
        /// becomes "final.pdf.pdf".
        /// </summary>
        public bool RenameDir(string originalName, string newName)
        {
            // возвращаем true - если получилось, false - если есть ошибка.
            try
            {
                //если это директория
                if (IsDirectory(originalName))
                {
                    // IsDirectory has already found the folder, so this call does not change it
                    // before the move.
                    Directory.CreateDirectory(originalName);
                    // Directory.Move throws IOException when newName exists or names the same
                    // folder; the handler below turns that into a message.
                    Directory.Move(originalName, newName);
                    return true;
                }
                else
                {
                    string fileinitialPath = Path.GetDirectoryName(originalName);
                    string fileExtension = System.IO.Path.GetExtension(originalName);
                    // File.Move throws IOException if a file with the resulting name already
                    // exists.
                    File.Move(originalName, newName + fileExtension);
                    return true;
                }
            }
            catch (IOException ex)
            {
                // A missing original path also arrives here, because File.GetAttributes in
                // IsDirectory throws an IOException subtype for it.
                _documentViewerUC.ErrorMessageFileCommander.Text = "Can not rename the folder or path maybe it exists yet";
                return false;
            }
            catch (Exception ex)
            {
                _documentViewerUC.ErrorMessageFileCommander.Text = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Tests the Directory bit of the path's attributes with a bitwise AND. The call throws if
        /// the path does not exist, so callers must be ready for an exception instead of a false
        /// result.
        /// </summary>
        private static bool IsDirectory(string path)
        {
            FileAttributes attr = File.GetAttributes(path);
            return (attr & FileAttributes.Directory) != 0;
        }
        #endregion
        #region Interface: open folder and files
        /// <summary>
        /// Opens the current source folder on a new thread so that the click handler returns at
        /// once.
        /// </summary>
        private void OpenFolderButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //run in another thread - multithreading
                string initializedFolderToOpen = CurrentSourcePath;
                // The path is read once on the UI thread and captured, so the worker uses the
                // value from the moment of the click.
                ThreadStart startDelegate = delegate ()
                {
                    OpenFolder(initializedFolderToOpen);
                };

                Thread openFolderThread = new Thread(startDelegate);
                // The apartment state has to be set before Start; it cannot be changed once the
                // thread is running.
                openFolderThread.SetApartmentState(ApartmentState.STA);
                openFolderThread.Start();
            }
            catch (Exception ex)
            {
                // This catch only covers creating and starting the thread. Exceptions thrown
                // inside OpenFolder on the worker thread are not caught here.
                _log.Warning("Can not open folder try later", true);
            }
        }

        #endregion

        #region Destructor
        /// <summary>
        /// Releases the viewers: it detaches the XPS document and the web source, clears both data
        /// contexts, and disposes WebViewer. It returns false if any step throws and true
        /// otherwise. After a successful call WebViewer is disposed and cannot be shown again.
        /// </summary>
        public bool DisposeUserControl()
        {
            try
            {
                XpsDocumentViewer.Document = null;
                XpsDocumentViewer.DataContext = null;
                WebViewer.Source = null;
                WebViewer.DataContext = null;
                WebViewer.Dispose();
                // This removes the instance from the finalization queue, on which the declared
                // finalizer below places it.
                GC.SuppressFinalize(this);
            }
            catch
            {
                return false; //return false in case of error
            }
            return true; //return true in all other cases(in case of success)
        }
        /// <summary>
        /// The finalizer body is empty, but declaring it still makes the runtime queue each
        /// instance for finalization unless SuppressFinalize is called.
        /// </summary>
        ~DocumentViewerUC()
        {

        }
        #region Interface:Drag and drop

        /// <summary>
        /// Copies, and does not move, every dropped file or folder into the destination pane of the
        /// current direction under its original name. Both panes are refreshed after each item that
        /// CopyDir reports as copied.
        /// </summary>
        private void ListView_Drop(object sender, DragEventArgs e)
        {
            _isRemoveAddRename = false;
            _documentViewerUC.ErrorMessageFileCommander.Text = string.Empty;
            if (sender is ListView listView)
            {
                // GetData returns null when the drop holds no file list, and the handler then
                // ignores the drop.
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (files == null)
                    return; // Выходим, если данные неверного типа
                // Обработка DataFormats.FileDrop
                foreach (string file in files)
                {
                    string sourceName = Path.GetFileName(file);

                    if (_sourceToTargetDirection == true)
                    {
                        if (!string.IsNullOrEmpty(CurrentTargetPath))
                        {
                            // Path.Combine keeps only the dropped item's name, so the copy lands
                            // directly in the current destination folder.
                            if (CopyDir(file, Path.Combine(CurrentTargetPath, sourceName)))
                            {
                                TargetPathTextBox_TextChanged(sender, null);
                                SourcePathTextBox_TextChanged(sender, null);
                            }
                        }
                        else
                        {
                            // The message is written once for each dropped item, so it shows the
                            // same text however many items were dropped.
                            _documentViewerUC.ErrorMessageFileCommander.Text = "TArget path is null";
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(CurrentSourcePath))
                        {
                            if (CopyDir(file, Path.Combine(CurrentSourcePath, sourceName)))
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
            }
        }
        #endregion

        #region Interface: copy document or image from clipboard to source
        /// <summary>
        /// Pastes the clipboard into the destination pane of the current direction. An image is
        /// saved as a new PNG file, and a file-drop list is copied item by item through CopyDir.
        /// When the clipboard holds both, both are processed in the same click.
        /// </summary>
        private void PasteFromClipboardButton_Click(object sender, RoutedEventArgs e)
        {
            _isRemoveAddRename = false;
            _documentViewerUC.ErrorMessageFileCommander.Text = string.Empty;
            if (_sourceToTargetDirection == true)
            {
                if (!string.IsNullOrEmpty(CurrentTargetPath))
                {
                    BitmapSource image = null;
                    if (System.Windows.Clipboard.ContainsImage())
                    {
                        // The GUID name makes a clash with an existing file practically
                        // impossible, so FileMode.Create in SaveClipboardImageToFile does not
                        // overwrite anything.
                        image = System.Windows.Clipboard.GetImage();
                        // Generate a unique file name
                        string fileName = Guid.NewGuid().ToString() + ".png";
                        string filePath = Path.Combine(CurrentTargetPath, fileName);

                        // Save the image to the target folder
                        try
                        {
                            // Only the file-list copies below refresh the panes; saving an image
                            // alone triggers no refresh.
                            SaveClipboardImageToFile(image, filePath);
                        }
                        catch (Exception ex)
                        {
                            _documentViewerUC.ErrorMessageFileCommander.Text = ex.Message;
                        }
                    }
                    StringCollection files = null;
                    if (System.Windows.Clipboard.ContainsFileDropList())
                    {
                        files = System.Windows.Clipboard.GetFileDropList();
                        foreach (string filePath in files)
                        {
                            string fileExtension = System.IO.Path.GetExtension(filePath);
                            string sourceName = Path.GetFileName(filePath);
                            // Each entry keeps its own name in the destination, and an existing
                            // entry raises the overwrite prompt inside CopyDir.
                            if (CopyDir(filePath, Path.Combine(CurrentTargetPath, sourceName)))
                            {
                                TargetPathTextBox_TextChanged(sender, null);
                                SourcePathTextBox_TextChanged(sender, null);
                            }
                        }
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
                    BitmapSource image = null;
                    if (System.Windows.Clipboard.ContainsImage())
                    {
                        image = System.Windows.Clipboard.GetImage();
                        // Generate a unique file name
                        string fileName = Guid.NewGuid().ToString() + ".png";
                        // Same steps as the branch above, with the source pane as the destination.
                        string filePath = Path.Combine(CurrentSourcePath, fileName);

                        // Save the image to the target folder
                        try
                        {
                            SaveClipboardImageToFile(image, filePath);
                        }
                        catch (Exception ex)
                        {
                            _documentViewerUC.ErrorMessageFileCommander.Text = ex.Message;
                        }
                    }
                    StringCollection files = null;
                    if (System.Windows.Clipboard.ContainsFileDropList())
                    {
                        files = System.Windows.Clipboard.GetFileDropList();
                        foreach (string filePath in files)
                        {
                            string fileExtension = System.IO.Path.GetExtension(filePath);
                            string sourceName = Path.GetFileName(filePath);
                            if (CopyDir(filePath, Path.Combine(CurrentSourcePath, sourceName)))
                            {
                                TargetPathTextBox_TextChanged(sender, null);
                                SourcePathTextBox_TextChanged(sender, null);
                            }
                        }
                    }
                }
                else
                {
                    _documentViewerUC.ErrorMessageFileCommander.Text = "TArget path is null";
                }
            }
        }


        /// <summary>
        /// Refreshing of folder source in the left ListBox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RefreshFolderSourceButton_Click(object sender, RoutedEventArgs e)
        {
            // The handler is called with a null event argument, so it has to work without one.
            SourcePathTextBox_TextChanged(sender, null);
        }

        /// <summary>
        /// Go to desctop is set in a source of Path.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GoToDesktopButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The drive selection is cleared before the desktop path is put into the source
                // path box.
                _documentViewerUC.DriveSourceComboBox.SelectedItem = null;
                // Setting Text raises the text box's TextChanged event.
                _documentViewerUC.SourcePathTextBox.Text = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }
            catch (Exception ex)
            {
                _log.Warning("Can not go to desktop. Try later", true);
            }
        }
        #endregion

        #region Opinion polls
        /// <summary>
        /// Prepares the poll view: it shows the list of opinions and hides the add/edit form. It
        /// fills the four option combo boxes and selects the first entry of each. It binds the
        /// answer list, sets the three edit buttons visible or collapsed according to
        /// UserCanSeeEditOrAddButtons, and then calls the parameterless overload.
        /// </summary>
        private void InitializeOpinionPollModels(String pathOpinionPool, bool v)
        {
            _documentViewerUC.AddDeleteOpinionGroupBox.Visibility = Visibility.Collapsed;
            _documentViewerUC.OpinionsGroupBox.Visibility = Visibility.Visible;

            // Each Initialize call replaces the backing collection, so ItemsSource is assigned
            // after it to bind the new instance and not the old one.
            InitializeOpinionPrivacyTypes();
            _documentViewerUC.OpinionPrivacyTypeComboBox.ItemsSource = OpinionPrivacyTypes;
            // FirstOrDefault gives null for an empty list, which leaves the combo box with no
            // selection.
            _documentViewerUC.OpinionPrivacyTypeComboBox.SelectedItem = OpinionPrivacyTypes.FirstOrDefault();

            InitializeShowResultTypes();
            _documentViewerUC.ShowResultOpinionAllOrOnlyCreator.ItemsSource = ShowResultTypes;
            _documentViewerUC.ShowResultOpinionAllOrOnlyCreator.SelectedItem = ShowResultTypes.FirstOrDefault();

            InitializeAnswerCountTypes();
            _documentViewerUC.AnswerCountTypeComboBox.ItemsSource = AnswerCountTypes;
            _documentViewerUC.AnswerCountTypeComboBox.SelectedItem = AnswerCountTypes.FirstOrDefault();

            InitializeAnswerTypes();
            _documentViewerUC.AnswerTypeComboBox.ItemsSource = AnswerTypes;
            _documentViewerUC.AnswerTypeComboBox.SelectedItem = AnswerTypes.FirstOrDefault();

            _documentViewerUC.AnswersListBox.ItemsSource = AnswerModels;

            if (UserCanSeeEditOrAddButtons)
            {
                _documentViewerUC.ButtonResetOneOpinionButton.Visibility = Visibility.Visible;
                _documentViewerUC.AddNewOpinionButton.Visibility = Visibility.Visible;
                _documentViewerUC.LockUnlockOpinionPollButtonName.Visibility = Visibility.Visible;
            }
            else
            {
                _documentViewerUC.ButtonResetOneOpinionButton.Visibility = Visibility.Collapsed;
                _documentViewerUC.AddNewOpinionButton.Visibility = Visibility.Collapsed;
                _documentViewerUC.LockUnlockOpinionPollButtonName.Visibility = Visibility.Collapsed;
            }

            InitializeOpinionPollModels();
        }
        /// <summary>
        /// Opens an empty add form. Both group boxes are hidden first, then only the add/edit form
        /// is shown. The question, answer text and answer list are cleared, the combo boxes go back
        /// to their first entries, and OpinionIsEdited is set to false to mark the form as a new
        /// opinion.
        /// </summary>
        private void AddNewOpinionButton_Click(object sender, RoutedEventArgs e)
        {
            ResetAllActiveButtons();
            //обнуление текста
            _documentViewerUC.AddDeleteOpinionGroupBox.Visibility = Visibility.Visible;
            _documentViewerUC.QuestionTextBox.Text = "";
            AnswerModels.Clear();
            _documentViewerUC.AnswersListBox.ItemsSource = AnswerModels;
            _documentViewerUC.AnswerTextBox.Text = "";
            _documentViewerUC.AnswerTypeComboBox.SelectedItem = AnswerTypes.FirstOrDefault();
            _documentViewerUC.AnswerCountTypeComboBox.SelectedItem = AnswerCountTypes.FirstOrDefault();
            _documentViewerUC.ShowResultOpinionAllOrOnlyCreator.SelectedItem = ShowResultTypes.FirstOrDefault();
            _documentViewerUC.OpinionPrivacyTypeComboBox.SelectedItem = OpinionPrivacyTypes.FirstOrDefault();
            OpinionIsEdited = false;
        }
        /// <summary>
        /// Fills the add/edit form from the opinion bound to the clicked row's button. The cast
        /// throws if the sender is not a Button. A data context that is not an OpinionModel does
        /// nothing.
        /// </summary>
        private void Button_Click_EditOneOpinion(object sender, RoutedEventArgs e)
        {
            // Получение текущего элемента контекста данных
            if (((System.Windows.Controls.Button)sender).DataContext is OpinionModel opinion)
            {
                OpinionIsEdited = true;
                // The edit flag and the opinion's ID are stored first, so that a later save can
                // tell that it updates this opinion.
                IdOfEditedOpinion = opinion.ID;
                ResetAllActiveButtons();
                _documentViewerUC.AddDeleteOpinionGroupBox.Visibility = Visibility.Visible;
                _documentViewerUC.QuestionTextBox.Text = opinion.QuestionName;
                AnswerModels.Clear();
                _documentViewerUC.AnswerTextBox.Text = "";
                _documentViewerUC.AnswerTypeComboBox.SelectedItem = AnswerTypes.FirstOrDefault();
                // These selections only take effect when the stored value equals one of the items
                // in the combo box.
                _documentViewerUC.AnswerCountTypeComboBox.SelectedItem = opinion.AnswerCountType;
                _documentViewerUC.ShowResultOpinionAllOrOnlyCreator.SelectedItem = opinion.ShowResultType;
                _documentViewerUC.OpinionPrivacyTypeComboBox.SelectedItem = opinion.OpinionPrivacyType;
                foreach (OpinionAnswer answer in opinion.Answers)
                {
                    // Each answer is copied into a new AnswerModel, so changes in the form do not
                    // alter the opinion's own answer objects.
                    AnswerModel answerModel = new AnswerModel();
                    answerModel.AnswerName = answer.AnswerName;
                    answerModel.AnswerType = answer.AnswerType;
                    AnswerModels.Add(answerModel);
                }
                _documentViewerUC.AnswersListBox.ItemsSource = AnswerModels;
            }
        }
        /// <summary>
        /// Closes the add/edit form and shows the opinion list again.
        /// </summary>
        private void CancelOpinion_Click(object sender, RoutedEventArgs e)
        {
            ResetAllActiveButtons();
            _documentViewerUC.OpinionsGroupBox.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Hides both poll group boxes. Each caller then makes visible the one it needs.
        /// </summary>
        private void ResetAllActiveButtons()
        {
            _documentViewerUC.AddDeleteOpinionGroupBox.Visibility = Visibility.Collapsed;
            _documentViewerUC.OpinionsGroupBox.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region Opinion Poll Models

        /// <summary>
        /// Never returns null: it creates an empty collection on first access.
        /// InitializeOpinionPrivacyTypes may later replace that instance, so any binding made
        /// earlier keeps the old one.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> OpinionPrivacyTypes
        {
            get
            {
                if (_opinionPrivacyTypes == null)
                {
                    _opinionPrivacyTypes = new ObservableCollection<EnumEnumerationMember>();
                }
                return _opinionPrivacyTypes;
            }
        }

        private void InitializeOpinionPrivacyTypes()
        {
            // The old collection is cleared before it is replaced, so a control still bound to it
            // shows an empty list until its ItemsSource is reassigned.
            _opinionPrivacyTypes?.Clear();
            // The enum values of OpinionPrivacyType are read into a new observable collection.
            var list = new ObservableCollection<EnumEnumerationMember>(Helper.GetEnumValues(typeof(OpinionPrivacyType), false));
            _opinionPrivacyTypes = list;
        }

        /// <summary>
        /// Same lazy pattern: the getter creates an empty collection on first access and never
        /// returns null.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> ShowResultTypes
        {
            get
            {
                if (_showResultTypes == null)
                {
                    _showResultTypes = new ObservableCollection<EnumEnumerationMember>();
                }
                return _showResultTypes;
            }
        }
        #endregion
    }

    #endregion

}
