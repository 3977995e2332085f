using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    /// <summary>
    /// MainTask is zero; the order runs from the top level down to SubTask at 2.
    /// </summary>
    public enum TaskStructureType
    {
        [Description("Common.Enums.MainTask")]
        MainTask = 0,
        [Description("Common.Enums.Task")]
        Task,
        [Description("Common.Enums.SubTask")]
        SubTask,
        Root = 3,
        Parent = 4,
        List = 5,
        Node = 6,
        Backlog = 7,
        SavedTemplate = 8,
    }
}
