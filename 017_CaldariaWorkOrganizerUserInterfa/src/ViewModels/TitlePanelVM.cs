using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels
{
    /// <summary>
    /// View model of the title panel: the notifications list, the communication, connection and
    /// light status, and the state of the window buttons.
    /// </summary>
    internal class TitlePanelVM : BaseViewModel, ITitlePanelVM
    {
        private bool _isApplicationRunning;
        private CommunicationStatusEnum _communicationStatus = CommunicationStatusEnum.Idle;
        private ConnectionStatusEnum _connectionStatus = ConnectionStatusEnum.Disconnected;
        private LightStatus _lightStatus = LightStatus.Green;
        private bool _isRestoreDownEnabled;
        private bool _isWindowsTaskBarHidden;
        private readonly Lazy<ICommand> _mainWindowCloseCommand;
        private readonly Lazy<ICommand> _mainWindowRestoreDownCommand;
        private readonly Lazy<ICommand> _mainWindowMinimizeCommand;
        private readonly Lazy<ICommand> _mainWindowShowHideWindowsTaskbarCommand;

        /// <summary>
        /// The window buttons act on the program's main window.
        /// </summary>
        public TitlePanelVM()
        {
            _mainWindowCloseCommand = new Lazy<ICommand>(() => new RelayParameterCommand(obj => Application.Current.MainWindow.Close(), () => true));
            _mainWindowRestoreDownCommand = new Lazy<ICommand>(() => new RelayParameterCommand(MainWindowRestoreDownCommandExecute, () => true));
            _mainWindowMinimizeCommand = new Lazy<ICommand>(() => new RelayParameterCommand(obj => Application.Current.MainWindow.WindowState = WindowState.Minimized, () => true));
            _mainWindowShowHideWindowsTaskbarCommand = new Lazy<ICommand>(() => new RelayParameterCommand(MainWindowShowHideWindowsTaskbarCommandExecute, () => true));
        }

        /// <summary>
        /// The newest notification comes first.
        /// </summary>
        public ObservableCollection<string> Notifications { get; } = new ObservableCollection<string>();

        public void AddNotification(string notification)
        {
            Notifications.Insert(0, notification);
        }

        public bool IsApplicationRunning
        {
            get { return _isApplicationRunning; }
            set
            {
                _isApplicationRunning = value;
                OnPropertyChanged(nameof(IsApplicationRunning));
            }
        }

        /// <summary>
        /// Tells the bindings that every property of the title panel changed.
        /// </summary>
        public void Refresh()
        {
            OnPropertyChanged(string.Empty);
        }

        public CommunicationStatusEnum CommunicationStatus
        {
            get { return _communicationStatus; }
            set
            {
                _communicationStatus = value;
                OnPropertyChanged(nameof(CommunicationStatus));
            }
        }

        public ConnectionStatusEnum ConnectionStatus
        {
            get { return _connectionStatus; }
            set
            {
                _connectionStatus = value;
                OnPropertyChanged(nameof(ConnectionStatus));
            }
        }

        public LightStatus LightStatus
        {
            get { return _lightStatus; }
            set
            {
                _lightStatus = value;
                OnPropertyChanged(nameof(LightStatus));
                OnPropertyChanged(nameof(PanelLightStatus));
            }
        }

        /// <summary>
        /// The plugins' view of LightStatus: both enums list Red, Green, Yellow and LightGreen in
        /// the same order.
        /// </summary>
        public PanelLightStatus PanelLightStatus
        {
            get { return (PanelLightStatus)LightStatus; }
            set { LightStatus = (LightStatus)value; }
        }

        public bool IsRestoreDownEnabled
        {
            get { return _isRestoreDownEnabled; }
            set
            {
                _isRestoreDownEnabled = value;
                OnPropertyChanged(nameof(IsRestoreDownEnabled));
            }
        }

        public bool IsWindowsTaskBarHidden
        {
            get { return _isWindowsTaskBarHidden; }
            set
            {
                _isWindowsTaskBarHidden = value;
                OnPropertyChanged(nameof(IsWindowsTaskBarHidden));
            }
        }

        public ICommand MainWindowCloseCommand => _mainWindowCloseCommand.Value;
        public ICommand MainWindowRestoreDownCommand => _mainWindowRestoreDownCommand.Value;
        public ICommand MainWindowMinimizeCommand => _mainWindowMinimizeCommand.Value;
        public ICommand MainWindowShowHideWindowsTaskbarCommand => _mainWindowShowHideWindowsTaskbarCommand.Value;

        /// <summary>
        /// A maximized window is restored down, any other is maximized; IsRestoreDownEnabled is
        /// true for a restored window, as the drag move sets it.
        /// </summary>
        private void MainWindowRestoreDownCommandExecute(object obj)
        {
            Window window = Application.Current.MainWindow;
            window.WindowState = window.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
            IsRestoreDownEnabled = window.WindowState == WindowState.Normal;
        }

        /// <summary>
        /// A maximized window without a border covers the Windows taskbar; with its border it
        /// leaves the taskbar shown. The window is maximized either way.
        /// </summary>
        private void MainWindowShowHideWindowsTaskbarCommandExecute(object obj)
        {
            Window window = Application.Current.MainWindow;
            window.WindowState = WindowState.Normal;
            window.WindowStyle = window.WindowStyle == WindowStyle.None ? WindowStyle.SingleBorderWindow : WindowStyle.None;
            window.WindowState = WindowState.Maximized;
            IsRestoreDownEnabled = false;
            IsWindowsTaskBarHidden = window.WindowStyle == WindowStyle.None;
        }
    }
}
