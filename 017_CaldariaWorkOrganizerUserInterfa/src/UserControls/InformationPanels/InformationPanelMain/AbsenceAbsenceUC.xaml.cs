/*
 * Binds an injected view model as the data context and relays the control's Loaded and Unloaded
 * events to that view model's commands, passing the control itself as the parameter.
 */
using System.Windows.Controls;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMain;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelMain
{
    /// <summary>
    /// Interaktionslogik für AbsenceAbsenceUC.xaml
    /// </summary>
    public partial class AbsenceAbsenceUC : UserControl
    {
        public AbsenceAbsenceUC(IAbsenceAbsenceVM absenceAbsenceVM)
        {
            InitializeComponent();
            DataContext = absenceAbsenceVM;
            // Loaded can fire again when the control is reattached to a visual tree, so this
            // command may run more than once.
            Loaded += (sender, e) => absenceAbsenceVM.ViewLoadedCommand.Execute(this);
            Unloaded += (sender, e) => absenceAbsenceVM.ViewUnloadedCommand.Execute(this);
        }
    }
}
