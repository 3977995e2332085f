using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Xps.Packaging;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Models.PresenceTiumeBooking;

namespace Caldaria.WorkOrganizer.UserInterface.Common
{
    /// <summary>
    /// Helpers shared by the user interface: enum texts and lists for the combo boxes, file types
    /// by extension, work days and the conversion of office files to XPS for the document viewer.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// Each country with the display name of its culture (language and country), used as the
        /// text of the country and language lists of the profile. The countries keep their enum
        /// order; a culture the system does not know shows the country's enum name.
        /// </summary>
        public static readonly Dictionary<CountryType, string> CountryCultureInfo = new Dictionary<CountryType, string>
        {
            { CountryType.Default, "en" }, { CountryType.China, "zh-CN" }, { CountryType.Russia, "ru-RU" },
            { CountryType.Germany, "de-DE" }, { CountryType.France, "fr-FR" }, { CountryType.Mexico, "es-MX" },
            { CountryType.Poland, "pl-PL" }, { CountryType.UnitedKingdom, "en-GB" }, { CountryType.Spain, "es-ES" },
            { CountryType.India, "hi-IN" }, { CountryType.Egypt, "ar-EG" }, { CountryType.Portugal, "pt-PT" },
            { CountryType.Indonesia, "id-ID" }, { CountryType.Japan, "ja-JP" }, { CountryType.Somalia, "so-SO" },
            { CountryType.Nigeria, "en-NG" }, { CountryType.Turkey, "tr-TR" }, { CountryType.Vietnam, "vi-VN" },
            { CountryType.Korea, "ko-KR" }, { CountryType.Italy, "it-IT" }, { CountryType.Israel, "he-IL" },
            { CountryType.Ukraine, "uk-UA" },
        }.ToDictionary(item => item.Key, item => GetCultureDisplayName(item.Value, item.Key.ToString()));

        private static string GetCultureDisplayName(string cultureName, string fallback)
        {
            try
            {
                return CultureInfo.GetCultureInfo(cultureName).DisplayName;
            }
            catch (CultureNotFoundException)
            {
                return fallback;
            }
        }
        /// <summary>
        /// The extensions (lower case, with the dot) that make a file of each type.
        /// </summary>
        private static readonly Dictionary<FileType, string[]> _extensionsByFileType = new Dictionary<FileType, string[]>
        {
            { FileType.Word, new[] { ".doc", ".docx", ".docm", ".dot", ".dotx", ".rtf", ".odt" } },
            { FileType.Excel, new[] { ".xls", ".xlsx", ".xlsm", ".xlt", ".xltx", ".csv", ".ods" } },
            { FileType.PowerPoint, new[] { ".ppt", ".pptx", ".pptm", ".pps", ".ppsx", ".odp" } },
            { FileType.PDF, new[] { ".pdf" } },
            { FileType.XPS, new[] { ".xps", ".oxps" } },
            { FileType.HTML, new[] { ".html", ".htm", ".mht", ".mhtml" } },
            { FileType.Video, new[] { ".mp4", ".avi", ".wmv", ".mov", ".mkv", ".mpg", ".mpeg", ".flv", ".webm" } },
            { FileType.Music, new[] { ".mp3", ".wav", ".wma", ".ogg", ".flac", ".aac", ".m4a" } },
            { FileType.Foto, new[] { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".tif", ".tiff", ".ico" } },
            { FileType.ExecutableFile, new[] { ".exe", ".bat", ".cmd", ".msi", ".lnk" } },
            { FileType.TxtFile, new[] { ".txt", ".log" } },
            { FileType.Access, new[] { ".mdb", ".accdb" } },
            { FileType.Jpg, new[] { ".jpg", ".jpeg" } },
            { FileType.Png, new[] { ".png" } },
            { FileType.Tiff, new[] { ".tif", ".tiff" } },
            { FileType.Backup, new[] { ".bak", ".zip", ".7z", ".rar" } },
            { FileType.Drawing, new[] { ".vsd", ".vsdx", ".dwg", ".dxf", ".svg" } },
            { FileType.Invoice, new[] { ".xml" } },
        };

