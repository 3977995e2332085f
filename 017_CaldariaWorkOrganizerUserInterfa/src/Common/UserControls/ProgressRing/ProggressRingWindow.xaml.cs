using System.Windows;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.ProgressRing
{
	/// <summary>
	/// Interaction logic for ProggressRingWindow.xaml
	/// </summary>
	public partial class ProggressRingWindow : Window
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public ProggressRingWindow()
		{
			// A borderless, transparent window sized to the ring and centred over its owner.
			InitializeComponent();
		}
	}
}
