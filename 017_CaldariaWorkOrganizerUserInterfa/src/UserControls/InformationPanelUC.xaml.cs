/*
 * Code-behind for a WPF user control whose content comes entirely from its XAML file, which the
 * constructor loads.
 */
using GalaSoft.MvvmLight.Messaging;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls
{
    /// <summary>
    /// Interaktionslogik für InformationPanelUC.xaml
    /// </summary>
    public partial class InformationPanelUC : UserControl
    {
        public InformationPanelUC()
        {
            // Has to run first, before any code touches the markup's named elements.
            InitializeComponent();
        }
    }
}
