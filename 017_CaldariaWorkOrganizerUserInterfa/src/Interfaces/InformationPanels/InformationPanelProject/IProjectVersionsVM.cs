namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject
{
    /// <summary>
    /// Versions of a project. The view binds to it as its data context.
    /// </summary>
    public interface IProjectVersionsVM
    {
    }
}
