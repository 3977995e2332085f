/*
 * Minimal parameter shape with a nullable navigation tag; the navigation manager keeps one as its
 * current parameter.
 */
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Enums;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Interfaces
{
	public interface INavigationParameter
	{
		NaviagtionParameterType? NaviagtionParameterType { get; set; }
	}
}
