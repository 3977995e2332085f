/*
 * Red or green choice for the settings view models; it is a separate type from the same-named enum
 * in the system panels namespace.
 */
namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.MenuPanel.Settings
{
	public enum ColorType
	{
		Red,
		Green
	}
}
