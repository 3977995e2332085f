namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem
{
    /// <summary>
    /// System settings of the e-mail area: the main e-mail folder, the disk space per account and the provider presets. The view binds to it as its data context.
    /// </summary>
    public interface ISettingsEmailVM
    {
    }
}
