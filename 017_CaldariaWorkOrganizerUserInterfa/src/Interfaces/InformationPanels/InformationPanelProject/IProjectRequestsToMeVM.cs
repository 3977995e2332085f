namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject
{
    /// <summary>
    /// Project access requests addressed to the user, to be granted or refused. The view binds to it as its data context.
    /// </summary>
    public interface IProjectRequestsToMeVM
    {
    }
}
