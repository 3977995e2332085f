namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.MenuPanel.Settings
{
    /// <summary>
    /// Changes the password of the logged-in user. The view binds to it as its data context.
    /// </summary>
    public interface IChangePasswordVM
    {
    }
}
