/*
 * Holds the six contact fields of a visiting card as bindable strings: first and last name, mobile
 * and office phone, e-mail and website. Each setter stores its value and raises a change
 * notification for its own name on every assignment, even when the value is unchanged. No field
 * has an initializer, so every property reads null until it is set.
 */
using Caldaria.WorkOrganizer.CommonLayout;

namespace Caldaria.WorkOrganizer.UserInterface.Models
{
    /// <summary>
    /// The contact data of the visiting card that is turned into a vCard QR code.
    /// </summary>
    public class VcardContactModel : BaseViewModel
    {
        private string _firstName;
        private string _lastName;
        private string _phoneMobile;
        private string _phoneOffice;
        private string _email;
        private string _website;

        public string FirstName
        {
            get { return _firstName; }
            set
            {
                // Nothing checks format or length, so any string, including null or empty, is
                // stored as given.
                _firstName = value;
                OnPropertyChanged(nameof(FirstName));
            }
        }

        public string LastName
        {
            get { return _lastName; }
            set
            {
                _lastName = value;
                OnPropertyChanged(nameof(LastName));
            }
        }

        public string PhoneMobile
        {
            get { return _phoneMobile; }
            set
            {
                _phoneMobile = value;
                OnPropertyChanged(nameof(PhoneMobile));
            }
        }

        public string PhoneOffice
        {
            get { return _phoneOffice; }
            set
            {
                _phoneOffice = value;
                OnPropertyChanged(nameof(PhoneOffice));
            }
        }

        public string Email
        {
            get { return _email; }
            set
            {
                _email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        public string Website
        {
            get { return _website; }
            set
            {
                _website = value;
                OnPropertyChanged(nameof(Website));
            }
        }
    }
}
