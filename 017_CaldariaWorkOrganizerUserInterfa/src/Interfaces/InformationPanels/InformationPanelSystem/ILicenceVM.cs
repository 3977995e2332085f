/*
 * Backs the licence panel with an encrypted fingerprint, a command that generates it, a flag that
 * enables its button, and a handler with a routed-event signature for a hyperlink.
 */
using System.Windows;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem
{
    public interface ILicenceVM
    {
        string EncryptedFingerPrint { get;}
        ICommand GenerateFingerPrintCommand { get; }
        bool IsGenerateFingerPrintButtonEnabled { get; set; }
        void ShowHyperLink(object sender, RoutedEventArgs e);
    }
}
