/*
 * Exposes read-only information text, header text and image type for a non-modal information
 * dialog.
 */
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Enums;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.NonModal.Informations
{
    public interface IInformationDialogViewModel
    {
        string InformationText { get; }
        string HeaderText { get; }
        DialogImageType DialogImageType { get; }
    }
}
