namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMain
{
    /// <summary>
    /// The profile of the logged-in user. The view binds to it as its data context.
    /// </summary>
    public interface IMyProfileVM
    {
    }
}
