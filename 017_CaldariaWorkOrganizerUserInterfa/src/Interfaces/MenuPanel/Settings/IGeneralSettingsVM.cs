namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.MenuPanel.Settings
{
    /// <summary>
    /// General settings of the logged-in user. The view binds to it as its data context.
    /// </summary>
    public interface IGeneralSettingsVM
    {
    }
}
