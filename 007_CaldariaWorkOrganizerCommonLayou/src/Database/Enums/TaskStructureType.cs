using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    /// <summary>
    /// MainTask is zero; the order runs from the top level down to SubTask at 2. Root, List, Node,
    /// Backlog and SavedTemplate are other names of the top level, Parent of the level below it.
    /// </summary>
    public enum TaskStructureType
    {
        [Description("Common.Enums.MainTask")]
        MainTask = 0,
        [Description("Common.Enums.Task")]
        Task,
        [Description("Common.Enums.SubTask")]
        SubTask,
        [Description("Common.Enums.MainTask")]
        Root = MainTask,
        [Description("Common.Enums.Task")]
        Parent = Task,
        [Description("Common.Enums.MainTask")]
        List = MainTask,
        [Description("Common.Enums.MainTask")]
        Node = MainTask,
        [Description("Common.Enums.MainTask")]
        Backlog = MainTask,
        [Description("Common.Enums.MainTask")]
        SavedTemplate = MainTask,
    }
}
