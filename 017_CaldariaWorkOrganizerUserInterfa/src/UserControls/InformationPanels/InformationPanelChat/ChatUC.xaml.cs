/*
 * Builds the chat view around a ChatVM. Keyboard, right-click and double-click events of the
 * message input and the user-search input go straight to that object's handlers. The object then
 * becomes the DataContext and receives the load and unload commands.
 */
using Microsoft.Web.WebView2.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelChat;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelChat;
using Caldaria.WorkOrganizer.UserInterface.Common.UserControls.AutocompleteComboBox;
using System.Net.Mail;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelChat
{
    /// <summary>
    /// Interaktionslogik für ChatUC.xaml
    /// </summary>
    public partial class ChatUC : UserControl
    {
        public ChatUC(IChatVM chatVM)
        {
            InitializeComponent();
            // These hard casts require the argument to be a ChatVM, not just any IChatVM
            // implementation. The handlers are attached directly, so no command sits between the
            // inputs and the object.
            MessageToSendInput.KeyDown += ((ChatVM)chatVM).MessageToSendInput_KeyDown;
            MessageToSendInput.MouseRightButtonUp += ((ChatVM)chatVM).MessageToSendInput_MouseRightButtonUp;
            // PreviewMouseDoubleClick is a tunnelling event, so the handler sees the double click
            // before the input element itself handles it.
            MessageToSendInput.PreviewMouseDoubleClick += ((ChatVM)chatVM).MessageToSendInput_PreviewMouseDoubleClick;
            FindUserInput.KeyDown += ((ChatVM)chatVM).FindUserInput_KeyDown;
            FindUserInput.MouseRightButtonUp += ((ChatVM)chatVM).FindUserInput_MouseRightButtonUp;
            FindUserInput.PreviewMouseDoubleClick += ((ChatVM)chatVM).FindUserInput_PreviewMouseDoubleClick;
            DataContext = chatVM;
            Loaded += (sender, e) => chatVM?.ViewLoadedCommand.Execute(this);
            Unloaded += (sender, e) => chatVM?.ViewUnloadedCommand.Execute(this);
        }
    }
}
