namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem
{
    /// <summary>
    /// The application part of the system settings. The view binds to it as its data context.
    /// </summary>
    public interface ISettingsApplicationVM
    {
    }
}
