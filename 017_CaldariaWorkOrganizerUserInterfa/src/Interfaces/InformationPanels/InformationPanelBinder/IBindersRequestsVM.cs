namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder
{
    /// <summary>
    /// The user's own binder access requests. The view binds to it as its data context.
    /// </summary>
    public interface IBindersRequestsVM
    {
    }
}
