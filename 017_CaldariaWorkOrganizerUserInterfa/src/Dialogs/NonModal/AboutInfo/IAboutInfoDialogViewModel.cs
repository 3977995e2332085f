/*
 * Exposes read-only information text, header text and image type for the non-modal about dialog.
 */
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Enums;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.NonModal.AboutInfo
{
    public interface IAboutInfoDialogViewModel
    {
        string InformationText { get; }
        string HeaderText { get; }
        DialogImageType DialogImageType { get; }
    }
}
