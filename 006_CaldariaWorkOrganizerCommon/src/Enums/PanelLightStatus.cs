namespace Caldaria.WorkOrganizer.Common.Enums
{
    /// <summary>
    /// Status types of the title panel light.
    /// </summary>
    public enum PanelLightStatus
    {
        /// <summary>
        /// A red light.
        /// </summary>
        Red = 0,

        /// <summary>
        /// A green light.
        /// </summary>
        Green = 1,

        /// <summary>
        /// A yellow light.
        /// </summary>
        Yellow = 2,

        /// <summary>
        /// A light green light.
        /// </summary>
        LightGreen = 3
    }
}
