namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem
{
    /// <summary>
    /// The skin and language of the application. The view binds to it as its data context.
    /// </summary>
    public interface IPersonaliseVM
    {
    }
}
