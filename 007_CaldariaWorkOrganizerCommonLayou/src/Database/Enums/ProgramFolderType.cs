/*
 * Tells a program entry (0) from a folder entry (1), each with a Description key.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum ProgramFolderType
    {
        [Description("Common.Enums.Program")]
        Program = 0,
        [Description("Common.Enums.Folder")]
        Folder
    }
}
