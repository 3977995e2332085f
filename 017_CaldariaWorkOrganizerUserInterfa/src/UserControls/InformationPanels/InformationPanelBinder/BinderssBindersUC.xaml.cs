/*
 * Code-behind for a WPF user control that builds its XAML content and uses the given binders view
 * model as the data context for its bindings.
 */
using System.Windows.Controls;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBinder
{
    public partial class BindersBindersUC : UserControl
    {

        public BindersBindersUC(IBindersBindersVM bindersBindersVM)
        {
            InitializeComponent();
            DataContext = bindersBindersVM;
        }
    }
}
