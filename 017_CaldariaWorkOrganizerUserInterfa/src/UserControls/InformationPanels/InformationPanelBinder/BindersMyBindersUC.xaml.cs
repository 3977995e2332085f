using System.Windows.Controls;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBinder
{
    public partial class BindersMyBindersUC : UserControl{
        /// <summary>
        /// The view model for the user's own binders is supplied from outside, not built by this
        /// view.
        /// </summary>
        public BindersMyBindersUC(IBindersMyBindersVM bindersMyBindersVM)
        {
            InitializeComponent();
            // Every binding in this view's XAML takes this view model as its source once it is set
            // here.
            DataContext = bindersMyBindersVM;
        }
    } 
}
