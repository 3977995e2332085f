using System;
using System.Windows;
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
        private readonly string _headerText;
        private readonly string _questionText;
        private bool _isDialogActive;

        public QuestionDialogViewModel(string headerText, string questionText)
        {
            _headerText = headerText;
            _questionText = questionText;
            _yesCommand = new Lazy<ICommand>(() => new RelayParameterCommand(currentWindow => Answer(currentWindow, true)));
            _noCommand = new Lazy<ICommand>(() => new RelayParameterCommand(currentWindow => Answer(currentWindow, false)));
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

        public bool? DialogResult { get; private set; }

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
        private void Answer(object currentWindow, bool answer)
        {
            if (currentWindow is Window window)
            {
                DialogResult = answer;
                window.DialogResult = answer;
                _isDialogActive = false;
            }
        }
    }
}
