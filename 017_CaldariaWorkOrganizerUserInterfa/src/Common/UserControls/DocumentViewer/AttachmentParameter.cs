/*
 * Holds the absolute path, a document cache path and the file type of one attachment as settable
 * properties.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.DocumentViewer
{
  public class AttachmentParameter
  {
    public string AbsolutePath { get; set; }

    public string PathTodocumentCache { get; set; }

    public FileType FileType { get; set; }
  }
}
