/*
 * Builds the email view. Only focus on the FilterName element is forwarded to an EmailVM handler,
 * and the passed object becomes the DataContext. No load or unload commands are wired here.
 */
using Microsoft.Web.WebView2.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelEmail;
using Caldaria.WorkOrganizer.UserInterface.Common.UserControls.AutocompleteComboBox;
using System.Net.Mail;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelEmail
{
    /// <summary>
    /// Interaktionslogik für EmailUC.xaml
    /// </summary>
    public partial class EmailUC : UserControl
    {
        public EmailUC(IEmailVM emailVM)
        {
            InitializeComponent();
            // The cast requires the argument to be an EmailVM, and the handler is attached before
            // DataContext is set.
            FilterName.GotFocus += ((EmailVM)emailVM).GotFocusFilterName;
            DataContext = emailVM;
        }
    }
}
