/*
 * Code-behind for a WPF user control with no logic beyond loading its XAML layout.
 */
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls
{
    /// <summary>
    /// Interaktionslogik für MenuPanelUC.xaml
    /// </summary>
    public partial class MenuPanelUC : UserControl
    {
        public MenuPanelUC()
        {
            // Creates and connects the markup's elements.
            InitializeComponent();
        }
    }
}
