/*
 * Binds the chat rooms settings view to the passed object and runs that object's commands as the
 * view loads and unloads.
 */
using System.Windows.Controls;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelChat;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelChat
{
    /// <summary>
    /// Interaktionslogik für ChatRoomsSettingsUC.xaml
    /// </summary>
    public partial class ChatRoomsSettingsUC : UserControl
    {
        public ChatRoomsSettingsUC(IChatRoomsSettingsVM chatRoomsSettingsVM)
        {
            InitializeComponent();
            DataContext = chatRoomsSettingsVM;
            // Loaded fires again whenever the control re-enters the visual tree, so this command
            // can run more than once, each time with this control as parameter.
            Loaded += (sender, e) => chatRoomsSettingsVM.ViewLoadedCommand.Execute(this);
            Unloaded += (sender, e) => chatRoomsSettingsVM.ViewUnloadedCommand.Execute(this);
        }
    }
}
