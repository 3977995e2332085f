/*
 * Describes a button with a caption, a command, a focus flag and an index.
 */
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.Reactor
{
	interface IReactorButton
	{
		string Content { get; set; }
		ICommand Command { get; set; }
		bool IsFocused { get; set; }
		int Index { get; set; }
	}
}
