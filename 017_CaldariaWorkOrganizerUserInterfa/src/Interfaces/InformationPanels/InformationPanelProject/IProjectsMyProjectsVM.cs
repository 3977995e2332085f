namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject
{
    /// <summary>
    /// The user's projects with tasks, sprints, planning, dashboard, help desk, support and statistics. Several project views bind to it as their data context.
    /// </summary>
    public interface IProjectsMyProjectsVM
    {
    }
}
