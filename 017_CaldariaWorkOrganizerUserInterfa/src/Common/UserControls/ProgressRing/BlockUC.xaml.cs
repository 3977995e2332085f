using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.ProgressRing
{
	/// <summary>
	/// Interaction logic for BlockUC.xaml
	/// </summary>
	public partial class BlockUC : UserControl
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public BlockUC()
		{
			// Draws one rounded 4×10 bar; the progress ring places eighteen rotated copies of it.
			InitializeComponent();
		}
	}
}
