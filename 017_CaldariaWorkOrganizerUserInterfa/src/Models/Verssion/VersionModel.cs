/*
 * Carries one version's name, its document and attachments, and parses the name into a
 * System.Version when read.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using System;
using System.Collections.Generic;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Verssion
{
    /// <summary>
    /// Description of a version.
    /// </summary>
    public class VersionModel : BaseViewModel
    {
        public VersionModel()
        {
        }
        public long ID { get; set; }
        public Version Version
        {
            get
            {
                // Parsed again on each read, so a null or malformed VersionName throws here rather
                // than when it is set. For example, "1.2.3" parses, while "1" throws.
                return new Version(VersionName);
            }
        }

        public string VersionName { get; set; }

        public long? CurrentDocumentId { get; set; }
        public CommonLayout.Database.Models.Document Document { get; set; }

        public virtual ICollection<CommonLayout.Database.Models.Attachment> Attachments { get; set; }
        public int Index { get; internal set; }
    }
}
