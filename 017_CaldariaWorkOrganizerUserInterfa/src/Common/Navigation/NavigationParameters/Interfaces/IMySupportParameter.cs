/*
 * Carries only the navigation tag for a support request; it is nullable, so it can stay unset.
 */
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Enums;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Interfaces
{
	public interface IMySupportParameter
	{
		NaviagtionParameterType? NaviagtionParameterType { get; set; }
	}
}
