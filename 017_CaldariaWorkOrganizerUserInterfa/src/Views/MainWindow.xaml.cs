/*
 * Code-behind for the main window, whose constructor loads the layout declared in its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace Caldaria.WorkOrganizer.UserInterface.Views
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // Builds the XAML-defined controls; named elements are unavailable until this call
            // returns.
            InitializeComponent();
        }
    }
}
