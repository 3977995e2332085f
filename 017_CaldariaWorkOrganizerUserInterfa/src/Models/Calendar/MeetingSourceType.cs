/*
 * Tells where a meeting comes from: the right panel, the calendar or calendar planning.
 */
namespace Caldaria.WorkOrganizer.UserInterface.Models.Calendar
{
	/// <summary>
	/// 1 : ComesFromRightPanel
	/// 2 : ComesFromCalendar
	/// 3 : ComesFromCalendarPLanning
	/// </summary>
	public enum MeetingSourceType
	{
		ComesFromRightPanel,
		ComesFromCalendar,
		ComesFromCalendarPLanning
	}
}
