/*
 * Builds the database-change settings view from its XAML and sets the injected view model as its
 * DataContext, so every binding in the markup resolves against that object.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.MenuPanel.Settings;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.MenuPanel.Settings
{
    /// <summary>
    /// Interaction logic for ChangeDatabaseUC.xaml
    /// </summary>
    public partial class ChangeDatabaseUC : UserControl
    {
        public ChangeDatabaseUC(IChangeDatabaseVM changeDatabaseVM)
        {
            InitializeComponent();
            DataContext = changeDatabaseVM;
        }
    }
}
