using System;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Commands
{
    /// <summary>
    /// Command that hands its parameter to the given action; the can-execute function takes none
    /// and, when left out, always allows.
    /// </summary>
    public class RelayParameterCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Func<bool> _canExecute;

        public RelayParameterCommand(Action<object> execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
