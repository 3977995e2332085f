using Caldaria.WorkOrganizer.CommonLayout;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Document
{
    /// <summary>
    /// A document of a binder shown as an item of the document tree.
    /// </summary>
    public class DocumentItemModel : BaseViewModel
    {
    }
}
