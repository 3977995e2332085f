using Caldaria.WorkOrganizer.Common.BinderInterface;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.Common.ProjectInterface;

namespace BinderMenu
{
    /// <summary>
    /// essentials for implemented interfaces
    /// </summary>
    public class BinderMenu : IShowAdditionalMenuInBinder, IShowAdditionalMenuInProject
    {
        /// <summary>
        /// datafrom binder as json
        /// </summary>
        public string DataFromBinderAsJson { get; set; }
        /// <summary>
        /// the log interface
        /// </summary>
        public IPanelLog Log { get; set; }
        /// <summary>
        /// the alarm interface
        /// </summary>
        public INavigationAlarm Alarm { get; set; }
        /// <summary>
        /// the currently logged user
        /// </summary>
        public IPluginUser CurrentLoggedUser { get; set; }
        /// <summary>
        /// data from project as json
        /// </summary>
        public string DataFromProjectAsJson { get; set; }

        /// <summary>
        /// execution of show menu 
        /// </summary>
        public void ShowMenu()
        {
            // Log is dereferenced with no null check, so the host must assign it before calling
            // ShowMenu or this throws a NullReferenceException. The same single message is logged
            // for both binder and project menus, and neither JSON property, Alarm nor
            // CurrentLoggedUser is read here.
            Log.Info(" Interface not implemented yet- this place is reserved for developers to extend the functionality adding e.g additinally menu", true);
        }
    }
}
