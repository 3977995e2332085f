/*
 * Exposes read-only information text, header text and image type for a non-modal about dialog with
 * custom content.
 */
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Enums;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.NonModal.AboutCustomInfo
{
    public interface IAboutCustomInfoDialogViewModel
    {
        string InformationText { get; }
        string HeaderText { get; }
        DialogImageType DialogImageType { get; }
    }
}
