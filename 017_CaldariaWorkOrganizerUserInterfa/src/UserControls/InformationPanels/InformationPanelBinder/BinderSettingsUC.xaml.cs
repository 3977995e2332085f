/*
 * Code-behind for a WPF user control that builds its XAML content and takes the given binder
 * settings view model as its binding data context.
 */
using System.Windows.Controls;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBinder
{
    public partial class BinderSettingsUC : UserControl{
        public BinderSettingsUC(IBinderSettingsVM binderSettingsVM)
        {
            InitializeComponent();
            DataContext = binderSettingsVM;
        }
    } 
}
