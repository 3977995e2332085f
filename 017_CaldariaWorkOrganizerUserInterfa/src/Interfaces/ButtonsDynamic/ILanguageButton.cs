/*
 * Describes a button with a caption, a command, a focus flag and an index position.
 */
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.ButtonsDynamic
{
	interface ILanguageButton
	{
		string Content { get; set; }
		ICommand Command { get; set; }
		bool IsFocused { get; set; }
		int Index { get; set; }
	}
}
