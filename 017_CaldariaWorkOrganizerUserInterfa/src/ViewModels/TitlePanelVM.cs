using System.Collections.ObjectModel;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout;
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
    }
}
