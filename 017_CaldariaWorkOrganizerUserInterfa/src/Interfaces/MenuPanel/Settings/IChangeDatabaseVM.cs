namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.MenuPanel.Settings
{
    /// <summary>
    /// Chooses the active database record and applies its paths to the configuration. The view binds to it as its data context.
    /// </summary>
    public interface IChangeDatabaseVM
    {
    }
}
