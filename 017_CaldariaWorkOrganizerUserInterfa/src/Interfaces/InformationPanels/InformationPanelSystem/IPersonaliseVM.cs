namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem
{
    /// <summary>
    /// The company logo and web address the application is personalised with. The view binds to it as its data context.
    /// </summary>
    public interface IPersonaliseVM
    {
    }
}
