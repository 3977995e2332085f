using Caldaria.WorkOrganizer.CommonLayout;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels
{
    /// <summary>
    /// The view model of the test view UserControlTest1UC.
    /// </summary>
    internal class UserControlTest1VM : BaseViewModel, IUserControlTest1VM
    {
    }
}
