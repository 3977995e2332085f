using System.Windows.Controls;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelEmail
{
    /// <summary>
    /// Interaktionslogik für EmailContactsUC.xaml
    /// </summary>
    public partial class EmailContactsUC : UserControl
    {
        /// <summary>
        /// The caller passes the view model; the view keeps no other reference to it besides its
        /// data context.
        /// </summary>
        public EmailContactsUC(IEmailContactsVM emailContactsVM)
        {
            InitializeComponent();
            // Assigned only after the layout is loaded, so every binding in it picks up this view
            // model as its source.
            DataContext = emailContactsVM;
            Loaded += (sender, e) => emailContactsVM.ViewLoadedCommand.Execute(this);
            Unloaded += (sender, e) => emailContactsVM.ViewUnloadedCommand.Execute(this);
        }
    }
}
