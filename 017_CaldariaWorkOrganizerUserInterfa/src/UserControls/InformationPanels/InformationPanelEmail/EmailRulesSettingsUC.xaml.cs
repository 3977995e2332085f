using System.Windows.Controls;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelEmail;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelEmail
{
    /// <summary>
    /// Interaktionslogik für EmailRulesSettingsUC.xaml
    /// </summary>
    public partial class EmailRulesSettingsUC : UserControl
    {
        /// <summary>
        /// The caller passes the view model; the view keeps no other reference to it besides its
        /// data context.
        /// </summary>
        public EmailRulesSettingsUC(IEmailRulesSettingsVM emailRulesSettingsVM)
        {
            InitializeComponent();
            FilterName.GotFocus += ((EmailRulesSettingsVM)emailRulesSettingsVM).GotFocusFilterName;
            // Assigned only after the layout is loaded, so every binding in it picks up this view
            // model as its source.
            DataContext = emailRulesSettingsVM;
            Loaded += (sender, e) => emailRulesSettingsVM.ViewLoadedCommand.Execute(this);
            Unloaded += (sender, e) => emailRulesSettingsVM.ViewUnloadedCommand.Execute(this);
        }
    }
}
