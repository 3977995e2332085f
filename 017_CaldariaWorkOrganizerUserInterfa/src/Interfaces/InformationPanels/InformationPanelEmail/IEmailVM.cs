/*
 * Declares the email panel's calls: refresh the logged user, set up email accounts for a given
 * user, adjust the client configuration and refresh the view after a new login.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail
{
    public interface IEmailVM
    {
        bool RefreshCurrentLoggedUser();
        void InitializeEmailAccounts(User currentUser);
        void AdjustEmailClientConfiguration();
        void NewUserLoggedRefreshViewWithViewModel();
    }
}
