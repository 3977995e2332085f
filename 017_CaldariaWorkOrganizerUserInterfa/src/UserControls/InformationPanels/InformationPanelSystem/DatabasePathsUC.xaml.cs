/*
 * Builds the database paths panel from its XAML and binds it to the IDatabasePathsVM supplied at
 * construction, leaving all behaviour to that view model and the bindings.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem;
using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelSystem
{
    /// <summary>
    /// Interaction logic for DatabasePathsUC.xaml
    /// </summary>
    public partial class DatabasePathsUC : UserControl
    {
        public DatabasePathsUC(IDatabasePathsVM databasePathsVM)
        {
            InitializeComponent();
            this.DataContext = databasePathsVM;
        }
    }
}
