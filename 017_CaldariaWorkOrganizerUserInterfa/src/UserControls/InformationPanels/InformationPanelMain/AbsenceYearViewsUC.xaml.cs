/*
 * Binds the supplied view model as data context and executes its ViewLoadedCommand and
 * ViewUnloadedCommand when the control enters or leaves the visual tree.
 */
using System.Windows.Controls;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMain;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelMain
{
    /// <summary>
    /// Interaktionslogik für AbsenceYearViewsUC.xaml
    /// </summary>
    public partial class AbsenceYearViewsUC : UserControl
    {
        public AbsenceYearViewsUC(IAbsenceYearViewsVM absenceYearViewsVM)
        {
            InitializeComponent();
            DataContext = absenceYearViewsVM;
            Loaded += (sender, e) => absenceYearViewsVM.ViewLoadedCommand.Execute(this);
            // Passing this gives the view model a reference to the exact view it is attached to.
            Unloaded += (sender, e) => absenceYearViewsVM.ViewUnloadedCommand.Execute(this);
        }
    }
}
