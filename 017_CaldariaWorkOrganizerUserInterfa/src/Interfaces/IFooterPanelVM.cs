namespace Caldaria.WorkOrganizer.UserInterface.Interfaces
{
    /// <summary>
    /// Binds the footer panel: the version of the application.
    /// </summary>
    public interface IFooterPanelVM
    {
        string ApplicationVersion { get; }
    }
}
