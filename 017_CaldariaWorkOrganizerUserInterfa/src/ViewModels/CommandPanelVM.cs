/*
 * Keeps two display flags behind change notifications; only the panel flag is also written to the
 * shared application agent, so code reading the agent sees the same panel state.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels
{
    /// <summary>
    /// View model of the command panel: whether the panel and its buttons are shown. The panel's
    /// visibility is also kept in the application agent.
    /// </summary>
    internal class CommandPanelVM : BaseViewModel, ICommandPanelVM
    {
        private readonly IApplicationAgent _applicationAgent;
        private bool _commandPanelVisibility;
        /// <summary>
        /// The buttons flag starts true while the panel flag starts false.
        /// </summary>
        private bool _buttonsOnCommandPanelVisibility = true;

        public CommandPanelVM(IApplicationAgent applicationAgent)
        {
            _applicationAgent = applicationAgent;
        }

        public bool CommandPanelVisibility
        {
            get { return _commandPanelVisibility; }
            set
            {
                // The agent is updated before the notification, so handlers of the change already
                // find it set; the agent is never read back here.
                _commandPanelVisibility = value;
                _applicationAgent.CommandPanelVisibility = value;
                OnPropertyChanged(nameof(CommandPanelVisibility));
            }
        }

        public bool ButtonsOnCommandPanelVisibility
        {
            get { return _buttonsOnCommandPanelVisibility; }
            set
            {
                _buttonsOnCommandPanelVisibility = value;
                OnPropertyChanged(nameof(ButtonsOnCommandPanelVisibility));
            }
        }
    }
}