        /// <summary>
        /// Types that are other names of the same files.
        /// </summary>
        private static readonly Dictionary<FileType, FileType> _sameFilesAs = new Dictionary<FileType, FileType>
        {
            { FileType.WordFile, FileType.Word },
            { FileType.WordDocument, FileType.Word },
            { FileType.Document, FileType.Word },
            { FileType.ExcelFile, FileType.Excel },
            { FileType.ExcelDocument, FileType.Excel },
            { FileType.PowerPointFile, FileType.PowerPoint },
            { FileType.Presentation, FileType.PowerPoint },
            { FileType.PdfFile, FileType.PDF },
            { FileType.PortableDocumentFormat, FileType.PDF },
            { FileType.XpsFile, FileType.XPS },
            { FileType.HtmlFile, FileType.HTML },
            { FileType.Audio, FileType.Music },
            { FileType.Image, FileType.Foto },
            { FileType.ImageFile, FileType.Foto },
            { FileType.Photo, FileType.Foto },
            { FileType.Executable, FileType.ExecutableFile },
            { FileType.Software, FileType.ExecutableFile },
            { FileType.Text, FileType.TxtFile },
            { FileType.TextFile, FileType.TxtFile },
            { FileType.SimpleText, FileType.TxtFile },
        };

        /// <summary>
        /// True when the extension (".docx", "docx" or "DOCX") belongs to the file type, or is the
        /// type's own name (".CalendarNotes" for the embedded calendar notes). The types kept as an
        /// address or a text (the web address, the path kept without a copy, the text file) are
        /// true when that address or text is given.
        /// </summary>
        public static bool FileIs(this string extension, FileType fileType, string path = null)
        {
            if ((fileType == FileType.WWW || fileType == FileType.OnlyPathToFileWithoutCopy || fileType == FileType.TextFile)
                && !string.IsNullOrWhiteSpace(path))
            {
                return true;
            }

            if (string.IsNullOrWhiteSpace(extension))
            {
                return false;
            }

            var normalized = extension.Trim().ToLowerInvariant();
            if (!normalized.StartsWith("."))
            {
                normalized = "." + normalized;
            }

            if (normalized == "." + fileType.ToString().ToLowerInvariant())
            {
                return true;
            }

            if (_sameFilesAs.TryGetValue(fileType, out var sameType))
            {
                fileType = sameType;
            }

            return _extensionsByFileType.TryGetValue(fileType, out var extensions) && extensions.Contains(normalized);
        }

        /// <summary>
        /// The type of a file by its extension, in the order Word, Excel, PowerPoint, PDF, XPS,
        /// HTML, video, music, photo, executable, text; a directory is a FileExplorer and anything
        /// else Another.
        /// </summary>
        public static FileType GetFileType(string extension, string path = null)
        {
            foreach (var fileType in new[] { FileType.Word, FileType.Excel, FileType.PowerPoint, FileType.PDF, FileType.XPS, FileType.HTML,
                                             FileType.Video, FileType.Music, FileType.Foto, FileType.ExecutableFile, FileType.TxtFile })
            {
                if (extension.FileIs(fileType))
                {
                    return fileType;
                }
            }

            if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
            {
                return FileType.FileExplorer;
            }

            return FileType.Another;
        }

        /// <summary>
        /// The translated description of an enum value, read from its DescriptionAttribute; a value
        /// without one gives its name.
        /// </summary>
        public static string GetDescriptionFromEnumValue(this object enumValue, Type enumType)
        {
            if (enumValue == null)
            {
                return string.Empty;
            }

            var name = Enum.GetName(enumType, enumValue);
            if (name == null)
            {
                return enumValue.ToString();
            }

            var description = enumType.GetField(name).GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault() as DescriptionAttribute;
            return description != null ? LanguageTranslator.Instance[description.Description] : name;
        }

