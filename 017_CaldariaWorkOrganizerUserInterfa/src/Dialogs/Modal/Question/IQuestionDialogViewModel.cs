/*
 * Exposes read-only question and header text for a question dialog.
 */
using Caldaria.WorkOrganizer.Common.Plugins;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Question
{
	public interface IQuestionDialogViewModel
    {
        string QuestionText { get; }
        string HeaderText { get; }
    }
}
