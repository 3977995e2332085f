namespace Caldaria.WorkOrganizer.UserInterface.ViewModels
{
    /// <summary>
    /// The view model of the test view UserControlTest1UC, which binds nothing.
    /// </summary>
    public interface IUserControlTest1VM
    {
    }
}
