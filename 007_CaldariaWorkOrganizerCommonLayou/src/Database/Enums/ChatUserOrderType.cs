using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    /// <summary>
    /// Ordered by rising importance, so sorting by the number sorts by importance.
    /// </summary>
    public enum ChatUserOrderType
    {
        [Description("Chat.Enums.Normal")]
        Normal = 0,
        [Description("Chat.Enums.Important")]
        Important = 1,
        [Description("Chat.Enums.VeryImportan")]
        VeryImportan = 2,
        [Description("Chat.Enums.MostImportant")]
        MostImportant = 3,
    }
}
