/*
 * Exposes read-only information text, header text and image type for a non-modal dialog about a
 * law paragraph.
 */
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Enums;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.NonModal.ParagraphLawInfo
{
    public interface IParagraphLawInfoDialogViewModel
    {
        string InformationText { get; }
        string HeaderText { get; }
        DialogImageType DialogImageType { get; }
    }
}
