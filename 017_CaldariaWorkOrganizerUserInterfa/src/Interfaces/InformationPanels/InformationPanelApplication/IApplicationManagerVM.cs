/*
 * Gives application panels a log, a settable current logged database user and a database manager.
 */
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelApplication
{
    public interface IApplicationManagerVM
    {
        ILog Log { get; }
        User CurrentLoggedUser { get; set; }
        IManageDatabase ManageDatabase { get; }
    }
}
