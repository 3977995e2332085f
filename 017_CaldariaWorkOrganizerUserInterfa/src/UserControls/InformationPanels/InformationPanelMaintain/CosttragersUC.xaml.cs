using System.Windows.Controls;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMaintain;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelMaintain
{
    /// <summary>
    /// Interaction logic for CosttragersUC.xaml
    /// </summary>
    public partial class CosttragersUC : UserControl
    {
        /// <summary>
        /// The cost bearer view model is passed in and set as data context.
        /// </summary>
        public CosttragersUC(ICosttragersVM costtragersVM)
        {
            InitializeComponent();
            DataContext = costtragersVM;
            Loaded += (sender, e) => costtragersVM.ViewLoadedCommand.Execute(this);
            Unloaded += (sender, e) => costtragersVM.ViewUnloadedCommand.Execute(this);
        }
    }
}
