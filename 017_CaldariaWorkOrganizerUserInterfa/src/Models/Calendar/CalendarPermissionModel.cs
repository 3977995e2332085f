/*
 * Pairs a user with a calendar permission type and exposes display texts for both; setting User
 * also announces UserText, while the permission text is recomputed on each read.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using System;
using Caldaria.WorkOrganizer.UserInterface.Common;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Calendar
{
    public class CalendarPermissionModel : BaseViewModel
    {
        
        private CommonLayout.Database.Models.User _user;

        public CalendarPermissionModel()
        {

        }

        public long ID { get; set; }

      

        /// <summary>
        /// Auto-property, so changing it notifies neither itself nor CalendarPermissionTypeText.
        /// </summary>
        public CalendarPermissionType CalendarPermissionType { get; set; }

        public string CalendarPermissionTypeText
        {
            // Looked up through Helper.GetDescriptionFromEnumValue from the current enum value
            // each time it is read.
            get { return Helper.GetDescriptionFromEnumValue(CalendarPermissionType, typeof(CalendarPermissionType)); }

        }

        public CommonLayout.Database.Models.User User
        {
            get { return _user; }
            set
            {
                _user = value;
                OnPropertyChanged(nameof(User));
                OnPropertyChanged(nameof(UserText));
            }
        }

        public string UserText
        {
            get
            {
                // Null-conditional access plus string concatenation treat a missing part as empty:
                // with no User this returns a single space, and a missing name part leaves a
                // leading or trailing space.
                return this.User?.FirstName + " " + this.User?.LastName;
            }
        }

        public bool IsMember { get; set; }

        public int Index { get; internal set; }
    }
}
