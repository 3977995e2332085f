/*
 * Creates the EmailVisitscardsSettings view and sets the passed object as its DataContext. Unlike
 * the chat settings views, this code runs no commands on load or unload and forwards no events.
 */
using System.Windows.Controls;
using Caldaria.WorkOrganizer.UserInterface.Common.UserControls.AutocompleteComboBox;
using System.Windows;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelEmail
{
    /// <summary>
    /// Interaktionslogik für EmailVisitscardsSettingsUC.xaml
    /// </summary>
    public partial class EmailVisitscardsSettingsUC : UserControl
    {

        public EmailVisitscardsSettingsUC(IEmailVisitscardsSettingsVM emailVisitscardsSettingsVM)
        {
            InitializeComponent();
            DataContext = emailVisitscardsSettingsVM;
        }
    }
}
