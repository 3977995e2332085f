/*
 * Holds one contact for the email screens: either a person with an email and a phone, or a group
 * whose addresses are in Emails. Most setters store the value and then signal, through
 * OnPropertyChanged, every computed property that reads it. Because of that, the short and long
 * display texts, the button flags and the option flags are rebuilt on each read rather than
 * cached. ContactType decides which fields those texts show. ID, UserID, OwnsEmails and Index are
 * plain properties that signal nothing when set.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Email
{
    using User = Caldaria.WorkOrganizer.CommonLayout.Database.Models.User;

    public class ContactModel : BaseViewModel
    {
        /// <summary>
        /// Starts as an empty collection, so a new instance gives no null here. A setter may still
        /// replace it, and that replacement signals nothing.
        /// </summary>
        public ICollection<User> OwnsEmails { get; set; } = new Collection<User>();
        
        public ContactModel() { }
        public long UserID { get; set; }
        public long ID { get; set; }
        private string _name;
        private string _email;
        private string _emails;
        private EmailSignatureDefaultType _emailSignatureDefaultType;
        private string _phone;
        private string _description;
        private bool _isPublic;
        private ContactType _contactType;
        private bool _wasSelected;
        private bool _isMeetingContact;
        private string _guests;
        private string _lastName;
        private string _firstName;
        private PresenceType? _presenceType;
        private bool _isFromSystem;
        private bool _upsanceTypeIsNotVisible;

        public string Name
        {
            get { return _name; }
            set { _name = value; this.OnPropertyChanged("Name"); }
        }
        public string FirstName
        {
            get { return _firstName; }
            set { _firstName = value; this.OnPropertyChanged("FirstName"); }
        }
        public string LastName
        {
            get { return _lastName; }
            set { _lastName = value; this.OnPropertyChanged("LastName"); }
        }
        public PresenceType? PresenceType
        {
            get { return _presenceType; }
            set { _presenceType = value; this.OnPropertyChanged("PresenceType"); }
        }
        public string Email
        {
            get { return _email; }
            // Email, Phone and Emails all feed ContactShort and ContactLong, so each of their
            // setters signals both derived texts as well as itself.
            set { _email = value; this.OnPropertyChanged("Email"); this.OnPropertyChanged("ContactShort"); this.OnPropertyChanged("ContactLong"); }
        }
        public string Phone
        {
            get { return _phone; }
            set { _phone = value; this.OnPropertyChanged("Phone"); this.OnPropertyChanged("ContactShort"); this.OnPropertyChanged("ContactLong"); }
        }

        /// <summary>
        /// For a person, joins Email and Phone with one space. For a group, uses Emails, or an
        /// empty string if it is null. Any other ContactType leaves the text empty. A person with
        /// neither value yields " ", which the final Trim reduces to "".
        /// </summary>
        public string ContactShort
        {
            get
            {
                string result = "";
                if (ContactType == ContactType.Person)
                {
                    result = this.Email + " " + this.Phone;
                }
                else if (ContactType == ContactType.Group)
                {
                    result = this.Emails ?? "";
                }
                // Any text longer than 48 characters is cut to its first 45 and given "... ". The
                // trailing space is then trimmed off, so a 60-character text becomes 45 characters
                // plus "...", exactly 48. A text of exactly 48 characters stays whole.
                if (result.Length > 48) { result = result.Substring(0, 48 - 3) + "... "; }
                return result.Trim();
            }
        }

        /// <summary>
        /// ShowUnselectButton and ShowSelectButton are pure reads of this flag, so the setter
        /// signals both. The two flags are always opposite values.
        /// </summary>
        public bool WasSelected
        {
            get
            {
                return _wasSelected;
            }
            set
            {
                _wasSelected = value;
                OnPropertyChanged("WasSelected"); this.OnPropertyChanged("ShowUnselectButton");
                this.OnPropertyChanged("ShowSelectButton");
            }
        }
        public bool ShowUnselectButton
        {
            get { return WasSelected; }
        }
        public bool ShowSelectButton
        {
            get { return !WasSelected; }
        }

        public bool IsMeetingContact
        {
            get
            {
                return _isMeetingContact;
            }
            set
            {
                _isMeetingContact = value;
                OnPropertyChanged("IsMeetingContact");
            }
        }

        public string Guests
        {
            get
            {
                return _guests;
            }
            set
            {
                _guests = value;
                OnPropertyChanged("Guests");
                OnPropertyChanged("ContactGuestsShort");
                OnPropertyChanged("ContactGuestsLong");
            }
        }

        /// <summary>
        /// Same cut-off pattern with a limit of 38: a longer Guests text keeps 35 characters plus
        /// "...", and a null Guests gives "".
        /// </summary>
        public string ContactGuestsShort
        {
            get
            {
                string result = "";
                result = Guests ?? "";

                if (result.Length > 38) { result = result.Substring(0, 38 - 3) + "... "; }
                return result.Trim();
            }
        }
        /// <summary>
        /// Returns the full Guests text without the length cut, with null turned into "" and outer
        /// spaces trimmed.
        /// </summary>
        public string ContactGuestsLong
        {
            get
            {
                string result = "";
                result = this.Guests ?? "";
                return result.Trim();
            }
        }

        /// <summary>
        /// Picks the same text as ContactShort for each ContactType but never shortens it.
        /// </summary>
        public string ContactLong
        {
            get
            {
                string result = "";
                if (ContactType == ContactType.Person)
                {
                    result = this.Email + " " + this.Phone;
                }
                else if (ContactType == ContactType.Group)
                {
                    result = this.Emails ?? "";
                }
                return result.Trim();
            }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; this.OnPropertyChanged("Description"); this.OnPropertyChanged("DescriptionShort"); }
        }

        public string DescriptionShort
        {
            get
            {
                string result = (this.Description ?? "");
                // Limit of 33: a 40-character description becomes its first 30 characters plus
                // "...". Trim runs after the cut, so spaces at the start or just before the cut
                // point can make the result shorter than 33.
                if (result.Length > 33) { result = result.Substring(0, 33 - 3) + "... "; }
                return result.Trim();
            }
        }
        public string Emails
        {
            get { return _emails; }
            set { _emails = value; this.OnPropertyChanged("Emails"); this.OnPropertyChanged("ContactShort"); this.OnPropertyChanged("ContactLong"); }
        }

        public bool IsPublic
        {
            get { return _isPublic; }
            set { _isPublic = value; this.OnPropertyChanged("IsPublic"); }
        }
        public bool UpsanceTypeIsNotVisible
        {
            get { return _upsanceTypeIsNotVisible; }
            set { _upsanceTypeIsNotVisible = value; this.OnPropertyChanged("UpsanceTypeIsNotVisible"); }
        }
        public bool IsFromSystem
        {
            get { return _isFromSystem; }
            set { _isFromSystem = value; this.OnPropertyChanged("IsFromSystem"); }
        }
        public ContactType ContactType
        {
            get { return _contactType; }
            // ContactType chooses the content of ContactShort and ContactLong and the value of
            // both option flags, so its setter signals all four along with itself.
            set { _contactType = value; this.OnPropertyChanged("ContactType"); this.OnPropertyChanged("ContactShort");
                this.OnPropertyChanged("ContactLong"); this.OnPropertyChanged("IsPersonOptionEnabled");
                this.OnPropertyChanged("IsGroupOptionEnabled");
            }
        }
        public bool IsPersonOptionEnabled
        {
            get { return this.ContactType == ContactType.Person; }
        }
        public bool IsGroupOptionEnabled
        {
            get { return this.ContactType == ContactType.Group; }
        }
        public int Index { get; internal set; }
    }
}
