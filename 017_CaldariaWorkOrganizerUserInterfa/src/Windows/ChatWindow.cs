/*
 * Wraps the chat panel in a window by resolving its view model from the container and giving it to
 * a user control shown as content.
 */
using System.Windows;
using Autofac;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelChat;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelChat;

namespace Caldaria.WorkOrganizer.UserInterface.Windows
{
    public partial class ChatWindow : Window
    {
        public ChatWindow(IComponentContext container)
        {
            InitializeComponent();
            IChatVM vm = null;
            if (container != null)
                vm = container.Resolve<IChatVM>();
            // A new control is built for each window, so every chat window gets its own view
            // instance.
            ChatUC infoContent = new ChatUC(vm);
            MainContentControl.Content = infoContent;
        }
    }
}
