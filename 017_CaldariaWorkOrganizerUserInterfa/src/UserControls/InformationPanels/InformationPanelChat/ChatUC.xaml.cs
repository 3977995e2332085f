using Microsoft.Web.WebView2.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelChat;
using Caldaria.WorkOrganizer.UserInterface.Common.UserControls.AutocompleteComboBox;
using System.Net.Mail;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelChat
{
    /// <summary>
    /// Interaktionslogik für ChatUC.xaml
    /// </summary>
    public partial class ChatUC : UserControl
    {
        /// <summary>
        /// The chat view model is supplied from outside; this view neither creates nor disposes it.
        /// </summary>
        public ChatUC(IChatVM chatVM)
        {
            InitializeComponent();
            // Assigned after the layout is built, so every binding in it resolves against this
            // view model.
            DataContext = chatVM;
            Loaded += (sender, e) => chatVM?.ViewLoadedCommand.Execute(this);
            Unloaded += (sender, e) => chatVM?.ViewUnloadedCommand.Execute(this);
        }
    }
}
