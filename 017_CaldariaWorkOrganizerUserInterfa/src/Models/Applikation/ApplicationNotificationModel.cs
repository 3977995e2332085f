/*
 * Holds one entry with a name, login, password, path or web address, description, members and
 * several flags, and derives display texts from them for lists and tooltips. Each stored setter
 * raises its own change notice. It then announces the derived properties that read it, such as the
 * contact texts, the tooltip and the visibility flags, so bound views re-read them together.
 * Derived texts are computed on each read and are never cached. The contact type chooses which
 * fields feed the contact texts. Public state and membership decide whether the entry counts as
 * the current user's private key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Applikation
{
    public class ApplicationNotificationModel : BaseViewModel
    {
        private string _name;
        private string _password;
        private string _lastUpdatedDateByUser;
        private EmailSignatureDefaultType _emailSignatureDefaultType;
        private string _pathToApplicationOrWww;
        private string _description;
        private bool _isPublic;
        private ContactType _contactType;
        private bool _wasSelected;
        private bool _isMeetingContact;
        private string _guests;
        private string _login;
        private DateTime _createdDate;
        private PresenceType? _presenceType;
        private bool _isFromSystem;
        private DateTime _lastUpdatedDate;
        private AlarmType _alarmType;
        /// <summary>
        /// Starts as an empty collection, so IsMyPrivatePasswordKey can read Count before any
        /// members are assigned. It is null only if a caller assigns null.
        /// </summary>
        private ICollection<User> _members = new System.Collections.ObjectModel.Collection<User>();

        public ApplicationNotificationModel()
        {
            // Created here so callers can add team IDs without a null check; the public setter can
            // still replace the list.
            this.PasswordSelectedTeamIDS = new List<long>();
        }

        public long UserID { get; set; }
        public long ID { get; set; }

        public DateTime CreatedDate
        {
            get { return _createdDate; }
            set
            {
                _createdDate = value;
                OnPropertyChanged("CreatedDate");
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
                OnPropertyChanged("ToolTipOfPassword");
            }
        }

        public string Login
        {
            get { return _login; }
            set
            {
                _login = value;
                OnPropertyChanged("Login");
                OnPropertyChanged("ToolTipOfPassword");
            }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                _password = value; OnPropertyChanged("Password");
                OnPropertyChanged("ContactShort"); OnPropertyChanged("ContactLong"); OnPropertyChanged("ToolTipOfPassword");
            }
        }


        public string PathToApplicationOrWww
        {
            get { return _pathToApplicationOrWww; }
            set
            {
                _pathToApplicationOrWww = value; OnPropertyChanged("PathToApplicationOrWww");
                // GoToVisible is announced here because it is derived only from this path.
                OnPropertyChanged("ContactShort"); OnPropertyChanged("ContactLong"); OnPropertyChanged("ToolTipOfPassword"); OnPropertyChanged("GoToVisible");
            }
        }

        /// <summary>
        /// False when the path is null or empty; any other text, even whitespace alone, makes it
        /// true.
        /// </summary>
        public bool GoToVisible { get { return (PathToApplicationOrWww == null || string.IsNullOrEmpty(PathToApplicationOrWww)) ? false : true; } }
        public string ToolTipOfPassword
        {
            get
            {
                // Built on each read from the last editor text and the long date and time of
                // LastUpdatedDate. One labelled line then follows for each of name, login,
                // password, path and description, and null parts appear as empty text.
                return "Last updated by: " + this.LastUpdatedDateByUser + " " + this.LastUpdatedDate.ToLongDateString() + " " + this.LastUpdatedDate.ToLongTimeString()
                    + " " + Environment.NewLine + "Name " + this.Name + " " + Environment.NewLine + "Login " + this.Login + " " + Environment.NewLine + "Password " + this.Password + " " + Environment.NewLine + "WWW(path to program) " + this.PathToApplicationOrWww + " " + Environment.NewLine
                    + "Description " + this.Description + " " + Environment.NewLine;
            }
        }

        public List<long> PasswordSelectedTeamIDS { get; set; }

        public string ContactShort
        {
            get
            {
                // Person joins the password and the path with a space, Group uses
                // LastUpdatedDateByUser, and any other contact type leaves the text empty. Text
                // over 48 characters is cut to 45 plus an ellipsis, and the final Trim drops the
                // trailing space, so a 50-character value comes out as 48 characters. A Person
                // with both parts null yields only the space, which Trim turns into an empty
                // string.
                var retVal = "";
                if (this.ContactType == ContactType.Person)
                {
                    retVal = (this.Password + " " + this.PathToApplicationOrWww);
                }
                else if (this.ContactType == ContactType.Group)
                {
                    retVal = this.LastUpdatedDateByUser ?? "";
                }

                if (retVal.Length > 48)
                {
                    retVal = retVal.Substring(0, 45) + "... ";
                }
                return retVal.Trim();
            }
        }

        public bool WasSelected
        {
            get { return _wasSelected; }
            set
            {
                // ShowUnselectButton and ShowSelectButton are always opposite, so both are
                // announced with every change.
                _wasSelected = value;
                OnPropertyChanged("WasSelected");
                OnPropertyChanged("ShowUnselectButton");
                OnPropertyChanged("ShowSelectButton");
            }
        }
        public bool ShowUnselectButton { get { return this.WasSelected; } }
        public bool ShowSelectButton { get { return !this.WasSelected; } }

        public bool IsMeetingContact
        {
            get { return _isMeetingContact; }
            set
            {
                _isMeetingContact = value;
                OnPropertyChanged("IsMeetingContact");
            }
        }

        public string Guests
        {
            get { return _guests; }
            set { _guests = value; OnPropertyChanged("Guests"); OnPropertyChanged("ContactGuestsShort"); OnPropertyChanged("ContactGuestsLong"); }
        }

        public string ContactGuestsShort
        {
            get
            {
                var retVal = "";
                // A guest list over 38 characters keeps its first 35 plus an ellipsis, so a
                // 40-character list becomes 38 characters after Trim.
                retVal = Guests ?? "";

                if (retVal.Length > 38)
                {
                    retVal = retVal.Substring(0, 35) + "... ";
                }
                return retVal.Trim();
            }
        }

        public string ContactGuestsLong
        {
            get
            {
                var retVal = "";
                retVal = Guests ?? "";
                return retVal.Trim();
            }
        }

        public string ContactLong
        {
            get
            {
                // Chooses the same parts as ContactShort, but without the length cut.
                var retVal = "";
                if (this.ContactType == ContactType.Person)
                {
                    retVal = (this.Password + " " + this.PathToApplicationOrWww);
                }
                else if (this.ContactType == ContactType.Group)
                {
                    retVal = this.LastUpdatedDateByUser ?? "";
                }
                return retVal.Trim();
            }
        }

        public AlarmType AlarmType
        {
            get { return _alarmType; }
            set
            {
                _alarmType = value;
                OnPropertyChanged("AlarmType");
            }
        }

        public string Description { get { return _description; } set { _description = value; OnPropertyChanged("Description"); OnPropertyChanged("DescriptionShort"); OnPropertyChanged("ToolTipOfPassword"); OnPropertyChanged("DescriptionToShowIn"); } }

        public string DescriptionToShowIn
        {
            get
            {
                // Replaces only exact Environment.NewLine sequences with an HTML line break. Null
                // stays null, and a bare line feed that differs from the platform newline is left
                // as it is.
                return this.Description?.Replace(Environment.NewLine, "<br>");
            }
        }
        public string DescriptionShort
        {
            get
            {
                // A description over 33 characters keeps its first 30 plus an ellipsis, so a
                // 40-character description shows as 33 characters after Trim.
                var retVal = this.Description ?? "";

                if (retVal.Length > 33)
                {
                    retVal = retVal.Substring(0, 30) + "... ";
                }
                return retVal.Trim();
            }
        }

        public string LastUpdatedDateByUser { get { return _lastUpdatedDateByUser; } set { _lastUpdatedDateByUser = value; OnPropertyChanged("LastUpdatedDateByUser"); OnPropertyChanged("ContactShort"); OnPropertyChanged("ContactLong"); OnPropertyChanged("ToolTipOfPassword"); } }
        public DateTime LastUpdatedDate { get { return _lastUpdatedDate; } set { _lastUpdatedDate = value; OnPropertyChanged("LastUpdatedDate"); } }
        public bool IsPublic { get { return _isPublic; } set { _isPublic = value; OnPropertyChanged("IsPublic"); OnPropertyChanged("AddMembersVisible"); OnPropertyChanged("IsMyPrivatePasswordKey"); } }
        /// <summary>
        /// True only when the entry is not public, Members is not null, and it holds exactly one
        /// user whose ID equals UserID. For example, one member with ID 7 and UserID 7 gives true,
        /// while a second member gives false. Adding to the existing collection raises no notice
        /// from this class; only replacing Members or changing IsPublic does.
        /// </summary>
        public bool IsMyPrivatePasswordKey { get { return (!IsPublic && Members != null && (Members.Count == 1 && Members.Any(x => x.ID == this.UserID))); } }
        public bool AddMembersVisible { get { return !IsPublic; } }
        public bool IsFromSystem { get { return _isFromSystem; } set { _isFromSystem = value; OnPropertyChanged("IsFromSystem"); } }
        public ContactType ContactType {
            get { return _contactType; }
            set
            {
                // Announces the contact texts and both option flags, since each is derived from
                // the type. The two flags are never both true, and types other than Person and
                // Group leave both false.
                _contactType = value;
                OnPropertyChanged("ContactType");
                OnPropertyChanged("ContactShort");
                OnPropertyChanged("ContactLong");
                OnPropertyChanged("IsPersonOptionEnabled");
                OnPropertyChanged("IsGroupOptionEnabled");
            }
        }
        public bool IsPersonOptionEnabled { get { return ContactType == ContactType.Person; } }
        public bool IsGroupOptionEnabled{ get { return ContactType == ContactType.Group; } }

        /// <summary>
        /// Set only from inside this assembly, and never announced.
        /// </summary>
        public int Index { get; internal set; }

        public ICollection<User> Members { get => _members; set { _members = value; OnPropertyChanged("Members"); OnPropertyChanged("IsMyPrivatePasswordKey"); } }
    }
}
