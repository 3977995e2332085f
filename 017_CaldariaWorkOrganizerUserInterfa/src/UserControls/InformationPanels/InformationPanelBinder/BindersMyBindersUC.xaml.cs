/*
 * Code-behind that builds the control from XAML, then wires mouse, focus, tree-selection and
 * drag-and-drop events of named elements straight to handler methods on the view model, and
 * finally binds that view model as the data context.
 */
using System.Windows.Controls;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBinder;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBinder
{
    public partial class BindersMyBindersUC : UserControl{
        public BindersMyBindersUC(IBindersMyBindersVM bindersMyBindersVM)
        {
            InitializeComponent();
            // Each of these lines casts to the concrete BindersMyBindersVM, so any other
            // IBindersMyBindersVM implementation throws InvalidCastException during construction.
            ExportStructureButton.PreviewMouseLeftButtonDown += ((BindersMyBindersVM)bindersMyBindersVM).PreviewMouseLeftButtonDownExportStructure;
            FindTextBoxName.GotFocus += ((BindersMyBindersVM)bindersMyBindersVM).GotFocus;
            TreeViewDocuments.SelectedItemChanged += ((BindersMyBindersVM)bindersMyBindersVM).SelectedItemChanged;
            AttachmentsListBox.DragEnter += ((BindersMyBindersVM)bindersMyBindersVM).TextBox_DragEnter;
            AttachmentsListBox.Drop += ((BindersMyBindersVM)bindersMyBindersVM).TextBox_Drop;
            DataContext = bindersMyBindersVM;
        }
    } 
}
