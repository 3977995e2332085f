using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    /// <summary>
    /// Values are stored per file, so append new types after 17. OnlyPathToFileWithoutCopy is a
    /// file type whose name says it keeps only a path without copying the file. WWW and HTML are
    /// separate values.
    /// </summary>
    public enum FileType
    {
        [Description("Binder.Enums.Another")]
        Another = 0,
        [Description("Binder.Enums.Word")]
        Word = 1,
        [Description("Binder.Enums.PDF")]
        PDF = 2,
        [Description("Binder.Enums.XPS")]
        XPS = 3,
        [Description("Binder.Enums.Excel")]
        Excel = 4,
        [Description("Binder.Enums.PowerPoint")]
        PowerPoint = 5,
        [Description("Binder.Enums.FileExplorer")]
        FileExplorer = 6,
        [Description("Binder.Enums.FolderCommander")]
        FolderCommander = 7,
        [Description("Binder.Enums.WWW")]
        WWW = 8,
        [Description("Binder.Enums.HTML")]
        HTML = 9,
        [Description("Binder.Enums.Video")]
        Video = 10,
        [Description("Binder.Enums.Music")]
        Music = 11,
        [Description("Binder.Enums.Foto")]
        Foto = 12,
        [Description("Binder.Enums.ExecutableFile")]
        ExecutableFile = 13,
        [Description("Binder.Enums.CalendarNotes")]
        CalendarNotes = 14,
        [Description("Binder.Enums.TxtFile")]
        TxtFile = 15,
        [Description("Binder.Enums.OpinionPoll")]
        OpinionPoll = 16,
        [Description("Binder.Enums.OnlyPathToFileWithoutCopy")]
        OnlyPathToFileWithoutCopy = 17,
    }
}
