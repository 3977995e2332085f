/*
 * Code-behind for a WPF user control that builds its XAML content and uses the given news view
 * model as its binding data context.
 */
using System.Windows.Controls;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBinder
{
    public partial class NewsUC : UserControl
    {

        public NewsUC(INewsVM newsVM)
        {
            InitializeComponent();
            DataContext = newsVM;
        }
    }
}
