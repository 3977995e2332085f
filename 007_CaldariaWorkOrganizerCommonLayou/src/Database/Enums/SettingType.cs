/*
 * Names the settings entries, numbered implicitly from LicenceKey at 0 to ApplicationFolderPath at
 * 25, with no Description keys.
 */
namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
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
        GetSourceIP,
        // The names the system settings screens and the database change store their values under.
        Binder,
        /// <summary>
        /// BinderPath follows Binder at 12 and takes 13; every later member shifts if one is
        /// inserted above, so new names belong at the end.
        /// </summary>
        BinderPath,
        Calendar,
        PersonalUrl,
        WindowsSharedFolderEmailMainFolder,
        BinderCompanyWebsite,
        BinderIntranetWebsite,
        BinderFireEscapePath,
        BinderFirstAidPath,
        EmailFolder,
        BinderFiles,
        ProjectFiles,
        CalendarFolder,
        ApplicationFolderPath
    }
}
