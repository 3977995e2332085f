/*
 * Exposes load and unload commands for the chat view and a bool-returning refresh of the logged
 * user.
 */
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelChat
{
	public interface IChatVM
	{
		ICommand ViewLoadedCommand { get; }
		ICommand ViewUnloadedCommand { get; }
		bool RefreshCurrentLooggedUser();
	}
}
