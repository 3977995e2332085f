using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    /// <summary>
    /// Ordered by rising importance, from 0 up to 3.
    /// </summary>
    public enum BrowserWebsiteUserOrderType
    {
        [Description("Browser.Enums.Normal")]
        Normal = 0,
        [Description("Browser.Enums.Important")]
        Important = 1,
        [Description("Browser.Enums.VeryImportan")]
        VeryImportan = 2,
        [Description("Browser.Enums.MostImportant")]
        MostImportant = 3,
    }
}
