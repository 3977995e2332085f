/*
 * Holds one document attachment for data binding, with the same file-type inference as
 * AttachmentEmailModel plus a version list and a main-document flag. Each property setter stores
 * its value and raises change notifications for itself and for every computed property that reads
 * it. Setting Path calls SetDefaultFileTypeIfFileTypeIsAnother, which derives FileType from the
 * extension or from the WwwAddress prefix; the FileType setter then announces the four visibility
 * flags. ToolTipText chains Name, UpdatedByTextToolTip and VersionsText. Reading it therefore goes
 * through GetVerstionsText, which needs Versions to be set.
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
    using Verssion = CommonLayout.Database.Models.Verssion;
    using User = CommonLayout.Database.Models.User;

    /// <summary>
    /// As in AttachmentEmailModel, setters never compare the old and new values. Unlike it,
    /// ShortName truncates without keeping the extension, and ToolTipText combines three texts
    /// instead of returning only the name.
    /// </summary>
    public class AttachmentModel : BaseViewModel
    {
        #region Fields

        private bool _pathIsReadOnly;

        #endregion

        #region Constructors

        public AttachmentModel()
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
                // ShortName is computed from Name and ToolTipText begins with it, so both are
                // announced along with Name.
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

        public string ShortName
        {
            get
            {
                string value = Name ?? string.Empty;
                // A null Name gives an empty short name. Names over 30 characters keep
                // their first 27 and get "... " with no extension, e.g.
                // "QuarterlyReportFinalDraftVersionB.docx" becomes "QuarterlyReportFinalDraftVe...
                // ".
                if (value.Length > 30)
                {
                    value = value.Substring(0, 27) + "... ";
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
                // Each FileType makes at most one of the four flags announced here true.
                // CommonFolder, MyFolder, SharedFolder, Folder and FolderCommander make all four
                // false.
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
        /// True for Undefined and the ten media types that the extension branches can assign. Every
        /// other kind named in this file falls to default and gives false.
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
                // UpdatedByTextToolTip, and through it ToolTipText, formats the separate
                // UpdatedDate auto-property, so a date stored here does not show in those texts.
                OnPropertyChanged("UpdateddDate");
                OnPropertyChanged("UpdatedByText");
                OnPropertyChanged("UpdatedByTextToolTip");
                OnPropertyChanged("ToolTipText");
            }
        }


        private bool _isVisibleForPublicMembers;
        public bool IsVisibleForPublicMembers
        {
            get
            {
                return _isVisibleForPublicMembers;
            }

            set
            {
                _isVisibleForPublicMembers = value;
                OnPropertyChanged("IsVisibleForPublicMembers");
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
                // Inference sees FileType and WwwAddress as they are at this moment. WwwAddress's
                // own setter never reruns it, so assign WwwAddress before Path when its prefix
                // should decide the type.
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
        /// The eight kinds below are never overwritten here. Once an attachment is Www or
        /// PathToFileWithoutCopy, changing Path keeps that type. Any other type is recomputed from
        /// the extension, then from the WwwAddress prefix.
        /// </summary>
        public void SetDefaultFileTypeIfFileTypeIsAnother(string path)
        {
            if (this.FileType != FileType.FileExplorer &&
               this.FileType != FileType.FolderCommander &&
               this.FileType != FileType.WWW &&
               this.FileType != FileType.OnlyPathToFileWithoutCopy &&
               this.FileType != FileType.CommonFolder &&
               this.FileType != FileType.MyFolder &&
               this.FileType != FileType.SharedFolder &&
               this.FileType != FileType.Folder)
            {
                // With path "plan.xlsx", ext is ".xlsx". The branches below test it in order, and
                // the first FileIs match sets the type through the FileType setter, raising the
                // visibility notifications.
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
                    // Trimming first lets an address with surrounding spaces still match a prefix.
                    // The write-back goes through the setter and raises WwwAddress even if the
                    // value is unchanged.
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

        private bool _isMainDocument;
        public bool IsMainDocument
        {
            get
            {
                return _isMainDocument;
            }

            set
            {
                _isMainDocument = value;
                OnPropertyChanged("IsMainDocument");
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
                // Both updated-by texts read this user, and ToolTipText includes
                // UpdatedByTextToolTip, so all three are announced with UpdateddBy.
                OnPropertyChanged("UpdateddBy");
                OnPropertyChanged("UpdatedByText");
                OnPropertyChanged("UpdatedByTextToolTip");
                OnPropertyChanged("ToolTipText");
            }
        }

        public string UpdatedByTextToolTip
        {
            get
            {
                // Missing user or date parts become empty strings. For example, a user with first
                // name "A" and last name "B" and no UpdatedDate gives "A B :  ". Date and time
                // follow the current culture's short formats.
                return UpdateddBy?.FirstName + " " + UpdateddBy?.LastName + " : " + UpdatedDate?.ToShortDateString() + " " + UpdatedDate?.ToShortTimeString();
            }
        }

        public string ToolTipText
        {
            get
            {
                // With Name "plan.docx", no user or date, and versions "1" and "2", this gives
                // "plan.docx,   :  , 1,2". A null Name leaves the text starting with ", ". Reading
                // this with Versions null throws, because VersionsText does.
                return Name + ", " + UpdatedByTextToolTip + ", " + VersionsText;
            }
        }

        public string UpdatedByText
        {
            get
            {
                return UpdateddBy?.FirstName + " " + UpdateddBy?.LastName + " ";
            }
        }

        public string VersionsText
        {
            get
            {
                // Interpolation turns the object returned by GetVerstionsText into its string. A
                // null Versions collection makes that call throw ArgumentNullException from Where.
                return $"{GetVerstionsText(Versions)}";
            }
        }



        /// <summary>
        /// Skips null entries and joins their VersionName values with commas and no spaces, e.g.
        /// "1.0,2.0". An empty collection yields an empty string, and a null VersionName adds an
        /// empty item between commas.
        /// </summary>
        object GetVerstionsText(System.Collections.ObjectModel.ObservableCollection<Verssion> versions)
        {
            string value = string.Empty;
            System.Collections.Generic.List<string> versionsList = new System.Collections.Generic.List<string>();
            versionsList = versions.Where(x => x != null).Select(m => m.VersionName).ToList();
            value = string.Join(",", versionsList.ToList());
            return value;
        }



        public DateTime? UpdatedDate { get; set; }
        public int Index { get; internal set; }
        private System.Collections.ObjectModel.ObservableCollection<Verssion> _versions;
        public System.Collections.ObjectModel.ObservableCollection<Verssion> Versions
        {
            get
            {
                return _versions;
            }

            set
            {
                _versions = value;
                // VersionsText is announced only when the collection is replaced. Adding to or
                // removing from the same ObservableCollection raises no notification from this
                // class, so VersionsText is not re-announced then.
                OnPropertyChanged("Versions");
                OnPropertyChanged("VersionsText");
            }
        }
        public CommonLayout.Database.Models.Document CurrentDocument { get; set; }

        #endregion

        #region Commands


        #endregion

    }
}
