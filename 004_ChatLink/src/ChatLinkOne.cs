/*
 * Supplies chat message text from a file and, by default, no link button.
 */
using Caldaria.WorkOrganizer.Common.ChatInterfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using System.IO;

namespace ChatLink
{
    public class ChatLinkOne:IAddTextToChatMessage
    {
        public string ReturnTextTForChatMesage()
        {
            // Path is relative to the working directory; a missing file throws.
            return File.ReadAllText("ChatLinkOne.txt");
        }

        public ChatMessageLinkButtonType ButtonNumber { get; set; } = ChatMessageLinkButtonType.NoButton;
    }
}
