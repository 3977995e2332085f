namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder
{
    /// <summary>
    /// The binders list, where binders are created, edited and deleted. The view binds to it as its data context.
    /// </summary>
    public interface IBindersBindersVM
    {
    }
}
