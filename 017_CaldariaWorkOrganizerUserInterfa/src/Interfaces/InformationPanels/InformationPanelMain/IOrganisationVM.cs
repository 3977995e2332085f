namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMain
{
    /// <summary>
    /// The organisation of the main area: teams and their members. Not the maintain area's IOrganisationVM. The view binds to it as its data context.
    /// </summary>
    public interface IOrganisationVM
    {
    }
}
