/*
 * The view model becomes the data context, and the control reports its load and unload to it
 * through its commands, with the control as parameter.
 */
using System.Windows.Controls;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMain;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelMain
{
    /// <summary>
    /// Interaktionslogik für AbsenceRequestsUC.xaml
    /// </summary>
    public partial class AbsenceRequestsUC : UserControl
    {
        public AbsenceRequestsUC(IAbsenceRequestsVM absenceRequestsVM)
        {
            InitializeComponent();
            DataContext = absenceRequestsVM;
            // The lambdas capture the constructor argument rather than reading DataContext, so a
            // later DataContext change does not redirect these commands.
            Loaded += (sender, e) => absenceRequestsVM.ViewLoadedCommand.Execute(this);
            Unloaded += (sender, e) => absenceRequestsVM.ViewUnloadedCommand.Execute(this);
        }
    }
}
