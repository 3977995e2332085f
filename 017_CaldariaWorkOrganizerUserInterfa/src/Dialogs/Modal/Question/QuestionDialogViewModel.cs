/*
 * Yes and No both go through Answer, which stores the answer in DialogResult. That property raises
 * PropertyChanged and stays null until one of them runs. IsDialogActive follows the view's
 * lifetime through the loaded and unloaded commands and is cleared again by Answer.
 */
using System;
using System.Windows.Input;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Question
{
    /// <summary>
    /// View model of the yes/no question dialog. The answer is the window's DialogResult, so
    /// ShowDialog returns true for yes and false for no.
    /// </summary>
    public class QuestionDialogViewModel : BaseViewModel, IQuestionDialogViewModel, MvvmDialogs.IModalDialogViewModel
    {
        private readonly Lazy<ICommand> _yesCommand;
        private readonly Lazy<ICommand> _noCommand;
        private readonly Lazy<ICommand> _viewLoadedCommand;
        private readonly Lazy<ICommand> _viewUnloadedCommand;
        /// <summary>
        /// Both texts are fixed at construction and exposed read-only for the view to show.
        /// </summary>
        private readonly string _headerText;
        private readonly string _questionText;
        /// <summary>
        /// Set directly, never through a property with change notification, so a binding to
        /// IsDialogActive does not refresh when it changes.
        /// </summary>
        private bool _isDialogActive;
        private bool? _dialogResult;

        public QuestionDialogViewModel(string headerText, string questionText)
        {
            _headerText = headerText;
            _questionText = questionText;
            // Each command is built on the first read of its property. Yes and No ignore the
            // command parameter.
            _yesCommand = new Lazy<ICommand>(() => new RelayParameterCommand(obj => Answer(true)));
            _noCommand = new Lazy<ICommand>(() => new RelayParameterCommand(obj => Answer(false)));
            // Raising these commands from the view marks the flag true on load and false on
            // unload.
            _viewLoadedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(obj => _isDialogActive = true));
            _viewUnloadedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(obj => _isDialogActive = false));
        }

        public string HeaderText
        {
            get { return _headerText; }
        }

        public string QuestionText
        {
            get { return _questionText; }
        }

        public bool IsDialogActive
        {
            get { return _isDialogActive; }
        }

        /// <summary>
        /// Setting it raises PropertyChanged, on which the dialog service closes the dialog.
        /// </summary>
        public bool? DialogResult
        {
            get { return _dialogResult; }
            private set
            {
                _dialogResult = value;
                OnPropertyChanged(nameof(DialogResult));
            }
        }

        public ICommand YesCommand
        {
            get { return _yesCommand.Value; }
        }

        public ICommand NoCommand
        {
            get { return _noCommand.Value; }
        }

        public ICommand ViewLoadedCommand
        {
            get { return _viewLoadedCommand.Value; }
        }

        public ICommand ViewUnloadedCommand
        {
            get { return _viewUnloadedCommand.Value; }
        }

        /// <summary>
        /// Setting DialogResult closes the modal window with the answer.
        /// </summary>
        private void Answer(bool answer)
        {
            // DialogResult is set before the flag is cleared, so a handler reacting to the change
            // still reads IsDialogActive as true.
            DialogResult = answer;
            _isDialogActive = false;
        }
    }
}
