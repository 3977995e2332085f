/*
 * Links a browser website ID to a BrowserWebsiteUserOrderType, with no validation.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;

namespace Caldaria.WorkOrganizer.CommonLayout.Models
{
    public class PinnedBrowserWebsite
    {
        private BrowserWebsiteUserOrderType _browserWebsiteUserOrderType;
        private long _browserWebsiteID;

        public PinnedBrowserWebsite()
        {

        }

        /// <summary>
        /// The second argument, although named applicationUserOrderType, sets
        /// BrowserWebsiteUserOrderType; the parameterless constructor instead leaves the ID 0 and
        /// the order type at the enum's zero value.
        /// </summary>
        public PinnedBrowserWebsite(long browserWebsiteID, BrowserWebsiteUserOrderType applicationUserOrderType)
        {
            BrowserWebsiteID = browserWebsiteID;
            BrowserWebsiteUserOrderType = applicationUserOrderType;
        }

        public long BrowserWebsiteID
        {
            get { return _browserWebsiteID; }
            set { _browserWebsiteID = value; }
        }

        public BrowserWebsiteUserOrderType BrowserWebsiteUserOrderType
        {
            get { return _browserWebsiteUserOrderType; }
            set { _browserWebsiteUserOrderType = value; }
        }
    }
}
