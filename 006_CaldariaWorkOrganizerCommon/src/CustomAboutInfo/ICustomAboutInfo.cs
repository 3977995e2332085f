namespace Caldaria.WorkOrganizer.Common.CustomAboutInfo
{
    /// <summary>
    /// Gives the possibility to the plugin to show an additional information about the plugin in the
    /// about panel.
    /// </summary>
    public interface ICustomAboutInfo
    {
        /// <summary>
        /// Returns the custom about title that can be added in the about panel.
        /// </summary>
        /// <returns>The custom about title.</returns>
        string ReturnCustomAboutTitle();

        /// <summary>
        /// Returns the custom about information that is in the html format.
        /// </summary>
        /// <returns>Returns the custom information that is in the html format.</returns>
        string ReturnCustomAboutInformationHtml();
    }
}
