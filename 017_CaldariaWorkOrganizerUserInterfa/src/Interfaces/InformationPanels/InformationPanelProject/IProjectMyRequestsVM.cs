namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject
{
    /// <summary>
    /// The user's own project access requests. The view binds to it as its data context.
    /// </summary>
    public interface IProjectMyRequestsVM
    {
    }
}
