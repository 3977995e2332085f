namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    /// <summary>
    /// Members carry no Description, so they have no localised names. Ordinals follow declaration
    /// order, starting with LicenceKey at zero.
    /// </summary>
    public enum SettingType
    {
        LicenceKey = 0,
        FingerPrintOfDatabase,
        CompanyWebUrl,
        CompanyIntranetUrl,
        PathToBinderMainFolder,
        PathToProjectMainFolder,
        PathToEmailAccountMainFolder,
        PathToCalendarMeetingMainFolder,
        PathToApplicationsMainFolder,
        PathToFireEscapeFolder,
        PathToFirstAidFolder,
        GetSourceIP
    }
}
