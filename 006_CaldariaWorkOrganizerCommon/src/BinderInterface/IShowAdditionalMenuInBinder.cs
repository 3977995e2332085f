using Caldaria.WorkOrganizer.Common.Plugins;

namespace Caldaria.WorkOrganizer.Common.BinderInterface
{
    /// <summary>
    /// An interface for a work with binders.
    /// It gives the possiblitiy to add an additional menu in own plugin V.2.0.0.1.1.
    /// </summary>
    public interface IShowAdditionalMenuInBinder
    {
        #region Public Methods

        /// <summary>
        /// Shows the menu. Gets called after initialization of pugin control
        /// is done.
        /// </summary>
        void ShowMenu();

        #endregion Public Methods

        #region Public properties

        /// <summary>
        /// A variable for a JSON string.
        /// </summary>
        string DataFromBinderAsJson { get; set; }

        /// <summary>
        /// A variable for the log.
        /// </summary>
        IPanelLog Log
        {
            // Log, Alarm and the user are settable here, so the host supplies them after creating
            // the plugin; ShowMenu runs after initialization and may rely on them being set.
            get; set;
        }

        /// <summary>
        /// A variable for the alarm.
        /// </summary>
        INavigationAlarm Alarm
        {
            // Alarm sends to users by numeric ID, the same ID space as IPluginUser.UserID.
            get; set;
        }

        /// <summary>
        /// A variable for the CurrentLoggedUser
        /// </summary>
        IPluginUser CurrentLoggedUser
        {
            get; set;
        }

        #endregion Public properties
    }
}
