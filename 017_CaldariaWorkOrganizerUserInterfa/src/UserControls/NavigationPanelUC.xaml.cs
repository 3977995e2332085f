/*
 * Code-behind for a WPF user control whose constructor takes one step, loading the layout declared
 * in XAML.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls
{
    /// <summary>
    /// Interaktionslogik für NavigationPanelUC.xaml
    /// </summary>
    public partial class NavigationPanelUC : UserControl
    {
        public NavigationPanelUC()
        {
            // Without this call the control would show nothing, since its content is declared in
            // markup.
            InitializeComponent();
        }
    }
}
