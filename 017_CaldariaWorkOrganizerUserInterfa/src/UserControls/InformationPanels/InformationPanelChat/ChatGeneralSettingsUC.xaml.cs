/*
 * Binds the chat general settings view to the passed object and forwards its load and unload
 * events to that object's commands.
 */
using System.Windows.Controls;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelChat;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelChat
{
    /// <summary>
    /// Interaktionslogik für ChatGeneralSettingsUC.xaml
    /// </summary>
    public partial class ChatGeneralSettingsUC : UserControl
    {
        public ChatGeneralSettingsUC(IChatGeneralSettingsVM chatGeneralSettingsVM)
        {
            InitializeComponent();
            DataContext = chatGeneralSettingsVM;
            // The lambda captures the constructor argument, not DataContext, so reassigning
            // DataContext later still sends these commands to the original object.
            Loaded += (sender, e) => chatGeneralSettingsVM.ViewLoadedCommand.Execute(this);
            Unloaded += (sender, e) => chatGeneralSettingsVM.ViewUnloadedCommand.Execute(this);
        }


    }
}
