using System.Windows.Controls;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelEmail
{
    /// <summary>
    /// Interaktionslogik für EmailAccountPermissionsUC.xaml
    /// </summary>
    public partial class EmailAccountPermissionsUC : UserControl
    {
        /// <summary>
        /// The caller passes the view model; the view keeps no other reference to it besides its
        /// data context.
        /// </summary>
        public EmailAccountPermissionsUC(IEmailAccountPermissionsVM emailAccountPermissionsVM)
        {
            InitializeComponent();
            // Assigned only after the layout is loaded, so every binding in it picks up this view
            // model as its source.
            DataContext = emailAccountPermissionsVM;
            Loaded += (sender, e) => emailAccountPermissionsVM.ViewLoadedCommand.Execute(this);
            Unloaded += (sender, e) => emailAccountPermissionsVM.ViewUnloadedCommand.Execute(this);
        }
    }
}
