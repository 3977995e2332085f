namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject
{
    /// <summary>
    /// The projects list, where projects are created, edited and closed. The view binds to it as its data context.
    /// </summary>
    public interface IProjectsProjectsVM
    {
    }
}
