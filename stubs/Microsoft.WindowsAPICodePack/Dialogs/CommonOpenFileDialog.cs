// Stand-in for Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog of the Windows API Code
// Pack: picks a folder (IsFolderPicker) or a file. The dialogs are handed on to Windows Forms.
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public class CommonOpenFileDialog
    {
        /// <summary>The folder the dialog starts in.</summary>
        public string InitialDirectory { get; set; }

        /// <summary>True picks a folder instead of a file.</summary>
        public bool IsFolderPicker { get; set; }

        /// <summary>The folder or file chosen, set when ShowDialog returns Ok.</summary>
        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog()
        {
            if (IsFolderPicker)
            {
                using (var dialog = new FolderBrowserDialog { SelectedPath = InitialDirectory ?? string.Empty })
                {
                    return Result(dialog.ShowDialog(), dialog.SelectedPath);
                }
            }

            using (var dialog = new OpenFileDialog { InitialDirectory = InitialDirectory ?? string.Empty })
            {
                return Result(dialog.ShowDialog(), dialog.FileName);
            }
        }

        private CommonFileDialogResult Result(DialogResult dialogResult, string fileName)
        {
            if (dialogResult != DialogResult.OK)
            {
                return CommonFileDialogResult.Cancel;
            }

            FileName = fileName;
            return CommonFileDialogResult.Ok;
        }
    }
}
