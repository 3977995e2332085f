/*
 * Binds the chat settings view to the passed object, sets it as DataContext after
 * InitializeComponent, and ties its load and unload commands to the matching events.
 */
using System.Windows.Controls;
using Caldaria.WorkOrganizer.UserInterface.Common.UserControls.AutocompleteComboBox;
using System.Windows;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelChat;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelChat
{
    /// <summary>
    /// Interaktionslogik für ChatSettingsUC.xaml
    /// </summary>
    public partial class ChatSettingsUC : UserControl
    {
        public ChatSettingsUC(IChatSettingsVM chatSettingsVM)
        {
            InitializeComponent();
            DataContext = chatSettingsVM;
            // Execute is called directly without checking CanExecute, so the command runs whatever
            // state it reports.
            Loaded += (sender, e) => chatSettingsVM.ViewLoadedCommand.Execute(this);
            Unloaded += (sender, e) => chatSettingsVM.ViewUnloadedCommand.Execute(this);
        }
    }
}
