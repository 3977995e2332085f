/*
 * Loads the control's XAML-defined layout and makes the database export view model handed in by
 * the caller its data context, so the bindings in the XAML resolve against it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelSystem
{
    /// <summary>
    /// Interaction logic for DatabaseExportUC.xaml
    /// </summary>
    public partial class DatabaseExportUC : UserControl
    {
        public DatabaseExportUC(Interfaces.InformationPanels.InformationPanelSystem.IDatabaseExportVM databaseExportVM)
        {
            InitializeComponent();
            this.DataContext = databaseExportVM;
        }
    }
}
