/*
 * Represents one node of an email folder tree for binding, with Parent and Children linking the
 * nodes. Several setters also notify the computed properties that depend on them. Name refreshes
 * the three truncated names, CountOfUnreadedEmails refreshes its availability flag, and both
 * CreatedBy and IsItemSelected refresh UserCanAddEditDeleteEmailFolder. Password refreshes
 * IsSecuredByPassword, and NumberCommonKey refreshes IsNumberCommonKeyAvailable. Name,
 * IsItemSelected and IsItemExpanded notify only when the value actually changes.
 */
using GalaSoft.MvvmLight.Command;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using System;
using System.Collections.ObjectModel;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Email
{
    using User = Caldaria.WorkOrganizer.CommonLayout.Database.Models.User;

    public class EmailFolderModel : BaseViewModel
    {
        private string _name;
        private bool _isItemSelected;
        private bool _isExpanded;
        private User _createdBy;
        private string _password;
        private ColorDocumentType _fontColor;
        private NumberCommonKeyType? _numberCommonKey;
        private string _numberText;
        private int _countOfUnreadedEmails;

        public EmailFolderModel()
        {
            // Children starts as an empty ObservableCollection, so child folders can be added
            // right away and a bound tree is told of additions and removals. Replacing the
            // collection through the setter raises no notification.
            Children = new ObservableCollection<EmailFolderModel>();

        }


        public long ID { get; set; }
        /// <summary>
        /// Compared with CreatedBy.ID in UserCanAddEditDeleteEmailFolder. Because this property
        /// raises no notification, setting it later does not on its own refresh that flag in the
        /// view.
        /// </summary>
        public long CurrentLoggedUserID { get; set; }
        /// <summary>
        /// FontIsBold is a constant true for every folder.
        /// </summary>
        public bool FontIsBold => true;

        public long Number { get; set; }

        public int CountOfUnreadedEmails
        {
            get
            {
                return _countOfUnreadedEmails;
            }
            set
            {
                _countOfUnreadedEmails = value;
                OnPropertyChanged("CountOfUnreadedEmails");
                OnPropertyChanged("CountOfUnreadedEmailsIsAvailable");
            }
        }

        /// <summary>
        /// True only for a positive count; zero or a negative count reads false.
        /// </summary>
        public bool CountOfUnreadedEmailsIsAvailable
        {
            get
            {
                return CountOfUnreadedEmails > 0;
            }
        }

        public string NumberText
        {
            get
            {
                return _numberText;
            }
            set
            {
                _numberText = value;
                OnPropertyChanged("NumberText");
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
                if (value != _name)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                    OnPropertyChanged("ShortName");
                    OnPropertyChanged("ShortNameRightPanel");
                    OnPropertyChanged("ShortNameTreeView");
                }
            }
        }

        /// <summary>
        /// Cuts a Name longer than 33 characters to its first 30 plus "... ", 34 characters in all.
        /// A name of exactly 33 characters is returned whole.
        /// </summary>
        public string ShortName
        {
            get
            {
                string text = Name;

                if (text.Length > 33)
                {
                    text = (text.Substring(0, 30) + "... ");
                }

                return text;
            }
        }

        // Right panel
        public string ShortNameRightPanel
        {
            // Follows the same rule with limits 39 and 36, so a 45-character name becomes its
            // first 36 characters plus "... ".
            get
            {
                string text = Name;

                if (text.Length > 39)
                {
                    text = (text.Substring(0, 36) + "... ");
                }

                return text;
            }
        }

        public string ShortNameTreeView
        {
            // Uses limits 58 and 55. The null-conditional length check lets a null Name pass
            // through and be returned as null.
            get
            {
                string text = Name;

                if (text?.Length > 58)
                {
                    text = (text.Substring(0, 55) + "... ");
                }

                return text;
            }
        }

        public DateTime? LastSynchronisedDate { get; set; }

        public Guid FolderGuid { get; set; }

        public virtual User CreatedBy
        {
            get
            {
                return _createdBy;
            }

            set
            {
                _createdBy = value;
                OnPropertyChanged("CreatedBy");
                OnPropertyChanged("UserCanAddEditDeleteEmailFolder");
            }
        }

        public bool UserCanAddEditDeleteEmailFolder
        {
            // True only while this folder is selected and it either has no recorded creator or was
            // created by the user in CurrentLoggedUserID. For example, a selected folder with
            // CreatedBy.ID 7 gives true when CurrentLoggedUserID is 7 and false when it is 8.
            get
            {
                return IsItemSelected && (CreatedBy == null || CreatedBy.ID == CurrentLoggedUserID);
            }
        }

        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
                OnPropertyChanged("Password");
                OnPropertyChanged("IsSecuredByPassword");
            }
        }

        public bool IsSecuredByPassword
        {
            // A password made only of whitespace counts as no password, because it is trimmed
            // before the emptiness test.
            get
            {
                return !string.IsNullOrEmpty(Password?.Trim());
            }
        }

        public long Ordinal { get; set; }

        public string Index { get; set; }

        public long Level { get; set; }

        public ColorDocumentType FontColor
        {
            get
            {
                return _fontColor;
            }
            set
            {
                _fontColor = value;
                OnPropertyChanged("FontColor");
            }
        }

        /// <summary>
        /// IsNumberCommonKeyAvailable is true whenever NumberCommonKey is not null.
        /// </summary>
        public bool IsNumberCommonKeyAvailable { get { return NumberCommonKey.HasValue; } }
        public NumberCommonKeyType? NumberCommonKey
        {
            get
            {
                return _numberCommonKey;
            }
            set
            {
                _numberCommonKey = value;
                OnPropertyChanged("NumberCommonKey");
                OnPropertyChanged("IsNumberCommonKeyAvailable");
            }
        }

        public bool IsItemSelected
        {
            get
            {
                return _isItemSelected;
            }

            set
            {
                if (_isItemSelected != value)
                {
                    _isItemSelected = value;
                    OnPropertyChanged("IsItemSelected");
                    OnPropertyChanged("UserCanAddEditDeleteEmailFolder");
                }
            }
        }

        public bool IsItemExpanded
        {
            get
            {
                return _isExpanded;
            }

            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    OnPropertyChanged("IsItemExpanded");
                }
            }
        }

        public bool IsRoot { get; set; }

        /// <summary>
        /// Parent is a plain reference that raises no notification. Nothing here keeps it in step
        /// with the parent's Children collection, so code that moves a folder must update both.
        /// </summary>
        public EmailFolderModel Parent { get; set; }


        public ObservableCollection<EmailFolderModel> Children { get; set; }

    }
}
