/*
 * Holds two visibility flags: one for the command panel and one for its buttons.
 */
namespace Caldaria.WorkOrganizer.UserInterface.Interfaces
{
	public interface ICommandPanelVM
	{
		bool CommandPanelVisibility { get; set; }
		bool ButtonsOnCommandPanelVisibility { get; set; }
	}
}
