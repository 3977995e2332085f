namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail
{
    /// <summary>
    /// Visiting cards (vCards) of the e-mail area. The view binds to it as its data context.
    /// </summary>
    public interface IEmailVisitscardsSettingsVM
    {
    }
}
