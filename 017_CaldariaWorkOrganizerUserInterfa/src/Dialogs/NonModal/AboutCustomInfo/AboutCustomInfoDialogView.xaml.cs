using System.Windows;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.NonModal.AboutCustomInfo
{
    /// <summary>
    /// Window that the AboutCustomInfoDialog adapter shows.
    /// </summary>
    public partial class AboutCustomInfoDialogView : Window
    {
        public AboutCustomInfoDialogView()
        {
            this.InitializeComponent();
        }
    }
}
