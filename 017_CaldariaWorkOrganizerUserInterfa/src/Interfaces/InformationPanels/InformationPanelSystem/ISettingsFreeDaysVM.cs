namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem
{
    /// <summary>
    /// System settings of the company free days. The view binds to it as its data context.
    /// </summary>
    public interface ISettingsFreeDaysVM
    {
    }
}
