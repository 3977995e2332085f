/*
 * Chooses the period unit: day, month or year.
 */
namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.Enums
{
	public enum OkresType
	{
		Day,
		Month,
		Year
	}
}
