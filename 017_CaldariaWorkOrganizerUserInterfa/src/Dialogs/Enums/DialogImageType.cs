/*
 * Chooses the image kind a dialog shows, from information, warning and error to several message
 * kinds and paragraph.
 */
namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.Enums
{
	public enum DialogImageType
	{
		Information,
		Warning,
		Error,
		Message,
		OrganisationMessage,
		ItMessage,
		UserMessage,
		ProjectMessage,
		TeamMessage,
		Paragraph
	}
}
