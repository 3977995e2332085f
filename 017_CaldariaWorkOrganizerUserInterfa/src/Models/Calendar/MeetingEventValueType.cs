/*
 * Names which meeting value an event concerns, or RefreshOnly when only a refresh is needed.
 */
namespace Caldaria.WorkOrganizer.UserInterface.Models.Calendar
{
	public enum MeetingEventValueType
	{
		GuestsValue,
		EmailsValue,
		LocalizationValue,
		ToValue,
		FromValue,
		RefreshOnly
	}
}
