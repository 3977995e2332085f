/*
 * Turns presses on the navigation buttons into region navigation and keeps the buttons' active
 * state in step. The constructor fills NavigationButtons with one button per area and the alarm,
 * then one per plugin, and gives each plugin its own button. Every entry point calls
 * OpenCommandPanel or OpenInformationPanel, which first clears all flags and buttons, records the
 * type as the last active one and navigates; only then does the entry point set its own
 * Is…ButtonActive flag. The OnPropertyChanged override copies that flag to the area button
 * registered under its name, so a flag and its button show one state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.UserControls;
using Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelApplication;
using Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelMain;
using Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelMaintain;
using Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelProject;
using Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelSystem;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBrowser;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelCalendar;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelChat;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelEmail;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.ButtonsDynamic;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels
{
    /// <summary>
    /// View model of the navigation panel. An area with a command panel is opened by placing its
    /// command panel in the command panel region; the command panel then shows its last view. The
    /// e-mail, calendar, chat, browser and alarm areas are placed straight into the information
    /// panel region. Back and forward walk the navigation history of the navigation manager. Each
    /// area, the alarm and every loaded plugin get a navigation button that opens their view.
    /// </summary>
    internal class NavigationPanelVM : BaseViewModel, INavigationPanelVM
    {
        /// <summary>
        /// Carries the region navigation, both history stacks, the navigation parameter and the
        /// last active panel type, all of which this view model sets or reads.
        /// </summary>
        private readonly INavigationManager _navigationManager;
        /// <summary>
        /// Only its visibility is touched: it is shown when an area with a command panel opens and
        /// hidden when an area opens in the information panel region.
        /// </summary>
        private readonly ICommandPanelVM _commandPanelVM;
        private bool _isAlarmOn;
        private bool _isEmailAlarmOn;
        /// <summary>
        /// Backing fields of the Is…ButtonActive properties; a change reaches a button only for the
        /// names registered in _areaButtons.
        /// </summary>
        private bool _isMainButtonActive;
        private bool _isBinderButtonActive;
        private bool _isProjectButtonActive;
        private bool _isAutomateButtonActive;
        private bool _isChatButtonActive;
        private bool _isBrowserButtonActive;
        private bool _isMaintainButtonActive;
        private bool _isSystemButtonActive;
        private bool _isAlarmButtonActive;
        private bool _isApplicationButtonActive;
        private bool _isEmailButtonActive;
        private bool _isCalendarButtonActive;
        private bool _isCalendarRedAlarmOn;
        private bool _isCalendarOrangeAlarmOn;
        private bool _isCalendarGreenAlarmOn;
        private bool _isChatGreenAlarmOn;
        private string _navigationTextBox;
        /// <summary>
        /// Each command is built on the first read of its property; the can-execute checks ask the
        /// navigation manager again every time they are queried, so the Back and Forward buttons
        /// follow the history stacks.
        /// </summary>
        private readonly Lazy<ICommand> _backCommand;
        private readonly Lazy<ICommand> _forwardCommand;
        private readonly Lazy<ICommand> _alarmCommand;
        /// <summary>
        /// The buttons of the areas, by the name of the Is…ButtonActive value that shows their
        /// state.
        /// </summary>
        private readonly Dictionary<string, INavigationButtonVM> _areaButtons = new Dictionary<string, INavigationButtonVM>();

        public NavigationPanelVM(INavigationManager navigationManager, ICommandPanelVM commandPanelVM, IManagePlugins managePlugins)
        {
            _navigationManager = navigationManager;
            _commandPanelVM = commandPanelVM;
            // Back is allowed only with at least two entries on the right history stack: a count
            // of 1 leaves it disabled, a count of 2 enables it.
            _backCommand = new Lazy<ICommand>(() => new RelayParameterCommand(BackCommandExecute, () => _navigationManager.HistoryPathStackRightItemsCount > 1));
            // Forward is allowed as soon as the left history stack holds anything.
            _forwardCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ForwardCommandExecute, () => _navigationManager.HistoryPathStackLeftHasValues));
            // The alarm can always be opened.
            _alarmCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AlarmCommandExecute, () => true));

            // GetPluginInstances answers null when loading the plugins failed.
            IEnumerable<IPlugger> pluggers = managePlugins.GetPluginInstances() ?? new List<IPlugger>();
            // Must exist before the first AddAreaButton call, which reads its Count as the button
            // order and adds to it.
            NavigationButtons = new ObservableCollection<INavigationButtonVM>();
            // Each area opens through its entry point, the alarm through its command; the plugin
            // buttons follow.
            AddAreaButton("Main", new RelayParameterCommand(obj => MainCommandExecute()), nameof(IsMainButtonActive));
            AddAreaButton("Binder", new RelayParameterCommand(obj => BinderCommandExecute()), nameof(IsBinderButtonActive));
            AddAreaButton("Project", new RelayParameterCommand(obj => ProjectCommandExecute()), nameof(IsProjectButtonActive));
            AddAreaButton("Calendar", new RelayParameterCommand(obj => CalendarCommandExecute()), nameof(IsCalendarButtonActive));
            AddAreaButton("E-mail", new RelayParameterCommand(obj => EmailCommandExecute()), nameof(IsEmailButtonActive));
            AddAreaButton("Chat", new RelayParameterCommand(obj => ChatCommandExecute()), nameof(IsChatButtonActive));
            AddAreaButton("Browser", new RelayParameterCommand(obj => BrowserCommandExecute()), nameof(IsBrowserButtonActive));
            AddAreaButton("Applications", new RelayParameterCommand(obj => ApplicationsCommandExecute()), nameof(IsApplicationButtonActive));
            AddAreaButton("Maintain", new RelayParameterCommand(obj => MaintainCommandExecute()), nameof(IsMaintainButtonActive));
            AddAreaButton("System", new RelayParameterCommand(obj => SystemCommandExecute()), nameof(IsSystemButtonActive));
            // Reading AlarmCommand here builds the lazy command, so the alarm button and the
            // AlarmCommand property hand out the same instance.
            AddAreaButton("Alarm", AlarmCommand, nameof(IsAlarmButtonActive));
            // OrderBy is a stable sort, so plugins with an equal ButtonOrder keep the order in
            // which GetPluginInstances returned them.
            foreach (IPlugger plugger in pluggers.OrderBy(x => x.ButtonOrder))
            {
                // Declared inside the loop, so each button's lambda captures its own plugin type;
                // its FullName also tags the button so that PluginCommandExecute can find it
                // again.
                Type pluggerType = plugger.GetType();
                // The plugin keeps a reference to its button; its order is the plugin's own
                // ButtonOrder, not a place in the collection, so a plugin with ButtonOrder 3 still
                // sits after the eleven area buttons.
                plugger.NavigationButton = new NavigationButtonVM(plugger.ButtonName, new RelayParameterCommand(obj => PluginCommandExecute(pluggerType), () => true), plugger.ButtonOrder, pluggerType.FullName);
                NavigationButtons.Add(plugger.NavigationButton);
            }
        }

        #region Properties
        public bool IsAlarmOn
        {
            get { return _isAlarmOn; }
            set
            {
                _isAlarmOn = value;
                OnPropertyChanged(nameof(IsAlarmOn));
            }
        }

        public bool IsEmailAlarmOn
        {
            get { return _isEmailAlarmOn; }
            set
            {
                _isEmailAlarmOn = value;
                OnPropertyChanged(nameof(IsEmailAlarmOn));
            }
        }

        /// <summary>
        /// As with every property here, the setter raises PropertyChanged even when the value is
        /// unchanged, and through the override below setting this flag also sets IsButtonActive on
        /// the Main button.
        /// </summary>
        public bool IsMainButtonActive
        {
            get { return _isMainButtonActive; }
            set
            {
                _isMainButtonActive = value;
                OnPropertyChanged(nameof(IsMainButtonActive));
            }
        }

        public bool IsBinderButtonActive
        {
            get { return _isBinderButtonActive; }
            set
            {
                _isBinderButtonActive = value;
                OnPropertyChanged(nameof(IsBinderButtonActive));
            }
        }

        public bool IsProjectButtonActive
        {
            get { return _isProjectButtonActive; }
            set
            {
                _isProjectButtonActive = value;
                OnPropertyChanged(nameof(IsProjectButtonActive));
            }
        }

        public bool IsAutomateButtonActive
        {
            get { return _isAutomateButtonActive; }
            set
            {
                _isAutomateButtonActive = value;
                OnPropertyChanged(nameof(IsAutomateButtonActive));
            }
        }

        public bool IsChatButtonActive
        {
            get { return _isChatButtonActive; }
            set
            {
                _isChatButtonActive = value;
                OnPropertyChanged(nameof(IsChatButtonActive));
            }
        }

        public bool IsBrowserButtonActive
        {
            get { return _isBrowserButtonActive; }
            set
            {
                _isBrowserButtonActive = value;
                OnPropertyChanged(nameof(IsBrowserButtonActive));
            }
        }

        public bool IsMaintainButtonActive
        {
            get { return _isMaintainButtonActive; }
            set
            {
                _isMaintainButtonActive = value;
                OnPropertyChanged(nameof(IsMaintainButtonActive));
            }
        }

        public bool IsSystemButtonActive
        {
            get { return _isSystemButtonActive; }
            set
            {
                _isSystemButtonActive = value;
                OnPropertyChanged(nameof(IsSystemButtonActive));
            }
        }

        public bool IsAlarmButtonActive
        {
            get { return _isAlarmButtonActive; }
            set
            {
                _isAlarmButtonActive = value;
                OnPropertyChanged(nameof(IsAlarmButtonActive));
            }
        }

        public bool IsApplicationButtonActive
        {
            get { return _isApplicationButtonActive; }
            set
            {
                _isApplicationButtonActive = value;
                OnPropertyChanged(nameof(IsApplicationButtonActive));
            }
        }

        public bool IsEmailButtonActive
        {
            get { return _isEmailButtonActive; }
            set
            {
                _isEmailButtonActive = value;
                OnPropertyChanged(nameof(IsEmailButtonActive));
            }
        }

        public bool IsCalendarButtonActive
        {
            get { return _isCalendarButtonActive; }
            set
            {
                _isCalendarButtonActive = value;
                OnPropertyChanged(nameof(IsCalendarButtonActive));
            }
        }

        public bool IsCalendarRedAlarmOn
        {
            get { return _isCalendarRedAlarmOn; }
            set
            {
                _isCalendarRedAlarmOn = value;
                OnPropertyChanged(nameof(IsCalendarRedAlarmOn));
            }
        }

        public bool IsCalendarOrangeAlarmOn
        {
            get { return _isCalendarOrangeAlarmOn; }
            set
            {
                _isCalendarOrangeAlarmOn = value;
                OnPropertyChanged(nameof(IsCalendarOrangeAlarmOn));
            }
        }

        public bool IsCalendarGreenAlarmOn
        {
            get { return _isCalendarGreenAlarmOn; }
            set
            {
                _isCalendarGreenAlarmOn = value;
                OnPropertyChanged(nameof(IsCalendarGreenAlarmOn));
            }
        }

        public bool IsChatGreenAlarmOn
        {
            get { return _isChatGreenAlarmOn; }
            set
            {
                _isChatGreenAlarmOn = value;
                OnPropertyChanged(nameof(IsChatGreenAlarmOn));
            }
        }

        public string NavigationTextBox
        {
            get { return _navigationTextBox; }
            set
            {
                _navigationTextBox = value;
                OnPropertyChanged(nameof(NavigationTextBox));
            }
        }

        /// <summary>
        /// Area buttons come first in the order they were added, then the plugin buttons; the
        /// collection is filled only in the constructor.
        /// </summary>
        public ObservableCollection<INavigationButtonVM> NavigationButtons { get; }

        public ICommand BackCommand
        {
            get { return _backCommand.Value; }
        }

        public ICommand ForwardCommand
        {
            get { return _forwardCommand.Value; }
        }

        public ICommand AlarmCommand
        {
            get { return _alarmCommand.Value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// An area's button shows the Is…ButtonActive value that it was added with.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            // Bindings are notified first; the button is updated afterwards.
            base.OnPropertyChanged(propertyName);
            // A null name, which stands for all properties, and any name without an area button,
            // such as IsAlarmOn or NavigationTextBox, are passed over.
            if (propertyName != null && _areaButtons.TryGetValue(propertyName, out INavigationButtonVM areaButton))
            {
                // Reads the flag back by reflection: setting IsBinderButtonActive to true finds
                // the Binder button under that name and sets its IsButtonActive to true. The cast
                // holds because every key is the nameof of a bool property.
                areaButton.IsButtonActive = (bool)GetType().GetProperty(propertyName).GetValue(this);
            }
        }

        private void AddAreaButton(string content, ICommand command, string isButtonActiveName)
        {
            // Dictionary.Add throws on a name added twice. The order is the count so far: Main
            // gets 0, Binder 1, and so on up to Alarm with 10.
            _areaButtons.Add(isButtonActiveName, new NavigationButtonVM(content, command, NavigationButtons.Count, null));
            // The same instance goes into the dictionary and the collection, so mirroring through
            // the dictionary changes the button that is shown.
            NavigationButtons.Add(_areaButtons[isButtonActiveName]);
        }

        public void SetAllNavigationButtonsOnInactive(bool commandPanelInactive = true)
        {
            // Each false also clears its area button through the OnPropertyChanged override.
            IsMainButtonActive = false;
            IsBinderButtonActive = false;
            IsProjectButtonActive = false;
            IsAutomateButtonActive = false;
            IsChatButtonActive = false;
            IsBrowserButtonActive = false;
            IsMaintainButtonActive = false;
            IsSystemButtonActive = false;
            IsAlarmButtonActive = false;
            IsApplicationButtonActive = false;
            IsEmailButtonActive = false;
            IsCalendarButtonActive = false;
            // Plugin buttons have no flag, so only this loop clears them; the area buttons are
            // cleared a second time here.
            foreach (INavigationButtonVM navigationButton in NavigationButtons)
            {
                navigationButton.IsButtonActive = false;
            }
            // OpenCommandPanel passes false because it shows the command panel right afterwards;
            // OpenInformationPanel passes true and so hides it.
            if (commandPanelInactive)
            {
                _commandPanelVM.CommandPanelVisibility = false;
            }
        }

        public void SystemCommandExecute()
        {
            OpenCommandPanel(typeof(CommandPanelSystemUC));
            // The flag is set after OpenCommandPanel on purpose: that call clears every flag
            // first, so setting it before would be undone at once.
            IsSystemButtonActive = true;
        }

        public void MainCommandExecute()
        {
            OpenCommandPanel(typeof(CommandPanelMainUC));
            IsMainButtonActive = true;
        }

        public void MaintainCommandExecute()
        {
            OpenCommandPanel(typeof(CommandPanelMaintainUC));
            IsMaintainButtonActive = true;
        }

        public void BinderCommandExecute(IMyBindersParameter myBindersParameter = null)
        {
            // Set even when null, which clears a parameter left by an earlier link; an argument
            // that does not implement INavigationParameter also ends up as null.
            _navigationManager.NavigationParameter = myBindersParameter as INavigationParameter;
            if (myBindersParameter != null)
            {
                // The binder that the link names opens in my binders, not in the panel's last view.
                _navigationManager.LastNavigationPathFromCommandPanelTypeWithLastClickedType[typeof(CommandPanels.CommandPanelBinder.CommandPanelBinderVM)] = typeof(UserControls.InformationPanels.InformationPanelBinder.BindersMyBindersUC);
            }
            // The override above is keyed by the command panel's view model type, while the type
            // navigated to is its user control.
            OpenCommandPanel(typeof(CommandPanelBinderUC));
            IsBinderButtonActive = true;
        }

        public void ProjectCommandExecute()
        {
            // A call without arguments, as the Project button makes, binds to this overload, which
            // passes null on so that an earlier parameter is cleared.
            ProjectCommandExecute(null);
        }

        public void ProjectCommandExecute(IMyProjectsParameter myProjectsParameter = null)
        {
            _navigationManager.NavigationParameter = myProjectsParameter as INavigationParameter;
            if (myProjectsParameter != null)
            {
                // The task or project that the link names opens in my projects, not in the panel's last view.
                _navigationManager.LastNavigationPathFromCommandPanelTypeWithLastClickedType[typeof(CommandPanels.CommandPanelProject.CommandPanelProjectVM)] = typeof(UserControls.InformationPanels.InformationPanelProject.ProjectsMyProjectsUC);
            }
            OpenCommandPanel(typeof(CommandPanelProjectUC));
            IsProjectButtonActive = true;
        }

        public void ApplicationsCommandExecute()
        {
            OpenCommandPanel(typeof(CommandPanelApplicationUC));
            IsApplicationButtonActive = true;
        }

        public void EmailCommandExecute()
        {
            // Same forwarding as for Project: the button's call without arguments clears any
            // earlier e-mail parameter.
            EmailCommandExecute(null);
        }

        public void EmailCommandExecute(IMyEmailParameter myEmailParameter = null)
        {
            _navigationManager.NavigationParameter = myEmailParameter as INavigationParameter;
            // The e-mail view has no command panel, so opening it hides the command panel.
            OpenInformationPanel(typeof(EmailUC));
            IsEmailButtonActive = true;
        }

        public void CalendarCommandExecute()
        {
            // Forwards null so the Calendar button opens without an earlier meeting parameter.
            CalendarCommandExecute(null);
        }

        public void CalendarCommandExecute(IMyCalendarMeetingParameter myCalendarMeetingParameter = null)
        {
            _navigationManager.NavigationParameter = myCalendarMeetingParameter as INavigationParameter;
            OpenInformationPanel(typeof(CalendarUC));
            IsCalendarButtonActive = true;
        }

        public void ChatCommandExecute()
        {
            // Forwards null so the Chat button opens without an earlier chat parameter.
            ChatCommandExecute(null);
        }

        public void ChatCommandExecute(IMyChatParameter mychatParameter = null)
        {
            _navigationManager.NavigationParameter = mychatParameter as INavigationParameter;
            OpenInformationPanel(typeof(ChatUC));
            IsChatButtonActive = true;
        }

        public void BrowserCommandExecute()
        {
            // Unlike e-mail, calendar and chat, the browser sets no navigation parameter.
            OpenInformationPanel(typeof(BrowserUC));
            IsBrowserButtonActive = true;
        }

        private void AlarmCommandExecute(object obj)
        {
            // Shown in the information panel region, so the command panel is hidden as for the
            // other areas without one.
            OpenInformationPanel(typeof(AlarmUC));
            IsAlarmButtonActive = true;
        }

        private void PluginCommandExecute(Type pluggerType)
        {
            // The plugin's own type is navigated to, so a plugin's view is found by its type like
            // any built-in view.
            OpenInformationPanel(pluggerType);
            // Area buttons carry a null PluginTypeFullName and never match; if two buttons share a
            // type name, only the first is marked.
            INavigationButtonVM navigationButton = NavigationButtons.FirstOrDefault(x => x.PluginTypeFullName == pluggerType.FullName);
            if (navigationButton != null)
            {
                navigationButton.IsButtonActive = true;
            }
        }

        /// <summary>
        /// Back: the view before the current one is shown again.
        /// </summary>
        private void BackCommandExecute(object obj)
        {
            // Only the active stack is chosen here; no button flag is cleared or set by this step.
            _navigationManager.ActiveHistoryPathStack = ActiveStack.Left;
        }

        /// <summary>
        /// Forward: the view left by the last back step is shown again.
        /// </summary>
        private void ForwardCommandExecute(object obj)
        {
            // As with Back, the buttons' active state is left as it is.
            _navigationManager.ActiveHistoryPathStack = ActiveStack.Right;
        }

        /// <summary>
        /// Shows the command panel of an area.
        /// </summary>
        private void OpenCommandPanel(Type commandPanelType)
        {
            // false keeps the command panel from being hidden only to be shown again on the next
            // line.
            SetAllNavigationButtonsOnInactive(false);
            _commandPanelVM.CommandPanelVisibility = true;
            _navigationManager.LastActiveNavigationPanelType = commandPanelType;
            // The last active type is recorded before the navigation call is made.
            _navigationManager.NavigateToRegion(RegionName.CommandPanelRegion, commandPanelType);
        }

        /// <summary>
        /// Shows a view of an area without command panel.
        /// </summary>
        private void OpenInformationPanel(Type viewType)
        {
            // true hides the command panel, since these views fill the information panel region
            // without one.
            SetAllNavigationButtonsOnInactive(true);
            _navigationManager.LastActiveNavigationPanelType = viewType;
            _navigationManager.NavigateToRegion(RegionName.InformationPanelRegion, viewType);
        }
        #endregion
    }
}
