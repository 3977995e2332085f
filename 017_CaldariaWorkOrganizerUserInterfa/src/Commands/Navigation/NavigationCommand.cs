/*
 * Wraps a delegate as a WPF command bound to one navigation button configuration chosen at
 * construction. Execute forwards that configuration and the parameter cast to Button to the
 * delegate. CanExecute ignores its parameter and asks the supplied predicate.
 */
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using System;
using System.CodeDom;
using System.Windows.Controls;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Commands.Navigation
{
    internal class NavigationCommand : ICommand
    {
        private readonly Action<INavigationButtonConfiguration, Button> _executeCommand;
        private readonly Func<bool> _canExecute;
        private readonly INavigationButtonConfiguration _reactorConfiguration;
        public NavigationCommand(Action<INavigationButtonConfiguration, Button> execute, INavigationButtonConfiguration reactorConfiguration, Func<bool> canExecute)
        {
            _executeCommand = execute;
            _canExecute = canExecute;
            _reactorConfiguration = reactorConfiguration;
        }

        public void Execute(object parameter)
        {
            // The as-cast gives null for a parameter that is not a Button, such as a string
            // CommandParameter, and the delegate is still invoked with it.
            var button = parameter as Button;
            _executeCommand?.Invoke(_reactorConfiguration, button);
        }

        public bool CanExecute(object parameter) => _canExecute.Invoke();

        public event EventHandler CanExecuteChanged;

    }
}
