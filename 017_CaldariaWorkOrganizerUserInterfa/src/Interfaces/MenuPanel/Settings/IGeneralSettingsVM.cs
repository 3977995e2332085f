namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.MenuPanel.Settings
{
    /// <summary>
    /// General settings of the logged-in user, such as starting the application with Windows. The view binds to it as its data context.
    /// </summary>
    public interface IGeneralSettingsVM
    {
    }
}
