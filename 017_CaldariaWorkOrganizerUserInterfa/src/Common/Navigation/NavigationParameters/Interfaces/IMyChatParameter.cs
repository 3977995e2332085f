/*
 * Carries only the nullable navigation tag for a request to open the chat view.
 */
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Enums;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Interfaces
{
	public interface IMyChatParameter
	{
		NaviagtionParameterType? NaviagtionParameterType { get; set; }
	}
}
