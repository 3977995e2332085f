using GalaSoft.MvvmLight.Messaging;
using Caldaria.WorkOrganizer.BusinessLayout.CommunicationBuilder;
using Caldaria.WorkOrganizer.CommonLayout.ComponentBuilder.Common;
using Caldaria.WorkOrganizer.CommonLayout.MailUtils;
using Caldaria.WorkOrganizer.UserInterface.MessageChannelManagement;
using Caldaria.WorkOrganizer.UserInterface.TimerManagement;
using Caldaria.WorkOrganizer.UserInterface.VisualManagement;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls
{
    /// <summary>
    /// Interaktionslogik für FooterPanelUC.xaml
    /// </summary>
    public partial class FooterPanelUC : UserControl
    {
        public FooterPanelUC()
        {
            // Loads the XAML, which declares only an empty Grid and, unlike the other panels, no
            // name on the root.
            InitializeComponent();
        }
    }
}
