using Caldaria.WorkOrganizer.Common.Enums;

namespace Caldaria.WorkOrganizer.Common.ChatInterfaces
{
    /// <summary>
    /// This interface gives the possibility to an another plugin to
    /// return text to the chat mesage.
    /// </summary>
    public interface IAddTextToChatMessage
    {
        #region Public Methods

        /// <summary>
        /// Returns the text to the chat message.
        /// </summary>
        /// <returns>A text that sould be added to the chat message.</returns>
        string ReturnTextTForChatMesage();

        #endregion Public Methods

        #region Public properties

        /// <summary>
        /// The button number of the chat link
        /// </summary>
        ChatMessageLinkButtonType ButtonNumber
        {
            // The chat button numbering mirrors the calendar one (0 to 2) but uses its own enum
            // type, so the two cannot be assigned to each other without a cast.
            get; set;
        }

        #endregion Public properties
    }
}
