/*
 * Runs a dialog that collects a source folder, an extension filter and two overtake options for
 * restoring a folder structure beneath the named item. The choices go into a DialogResultW exposed
 * by the public _dialogResult field. The folder path is stored as soon as it is picked. OK sets
 * Result to true and copies the filter text and both checkbox states, while Cancel only sets
 * Result to false. Either button hides the window and then closes it through Dispose.
 */
using System.Windows;
using System.Windows.Forms;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBinder.DialogWindows
{
    public partial class ImportFolderStructureW : System.IDisposable
    {
        public DialogResultW _dialogResult;

        public ImportFolderStructureW(string nameOfSelectedItem = "", bool userIsOwnerOrService = true)
        {
            InitializeComponent();
            _dialogResult = new DialogResultW();
            NotificationFoUserWhichItem.Content = "Below the item: /" + nameOfSelectedItem + "/ the structure will be restored";
            // Both options start checked, so pressing OK without changing them reports true for
            // each.
            OvertakeMainFolderContentCheckBoxName.IsChecked = true;
            OvertakeOnlyRelationCheckBoxName.IsChecked = true;
            // For users who are neither owner nor service, every input is disabled. OK then
            // reports both options as true and leaves the import path null.
            if (!userIsOwnerOrService)
            {
                PathToFolderName.IsEnabled = false;
                FileExtensionTextBoxName.IsEnabled = false;
                OvertakeOnlyRelationCheckBoxName.IsEnabled = false;
                OvertakeMainFolderContentCheckBoxName.IsEnabled = false;
                return;
            }
            else
            {
                PathToFolderName.IsEnabled = true;
                FileExtensionTextBoxName.IsEnabled = true;
                OvertakeOnlyRelationCheckBoxName.IsEnabled = true;
                OvertakeMainFolderContentCheckBoxName.IsEnabled = true;
            }
        }

        private void Window_Initialized(object sender, System.EventArgs e)
        {
            return;
        }

        private void PathToFolderName_Click(object sender, RoutedEventArgs e)
        {
            var folderBrowserDialog = new FolderBrowserDialog();
            // It should contain a value of
            // true to include a button to create new folders in the
            // dialog box;
            folderBrowserDialog.ShowNewFolderButton = true;
            System.Windows.Forms.DialogResult dialogResult = folderBrowserDialog.ShowDialog();
            if (dialogResult == System.Windows.Forms.DialogResult.OK)
            {
                // Cancelling the folder browser leaves any earlier path in place. The label shows
                // a trimmed copy while the result keeps the raw path.
                _dialogResult.PathToImportFolderName = folderBrowserDialog.SelectedPath;
                SelectedlinkPath.Text = folderBrowserDialog.SelectedPath.Trim();
                return;
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            _dialogResult.Result = false;
            Hide();
            Dispose();
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            _dialogResult.Result = true;
            // IsChecked is a bool?, so a checkbox in the indeterminate state would be passed on as
            // null.
            _dialogResult.OvertakeOnlyPathsToFiles = OvertakeOnlyRelationCheckBoxName.IsChecked;
            _dialogResult.FileExtensionImportFilter = FileExtensionTextBoxName.Text;
            _dialogResult.OvertakeMainFolderContent = OvertakeMainFolderContentCheckBoxName.IsChecked;
            Hide();
            Dispose();
        }





        #region Dispose

        public void Dispose()
        {
            // Closing here ends the dialog, since the Hide call before it only makes the window
            // invisible.
            Close();
        }

        #endregion Dispose
    }
}
