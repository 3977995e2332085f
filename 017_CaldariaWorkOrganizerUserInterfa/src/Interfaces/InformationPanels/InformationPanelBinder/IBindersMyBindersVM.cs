namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder
{
    /// <summary>
    /// The user's own binders: documents with versions, attachments, comments and history. The view binds to it as its data context; also implemented by the my-projects view model.
    /// </summary>
    public interface IBindersMyBindersVM
    {
    }
}
