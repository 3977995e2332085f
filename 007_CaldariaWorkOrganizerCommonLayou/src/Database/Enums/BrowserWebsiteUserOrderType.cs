/*
 * Ordering levels 0 to 3 for websites, where a larger number ranks higher.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum BrowserWebsiteUserOrderType
    {
        /// <summary>
        /// Member names differ from their Description keys: None uses Browser.Enums.Normal, and
        /// Order1 to Order3 use Important, VeryImportan and MostImportant.
        /// </summary>
        [Description("Browser.Enums.Normal")]
        None = 0,
        [Description("Browser.Enums.Important")]
        Order1 = 1,
        [Description("Browser.Enums.VeryImportan")]
        Order2 = 2,
        [Description("Browser.Enums.MostImportant")]
        Order3 = 3,
    }
}
