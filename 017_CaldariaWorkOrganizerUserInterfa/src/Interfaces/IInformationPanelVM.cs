namespace Caldaria.WorkOrganizer.UserInterface.Interfaces
{
    /// <summary>
    /// Binds the information panel, which holds the command panel on its top edge.
    /// </summary>
    public interface IInformationPanelVM
    {
        ICommandPanelVM CommandPanel { get; }
    }
}
