namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject
{
    /// <summary>
    /// Settings of the project area. The view binds to it as its data context.
    /// </summary>
    public interface IProjectSettingsVM
    {
    }
}
