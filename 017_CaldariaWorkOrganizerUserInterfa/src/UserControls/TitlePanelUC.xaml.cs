/*
 * Code-behind for a WPF user control that, when constructed, only loads the layout declared in its
 * XAML file.
 */
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls
{
    /// <summary>
    /// Interaktionslogik für TitlePanelUC.xaml
    /// </summary>
    public partial class TitlePanelUC : UserControl
    {
        public TitlePanelUC()
        {
            // Must come before any access to named elements from the markup.
            InitializeComponent();
        }
    }
}
