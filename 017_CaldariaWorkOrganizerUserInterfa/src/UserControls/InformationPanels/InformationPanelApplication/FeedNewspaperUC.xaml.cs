/*
 * Code-behind that wires several of its controls' events straight to handlers on its view model,
 * then makes that view model the data context and runs its loaded and unloaded commands with the
 * control as parameter.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelApplication;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelApplication;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelApplication
{
    public partial class FeedNewspaperUC : UserControl
	{
        public FeedNewspaperUC(IFeedNewspaperVM feedNewspaperVM)
        {
            InitializeComponent();
            // Each cast requires the passed view model to be a FeedNewspaperVM; any other
            // implementation of the interface throws InvalidCastException here.
            AreaSeekWWW.KeyDown += ((FeedNewspaperVM)feedNewspaperVM).AreaSeekWWW_KeyDown;
            AreaSeekWWW.MouseRightButtonUp += ((FeedNewspaperVM)feedNewspaperVM).AreaSeekWWW_MouseRightButtonUp;
            AreaSeekWWW.PreviewMouseDoubleClick += ((FeedNewspaperVM)feedNewspaperVM).AreaSeekWWW_PreviewMouseDoubleClick;
            FilterName.GotFocus += ((FeedNewspaperVM)feedNewspaperVM).GotFocusFilterName;
            DataContext = feedNewspaperVM;
            Loaded += (sender, e) => feedNewspaperVM.ViewLoadedCommand.Execute(this);
            Unloaded += (sender, e) => feedNewspaperVM.ViewUnloadedCommand.Execute(this);
        }
	}
}
