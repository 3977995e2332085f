namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMain
{
    /// <summary>
    /// The year view of the absences of the main area. The view binds to it as its data context.
    /// </summary>
    public interface IAbsenceYearViewsVM
    {
    }
}
