using System.Windows.Controls;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelChat;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.ApplicationSettings;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelChat
{
    /// <summary>
    /// Interaktionslogik für ChatGeneralSettingsUC.xaml
    /// </summary>
    public partial class ChatGeneralSettingsUC : UserControl
    {
        /// <summary>
        /// Takes the general chat settings view model from outside and holds no state of its own.
        /// </summary>
        public ChatGeneralSettingsUC(IChatGeneralSettingsVM chatGeneralSettingsVM)
        {
            InitializeComponent();
            // Bindings in the layout read from this once the elements exist.
            DataContext = chatGeneralSettingsVM;
        }


    }
}
