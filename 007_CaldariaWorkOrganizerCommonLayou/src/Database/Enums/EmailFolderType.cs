/*
 * E-mail folder kinds numbered 0 to 7, each with an Email.Enums key.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum EmailFolderType
    {
        /// <summary>
        /// Folder is 0, so an unset value reads as a plain folder rather than as any of the special
        /// folders that follow.
        /// </summary>
        [Description("Email.Enums.Folder")]
        Folder = 0,
        [Description("Email.Enums.Emails")]
        Emails = 1,
        [Description("Email.Enums.Sent")]
        Sent = 2,
        [Description("Email.Enums.Archiv")]
        Archiv = 3,
        [Description("Email.Enums.Spam")]
        Spam = 4,
        [Description("Email.Enums.Deleted")]
        Deleted = 5,
        [Description("Email.Enums.Drafts")]
        Drafts = 6,
        [Description("Email.Enums.NotSent")]
        NotSent = 7,
    }
}
