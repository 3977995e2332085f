using System.Windows.Controls;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelEmail
{
    /// <summary>
    /// Interaktionslogik für EmailGeneralSettingsUC.xaml
    /// </summary>
    public partial class EmailGeneralSettingsUC : UserControl
    {
        /// <summary>
        /// The caller passes the view model; the view keeps no other reference to it besides its
        /// data context.
        /// </summary>
        public EmailGeneralSettingsUC(IEmailGeneralSettingsVM emailGeneralSettingsVM)
        {
            InitializeComponent();
            // Assigned only after the layout is loaded, so every binding in it picks up this view
            // model as its source.
            DataContext = emailGeneralSettingsVM;
            Loaded += (sender, e) => emailGeneralSettingsVM.ViewLoadedCommand.Execute(this);
            Unloaded += (sender, e) => emailGeneralSettingsVM.ViewUnloadedCommand.Execute(this);
        }
    }
}
