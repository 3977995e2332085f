namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem
{
    /// <summary>
    /// System settings of the main folder for binders. The view binds to it as its data context.
    /// </summary>
    public interface ISettingsBinderVM
    {
    }
}
