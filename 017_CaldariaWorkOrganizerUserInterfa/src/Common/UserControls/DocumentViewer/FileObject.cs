/*
 * Describes one file-system entry for display, keeping its name, folder flag, optional type,
 * optional modified date and size text.
 */
using System;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.DocumentViewer
{
  public class FileObject
  {
    public FileObject(string name, bool isFolder, FileType? fileType, DateTime? modifiedDate, string fileSize)
    {
      this.Name = name;
      this.IsFolder = isFolder;
      this.FileType = fileType;
      this.ModifiedDate = modifiedDate;
      // Computed only once here, so a later change to ModifiedDate leaves it stale. A null date
      // gives an empty string, otherwise two spaces, the culture's short date, a space and the
      // short time.
      this.ModifiedDateString = modifiedDate != null ? "  " + modifiedDate?.ToShortDateString() + " " + modifiedDate?.ToShortTimeString() : "";

      this.FileSize = fileSize;
    }

    public string Name { get; set; }
    public bool IsFolder { get; set; }
    public FileType? FileType { get; set; }
    public DateTime? ModifiedDate { get; set; }
    public string ModifiedDateString { get; set; }
    /// <summary>
    /// Stored exactly as passed in, with no size formatting.
    /// </summary>
    public string FileSize { get; set; }
  }
}
