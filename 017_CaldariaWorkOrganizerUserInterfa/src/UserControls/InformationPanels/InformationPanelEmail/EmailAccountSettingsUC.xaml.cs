using System.Windows.Controls;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelEmail
{
    /// <summary>
    /// Interaktionslogik für EmailAccountSettingsUC.xaml
    /// </summary>
    public partial class EmailAccountSettingsUC : UserControl
    {
        /// <summary>
        /// The caller passes the view model; the view keeps no other reference to it besides its
        /// data context.
        /// </summary>
        public EmailAccountSettingsUC(IEmailAccountSettingsVM emailAccountSettingsVM)
        {
            InitializeComponent();
            // Assigned only after the layout is loaded, so every binding in it picks up this view
            // model as its source.
            DataContext = emailAccountSettingsVM;
            Loaded += (sender, e) => emailAccountSettingsVM.ViewLoadedCommand.Execute(this);
            Unloaded += (sender, e) => emailAccountSettingsVM.ViewUnloadedCommand.Execute(this);
        }
    }
}
