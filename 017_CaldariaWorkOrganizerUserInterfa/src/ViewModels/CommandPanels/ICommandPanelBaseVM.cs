/*
 * Exposes a command panel's settable height and width, its panel type and the type of its view.
 */
using System;
using Caldaria.WorkOrganizer.Common.Enums;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels
{
	public interface ICommandPanelBaseVM
	{
		double CurrentHeight { get; set; }
		double CurrentWidth { get; set; }
		PanelType PatternPanelType { get; }
		Type ViewType { get; }
	}
}
