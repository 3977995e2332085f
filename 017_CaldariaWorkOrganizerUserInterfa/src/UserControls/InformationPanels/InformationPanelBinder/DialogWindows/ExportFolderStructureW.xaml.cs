/*
 * Runs a dialog that collects an export target folder and an extension text, storing both in a
 * DialogResultW that the caller reads through the public _dialogResult field. The folder button
 * stores the path as soon as a folder is picked. OK sets Result to true and copies the extension
 * text, while Cancel sets it to false. Both buttons hide the window and then close it through
 * Dispose.
 */
using System.Windows;
using System.Windows.Forms;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBinder.DialogWindows
{
    public partial class ExportFolderStructureW : System.IDisposable
    {
        /// <summary>
        /// Created in the constructor and still readable after the window closes. Result stays
        /// false if the window is closed without either button.
        /// </summary>
        public DialogResultW _dialogResult;

        public ExportFolderStructureW(string nameOfSelectedItem = "", bool userIsOwnerOrService = true)
        {
            InitializeComponent();
            _dialogResult = new DialogResultW();
            NotificationFoUserWhichItem.Content = "Below the item: /" + nameOfSelectedItem + "/ the structure will be exported";
            // Users who are neither owner nor service get the folder button and the extension box
            // disabled, so OK leaves PathToExportFolderName null.
            if (!userIsOwnerOrService)
            {
                PathToFolderName.IsEnabled = false;
                FileExtensionTextBoxName.IsEnabled = false;
                return;
            }
            else
            {
                PathToFolderName.IsEnabled = true;
                FileExtensionTextBoxName.IsEnabled = true;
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
                // The result keeps the raw path while the label shows a trimmed copy. Cancelling
                // the folder browser keeps any earlier choice.
                _dialogResult.PathToExportFolderName = folderBrowserDialog.SelectedPath;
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
            // The extension text lands in FileExtensionImportFilter, the same property the import
            // dialog fills.
            _dialogResult.FileExtensionImportFilter = FileExtensionTextBoxName.Text;
            Hide();
            Dispose();
        }





        #region Dispose

        public void Dispose()
        {
            // Dispose only closes the window, so it is the call that ends the dialog after Hide.
            Close();
        }

        #endregion Dispose

    }
}
