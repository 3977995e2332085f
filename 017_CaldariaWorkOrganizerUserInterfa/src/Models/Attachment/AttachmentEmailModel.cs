/*
 * Holds one e-mail attachment for data binding. Each settable property stores its value and raises
 * change notifications by name through OnPropertyChanged, including the names of computed
 * properties that read it, so bound views re-read those too. Assigning Path runs
 * SetDefaultFileTypeIfFileTypeIsAnother, which picks FileType from the path's extension or,
 * failing that, from the WwwAddress prefix. The FileType setter then announces the four
 * *PartIsVisible flags a view can use to choose one editing area. Only Path triggers that
 * inference, so WwwAddress has to be set before Path for its prefix to count. ShortName,
 * ToolTipText and the updated-by texts hold no state and are computed on every read.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.UserInterface.Common;
using System;
using System.Linq;
using System.Windows;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Attachment
{
    /// <summary>
    /// Setters never compare the old and new values, so assigning the same value still raises every
    /// listed notification. Computed members such as ShortName and the visibility flags have no
    /// setters and rely on those notifications to be re-read.
    /// </summary>
    public class AttachmentEmailModel : BaseViewModel
    {
        #region Fields

        private bool _pathIsReadOnly;

        #endregion

        #region Constructors

        public AttachmentEmailModel()
        {
        }

        #endregion

        #region Properties

        public long ID { get; set; }
        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                // ShortName and ToolTipText are derived from Name, so both are announced here;
                // without these calls a bound view would keep the old truncated name and tooltip.
                OnPropertyChanged("Name");
                OnPropertyChanged("ShortName");
                OnPropertyChanged("ToolTipText");
            }
        }

        private bool _isItemSelected;
        public bool IsItemSelected
        {
            get
            {
                return _isItemSelected;
            }

            set
            {
                _isItemSelected = value;
                OnPropertyChanged("IsItemSelected");
            }
        }
        private bool _inline;
        public bool Inline
        {
            get
            {
                return _inline;
            }

            set
            {
                _inline = value;
                OnPropertyChanged("Inline");
            }
        }

        public string ShortName
        {
            get
            {
                string value = Name ?? string.Empty;
                // A null Name gives an empty short name. Names over 20 characters keep
                // their first 17 and get "... " plus the extension, e.g.
                // "QuarterlyReportFinalDraft.docx" becomes "QuarterlyReportFi... .docx".
                if (value.Length > 20)
                {
                    // GetExtension keeps the leading dot, so the result ends in "... .docx"; a
                    // long name with no extension ends in "... " alone.
                    string ext = System.IO.Path.GetExtension(Name);
                    value = value.Substring(0, 17) + "... " + ext;
                }
                return value;
            }
        }

        private FileType _fileType;
        public FileType FileType
        {
            get
            {
                return _fileType;
            }

            set
            {
                _fileType = value;
                // The four visibility flags are computed from FileType, so each is announced
                // whenever the type changes; the cases in the flags never overlap, so at most one
                // of them is true for any FileType.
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
                switch (FileType)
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
                switch (FileType)
                {
                    case FileType.WWW:
                        return true;
                    default:
                        return false;
                }
            }
        }


        /// <summary>
        /// True for Undefined and the ten media types that extension matching can set.
        /// FileExplorer, WWW, OnlyPathToFileWithoutCopy and the folder kinds fall to default and
        /// give false.
        /// </summary>
        public bool FolderPartIsVisible
        {
            get
            {
                switch (FileType)
                {
                    case FileType.Undefined:
                    case FileType.Word:
                    case FileType.Excel:
                    case FileType.PDF:
                    case FileType.PowerPoint:
                    case FileType.Access:
                    case FileType.Jpg:
                    case FileType.Video:
                    case FileType.Audio:
                    case FileType.Tiff:
                    case FileType.Png:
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
                switch (FileType)
                {
                    case FileType.FileExplorer:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public string Description { get; set; }

        public User CreatedBy { get; set; }

        public DateTime? CreatedDate { get; set; }

        private DateTime? _UpdateddDate;
        public DateTime? UpdateddDate
        {
            get
            {
                return _UpdateddDate;
            }
            set
            {
                _UpdateddDate = value;
                // UpdatedByTextToolTip formats its date from the separate UpdatedDate
                // auto-property, so a value stored here is not part of that text.
                OnPropertyChanged("UpdateddDate");
                OnPropertyChanged("UpdatedByText");
                OnPropertyChanged("UpdatedByTextToolTip");
                OnPropertyChanged("ToolTipText");
            }
        }


        private bool _isVisibleForPublicForHelpDesk;

        public bool IsVisibleForPublicForHelpDesk
        {
            get
            {
                return _isVisibleForPublicForHelpDesk;
            }

            set
            {
                _isVisibleForPublicForHelpDesk = value;
                OnPropertyChanged("IsVisibleForPublicForHelpDesk");
            }
        }

        private string _path;
        public string Path
        {
            get
            {
                return _path;
            }

            set
            {
                _path = value;
                OnPropertyChanged("Path");




                // Inference runs after the new path is stored and announced, and it reads FileType
                // and WwwAddress as they stand at this moment. The WwwAddress setter never reruns
                // it, so assign WwwAddress first when a link or ":nocopypath:" entry should decide
                // the type.
                SetDefaultFileTypeIfFileTypeIsAnother(value);
            }
        }

        private string _wwwAddress;
        public string WwwAddress
        {
            get
            {
                return _wwwAddress;
            }

            set
            {
                _wwwAddress = value;
                OnPropertyChanged("WwwAddress");
            }
        }

        /// <summary>
        /// Recomputes FileType only while it is none of the seven kinds in the guard; those seven
        /// are kept as they are. Once the fallback has chosen WWW or OnlyPathToFileWithoutCopy,
        /// later Path changes therefore leave the type alone. Extensions are tried in the order
        /// written and the first FileIs match wins. For example, a ".pdf" path reaches the PDF
        /// branch only after the Word, Excel and PowerPoint checks fail. Every assignment goes
        /// through the FileType setter and raises its notifications.
        /// </summary>
        public void SetDefaultFileTypeIfFileTypeIsAnother(string path)
        {
            if (this.FileType != FileType.FileExplorer &&
               this.FileType != FileType.WWW &&
               this.FileType != FileType.OnlyPathToFileWithoutCopy &&
               this.FileType != FileType.CommonFolder &&
               this.FileType != FileType.MyFolder &&
               this.FileType != FileType.SharedFolder &&
               this.FileType != FileType.Folder)
            {
                // The extension keeps its leading dot, e.g. "plan.xlsx" gives ".xlsx".
                string ext = System.IO.Path.GetExtension(path);

                #region Word

                if (ext.FileIs(FileType.Word))
                {
                    this.FileType = FileType.Word;
                }

                #endregion

                #region Excel

                else if (ext.FileIs(FileType.Excel))
                {
                    this.FileType = FileType.Excel;
                }

                #endregion

                #region Powerpoint

                else if (ext.FileIs(FileType.PowerPoint))
                {
                    this.FileType = FileType.PowerPoint;
                }

                #endregion

                #region Pdf

                else if (ext.FileIs(FileType.PDF))
                {
                    this.FileType = FileType.PDF;
                }

                #endregion

                #region Access

                else if (ext.FileIs(FileType.Access))
                {
                    this.FileType = FileType.Access;
                }

                #endregion
                #region Png

                else if (ext.FileIs(FileType.Png))
                {
                    this.FileType = FileType.Png;
                }

                #endregion

                #region Tif

                else if (ext.FileIs(FileType.Tiff))
                {
                    this.FileType = FileType.Tiff;
                }

                #endregion

                #region Jpg

                else if (ext.FileIs(FileType.Jpg))
                {
                    this.FileType = FileType.Jpg;
                }

                #endregion
                #region Mp3, Wav

                else if (ext.FileIs(FileType.Audio))
                {
                    this.FileType = FileType.Audio;
                }

                #endregion

                #region Video

                else if (ext.FileIs(FileType.Video))
                {
                    this.FileType = FileType.Video;
                }

                #endregion


                #region File, Zip, Rar, Jpg, Png, Last etc.

                else
                {
                    // The trimmed address is written back through the setter, which raises
                    // WwwAddress even when nothing changed. Trimming first means surrounding
                    // spaces never stop a prefix match.
                    this.WwwAddress = this.WwwAddress != null ? this.WwwAddress.Trim() : null;
                    if (!String.IsNullOrEmpty(this.WwwAddress) && (this.WwwAddress.StartsWith("http://") || this.WwwAddress.StartsWith("https://")))
                    {
                        this.FileType = FileType.WWW;
                    }
                    else if (!String.IsNullOrEmpty(this.WwwAddress) && (this.WwwAddress.StartsWith(":nocopypath:")))
                    {
                        this.FileType = FileType.OnlyPathToFileWithoutCopy;
                    }
                    else
                    {
                        this.FileType = FileType.Undefined;
                    }

                }

                #endregion
            }
        }

        private string _absolutePath;
        public string AbsolutePath
        {
            get
            {
                return _absolutePath;
            }

            set
            {
                _absolutePath = value;
                OnPropertyChanged("AbsolutePath");
            }
        }


        private bool _isEnabled;
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }

            set
            {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }



        private User _updateddBy;
        public virtual User UpdateddBy
        {
            get
            {
                return _updateddBy;
            }

            set
            {
                _updateddBy = value;
                OnPropertyChanged("UpdateddBy");
                // UpdatedByText and UpdatedByTextToolTip read this user, so they are announced
                // here; ToolTipText itself depends only on Name.
                OnPropertyChanged("UpdatedByText");
                OnPropertyChanged("UpdatedByTextToolTip");
                OnPropertyChanged("ToolTipText");
            }
        }

        public string UpdatedByTextToolTip
        {
            get
            {
                // Null-conditional access turns a missing user or date into empty parts, so with
                // neither set the result is two spaces, a colon and two spaces. The date and time
                // use the current culture's short formats.
                return UpdateddBy?.FirstName + " " + UpdateddBy?.LastName + " : " + UpdatedDate?.ToShortDateString() + " " + UpdatedDate?.ToShortTimeString();
            }
        }

        public string ToolTipText
        {
            get
            {
                // A null Name gives an empty string rather than null.
                return Name != null ? Name : "";
            }
        }

        public string UpdatedByText
        {
            get
            {
                // With first name "A" and last name "B" this gives "A B " with a trailing space;
                // with no user it gives two spaces.
                return UpdateddBy?.FirstName + " " + UpdateddBy?.LastName + " ";
            }
        }


        /// <summary>
        /// Drops null entries, then joins each VersionName with commas and no spaces, e.g. versions
        /// "1.0" and "2.0" give "1.0,2.0". A null VersionName adds an empty item and an empty
        /// collection gives an empty string. A null collection makes Where throw
        /// ArgumentNullException.
        /// </summary>
        object GetVerstionsText(System.Collections.ObjectModel.ObservableCollection<CommonLayout.Database.Models.Verssion> versions)
        {
            string value = string.Empty;
            System.Collections.Generic.List<string> versionsList = new System.Collections.Generic.List<string>();
            versionsList = versions.Where(x => x != null).Select(m=>m.VersionName).ToList();
            value = string.Join(",", versionsList.ToList());
            return value;
        }


        public DateTime? UpdatedDate { get; set; }
        public int Index { get; internal set; }


        #endregion

        #region Commands


        #endregion

    }
}
