namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem
{
    /// <summary>
    /// System settings of the default work-time template. The view binds to it as its data context.
    /// </summary>
    public interface ISettingsWorkTimeTemplateVM
    {
    }
}
