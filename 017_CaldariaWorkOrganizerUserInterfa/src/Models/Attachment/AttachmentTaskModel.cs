/*
 * Holds one attachment for display and editing: name, path, web address, file kind, editor details
 * and selection state. Setting Path runs SetDefaultFileTypeIfFileTypeIsAnother, which may derive
 * FileType from the path's extension or from WwwAddress. The FileType setter then announces the
 * four visibility flags, so bound views re-read which part is shown. Because that derivation reads
 * WwwAddress at the moment Path is set, WwwAddress has to be assigned first for a web or path-only
 * address to count. Tooltip and editor texts are computed on each read.
 */
using Microsoft.Win32;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.UserInterface.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Interactivity;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Attachment
{
    using User = CommonLayout.Database.Models.User;

    public class AttachmentTaskModel : BaseViewModel
    {
        private User _updateddBy;
        private bool _isVisibleForPublicForHelpDesk;
        private bool _isEnabled;
        private DateTime? _UpdateddDate;
        private string _path;
        private string _absolutePath;
        private FileType _fileType;
        private string _name;
        private bool _isItemSelected;
        private bool _pathIsReadOnly;
        private string _wwwAddress;

        public AttachmentTaskModel()
        {

        }

        public long ID { get; set; }
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
                OnPropertyChanged("ShortName");
                OnPropertyChanged("ToolTipText");
            }
        }

        public bool IsItemSelected
        {
            get { return _isItemSelected; }
            set
            {
                _isItemSelected = value;
                OnPropertyChanged("IsItemSelected");
            }
        }

        public string ShortName
        {
            get
            {
                // Names over 30 characters keep their first 27 plus an ellipsis and a space, with
                // no Trim, so a 40-character name becomes 31 characters. A null name gives an
                // empty string.
                var retVal = this.Name ?? string.Empty;
                if (retVal.Length > 30)
                {
                    retVal = retVal.Substring(0, 27) + "... ";
                }

                return retVal;
            }
        }

        public FileType FileType
        {
            get { return _fileType; }
            set
            {
                // Announces all four visibility flags. For any one FileType at most one of them is
                // true, and kinds such as FirstLastPage or ProjectFile make all four false.
                _fileType = value;
                OnPropertyChanged("FileType");
                OnPropertyChanged("WwwPartIsVisible");
                OnPropertyChanged("FolderPartIsVisible");
                OnPropertyChanged("FileExplorerPartIsVisible");
                OnPropertyChanged("OnlyPathToFileWithoutCopyPartIsVisible");
            }
        }

        public bool OnlyPathToFileWithoutCopyPartIsVisible
        {
            get
            {
                switch (this.FileType)
                {
                    case FileType.OnlyPathToFileWithoutCopy:
                        return true;
                    default:
                        return false;
                }
            }
        }
        public bool WwwPartIsVisible
        {
            get
            {
                switch (this.FileType)
                {
                    case FileType.WWW:
                        return true;
                    default:
                        return false;
                }
            }
        }
        /// <summary>
        /// True for the kinds worked out from the extension, and for Other. Every kind not listed
        /// is false, including FirstLastPage, ProjectFile, ArchiveFile and ZalnolorFile.
        /// </summary>
        public bool FolderPartIsVisible
        {
            get
            {
                switch (this.FileType)
                {
                    case FileType.Other:
                    case FileType.Image:
                    case FileType.Music:
                    case FileType.Invoice:
                    case FileType.Document:
                    case FileType.Video:
                    case FileType.SimpleText:
                    case FileType.Presentation:
                    case FileType.Software:
                    case FileType.Drawing:
                    case FileType.Backup:
                        return true;
                    default:
                        return false;
                }
            }
        }
        public bool FileExplorerPartIsVisible
        {
            get
            {
                switch (this.FileType)
                {
                    case FileType.File:
                        return true;
                    default:
                        return false;
                }
            }
        }
        public string Description { get; set; }
        public User CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? UpdateddDate
        {
            get { return _UpdateddDate; }
            set { _UpdateddDate = value; OnPropertyChanged("UpdateddDate"); OnPropertyChanged("UpdatedByText"); OnPropertyChanged("UpdatedByTextToolTip"); OnPropertyChanged("ToolTipText"); }
        }
        public bool IsVisibleForPublicForHelpDesk
        {
            get { return _isVisibleForPublicForHelpDesk; }
            set { _isVisibleForPublicForHelpDesk = value; OnPropertyChanged("IsVisibleForPublicForHelpDesk"); }
        }


        public string Path
        {
            get { return _path; }
            set
            {
                _path = value;
                OnPropertyChanged("Path");
                // Runs after the Path notice, so a new path may also change FileType and, through
                // the trim of WwwAddress, raise that property's notice as well.
                SetDefaultFileTypeIfFileTypeIsAnother(value);
            }
        }
        public string WwwAddress
        {
            get { return _wwwAddress; }
            set
            {
                _wwwAddress = value;
                OnPropertyChanged("WwwAddress");
            }
        }

        /// <summary>
        /// FirstLastPage, Www, File, ProjectFile, ArchiveFile, ZalnolorFile, FolderCommander and
        /// OnlyPathToFileWithoutCopy are kept as set. Once this method picks Www or
        /// OnlyPathToFileWithoutCopy, later Path changes leave FileType alone. Other is not kept,
        /// so it is worked out again each time.
        /// </summary>
        public void SetDefaultFileTypeIfFileTypeIsAnother(string path)
        {
            if (this.FileType != FileType.FirstLastPage && this.FileType != FileType.WWW && this.FileType != FileType.File && this.FileType != FileType.ProjectFile && this.FileType != FileType.ArchiveFile && this.FileType != FileType.ZalnolorFile && this.FileType != FileType.FolderCommander && this.FileType != FileType.OnlyPathToFileWithoutCopy)
            {
                // GetExtension returns the extension with its dot, such as .pdf for report.pdf. It
                // gives an empty string for a name without one and null for a null path, and these
                // values go to Helper.FileIs unchanged.
                var extension = System.IO.Path.GetExtension(path);
                // The checks run in a fixed order and the first match wins, so an extension
                // accepted for both Document and Invoice becomes Document.
                if (Helper.FileIs(extension, FileType.Image))
                {
                    this.FileType = FileType.Image;
                }
                else if (Helper.FileIs(extension, FileType.Music))
                {
                    this.FileType = FileType.Music;
                }
                else if (Helper.FileIs(extension, FileType.Document))
                {
                    this.FileType = FileType.Document;
                }
                else if (Helper.FileIs(extension, FileType.Invoice))
                {
                    this.FileType = FileType.Invoice;
                }
                else if (Helper.FileIs(extension, FileType.Video))
                {
                    this.FileType = FileType.Video;
                }
                else if (Helper.FileIs(extension, FileType.Backup))
                {
                    this.FileType = FileType.Backup;
                }
                else if (Helper.FileIs(extension, FileType.Drawing))
                {
                    this.FileType = FileType.Drawing;
                }
                else if (Helper.FileIs(extension, FileType.SimpleText))
                {
                    this.FileType = FileType.SimpleText;
                }
                else if (Helper.FileIs(extension, FileType.Software))
                {
                    this.FileType = FileType.Software;
                }
                else if (Helper.FileIs(extension, FileType.Presentation))
                {
                    this.FileType = FileType.Presentation;
                }
                else
                {
                    // Assigning through the setter trims the address in place and raises its
                    // notice even when nothing changes.
                    this.WwwAddress = this.WwwAddress?.Trim();
                    if (!string.IsNullOrEmpty(this.WwwAddress) && (this.WwwAddress.StartsWith("http://") || this.WwwAddress.StartsWith("https://")))
                    {
                        this.FileType = FileType.WWW;
                    }
                    else if (!string.IsNullOrEmpty(this.WwwAddress) && this.WwwAddress.StartsWith(":sampleuser:"))
                    {
                        // Reached only when the address is not a web address but starts with the
                        // literal prefix tested just above.
                        this.FileType = FileType.OnlyPathToFileWithoutCopy;
                    }
                    else
                    {
                        // Also the result for a null, empty or whitespace-only address, since the
                        // trim above empties whitespace.
                        this.FileType = FileType.Other;
                    }
                }
            }
        }

        public string AbsolutePath
        {
            get { return _absolutePath; }
            set
            {
                _absolutePath = value;
                OnPropertyChanged("AbsolutePath");
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        public virtual User UpdateddBy
        {
            get { return _updateddBy; }
            set
            {
                _updateddBy = value;
                OnPropertyChanged("UpdateddBy");
                OnPropertyChanged("UpdatedByText");
                OnPropertyChanged("UpdatedByTextToolTip");
                OnPropertyChanged("ToolTipText");
            }
        }
        public string UpdatedByTextToolTip
        {
            // Reads UpdateddBy and the separate UpdatedDate property declared at the end, not
            // UpdateddDate. With all of them null, the result is just spaces around a colon.
            get { return UpdateddBy?.FirstName + " " + UpdateddBy?.LastName + " : " + UpdatedDate?.ToShortDateString() + " " + UpdatedDate?.ToShortTimeString(); }
        }
        public string ToolTipText
        {
            // Joins Name and the editor line with a comma; a null name leaves the text starting
            // with the comma.
            get { return this.Name + ", " + UpdatedByTextToolTip; }
        }
        public string UpdatedByText
        {
            // Gives the editor's first and last names with a trailing space; a null editor gives
            // two spaces.
            get { return UpdateddBy?.FirstName + " " + UpdateddBy?.LastName + " "; }
        }

        private object GetVerstionsText(ObservableCollection<CommonLayout.Database.Models.Verssion> versions)
        {
            var retVal = string.Empty;
            // Skips null entries and joins the version names with commas and no spaces, so
            // versions named 1.0 and 2.0 give 1.0,2.0. An empty collection gives an empty string,
            // and the collection itself must not be null.
            List<string> verions = versions.Where(x => x != null).Select(m => m.VersionName).ToList();
            retVal = string.Join(",", verions.ToList());
            return retVal;
        }

        /// <summary>
        /// Plain auto-property with no notice; the editor texts above take their date from here.
        /// </summary>
        public DateTime? UpdatedDate { get; set; }
        public Taask CurrentTask { get; set; }
        /// <summary>
        /// Settable only within this assembly, and not announced.
        /// </summary>
        public int Index { get; internal set; }
    }
}
