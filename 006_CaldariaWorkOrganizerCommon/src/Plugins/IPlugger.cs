using Caldaria.WorkOrganizer.Common.Enums;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.Common.Plugins
{
    /// <summary>
    /// This interface is the base for all plugins.
    /// </summary>
    public interface IPlugger : IBaseMvvmViewModel
    {
        #region Public Methods

        /// <summary>
        /// This method returns an user control as plugin.
        /// </summary>
        /// <returns>User control as plugin.</returns>
        UserControl GetPlugger();

        /// <summary>
        /// This method gets called from the team organizer to give a plugin
        /// the oppotinity to respond to skin color changes that happend in the application.
        /// </summary>
        /// <param name="skinColorName">The name of the skin color that was set.</param>
        void SkinColorChanged(string skinColorName);

        /// <summary>
        /// This method gets called from the team organizer to give a plugin
        /// the oppotinity to respond to country language changes that happend in the application.
        /// </summary>
        /// <param name="countryType">The type if the country to that the language was changed.</param>
        void CountryLanguageChanged(CountryType countryType);

        #endregion Public Methods

        #region Public properties

        /// <summary>
        /// A variable for the name of the plugin. The name is shown in the plugin tab.
        /// </summary>
        string PluggerName
        {
            // PluggerName is shown on the plugin tab and is settable, so the host may overwrite
            // what the plugin set.
            get; set;
        }

        /// <summary>
        /// A variable for the Guid of the plugin. Every plugin has his own guid. All guids has to be different.
        /// </summary>
        System.Guid Guid { get; }

        /// <summary>
        /// A variable for the button order. This parameter locates the order of the navigation
        /// buttons of the plugin starting with 1.
        /// </summary>
        int ButtonOrder
        {
            // Button order starts at 1, not 0; this differs from INavigationButtonVM.Index, whose
            // base the contract does not state.
            get; set;
        }

        /// <summary>
        /// A variable for the name of the navigation button.
        /// </summary>
        string ButtonName
        {
            // ButtonName is the label for the navigation button, which carries its own settable
            // Content; the contract does not say which one the host shows.
            get; set;
        }

        /// <summary>
        /// A variable for the navigation button.
        /// </summary>
        INavigationButtonVM NavigationButton
        {
            // The host assigns the navigation button; a plugin should not assume it is set before
            // the host has wired it.
            get; set;
        }

        /// <summary>
        /// A variable for the log.
        /// </summary>
        IPanelLog Log
        {
            // Log is supplied from outside; plugins should not create their own panel log but
            // write through this one.
            get; set;
        }

        /// <summary>
        /// A variable for the title panel light status.
        /// </summary>
#pragma warning disable RCS1155 // Use StringComparison when comparing strings.
        ITitlePanelLightStatus TitlePanelLightStatus { get; set; }
#pragma warning restore RCS1155 // Use StringComparison when comparing strings.

        /// <summary>
        /// A variable for the alarm.
        /// </summary>
        INavigationAlarm Alarm
        {
            // Alarm can also carry a view Type, letting a receiver jump to the plugin whose view
            // raised it.
            get; set;
        }

        /// <summary>
        /// A variable for the CurrentLoggedUser
        /// </summary>
        IPluginUser CurrentLoggedUser
        {
            // CurrentLoggedUser may change after a UserLoggedOut event on ManageEventManager, so a
            // plugin should not keep a copy beyond that.
            get; set;
        }

        /// <summary>
        /// A variable for the AllUsers
        /// </summary>
        IList<IPluginUser> AllUsers
        {
            // AllUsers and AllTeams are plain lists set by the host; changes made by a plugin are
            // only in memory and are not written to the database here.
            get; set;
        }

        /// <summary>
        /// A variable for the AllTeams
        /// </summary>
        IList<IPluginTeam> AllTeams
        {
            // Teams refer to each other by ID (parent, children, members), so resolving them means
            // looking up IDs in this list.
            get; set;
        }

        /// <summary>
        /// A variable for the ManageSimpleDatabase
        /// </summary>
        object ManageSimpleDatabase
        {
            // Typed as object rather than IManageSimpleDatabase, so a plugin must cast it before
            // use and check for a failed cast.
            get; set;
        }

        /// <summary>
        /// A variable for the ManageEventManager
        /// </summary>
        IManageSimpleEventManager ManageEventManager
        {
            // Subscribe to ApplicationLoaded here before loading data, so nothing is read before
            // the application has finished loading.
            get; set;
        }

        /// <summary>
        /// If the value is true the plugin is started by the normal application start
        /// if the value is false the plugin must be started by the plugin settings manually.
        /// </summary>
        bool StartPluginByLoading
        {
            // Get-only: the plugin fixes at build time whether it starts with the application or
            // only from the plugin settings.
            get;
        }

        /// <summary>
        /// If the value is true the plugin is protected.
        /// </summary>
        bool ProtectPlugin
        {
            // Get-only, like StartPluginByLoading; the host reads it and the plugin cannot be
            // switched at run time through this contract.
            get;
        }

        /// <summary>
        /// A variable for the LicencedForCompanyName.
        /// The plugin is licenced for the specific company
        /// if the name is filled, if not the variable is empty.
        /// </summary>
        string LicencedForCompanyName { get; }

        #endregion Public properties
    }
}