        /// <summary>
        /// One member per enum value, in declaration order, with the translated description and
        /// the position as ID. With withNull a first member with no value and an empty text comes
        /// before them.
        /// </summary>
        public static List<EnumEnumerationMember> GetEnumValues(Type enumType, bool withNull = false)
        {
            var members = new List<EnumEnumerationMember>();
            long id = 0;

            if (withNull)
            {
                members.Add(new EnumEnumerationMember { Description = string.Empty, Value = null, ID = id++ });
            }

            foreach (var value in Enum.GetValues(enumType))
            {
                members.Add(new EnumEnumerationMember { Description = GetDescriptionFromEnumValue(value, enumType), Value = value, ID = id++ });
            }

            return members;
        }

        public static T CastToEnum<T>(object value)
        {
            return (T)Enum.ToObject(typeof(T), value);
        }

        /// <summary>
        /// Monday to Friday are work days.
        /// </summary>
        public static bool IsWorkDay(PresenceTimeBookingModel presenceTimeBookingModel)
        {
            var dayOfWeek = presenceTimeBookingModel.DateToday.DayOfWeek;
            return dayOfWeek != DayOfWeek.Saturday && dayOfWeek != DayOfWeek.Sunday;
        }

        #region Office to XPS

        /// <summary>
        /// Has Word save the document as XPS (Word's XPS format is 18) and returns the XPS path.
        /// </summary>
        public static string ConvertWordToXps(string wordFilePath, string xpsFilePath)
        {
            dynamic word = CreateOfficeApplication("Word.Application");
            try
            {
                dynamic document = word.Documents.Open(wordFilePath, false, true);
                document.ExportAsFixedFormat(xpsFilePath, 18);
                document.Close(false);
            }
            finally
            {
                word.Quit();
            }

            return xpsFilePath;
        }

        public static XpsDocument ConvertWordDocumentToXPSDocument(string wordFilePath, string xpsFilePath)
        {
            return new XpsDocument(ConvertWordToXps(wordFilePath, xpsFilePath), FileAccess.Read);
        }

        /// <summary>
        /// Has Excel save the workbook as XPS (Excel's XPS format is 1) and returns the XPS path.
        /// </summary>
        public static string ConvertEXCELToXpsFile(string excelFilePath, string xpsFilePath)
        {
            dynamic excel = CreateOfficeApplication("Excel.Application");
            try
            {
                dynamic workbook = excel.Workbooks.Open(excelFilePath, 0, true);
                workbook.ExportAsFixedFormat(1, xpsFilePath);
                workbook.Close(false);
            }
            finally
            {
                excel.Quit();
            }

            return xpsFilePath;
        }

        public static XpsDocument ConvertXLSXExcelDocumentToXPSDocument(string excelFilePath, string xpsFilePath)
        {
            return new XpsDocument(ConvertEXCELToXpsFile(excelFilePath, xpsFilePath), FileAccess.Read);
        }

        /// <summary>
        /// Has PowerPoint save the presentation as XPS (PowerPoint's XPS format is 1) and returns
        /// the XPS path.
        /// </summary>
        public static string ConvertPowerPointToXpsFile(string powerPointFilePath, string xpsFilePath)
        {
            dynamic powerPoint = CreateOfficeApplication("PowerPoint.Application");
            try
            {
                dynamic presentation = powerPoint.Presentations.Open(powerPointFilePath, -1, 0, 0);
                presentation.ExportAsFixedFormat(xpsFilePath, 1);
                presentation.Close();
            }
            finally
            {
                powerPoint.Quit();
            }

            return xpsFilePath;
        }

        public static XpsDocument ConvertPowerPointToXps(string powerPointFilePath, string xpsFilePath)
        {
            return new XpsDocument(ConvertPowerPointToXpsFile(powerPointFilePath, xpsFilePath), FileAccess.Read);
        }

        /// <summary>
        /// Starts the installed Office application by its COM ProgID; without it this throws, and
        /// the callers fall back or report the error.
        /// </summary>
        private static object CreateOfficeApplication(string progId)
        {
            var type = Type.GetTypeFromProgID(progId);
            if (type == null)
            {
                throw new InvalidOperationException(progId + " is not installed.");
            }

            return Activator.CreateInstance(type);
        }

        #endregion
    }
}
