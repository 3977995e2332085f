using GalaSoft.MvvmLight.Messaging;
using Caldaria.WorkOrganizer.BusinessLayout.ContentFeedBuilder.WorldNews;
using Caldaria.WorkOrganizer.BusinessLayout.ReactorBuilder;
using Caldaria.WorkOrganizer.CommonLayout.ColorUtils;
using Caldaria.WorkOrganizer.CommonLayout.LanguageUtils;
using Caldaria.WorkOrganizer.UserInterface.MessageChannelManagement;
using Caldaria.WorkOrganizer.UserInterface.SettingsManagement;
using Caldaria.WorkOrganizer.UserInterface.VisualManagement;
using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls
{
    /// <summary>
    /// Interaktionslogik für MenuPanelUC.xaml
    /// </summary>
    public partial class MenuPanelUC : UserControl
    {
        public MenuPanelUC()
        {
            // Builds both menus, with five skin items and twenty language items; each named item
            // becomes a usable field only after this call.
            InitializeComponent();
        }
    }
}
