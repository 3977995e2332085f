namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMaintain
{
    /// <summary>
    /// The cost bearers of the maintain panel. The view binds to it as its data context.
    /// </summary>
    public interface ICosttragersVM
    {
    }
}
