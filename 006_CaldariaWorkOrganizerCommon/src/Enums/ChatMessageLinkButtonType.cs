namespace Caldaria.WorkOrganizer.Common.Enums
{
    /// <summary>
    /// Types for the addition of the text for the chat mesage link button.
    /// </summary>
    public enum ChatMessageLinkButtonType
    {
        /// <summary>
        /// A button number one.
        /// </summary>
        ButtonNumberOne = 0,

        /// <summary>
        /// A button number two.
        /// </summary>
        ButtonNumberTwo = 1,

        /// <summary>
        /// A button number three.
        /// </summary>
        ButtonNumberThree = 2,

        /// <summary>
        /// No link button.
        /// </summary>
        NoButton = 3
    }
}
