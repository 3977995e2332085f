using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces
{
    /// <summary>
    /// Binds the alarm view: the commands that open and delete the selected notification.
    /// </summary>
    public interface IAlarmVM
    {
        ICommand DeleteAlarmCommand { get; }
        ICommand GoToViewAlarmCommand { get; }
    }
}
