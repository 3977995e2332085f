using GalaSoft.MvvmLight.Messaging;
using Caldaria.WorkOrganizer.BusinessLayout.CommunicationBuilder;
using Caldaria.WorkOrganizer.BusinessLayout.ContentFeedBuilder.WorldNews;
using Caldaria.WorkOrganizer.BusinessLayout.ReactorBuilder;
using Caldaria.WorkOrganizer.CommonLayout.ColorUtils;
using Caldaria.WorkOrganizer.CommonLayout.LanguageUtils;
using Caldaria.WorkOrganizer.UserInterface.DataRacks;
using Caldaria.WorkOrganizer.UserInterface.MessageChannelManagement;
using Caldaria.WorkOrganizer.UserInterface.VisualManagement;
using Caldaria.WorkOrganizer.UserInterface.Windows;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls
{
    /// <summary>
    /// Interaktionslogik für TitlePanelUC.xaml
    /// </summary>
    public partial class TitlePanelUC : UserControl
    {
        public TitlePanelUC()
        {
            // Builds the logo, the four window buttons and the Notifications list; as the last
            // DockPanel child, the list fills the space between logo and buttons.
            InitializeComponent();
        }
    }
}
