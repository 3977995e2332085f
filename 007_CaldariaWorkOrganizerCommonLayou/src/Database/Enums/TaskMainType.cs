/*
 * Main task kinds from Idea at 0 to Meilenstein at 8; only the first three carry Description keys,
 * and the rest are numbered explicitly.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum TaskMainType
    {
        [Description("Common.Enums.Idea")]
        Idea = 0,
        [Description("Common.Enums.Task")]
        Task,
        [Description("Common.Enums.Support")]
        Support,
        Folder = 3,
        None = 4,
        MainTask = 5,
        Check = 6,
        Activity = 7,
        Meilenstein = 8,
    }
}
