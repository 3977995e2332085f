using System.Windows.Controls;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelEmail
{
    /// <summary>
    /// Interaktionslogik für EmailAutoreplaySettingsUC.xaml
    /// </summary>
    public partial class EmailAutoreplaySettingsUC : UserControl
    {
        /// <summary>
        /// The caller passes the view model; the view keeps no other reference to it besides its
        /// data context.
        /// </summary>
        public EmailAutoreplaySettingsUC(IEmailAutoreplaySettingsVM emailAutoreplaySettingsVM)
        {
            InitializeComponent();
            // Assigned only after the layout is loaded, so every binding in it picks up this view
            // model as its source.
            DataContext = emailAutoreplaySettingsVM;
            Loaded += (sender, e) => emailAutoreplaySettingsVM.ViewLoadedCommand.Execute(this);
            Unloaded += (sender, e) => emailAutoreplaySettingsVM.ViewUnloadedCommand.Execute(this);
        }
    }
}
