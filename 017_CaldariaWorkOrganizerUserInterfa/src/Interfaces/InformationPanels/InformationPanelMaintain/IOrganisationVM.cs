namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMaintain
{
	/// <summary>
	/// Holds a team name and whether the team is virtual.
	/// </summary>
	public interface IOrganisationVM
	{
		string TeamName { get; set; }
		bool IsTeamVirtual { get; set; }
	}
}
