/*
 * Supplies the information dialog's bindable header, message text and image type, all fixed at
 * construction, plus commands for the view's loaded, unloaded and OK events. Loaded marks the
 * dialog active and unloaded marks it inactive. OK sets DialogResult to true and closes the window
 * passed as its parameter. The active flag is static, so every instance of this class shares one
 * value, and DialogResult raises PropertyChanged so a binding can observe it.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MvvmDialogs;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Enums;
using System.Diagnostics.CodeAnalysis;
using GalaSoft.MvvmLight.Command;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.NonModal.Informations
{
    [ExcludeFromCodeCoverage]
    public class InformationDialogViewModel : BaseViewModel, IInformationDialogViewModel, IModalDialogViewModel
    {
        private readonly Lazy<ICommand> _okCommand;
        private readonly string _headerText;
        private readonly string _informationText;
        private readonly DialogImageType _dialogImageType;
        /// <summary>
        /// Class-wide flag that stays true until some view unloads or OK closes a window.
        /// </summary>
        private static bool _isDialogActive = true;



        public InformationDialogViewModel(string headerText = "Header Text", string informationText = "Information Text"
                                        , DialogImageType dialogImageType = DialogImageType.Information
            )
        {

            // Each command is created on first read of its property and can always execute.
            _okCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OkCommandExecute, () => (true)));

            _headerText = headerText;
            _informationText = informationText;
            _dialogImageType = dialogImageType;

            _viewUnloadedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ViewUnloadedCommandExecute, () => (true)));
            // Loaded uses the parameterless RelayCommand, so any command parameter from the view
            // is not passed on; the other commands take it through RelayParameterCommand.
            _viewLoadedCommand = new Lazy<ICommand>(() => new RelayCommand(ViewLoadedCommandExecute, () => (true)));
        }

        public string InformationText
        {
            get { return _informationText; }
        }

        public string HeaderText
        {
            get { return _headerText; }
        }


        public DialogImageType DialogImageType
        {
            get { return _dialogImageType; }
        }
        public bool IsDialogActive
        {
            get { return _isDialogActive; }
        }


        /// <summary>
        /// A fresh 1x1 bitmap is built per read: 4 bytes for one Bgra32 pixel, stride 4.
        /// </summary>
        public ImageSource Icon
        {
            // Transparent 1x1 pixel image
            get { return BitmapSource.Create(1, 1, 0, 0, PixelFormats.Bgra32, palette: null, pixels: new byte[4], stride: 4); }
        }

        // This property is relayed from the view.
        // When OkCommand is executed the value is set.
        private bool? _dialogResult;
        public bool? DialogResult
        {
            get { return _dialogResult; }

            private set
            {
                // Repeated writes of the same value raise no PropertyChanged.
                if (value == _dialogResult)
                    return;
                _dialogResult = value;
                OnPropertyChanged(nameof(DialogResult));
            }
        }

        private readonly Lazy<ICommand> _viewUnloadedCommand;
        private readonly Lazy<ICommand> _viewLoadedCommand;

        public ICommand ViewUnloadedCommand
        {
            get { return _viewUnloadedCommand.Value; }
        }

        public ICommand ViewLoadedCommand
        {
            get { return _viewLoadedCommand.Value; }
        }

        public ICommand OkCommand
        {
            get { return _okCommand.Value; }
        }

        private void ViewLoadedCommandExecute()
        {
            _isDialogActive = true;
        }

        private void ViewUnloadedCommandExecute(object obj)
        {
            _isDialogActive = false;
        }

        private void OkCommandExecute(object currentWindow)
        {
            DialogResult = true;
            // Without a Window parameter the dialog stays open, though DialogResult is already
            // true and notified.
            if (currentWindow is Window window)
            {
                window.Close();
                _isDialogActive = false;
            }
        }

    }
}
