using Caldaria.WorkOrganizer.Common.Plugins;

namespace Caldaria.WorkOrganizer.Common.ProjectInterface
{
    /// <summary>
    /// An interface for a work with projects.
    /// It gives the possiblitiy to add an additional menu in own plugin V.2.0.0.1.1.
    /// </summary>
    public interface IShowAdditionalMenuInProject
    {
        #region Public Methods

        /// <summary>
        /// Shows the menu. Gets called after initialization of pugin control is done.
        /// </summary>
        void ShowMenu();

        #endregion Public Methods

        #region Public properties

        /// <summary>
        /// A variable for a JSON string.
        /// </summary>
        string DataFromProjectAsJson { get; set; }

        /// <summary>
        /// A variable for the log.
        /// </summary>
        IPanelLog Log
        {
            // The project variant matches the binder one member for member, except that it
            // receives DataFromProjectAsJson instead of binder data.
            get; set;
        }

        /// <summary>
        /// A variable for the alarm.
        /// </summary>
        INavigationAlarm Alarm
        {
            // Alarm here is the same INavigationAlarm contract as in IPlugger, so one host object
            // can serve both.
            get; set;
        }

        /// <summary>
        /// A variable for the CurrentLoggedUser
        /// </summary>
        IPluginUser CurrentLoggedUser
        {
            // Supplied by the host before ShowMenu, which runs after the plugin control is
            // initialized.
            get; set;
        }

        #endregion Public properties
    }
}
