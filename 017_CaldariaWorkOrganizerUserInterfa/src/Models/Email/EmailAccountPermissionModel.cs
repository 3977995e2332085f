/*
 * Pairs one user with an email permission level for a single account and gives display texts for
 * both. The permission text is looked up from the enum on every read, and the user text is built
 * from the user's first and last names.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.UserInterface.Common;
using System;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Email
{
    using User = Caldaria.WorkOrganizer.CommonLayout.Database.Models.User;

    public class EmailAccountPermissionModel : BaseViewModel
    {
        public EmailAccountPermissionModel() { }
        private User _user;
        public long ID { get; set; }
        public CommonLayout.Database.Enums.EmailPermissionType EmailPermissionType { get; set; }
        public string EmailPermissionTypeText
        {
            // Reads the description of the current EmailPermissionType through
            // Helper.GetDescriptionFromEnumValue. EmailPermissionType is an auto-property, so
            // changing it signals nothing for this text.
            get =>Helper.GetDescriptionFromEnumValue(EmailPermissionType, typeof(CommonLayout.Database.Enums.EmailPermissionType));
        }
        public User User {
            get
            {
                return _user;
            }
            set
            {
                _user = value;
                OnPropertyChanged("User");OnPropertyChanged("UserText");
            }
        }

        public string UserText
        {
            get {
                // With no User, both null-conditional reads give null and the result is a single
                // space. A user with only a first name gives that name followed by one space.
                return (this.User?.FirstName + " " + this.User?.LastName);
            }
        }

        public bool IsMember { get; set; }
        public int Index { get; internal set; }
    }
}
