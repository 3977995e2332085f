namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder
{
    /// <summary>
    /// Settings of the binder area. The view binds to it as its data context.
    /// </summary>
    public interface IBinderSettingsVM
    {
    }
}
