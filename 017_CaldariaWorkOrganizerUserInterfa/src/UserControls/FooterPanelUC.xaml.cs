/*
 * Code-behind for a WPF user control whose constructor only loads the XAML-defined layout and adds
 * no behaviour.
 */
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls
{
    /// <summary>
    /// Interaktionslogik für FooterPanelUC.xaml
    /// </summary>
    public partial class FooterPanelUC : UserControl
    {
        public FooterPanelUC()
        {
            // Named elements from the markup stay null until this returns.
            InitializeComponent();
        }
    }
}
