/*
 * Links an application ID to an ApplicationUserOrderType. The parameterless constructor leaves the
 * ID 0 and the order type at the enum's zero value; the other sets both through the plain
 * properties, with no checks.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;

namespace Caldaria.WorkOrganizer.CommonLayout.Models
{
    public class PinnedApplication
    {
        private ApplicationUserOrderType _applicationUserOrderType;
        private long _applicationID;

        public PinnedApplication()
        {

        }

        public PinnedApplication(long applicationID, ApplicationUserOrderType applicationUserOrderType)
        {
            ApplicationID = applicationID;
            ApplicationUserOrderType = applicationUserOrderType;
        }

        public long ApplicationID
        {
            get { return _applicationID; }
            set { _applicationID = value; }
        }

        public ApplicationUserOrderType ApplicationUserOrderType
        {
            get { return _applicationUserOrderType; }
            set { _applicationUserOrderType = value; }
        }
    }
}
