namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject
{
    /// <summary>
    /// Sprints of a project. The view binds to it as its data context.
    /// </summary>
    public interface IProjectSprintsVM
    {
    }
}
