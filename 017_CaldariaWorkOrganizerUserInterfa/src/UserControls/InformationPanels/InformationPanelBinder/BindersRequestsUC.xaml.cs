/*
 * Code-behind for a WPF user control that builds its XAML content and uses the given requests view
 * model as the data context for its bindings.
 */
using System.Windows.Controls;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBinder
{
     public partial class BindersRequestsUC : UserControl{
         public BindersRequestsUC(IBindersRequestsVM binderRequestsVM)
         {
             InitializeComponent();
             DataContext = binderRequestsVM;
         }
     }
}
