using System.Collections.Generic;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Binder
{
    /// <summary>
    /// A folder or file found when a folder structure is imported into a binder; a folder holds
    /// its files and subfolders in ChildrenFiles.
    /// </summary>
    public class FileImport
    {
        public string Name { get; set; }
        public string Index { get; set; }
        public string PathToFile { get; set; }
        public bool IsFolderAnotherwiseFile { get; set; }
        public bool IsMainFile { get; set; }
        public long BinderDocumentParentID { get; set; }
        public List<FileImport> ChildrenFiles { get; set; } = new List<FileImport>();
    }
}
