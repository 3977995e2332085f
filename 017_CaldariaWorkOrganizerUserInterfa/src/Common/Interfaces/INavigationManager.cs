/*
 * Declares how a view type is placed into a named region and how navigation history is kept.
 * History lives in two stacks, left and right, with one marked active, and has a changed flag,
 * has-value flags and item counts for each side. The manager also holds the current navigation
 * parameter, the last active navigation panel type and a type-to-type map of the last clicked path
 * per command panel.
 */
using System;
using System.Collections.Generic;
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Interfaces;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Interfaces
{
	public interface INavigationManager
	{
		INavigationParameter NavigationParameter { get; set; }


		Dictionary<Type, Type> LastNavigationPathFromCommandPanelTypeWithLastClickedType { get; }
		Type LastActiveNavigationPanelType { get; set; }
		ActiveStack ActiveHistoryPathStack { get; set; }
		bool ActiveHistoryPathStackChanged { get; set; }


		void NavigateToRegion(RegionName regionName, Type viewType, object source = null);
		void ClearHistoryPathStack();

		bool HistoryPathStackLeftHasValues { get; }
		bool HistoryPathStackRightHasValues { get; }
		int HistoryPathStackLeftItemsCount { get; }
		int HistoryPathStackRightItemsCount { get; }
	}
}
