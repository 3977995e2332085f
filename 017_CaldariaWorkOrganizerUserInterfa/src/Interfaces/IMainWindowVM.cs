namespace Caldaria.WorkOrganizer.UserInterface.Interfaces
{
    /// <summary>
    /// Binds the main window: the view models of its panels, and the start and end of the
    /// application.
    /// </summary>
    public interface IMainWindowVM
    {
        ITitlePanelVM TitlePanel { get; }
        IMenuPanelVM MenuPanel { get; }
        INavigationPanelVM NavigationPanel { get; }
        ICommandPanelVM CommandPanel { get; }
        IInformationPanelVM InformationPanel { get; }
        IFooterPanelVM FooterPanel { get; }
        /// <summary>
        /// Called once the main window is loaded: shows the intro and tells that the application
        /// is loaded.
        /// </summary>
        void WindowLoaded();
        /// <summary>
        /// Called when the main window closes: tells that the application is closed.
        /// </summary>
        void WindowClosed();
    }
}
