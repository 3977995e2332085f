namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem
{
    /// <summary>
    /// The database records with their database and folder paths. The view binds to it as its data context.
    /// </summary>
    public interface IDatabasePathsVM
    {
    }
}
