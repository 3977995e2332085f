/*
 * Initialises the intro screen from its XAML and binds it to the IIntroVM supplied by the caller,
 * with no further behaviour in code-behind.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.Intro;
using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.Intro
{
    /// <summary>
    /// Interaction logic for IntroUC.xaml
    /// </summary>
    public partial class IntroUC : UserControl
    {
        public IntroUC(IIntroVM introVM)
        {
            InitializeComponent();
            DataContext = introVM;
        }
    }
}
