namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder
{
    /// <summary>
    /// News of the binder area. The view binds to it as its data context.
    /// </summary>
    public interface INewsVM
    {
    }
}
