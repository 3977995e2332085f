/*
 * Code-behind for a view that builds its XAML-defined content and uses the injected alarm view
 * model as the source for all its bindings.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls
{
    /// <summary>
    /// Interaction logic for AlarmUC.xaml
    /// </summary>
    public partial class AlarmUC : UserControl
    {
        public AlarmUC(IAlarmVM alarmVM)
        {
            InitializeComponent();

            DataContext = alarmVM;
        }
    }
}
