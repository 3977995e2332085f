/*
 * Exposes a settable month name.
 */
namespace Caldaria.WorkOrganizer.UserInterface.Models.Interfaces
{
	interface IMonthWithDay
	{
		string MonthName { get; set; }
	}
}
