using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMaintain
{
	/// <summary>
	/// Holds a team name and whether the team is virtual. The view binds to it as its data context
	/// and runs its load and unload commands.
	/// </summary>
	public interface IOrganisationVM
	{
		string TeamName { get; set; }
		bool IsTeamVirtual { get; set; }
		ICommand ViewLoadedCommand { get; }
		ICommand ViewUnloadedCommand { get; }
	}
}
