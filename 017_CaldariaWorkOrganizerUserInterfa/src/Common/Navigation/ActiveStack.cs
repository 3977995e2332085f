/*
 * Names which of the two navigation history stacks, left or right, is the active one.
 */
namespace Caldaria.WorkOrganizer.UserInterface.Common.Navigation
{
	public enum ActiveStack
	{
		Left,
		Right
	}
}
