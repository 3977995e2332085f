/*
 * Two-value color choice, red or green, for the system information panels.
 */
namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelSystem
{
	public enum ColorType
	{
		Red,
		Green
	}
}
