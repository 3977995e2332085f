/*
 * Carries what the folder structure import and export dialogs collected back to their caller. The
 * setters are internal, so only code in this assembly fills them in.
 */
namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBinder.DialogWindows
{
    public class DialogResultW
    {
        private bool _result;

        public bool Result
        {
            get { return _result; }
            internal set { _result = value; }
        }

        public string FileExtensionImportFilter { get;  internal set; }
        public string PathToImportFolderName { get;  internal set; }
        /// <summary>
        /// Both nullable flags stay null unless the import dialog's OK handler copies the checkbox
        /// states into them.
        /// </summary>
        public bool? OvertakeOnlyPathsToFiles { get; internal set; }
        public bool? OvertakeMainFolderContent { get; internal set; }
        public string PathToExportFolderName { get;  internal set; }
    }
}
