using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.ProgressRing
{
	/// <summary>
	/// Interaction logic for ProressRingUC.xaml
	/// </summary>
	public partial class ProressRingUC : UserControl
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public ProressRingUC()
		{
			// Bars pivot 30 px down (3 × 10), which is the canvas centre. They sit 20° apart, and
			// the whole canvas turns once every 1.5 s.
			InitializeComponent();
		}
	}
}
