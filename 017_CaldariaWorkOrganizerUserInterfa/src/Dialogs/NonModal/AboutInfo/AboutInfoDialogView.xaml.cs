using System.Windows;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.NonModal.AboutInfo
{
    /// <summary>
    /// Window that the AboutInfoDialog adapter shows.
    /// </summary>
    public partial class AboutInfoDialogView : Window
    {
        public AboutInfoDialogView()
        {
            this.InitializeComponent();
        }
    }
}
