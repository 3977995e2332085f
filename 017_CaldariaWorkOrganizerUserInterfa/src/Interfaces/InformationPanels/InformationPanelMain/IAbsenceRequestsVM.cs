namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMain
{
    /// <summary>
    /// Absence requests addressed to the user as responsible, to be decided. The view binds to it as its data context.
    /// </summary>
    public interface IAbsenceRequestsVM
    {
    }
}
