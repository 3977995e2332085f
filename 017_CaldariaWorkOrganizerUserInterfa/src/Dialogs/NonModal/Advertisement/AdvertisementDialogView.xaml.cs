/*
 * Code-behind for a WPF window whose content and layout are defined in its XAML markup.
 */
using System.Windows;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.NonModal.Advertisement
{
    /// <summary>
    /// Interaktionslogik für AdvertisementDialogView.xaml
    /// </summary>
    public partial class AdvertisementDialogView : Window
    {
        public AdvertisementDialogView()
        {
            // Builds the elements from the markup; without this call the window shows no content.
            this.InitializeComponent();
        }
    }
}
