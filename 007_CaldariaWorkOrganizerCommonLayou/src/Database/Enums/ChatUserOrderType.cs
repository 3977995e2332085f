using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    /// <summary>
    /// Ordered by rising importance, so sorting by the number sorts by importance. Standard is a
    /// user or room with no stored entry; Undefinied one that is stored but not pinned.
    /// </summary>
    public enum ChatUserOrderType
    {
        Standard = -1,
        [Description("Chat.Enums.Normal")]
        Undefinied = 0,
        [Description("Chat.Enums.Important")]
        First = 1,
        [Description("Chat.Enums.VeryImportan")]
        Second = 2,
        [Description("Chat.Enums.MostImportant")]
        Third = 3,
    }
}
