namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem
{
    /// <summary>
    /// The database connection of the configuration. The view binds to it as its data context.
    /// </summary>
    public interface IDatabaseSettingsVM
    {
    }
}
