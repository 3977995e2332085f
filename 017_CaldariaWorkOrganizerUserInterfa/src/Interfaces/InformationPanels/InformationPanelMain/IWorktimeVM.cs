namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMain
{
    /// <summary>
    /// Work time booking of the main area. The view binds to it as its data context.
    /// </summary>
    public interface IWorktimeVM
    {
    }
}
