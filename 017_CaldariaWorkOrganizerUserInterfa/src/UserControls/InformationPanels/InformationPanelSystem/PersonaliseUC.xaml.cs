/*
 * Builds the personalisation panel from its XAML and hands it the IPersonaliseVM given at
 * construction as data context, so everything it shows comes through bindings.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem;
using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelSystem
{
    /// <summary>
    /// Interaction logic for PersonaliseUC.xaml
    /// </summary>
    public partial class PersonaliseUC : UserControl
    {
        public PersonaliseUC(IPersonaliseVM personaliseVM)
        {
            InitializeComponent();
            this.DataContext = personaliseVM;
        }
    }
}
