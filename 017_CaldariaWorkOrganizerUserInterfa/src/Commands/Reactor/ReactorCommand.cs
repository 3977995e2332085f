/*
 * Wraps a delegate as a WPF command bound to one reactor configuration fixed at construction.
 * Execute passes that configuration and the parameter cast to Button into the delegate.
 */
using System.Windows.Controls;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using System;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Commands.Reactor
{
    internal class ReactorCommand : ICommand
    {
        private readonly Action<IReactorConfiguration, Button> _executeCommand;
        private readonly Func<bool> _canExecute;
        private readonly IReactorConfiguration _reactorConfiguration;
        public ReactorCommand(Action<IReactorConfiguration, Button> execute, IReactorConfiguration reactorConfiguration, Func<bool> canExecute)
        {
            _executeCommand = execute;
            _canExecute = canExecute;
            _reactorConfiguration = reactorConfiguration;
        }

        public void Execute(object parameter)
        {
            var button = parameter as Button;
            _executeCommand?.Invoke(_reactorConfiguration, button);
        }

        /// <summary>
        /// The command parameter plays no part here; enablement comes only from the predicate given
        /// to the constructor.
        /// </summary>
        public bool CanExecute(object parameter) => _canExecute.Invoke();

        public event EventHandler CanExecuteChanged;

    }
}
