/*
 * Holds one email signature for binding in the user interface: a name, its text, two default flags
 * and a default type. Each of those five properties stores its value and then raises a change
 * notification under its own property name through OnPropertyChanged from BaseViewModel. Bound
 * controls therefore refresh on every assignment, even when the new value equals the old one.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using System;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Email
{
    using User = Caldaria.WorkOrganizer.CommonLayout.Database.Models.User;

    public class EmailAccountSignatureModel : BaseViewModel
    {
        private User _user;
        private string _name;
        private string _textDescription;
        private bool _isFirstDefault;
        private bool _isSecondDefault;
        private EmailSignatureDefaultType _emailSignatureDefaultType;

        public EmailAccountSignatureModel()
        {

        }

        /// <summary>
        /// ID, IsMember and Index are plain auto-properties that raise no change notification, so a
        /// view bound to them does not refresh when they are changed after binding.
        /// </summary>
        public long ID { get; set; }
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
            }
        }

        public string TextDescription
        {
            get
            {
                return _textDescription;
            }
            set
            {
                _textDescription = value;
                OnPropertyChanged("TextDescription");
            }
        }

        public bool IsFirstDefault
        {
            get
            {
                return _isFirstDefault;
            }
            set
            {
                _isFirstDefault = value;
                OnPropertyChanged("IsFirstDefault");
            }
        }

        public bool IsSecondDefault
        {
            get
            {
                return _isSecondDefault;
            }
            set
            {
                _isSecondDefault = value;
                OnPropertyChanged("IsSecondDefault");
            }
        }

        public EmailSignatureDefaultType EmailSignatureDefaultType
        {
            get
            {
                return _emailSignatureDefaultType;
            }
            set
            {
                _emailSignatureDefaultType = value;
                OnPropertyChanged("EmailSignatureDefaultType");
            }
        }

        public bool IsMember { get; set; }

        /// <summary>
        /// Only code in the same assembly can assign Index, because its setter is internal; code
        /// elsewhere can only read it.
        /// </summary>
        public int Index { get; internal set; }

    }
}
