/*
 * Holds string values shared across the program as public static fields of one static class, with
 * no methods or logic. The fields are static but neither const nor readonly, so any code may
 * reassign one at run time, and every later reader then sees the new value.
 */
namespace Caldaria.WorkOrganizer.CommonLayout.Constants
{
    public static class Constants
    {
        /// <summary>
        /// Each of the six top-level values is a literal of its own. None is built from the shorter
        /// per-area values further down, so changing one here changes no other field.
        /// </summary>
        public static string BINDERS_FOLDER_NAME = "222lov69b1i1n8d1e1r1s96vol";
        public static string PROJECTS_FOLDER_NAME = "222lov69p1r1o8j1e1c1t1s96vol";
        public static string EMAILACCOUNTS_FOLDER_NAME = "222lov69email1a1c8c1o1u1n1t1s96vol";
        public static string CALENDARMEETING_FOLDER_NAME = "222lov69calendar1m1ee8t1i1n1g96vol";
        public static string ARCHIV_FOLDER_NAME = "222lov69a1r1c8h1i1v1s96vol";
        public static string APPLICATIONS_FOLDER_NAME = "222lov69appli111cations96vol";

        //Binders
        public static string BINDER_FOLDER__NAME = "b";
        public static string BINDER_FOLDER_LOGO_NAME = "logo";
        public static string BINDER_FOLDER_DOCUMENTS = "documents";
        public static string PROJECT_FOLDER_TASKS = "tasks";
        /// <summary>
        /// BINDER_FOLDER_ATTACHMENTS, PROJECT_FOLDER_ATTACHMENTS, EMAILACCOUNTS_FOLDER_ATTACHMENTS
        /// and CALENDARMEETINGS_FOLDER_ATTACHMENTS all hold "attachments" but are separate fields,
        /// so reassigning one leaves the other three unchanged.
        /// </summary>
        public static string BINDER_FOLDER_ATTACHMENTS = "attachments";
        public static string PROJECT_FOLDER_ATTACHMENTS = "attachments";
        /// <summary>
        /// Both extensions include the leading dot, so they can be appended straight to a name:
        /// "report" + XPS_DOCUMENT_EXTENSION gives "report.xps".
        /// </summary>
        public static string XPS_DOCUMENT_EXTENSION = ".xps";
        public static string PDF_DOCUMENT_EXTENSION = ".pdf";

        public static string TEMPORARY_CACHE_FOLDER_NAME = "Temporay1Cache1Folder1";

        //Projects
        public static string PROJECT_FOLDER__NAME = "p";
        /// <summary>
        /// The binder counterpart holds "logo", while this value is "project", so the two logo
        /// names are not interchangeable.
        /// </summary>
        public static string PROJECT_FOLDER_LOGO_NAME = "project";

        /// <summary>
        /// EmailAccounts
        /// </summary>
        public static string EMAILACCOUNTS_FOLDER__NAME = "ea";
        public static string EMAILACCOUNTS_FOLDER_EMAILS = "emails";
        public static string EMAILACCOUNTS_FOLDER_BODY = "body";
        public static string EMAILACCOUNTS_FOLDER_ATTACHMENTS = "attachments";

        /// <summary>
        /// Calendar Meeting
        /// </summary>
        public static string CALENDARMEETING_FOLDER__NAME = "cm";
        public static string CALENDARMEETINGS_FOLDER_ATTACHMENTS = "attachments";

        //Applications
        public static string ApplicationFolderWithVersionsName = "versions";
        public static string ApplicationFolderWithExecutableFileName = "application";
        public static string ApplicationFolderWithDocumentsName = "documentation";
        public static string ApplicationLogoFolder = "logo256px256px";
        /// <summary>
        /// ApplicationLogoName already carries its .png extension, while the other application
        /// values are bare names.
        /// </summary>
        public static string ApplicationLogoName = "application_logo.png";

        /// <summary>
        /// Marker that a stored reference address of an attachment may carry; it is removed before the path is used.
        /// </summary>
        public static string MIDDLE_TEXT = ":attachmentmarker:";
    }
}
