/*
 * Code-behind for a WPF user control that builds its XAML content and uses the given
 * requests-to-me view model as the data context for its bindings.
 */
using System.Windows.Controls;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBinder
{
    public partial class BindersRequestsToMeUC : UserControl{
        public BindersRequestsToMeUC(IBindersRequestsToMeVM binderRequestsToMe)
        {
            InitializeComponent();
            DataContext = binderRequestsToMe;
        }
    } 
}
