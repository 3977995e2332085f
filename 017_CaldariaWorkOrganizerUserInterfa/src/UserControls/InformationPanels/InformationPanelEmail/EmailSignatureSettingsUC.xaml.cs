using System.Windows.Controls;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelEmail
{
    /// <summary>
    /// Interaktionslogik für EmailSignatureSettingsUC.xaml
    /// </summary>
    public partial class EmailSignatureSettingsUC : UserControl
    {
        /// <summary>
        /// The caller passes the view model; the view keeps no other reference to it besides its
        /// data context.
        /// </summary>
        public EmailSignatureSettingsUC(IEmailSignatureSettingsVM emailSignatureSettingsVM)
        {
            InitializeComponent();
            // Assigned only after the layout is loaded, so every binding in it picks up this view
            // model as its source.
            DataContext = emailSignatureSettingsVM;
            Loaded += (sender, e) => emailSignatureSettingsVM.ViewLoadedCommand.Execute(this);
            Unloaded += (sender, e) => emailSignatureSettingsVM.ViewUnloadedCommand.Execute(this);
        }
    }
}
