namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem
{
    /// <summary>
    /// Saved SQL scripts of the user and their export to a CSV file. The view binds to it as its data context.
    /// </summary>
    public interface IDatabaseExportVM
    {
    }
}
