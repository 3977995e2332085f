/*
 * Adds no members to ChatMessageModel; it differs only by type.
 */
namespace Caldaria.WorkOrganizer.UserInterface.Models.Chat
{
    public class RecieverChatMessageModel : ChatMessageModel
    {

    }
}
