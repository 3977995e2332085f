/*
 * Wraps a delegate as a WPF command tied to one fixed language configuration object. Execute
 * passes that object and the parameter cast to Button (null if the parameter is not a Button) to
 * the delegate. CanExecute ignores its parameter and returns the supplied predicate's result.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Commands.ButtonDynamic
{
    internal class LanguageCommand : ICommand
    {
        private readonly Action<object, Button> _executeCommand;
        private readonly Func<bool> _canExecute;

        private readonly object _languageConfiguration;
        public LanguageCommand(Action<object, Button> execute, object languageConfiguration, Func<bool> canExecute)
        {
            _executeCommand = execute;
            _canExecute = canExecute;
            _languageConfiguration = languageConfiguration;
        }

        public void Execute(object parameter)
        {
            var button = parameter as Button;
            _executeCommand?.Invoke(_languageConfiguration, button);
        }

        public bool CanExecute(object parameter) => _canExecute.Invoke();

        public event EventHandler CanExecuteChanged;

    }
}
