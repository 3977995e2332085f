using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Caldaria.WorkOrganizer.BusinessLayout.ApplicationBuilder.Data;
using Caldaria.WorkOrganizer.BusinessLayout.ReactorBuilder;
using Caldaria.WorkOrganizer.CommonLayout.ColorUtils;
using Caldaria.WorkOrganizer.UserInterface.MessageChannelManagement;
using Caldaria.WorkOrganizer.UserInterface.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls
{
    /// <summary>
    /// Interaktionslogik für NavigationPanelUC.xaml
    /// </summary>
    public partial class NavigationPanelUC : UserControl
    {
        public NavigationPanelUC()
        {
            // Creates the ListOfReactorButtons list box; any code reading that field must run
            // after this call.
            InitializeComponent();
        }
    }
}
