namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem
{
    /// <summary>
    /// System settings of the company web addresses and the fire escape and first aid folders. The view binds to it as its data context.
    /// </summary>
    public interface ISettingsGeneralVM
    {
    }
}
