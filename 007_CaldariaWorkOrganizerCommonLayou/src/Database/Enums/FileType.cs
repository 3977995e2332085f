/*
 * File and content kinds numbered without gaps from 0 to 95. Each number is given explicitly, so
 * moving lines does not change any stored value.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum FileType
    {
        /// <summary>
        /// Another is 0, so an unset value reads as Another, not as None.
        /// </summary>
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
        /// <summary>
        /// Members from 18 on have no Description attribute, so a lookup of that attribute finds
        /// nothing for them.
        /// </summary>
        Undefined = 18,
        Unknown = 19,
        NotSpecified = 20,
        Other = 21,
        Access = 22,
        Jpg = 23,
        Png = 24,
        Tiff = 25,
        Audio = 26,
        Image = 27,
        ImageFile = 28,
        Photo = 29,
        Scan = 30,
        Drawing = 31,
        Invoice = 32,
        Backup = 33,
        ArchiveFile = 34,
        Document = 35,
        WordFile = 36,
        WordDocument = 37,
        OpenOfficeTextDocument = 38,
        ExcelFile = 39,
        ExcelDocument = 40,
        PowerPointFile = 41,
        Presentation = 42,
        PdfFile = 43,
        PortableDocumentFormat = 44,
        XpsFile = 45,
        HtmlFile = 46,
        Text = 47,
        TextFile = 48,
        SimpleText = 49,
        FileTextNotes = 50,
        Software = 51,
        Executable = 52,
        File = 53,
        Folder = 54,
        MyFolder = 55,
        SharedFolder = 56,
        CommonFolder = 57,
        FileCommander = 58,
        LinkToFile = 59,
        OnlineFile = 60,
        WebSite = 61,
        Email = 62,
        ContactXml = 63,
        TasksXml = 64,
        ProjectFile = 65,
        ManagerTextFile = 66,
        ManagerCalendarFile = 67,
        OpinionPool = 68,
        FirstLastPage = 69,
        ZalnolorFile = 70,
        MsuhAssign = 71,
        MsuhDevice = 72,
        MsuhUser = 73,
        Link = 74,
        word2010 = 75,
        news = 76,
        Table = 77,
        onlineword = 78,
        FreeWriting = 79,
        Binder = 80,
        Url = 81,
        Shortcut = 82,
        XPSWord = 83,
        MaterialStyleWaterfallListView = 84,
        OnlyWwwPathWithNoCopy = 85,
        OnlyFilePathWithCopy = 86,
        /// <summary>
        /// None is 87, not 0, so a value that was never set is Another rather than None.
        /// </summary>
        None = 87,
        TELERIK_RADDIAGRAM = 88,
        TELERIK_RADSPREADSHEET = 89,
        TELERIK_RADFLOWDOCUMENTEDITOR = 90,
        WEBP = 91,
        Markdown = 92,
        XamlDocument = 93,
        Youtube = 94,
        OnlyPathToDirectory = 95,
    }
}
