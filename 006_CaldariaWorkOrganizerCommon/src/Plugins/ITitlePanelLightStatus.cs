using Caldaria.WorkOrganizer.Common.Enums;

namespace Caldaria.WorkOrganizer.Common.Plugins
{
    /// <summary>
    /// This interface then then been given to the plugin make changes in the title panel of the team organizer.
    /// </summary>
    public interface ITitlePanelLightStatus
    {
        /// <summary>
        /// Gets or sets the representation of status of the title panel light.
        /// </summary>
        PanelLightStatus PanelLightStatus { get; set; }
    }
}
