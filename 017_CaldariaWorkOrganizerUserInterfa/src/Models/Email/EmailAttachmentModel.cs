/*
 * Describes one email attachment for display, keeping a full path, a name and an extra suffix
 * text, and derives two shortened labels from them. Setting Path also notifies
 * AttachmentShrotName, and setting Name also notifies AttachmentShortCalenderName, so labels bound
 * to those computed properties recompute when their source value changes.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using System;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Email
{
    public class EmailAttachmentModel : BaseViewModel
    {
        private string _name;
        private string _path;
        private string _attachmentShrotNameDirectFromTask;
        private string _pathWithGuid;

        public EmailAttachmentModel()
        {
        }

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
                OnPropertyChanged("AttachmentShrotName");
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
                OnPropertyChanged("AttachmentShortCalenderName");
            }
        }

        public string AttachmentShrotNameDirectFromTask
        {
            get
            {
                return _attachmentShrotNameDirectFromTask;
            }
            set
            {
                _attachmentShrotNameDirectFromTask = value;
                OnPropertyChanged("AttachmentShrotNameDirectFromTask");
            }
        }

        public bool IsNewAttachment { get; set; }

        public string PathWithGuid
        {
            get
            {
                return _pathWithGuid;
            }
            set
            {
                _pathWithGuid = value;
                OnPropertyChanged("PathWithGuid");
            }
        }

        /// <summary>
        /// Returns Name cut to fit a narrow label. A null Name becomes an empty string. A name
        /// longer than 37 characters keeps its first 33 and gets "... " appended, so a 40-character
        /// name becomes 37 characters, while a name of exactly 37 is returned whole.
        /// </summary>
        public string AttachmentShortCalenderName
        {
            get
            {
                string text = "";
                string name = Name ?? "";

                if (name.Length > 37)
                {
                    name = name.Substring(0, 33) + "... ";
                }

                text = name ?? "";

                return text;
            }
        }

        /// <summary>
        /// Builds a label from the file name in Path. The part before the extension is kept whole
        /// up to 57 characters; a longer part is cut to 54 characters plus "... ". The extension is
        /// then added back, and any AttachmentShrotNameDirectFromTask that is not blank after
        /// trimming is appended. For example, a 60-character base name ending in ".pdf" becomes its
        /// first 54 characters, then "... ", then ".pdf".
        /// </summary>
        public string AttachmentShrotName
        {
            get
            {
                string text = "";
                string file = System.IO.Path.GetFileNameWithoutExtension(Path);
                string extension = System.IO.Path.GetExtension(Path);

                string name = file ?? "";

                if (name.Length > 57)
                {
                    name = name.Substring(0, 54) + "... ";
                }

                text = name + extension;

                if (!(string.IsNullOrEmpty(AttachmentShrotNameDirectFromTask?.Trim())))
                {
                    text += AttachmentShrotNameDirectFromTask?.Trim();
                }

                return text;
            }
        }

        public int Index { get; internal set; }

        public long ID { get; internal set; }

    }
}
