/*
 * Exposes a view model's panel type and its view title.
 */
using Caldaria.WorkOrganizer.Common.Enums;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces
{
	public interface IBaseMvvmViewModelDeprecated
	{
		PanelType PatternPanelType { get; }
		string ViewTitle { get; }
	}
}
