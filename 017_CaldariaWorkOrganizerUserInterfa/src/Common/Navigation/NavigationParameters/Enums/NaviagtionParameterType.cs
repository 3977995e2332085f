/*
 * Tags a navigation request with its origin or purpose; the parameter interfaces hold it as a
 * nullable value, so it can be left unset.
 */
namespace Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Enums
{
	public enum NaviagtionParameterType
	{
		FromInformationRegion,
		FilterBinder,
		FromCommand,
		FromProjectSupport,
		FilterTask,
		None,
		ResponseEmailFromTask,
		ResponseEmailFromCalendar,
		CreateTaskFromEmail,
	}
}
