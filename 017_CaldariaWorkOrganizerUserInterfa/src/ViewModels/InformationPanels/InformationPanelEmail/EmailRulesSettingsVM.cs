/*
 * Backs a settings panel that edits two things for the selected email account: rule filters kept
 * in the logged user's settings, and signatures kept in the database. The constructor loads the
 * user, active users and projects, creates the commands lazily and starts with an empty filter;
 * ViewLoaded then stores the user control, reloads the user, sizes the columns and fills the
 * account list. Selecting an account goes through SelectedUserEmailAccountListItem, which reloads
 * signatures, autocomplete addresses and folders, and makes the rule list rebuild. Filters are
 * changed by a read–modify–write cycle: the list is read from the user settings, changed in
 * memory, put back into the settings and saved with UpdateUser. Several setters write straight
 * into CurrentEmailRulesFilter, so that property must hold an object before any of them run, and
 * the rule list and filter loading use the control stored by ViewLoaded.
 */
using Autofac;
using GalaSoft.MvvmLight.Command;
using MvvmDialogs;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.Common.Models;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelEmail;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelEmail
{
    /// <summary>
    /// Overrides the Refresh, ViewLoaded and ViewUnloaded hooks of BaseMvvmViewModel, and reports
    /// itself as an information panel.
    /// </summary>
    internal class EmailRulesSettingsVM : BaseMvvmViewModel, IEmailRulesSettingsVM
    {
        /// <summary>
        /// Working list of signature models for the selected account. The
        /// EmailAccountSignaturesModels getter swaps this for a sorted copy on each read, so code
        /// here always adds to and removes from the current instance.
        /// </summary>
        private ObservableCollection<EmailAccountSignatureModel> _emailAccountSignaturesModels;
        private double _widthFirstColumn;
        private double _widthColumnSecond;
        private EmailAccountSignatureModel _emailAccountSignatureModel;
        private bool _isAddButtonSelected;
        private bool _isEditButtonSelected;
        private EmailAccountSignatureModel _selectedEmailAccountSignatureModel;
        /// <summary>
        /// Copy of the selected signature that the editor works on while editing, so the list item
        /// only changes when the edit is saved.
        /// </summary>
        private EmailAccountSignatureModel _selectedEmailAccountSignatureModelCache;
        private ObservableCollection<EmailAccountSignatureModel> _teamModels;
        private EmailAccountPermission _selectedTeamModel;
        private User _currentLoggedUser;
        /// <summary>
        /// The selected account entry. Its setter is the single place that reloads everything that
        /// depends on the account.
        /// </summary>
        private EnumEnumerationMember _selectedUserEmailAccountListItem;
        private List<EnumEnumerationMember> _userEmailAccountsList;
        private ObservableCollection<EnumEnumerationMember> _systemUsers;
        private readonly IManageDatabase _manageDatabase;
        private readonly IApplicationAgent _applicationAgent;
        private readonly Lazy<ICommand> _addCommand;
        private readonly Lazy<ICommand> _cancelCommand;
        private readonly Lazy<ICommand> _saveCommand;
        private readonly Lazy<ICommand> _deleteCommand;
        private readonly Lazy<ICommand> _editCommand;
        private readonly ILog _log;
        private readonly IComponentContext _container;
        /// <summary>
        /// Active users, read once in the constructor and used to build SystemUsers.
        /// </summary>
        private List<User> _usersFromDatabase;
        private ObservableCollection<EnumEnumerationMember> _emailSignatureTypes;
        private readonly Lazy<ICommand> _emailPriorityChangedCommand;
        private readonly Lazy<ICommand> _createEmailTaskCommand;
        private readonly Lazy<ICommand> _addSaveTaskFilterCommand;
        private readonly Lazy<ICommand> _deleteTaskFilterCommand;
        private readonly Lazy<ICommand> _resetRulesFilterCommand;
        /// <summary>
        /// Set in ViewLoaded. Used to set the colour list index and to bring the rule list into
        /// view, so those paths need the view to have loaded first.
        /// </summary>
        private EmailRulesSettingsUC _emailRulesSettingUC = null; 



        /// <summary>
        /// Initializes a new instance of the <see cref="EmailRulesSettingsVM"/> class.
        /// </summary>
        /// <param name="applicationAgent">The information panel view model to show.</param>
        /// <param name="manageObservableObject">The object responsible for receiving Update messages.</param>
        /// <param name="manageDatabase">To access to the database.</param>
        /// <param name="log">To log the messages.</param>
        /// <param name="dialogService">UserControl dialog service.</param>
        /// <param name="container">Is used for resolve all domainlayer dependencies that doesn't have a registered type.</param>
        public EmailRulesSettingsVM(IApplicationAgent applicationAgent,
                            IManageObservableObject manageObservableObject,
                            IManageDatabase manageDatabase,
                            ILog log,
                            IDialogService dialogService,
                            IComponentContext container) : 
                            base(applicationAgent, manageObservableObject)
        {
            _applicationAgent = applicationAgent;
            _manageDatabase = manageDatabase;
            _log = log;
            _container = container;
            // Blocks until the user is read. CurrentUserID.Value throws if no current user ID is
            // set, so the panel can only be built after a login.
            CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;
            _emailAccountSignaturesModels = new ObservableCollection<EmailAccountSignatureModel>();
            // Empty models give the editor and InitializeEmailSignatureType an object to bind to
            // and write into before any account is loaded.
            _emailAccountSignatureModel = new EmailAccountSignatureModel();
            _selectedEmailAccountSignatureModelCache = new EmailAccountSignatureModel();
            // Both editor flags start off, so the edit group box starts hidden.
            ResetAllActiveButtons();
            // Each command is built on the first read of its property. The can-execute delegates
            // return true, so the buttons stay enabled and every check happens inside the execute
            // methods.
            _addCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddCommandExecute, () => true));
            _cancelCommand = new Lazy<ICommand>(() => new RelayCommand(CancelCommandExecute, () => true));
            _saveCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SaveCommandExecute, () => true));
            _deleteCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteCommandExecute, () => true));
            _editCommand = new Lazy<ICommand>(() => new RelayParameterCommand(EditCommandExecute, () => true));
            // Inactive users are dropped here and skipped again when SystemUsers is built.
            _usersFromDatabase = _manageDatabase.GetUsers().Where(x => !x.IsInactive).ToList();
            _addSaveTaskFilterCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddSaveTaskFilterCommandExecute, () => true));
            InitializeTaskTypesWithNull();
            // Must come before InitializeUserProjects and the SelectedUserBinderListItem
            // assignment below, because that setter writes the project ID into this filter.
            CurrentEmailRulesFilter = new EmailFilter();
            InitializeBinderTypesWithNull();
            _emailPriorityChangedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(EmailPriorityChangedCommandExecute, () => true));
            _createEmailTaskCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnCreateEmailTaskCommandExecute, () => true));
            _deleteTaskFilterCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteTaskFilterCommandExecute, () => true));
            _resetRulesFilterCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnResetRulesFilterCommandExecute, () => true));
            // This command's backing field is declared further down and is not readonly, unlike
            // the other command fields.
            _selectedEmailFilterModelChangedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnSelectedEmailFilterModelChangedCommandExecute, () => true));
            InitializeUserProjects(CurrentLoggedUser);
            // UserProjectsList returns a copy sorted by Description, so this picks the
            // alphabetically first project, or null when the user has none. The setter then stores
            // that project's ID, or null, in the new filter.
            SelectedUserBinderListItem = UserProjectsList.FirstOrDefault();

        }

        /// <summary>
        /// Executed with the clicked EmailFilterModel as parameter, which loads that rule into the
        /// editor.
        /// </summary>
        public ICommand SelectedEmailFilterModelChangedCommand
        {
            get
            {
                return _selectedEmailFilterModelChangedCommand.Value;
            }
        }

        public ICommand AddSaveTaskFilterCommand
        {
            get
            {
                return _addSaveTaskFilterCommand?.Value;
            }
        }

        /// <summary>
        /// Focus handler for the filter name box. It turns saving off when a stored filter already
        /// has the typed name, and on otherwise. The lookup compares names only, across every
        /// account. For example, a stored "Invoices" rule on any account disables saving for the
        /// name "Invoices".
        /// </summary>
        public void GotFocusFilterName(object sender, RoutedEventArgs routedEventArgs)
        {
            TextBox taskFilterr = sender as TextBox;
            if (taskFilterr != null)
            {
                // Reads the rules fresh from the user settings on each focus, so the result
                // reflects the last save.
                UserSettings currentLoggedUserSettings = CurrentLoggedUser.GetUserSettings();
                List<EmailFilter> emailFilters = null;

                emailFilters = currentLoggedUserSettings.GetEmailFilterIncomingRulesSettings<EmailFilter>();
                EmailFilter emailFilter = emailFilters?.FirstOrDefault(x => x?.FilterName == taskFilterr?.Text);
                if (emailFilter != null)
                {
                    IsSaveFilterButtonEnabled = false;
                }
                else
                {
                    IsSaveFilterButtonEnabled = true;
                }
            }
        }

        /// <summary>
        /// Set false after a successful save and set again by GotFocusFilterName, so the button
        /// changes state when the name box gets focus.
        /// </summary>
        public bool IsSaveFilterButtonEnabled
        {
            get
            {
                return _isSaveFilterButtonEnabled;
            }
            set
            {
                _isSaveFilterButtonEnabled = value;
                OnPropertyChanged("IsSaveFilterButtonEnabled");
            }
        }

        public ICommand ResetRulesFilterCommand
        {
            get
            {
                return _resetRulesFilterCommand?.Value;
            }
        }

        public ICommand DeleteTaskFilterCommand
        {
            get
            {
                return _deleteTaskFilterCommand?.Value;
            }
        }
        /// <summary>
        /// Removes the stored filter whose name and account match the edited filter. The settings
        /// are saved even when no match is found, so a missing name only skips the removal. An
        /// account must be selected whenever stored filters exist, because each filter is compared
        /// with its ID.
        /// </summary>
        private void DeleteTaskFilterCommandExecute(object obj)
        {
            if (String.IsNullOrEmpty(CurrentEmailRulesFilter.FilterName))
            {
                _log.Error("The filter name can not be empty", true);
            }
            else
            {
                UserSettings currentLoggedUserSettings = CurrentLoggedUser.GetUserSettings();
                List<EmailFilter> emailFilters = null;

                emailFilters = currentLoggedUserSettings.GetEmailFilterIncomingRulesSettings<EmailFilter>();
                // When no rules are stored yet, an empty list is used, so the save below writes an
                // empty rule set.
                if (emailFilters == null)
                {
                    emailFilters = new List<EmailFilter>();
                }
                EmailFilter emailFilter = emailFilters.FirstOrDefault(x => x.FilterName == CurrentEmailRulesFilter?.FilterName && x.EmailAccountID == SelectedUserEmailAccount.ID);
                if (emailFilter != null)
                {
                    _log.Info("Filter " + emailFilter.FilterName + " was deleted.", true);
                    emailFilters.Remove(emailFilter);
                }
                currentLoggedUserSettings.SetEmailFilterIncomingRulesSettings(emailFilters);
                CurrentLoggedUser.SetUserSettings(currentLoggedUserSettings);
                _manageDatabase.UpdateUser(CurrentLoggedUser);
                // Raising this change makes the getter rebuild the rule list from the saved
                // settings.
                OnPropertyChanged("EmailRuleFiltersModels");
                Mouse.OverrideCursor = null;
            }
        }
        /// <summary>
        /// Validates the edited filter, stamps it with the selected account, replaces any filter
        /// with the same name on that account or appends it, and saves the user. The checks run in
        /// order: name, FROM count, FROM or CONTAINS present, account selected. The first check
        /// that fails logs an error and stops.
        /// </summary>
        private void AddSaveTaskFilterCommandExecute(object obj)
        {
            // Runs before validation, so the filter's support labels are set even when the save is
            // rejected.
            CurrentEmailRulesFilter.InitializeFilterSupportLabels();
            if (String.IsNullOrEmpty(CurrentEmailRulesFilter.FilterName))
            {
                _log.Error("The filter name can not be empty", true);
                return;
            }
            var emailsFROM = CurrentEmailRulesFilter.FindTextEmailFromBox
                ?.Split(new char[] { ' ', ';' }).ToList()
                .Where(x => !string.IsNullOrWhiteSpace(x))
                .Select(s => s.Trim())
                .ToArray();
            if (emailsFROM?.Length>1)
            {
                _log.Error("The field FROM can not have mor than 1 value", true);
                return;

            }
            // At least one of CONTAINS or FROM must hold non-blank text. A filter with only a
            // priority or colour set is rejected.
            if (String.IsNullOrEmpty(CurrentEmailRulesFilter.FindTextBox?.Trim()) && String.IsNullOrEmpty(CurrentEmailRulesFilter.FindTextEmailFromBox?.Trim()))
            {
                _log.Error("At least one of the field must be set: Either FROM or CONTAINS", true);
                return;
            }


            EmailFilter emailFilter = null;
            UserSettings currentLoggedUserSettings = CurrentLoggedUser.GetUserSettings();
            List<EmailFilter> emailFilters = null;

            emailFilters = currentLoggedUserSettings.GetEmailFilterIncomingRulesSettings<EmailFilter>();
            if (SelectedUserEmailAccount == null)
            {
                _log.Warning("Restart the application ", true);
                return;
            }
            if (emailFilters == null)
            {
                emailFilters = new List<EmailFilter>();
            }
            if (CurrentEmailRulesFilter != null)
            {
                // Ties the filter to the account, so the lookup below and the per-account rule
                // lists match it.
                CurrentEmailRulesFilter.EmailAccountID = SelectedUserEmailAccount.ID;
            }
            // Match is by name and account together, so the same name may exist once per account.
            emailFilter = emailFilters.FirstOrDefault(x => x?.FilterName == CurrentEmailRulesFilter?.FilterName && x.EmailAccountID == SelectedUserEmailAccount.ID);

            if (emailFilter != null)
            {
                // The old entry is removed and the edited object is appended, so the replacement
                // sits at the end of the stored list. The displayed lists sort again on every
                // read.
                emailFilters.Remove(emailFilter);
                emailFilters.Add(CurrentEmailRulesFilter);
                _log.Info("Existing filter " + emailFilter.FilterName + " was adjusted.", true);
            }
            else
            {
                CurrentEmailRulesFilter.FilterName = CurrentEmailRulesFilter?.FilterName;
                emailFilters.Add(CurrentEmailRulesFilter);
                _log.Info("New filter " + CurrentEmailRulesFilter.FilterName + " was added.", true);
            }
            // Turns the chosen brush into the stored enum value. This runs after the filter is put
            // in the list, which holds the same object, so the value is still saved below.
            CurrentEmailRulesFilter.BackgroundEmailBrushRulesFilter = GetBackGroundColor(CurrentEmailRulesFilter.BackgroundEmailBrushFilter);

            // Writes the list back into the settings object, the settings back into the user, and
            // then saves the user. All three steps are needed for the change to be stored.
            currentLoggedUserSettings.SetEmailFilterIncomingRulesSettings(emailFilters);
            CurrentLoggedUser.SetUserSettings(currentLoggedUserSettings);
            _manageDatabase.UpdateUser(CurrentLoggedUser);
            // Stays off until the name box gets focus again and GotFocusFilterName checks the
            // name.
            IsSaveFilterButtonEnabled = false;
            OnPropertyChanged("EmailRuleFiltersModels");
            Mouse.OverrideCursor = null;

        }

        /// <summary>
        /// Converts the picked brush into the stored enum. Null, white or any colour not listed
        /// maps to White. The comparison is by Color value, since the brushes are always new
        /// instances.
        /// </summary>
        private EmailBackgrounColorType GetBackGroundColor(SolidColorBrush newBackGroundColor)
        {
            SolidColorBrush solidColorBrush = newBackGroundColor as SolidColorBrush;

            // Colors are compared as Color struct values. A new brush built from a named colour
            // therefore matches any brush that holds the same ARGB value.
            if (solidColorBrush == null || solidColorBrush.Color == new SolidColorBrush(Colors.White).Color)
            {
                return EmailBackgrounColorType.White;
            }
            else if (solidColorBrush.Color == new SolidColorBrush(Colors.LightYellow).Color)
                return EmailBackgrounColorType.LightYellow;
            else if (solidColorBrush.Color == new SolidColorBrush(Colors.AliceBlue).Color)

                return EmailBackgrounColorType.AliceBlue;

            else if (solidColorBrush.Color == new SolidColorBrush(Colors.LightYellow).Color)

                return EmailBackgrounColorType.LightYellow;
            else if (solidColorBrush.Color == new SolidColorBrush(Colors.OldLace).Color)

                return EmailBackgrounColorType.OldLace;
            else if (solidColorBrush.Color == new SolidColorBrush(Colors.Honeydew).Color)

                return EmailBackgrounColorType.Honeydew;
            else if (solidColorBrush.Color == new SolidColorBrush(Colors.MistyRose).Color)

                return EmailBackgrounColorType.MistyRose;
            else if (solidColorBrush.Color == new SolidColorBrush(Colors.Azure).Color)

                return EmailBackgrounColorType.Azure;
            else if (solidColorBrush.Color == new SolidColorBrush(Colors.Lavender).Color)

                return EmailBackgrounColorType.Lavender;
            else if (solidColorBrush.Color == new SolidColorBrush(Colors.LavenderBlush).Color)

                return EmailBackgrounColorType.LavenderBlush;

            else if (solidColorBrush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom("#ffb3ba")).Color)

                return EmailBackgrounColorType.Red;
            // Light Colors
            else if (solidColorBrush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom("#ffdfba")).Color)
                return EmailBackgrounColorType.Orange;
            else if (solidColorBrush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom("#ffffba")).Color)
                return EmailBackgrounColorType.Yellow;
            else if (solidColorBrush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom("#baffc9")).Color)

                return EmailBackgrounColorType.Green;

            else if (solidColorBrush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom("#bae1ff")).Color)
                return EmailBackgrounColorType.SkyBlue;
            else return EmailBackgrounColorType.White;

        }
        /// <summary>
        /// Rebuilds the autocomplete addresses from the newly selected account. The setter already
        /// raises the change, and the extra notification only repeats it.
        /// </summary>
        private void RefreshListOfInitialisesEmails()
        {
            EmailAutocompleteList = GetEmailAutocompleteList();
            OnPropertyChanged("EmailAutocompleteList");
        }

        /// <summary>
        /// Rebuilt on every read into the same collection instance. A blank entry with a null Value
        /// comes first, so a selector can show no choice. Then come the selected account's filters,
        /// sorted by name.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> EmailRuleFilters
        {
            get
            {
                if (_emailFilters == null)
                {
                    _emailFilters = new ObservableCollection<EnumEnumerationMember>();
                }
                _emailFilters.Clear();
                _emailFilters.Add(new EnumEnumerationMember()
                {
                    Value = null,
                    Description = ""
                });
                UserSettings currentLoggedUserSettings = CurrentLoggedUser.GetUserSettings();
                List<EmailFilter> emailFilters = null;

                emailFilters = currentLoggedUserSettings.GetEmailFilterIncomingRulesSettings<EmailFilter>();
                // With no account selected, the ID is null and is compared with each
                // EmailAccountID, so only the blank entry can be expected.
                emailFilters = emailFilters?.Where(x => x.EmailAccountID == SelectedUserEmailAccount?.ID)?.ToList();
                if (emailFilters == null)
                {
                    emailFilters = new List<EmailFilter>();
                }
                if (emailFilters != null && emailFilters.Count > 0)
                {
                    var emailFiltersModels = new List<EmailFilter>(emailFilters.OrderBy(x => x?.FilterName));
                    foreach (var item in emailFiltersModels)
                    {
                        _emailFilters.Add(new EnumEnumerationMember()
                        {
                            Value = item,
                            Description = item?.FilterName
                        });
                    }
                }
                return _emailFilters;
            }
        }

        /// <summary>
        /// Rebuilt on every read from the stored settings: the selected account's filters, wrapped
        /// in new models. Raising a change for this property is how the rest of the class refreshes
        /// the list.
        /// </summary>
        public ObservableCollection<EmailFilterModel> EmailRuleFiltersModels
        {
            get
            {
                if (_emailFiltersModels == null)
                {
                    _emailFiltersModels = new ObservableCollection<EmailFilterModel>();
                }
                _emailFiltersModels.Clear();
               
                UserSettings currentLoggedUserSettings = CurrentLoggedUser.GetUserSettings();
                List<EmailFilter> emailFilters = null;

                emailFilters = currentLoggedUserSettings.GetEmailFilterIncomingRulesSettings<EmailFilter>();
                emailFilters = emailFilters?.Where(x => x.EmailAccountID == SelectedUserEmailAccount?.ID)?.ToList();

                if(emailFilters==null)
                {
                    emailFilters = new List<EmailFilter>();
                }
                if (emailFilters!=null && emailFilters.Count > 0)
                {
                   
                    // LINQ OrderBy is a stable sort, so the second OrderBy groups by the spam flag
                    // (false first) and keeps name order inside each group. For example, [B spam,
                    // A, C spam] comes out as A, B, C.
                    var emailFiltersModels = new List<EmailFilter>(emailFilters.OrderBy(x=>x?.FilterName).OrderBy(y=>y.IsSpamRuleFilter));
                    foreach (var item in emailFiltersModels)
                    {
                        _emailFiltersModels.Add(new EmailFilterModel() { 
                            EmailFilter = item, 
                            IsSpamRuleFilter = item.IsSpamRuleFilter,
                             FilterName =item?.FilterName
                        });
                    }
                }
                // Marks the rebuilt item whose name matches the edited filter and scrolls the list
                // to it. This path uses the control stored by ViewLoaded.
                var emailFilterModel = _emailFiltersModels.FirstOrDefault(x => x.FilterName == CurrentEmailRulesFilter.FilterName);
                if(emailFilterModel!=null)
                {
                    emailFilterModel.IsItemSelected = true;
                    _emailRulesSettingUC.EmailRulesListView.BringIntoView();
                }
                return _emailFiltersModels;
            }
        }

        public ICommand EmailPriorityChangedCommand
        {
            get
            {
                return _emailPriorityChangedCommand?.Value;
            }
        }
        public ICommand CreateEmailTaskCommand
        {
            get
            {
                return _createEmailTaskCommand?.Value;
            }
        }

        /// <summary>
        /// The filter being edited. The folder type, folder, folder GUID and project setters write
        /// into it, so it is swapped for new objects but never set to null here. The equality check
        /// is by reference.
        /// </summary>
        public EmailFilter CurrentEmailRulesFilter
        {
            get
            {
                return _currentEmailRulesFilter;
            }
            set
            {
                if (value == _currentEmailRulesFilter)
                {
                    return;
                }
                _currentEmailRulesFilter = value;
                OnPropertyChanged("CurrentEmailRulesFilter");
            }
        }
        /// <summary>
        /// Clears the editor. CurrentEmaillFilter first receives a new filter, which also becomes
        /// the edited filter. The folder type and folder are then cleared on that filter, and a
        /// second new EmailFilter ends up as the edited filter. The selected list item is unmarked,
        /// and the list is rebuilt.
        /// </summary>
        private void OnResetRulesFilterCommandExecute(object obj)
        {
            CurrentEmaillFilter = new EmailFilter();
            EmailFolderFilterType = default(EmailFolderType?);
            CurrentRulesFilterEmaillFolder = null;
            CurrentEmailRulesFilter = new EmailFilter();
            if (_emailFilterModel != null)
                _emailFilterModel.IsItemSelected = false;
            OnPropertyChanged("EmailRuleFiltersModels");
        }




        /// <summary>
        /// Backing fields for the rule-filter part of the panel.
        /// </summary>
        private EmailFilter _currentEmailRulesFilter;
        private bool _isSaveFilterButtonEnabled;
        private ObservableCollection<EnumEnumerationMember> _emailFilters;
        private Lazy<ICommand> _selectedEmailFilterModelChangedCommand;
        private EmailFilter _currentEmaillFilter;
        private ObservableCollection<EmailFilterModel> _emailFiltersModels;

        /// <summary>
        /// A non-null value becomes the edited filter and has its colour, folder and project loaded
        /// into the editor. Null is replaced by a new EmailFilter through a recursive set, so the
        /// field only ever holds objects.
        /// </summary>
        public EmailFilter CurrentEmaillFilter
        {
            get
            {
                return _currentEmaillFilter;
            }
            set
            {
                if (value != null)
                {
                    _currentEmaillFilter = value;
                    CurrentEmailRulesFilter = _currentEmaillFilter;
                    InitializeTaskFilter(_currentEmaillFilter);
                }
                else
                {
                    CurrentEmaillFilter =new EmailFilter();
                    OnPropertyChanged("CurrentEmaillFilter");
                }


            }
        }
        /// <summary>
        /// A parameter that is not an EmailFilterModel is ignored. The model is kept in
        /// _emailFilterModel so the reset can unmark it later.
        /// </summary>
        private void OnSelectedEmailFilterModelChangedCommandExecute(object obj)
        {

            _emailFilterModel = obj as EmailFilterModel;
            if (_emailFilterModel != null)
            {
                // The editor now holds the same EmailFilter object as the list item, so edits
                // change that object until the list is next rebuilt.
                CurrentEmailRulesFilter = _emailFilterModel.EmailFilter;
                InitializeTaskFilter(CurrentEmailRulesFilter);
            }
        }
        private EmailFilterModel _emailFilterModel = null;
        /// <summary>
        /// Copies a filter's state into the editor controls: colour index, folder type, folder and
        /// project. Both callers pass the object that is already CurrentEmailRulesFilter, so
        /// reading the colour from CurrentEmailRulesFilter gets the same value.
        /// </summary>
        private void InitializeTaskFilter(EmailFilter emailFilter)
        {
            if (emailFilter == null) return;
            // Sets the ComboBox index directly on the control, using the index scheme of
            // GetColorIndex and the TestDataWitNull palette.
            _emailRulesSettingUC.LiveBoxColorFilter.SelectedIndex = GetColorIndex(CurrentEmailRulesFilter.BackgroundEmailBrushFilter);

            // The folder type setter writes the value back into the filter and shows or hides the
            // folder list.
            EmailFolderFilterType = emailFilter.EmailRulesFolderFilterType;
            // Looks up the stored folder GUID among the selected account's folders. The folder
            // setter below writes its GUID back into the filter, so a GUID that is not found among
            // those folders is reset to null.
            var jj = EmailFolders.FirstOrDefault(x =>
            {
                return x.Value != null && CurrentEmailRulesFilter?.CurrentEmaillRulesFilterFolderGuid !=null && (x.Value as EmailFolder)?.FolderGuid== CurrentEmailRulesFilter?.CurrentEmaillRulesFilterFolderGuid ;
            });
            CurrentRulesFilterEmaillFolder = jj != null ? jj.Value as EmailFolder : null;
            
            // Selects the project with the stored ID. If none matches, the selection becomes null,
            // and the setter writes a null project ID back into the filter.
            SelectedUserBinderListItem = UserProjectsList.FirstOrDefault(x => x.ID == emailFilter.SelectedProjectID);
        }
        /// <summary>
        /// Maps a brush to its position in the TestDataWitNull palette. For example, LightYellow
        /// returns 2, which is the third brush yielded there. Null and any colour not listed return
        /// 0.
        /// </summary>
        internal static int GetColorIndex(SolidColorBrush backgroundEmailBrush)
        {
            SolidColorBrush solidColorBrush = backgroundEmailBrush as SolidColorBrush;

            if (solidColorBrush == null || solidColorBrush.Color == new SolidColorBrush(Colors.WhiteSmoke).Color)
            {
                return 0;
            }
            else if (solidColorBrush.Color == new SolidColorBrush(Colors.White).Color)
            { return 1; }
            else if (solidColorBrush.Color == new SolidColorBrush(Colors.LightYellow).Color)
                return 2;
            else if (solidColorBrush.Color == new SolidColorBrush(Colors.AliceBlue).Color)

                return 3;

            else if (solidColorBrush.Color == new SolidColorBrush(Colors.OldLace).Color)

                return 4;
            else if (solidColorBrush.Color == new SolidColorBrush(Colors.Honeydew).Color)

                return 5;
            else if (solidColorBrush.Color == new SolidColorBrush(Colors.MistyRose).Color)

                return 6;
            else if (solidColorBrush.Color == new SolidColorBrush(Colors.Azure).Color)

                return 7;
            else if (solidColorBrush.Color == new SolidColorBrush(Colors.Lavender).Color)

                return 8;
            else if (solidColorBrush.Color == new SolidColorBrush(Colors.LavenderBlush).Color)

                return 9;

            else if (solidColorBrush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom("#ffb3ba")).Color)

                return 10;
            // Light Colors
            else if (solidColorBrush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom("#ffdfba")).Color)
                return 11;
            else if (solidColorBrush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom("#ffffba")).Color)
                return 12;
            else if (solidColorBrush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom("#baffc9")).Color)
                return 13;

            else if (solidColorBrush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom("#bae1ff")).Color)
                return 14;

            else
                return 0;
        }


        private EmailFolderType? _emailFolderFilterType;

        /// <summary>
        /// Writes the chosen folder type into the edited filter and shows the folder picker only
        /// for the Emails type.
        /// </summary>
        public EmailFolderType? EmailFolderFilterType
        {
            get
            {
                return _emailFolderFilterType;
            }
            set
            {
                _emailFolderFilterType = value;
                OnPropertyChanged("EmailFolderFilterType");
                CurrentEmailRulesFilter.EmailRulesFolderFilterType = value;
                InitializeEmailFolders();
            }
        }
        /// <summary>
        /// For the Emails type it raises EmailFolders, which makes that getter rebuild for the
        /// current account, and shows the picker. Any other type, including null, hides it.
        /// </summary>
        private void InitializeEmailFolders()
        {
            if (EmailFolderFilterType == EmailFolderType.Emails)
            {
                OnPropertyChanged("EmailFolders");
                IsEmailFolderSelected = true;
            }
            else
            {
                IsEmailFolderSelected = false;
            }



        }

        private bool _isEmailFolderSelected;

        public bool IsEmailFolderSelected
        {
            get
            {
                return _isEmailFolderSelected;
            }
            set
            {
                _isEmailFolderSelected = value;
                OnPropertyChanged("IsEmailFolderSelected");
            }
        }

        private ObservableCollection<EnumEnumerationMember> _emailFolders;

        /// <summary>
        /// Rebuilt on every read: a blank entry with a null Value, then the selected account's root
        /// folder and all of its descendants, sorted by name. With no account selected, the null
        /// root is skipped and only the blank entry remains.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> EmailFolders
        {
            get
            {
                if (_emailFolders == null)
                {
                    _emailFolders = new ObservableCollection<EnumEnumerationMember>();
                }
                _emailFolders.Clear();
                _emailFolders.Add(new EnumEnumerationMember()
                {
                    Value = null,
                    Description = ""
                });

                List<EmailFolder> emailFolders = new List<EmailFolder>();
                emailFolders.Add(SelectedUserEmailAccount?.EmailFolder);
                var emailFoldersFromTree = GetEmailFoldersFromTree(emailFolders);
                if (emailFoldersFromTree == null)
                {
                    emailFoldersFromTree = new List<EmailFolder>();
                }
                if (emailFoldersFromTree != null && emailFoldersFromTree.Count > 0)
                {
                    var orderList = new List<EmailFolder>(emailFoldersFromTree.OrderBy(x => x?.Name));
                    foreach (var item in orderList)
                    {
                        _emailFolders.Add(new EnumEnumerationMember()
                        {
                            Value = item,
                            Description = item?.Name
                        });
                    }
                }

                return _emailFolders;
            }
        }
        /// <summary>
        /// Flattens folder trees depth-first, each parent before its children. For example, root R
        /// with children A (which holds A1) and B gives R, A, A1, B. Null entries are skipped. Any
        /// exception ends the walk at that point and returns what was collected, and the result is
        /// never null.
        /// </summary>
        private IList<EmailFolder> GetEmailFoldersFromTree(List<EmailFolder> _tasks)
        {
            List<EmailFolder> emailFolders = null;
            if (emailFolders == null)
            {
                emailFolders = new List<EmailFolder>();
            }
            try
            {




                foreach (var item in _tasks)
                {
                    if (item == null) continue;
                    emailFolders.Add(item);
                    if (item.Children?.Count > 0)
                    {
                        emailFolders.AddRange(GetEmailFoldersFromTree(item.Children.ToList()));
                    }
                }

            }
            catch (Exception ex)
            { }
            finally
            {


            }

            return emailFolders;

        }


        /// <summary>
        /// Loaded in the constructor and again in ViewLoaded. Rule filters are read from and saved
        /// into this user's settings.
        /// </summary>
        public User CurrentLoggedUser
        {
            get
            {
                return _currentLoggedUser;
            }
            set
            {
                _currentLoggedUser = value;
                OnPropertyChanged("CurrentLoggedUser");
            }
        }

        /// <summary>
        /// Set from the view size in ViewLoaded and in Refresh. The equality check avoids a
        /// notification when the width has not changed.
        /// </summary>
        public double WidthColumnSecond
        {
            get
            {
                return _widthColumnSecond;
            }
            set
            {
                if (value == _widthColumnSecond)
                {
                    return;
                }
                _widthColumnSecond = value;
                OnPropertyChanged("WidthColumnSecond");
            }
        }


        public double WidthFirstColumn
        {
            get
            {
                return _widthFirstColumn;
            }
            set
            {
                if (value == _widthFirstColumn)
                {
                    return;
                }
                _widthFirstColumn = value;
                OnPropertyChanged("WidthFirstColumn");
            }
        }

        public EmailAccountSignatureModel EmailAccountSignatureModel
        {
            get
            {
                return _emailAccountSignatureModel;
            }
            set
            {
                _emailAccountSignatureModel = value;
                OnPropertyChanged("EmailAccountSignatureModel");
            }
        }

        public ICommand AddCommand
        {
            get
            {
                return _addCommand.Value;
            }
        }

        /// <summary>
        /// Derived from the two editor flags, whose setters raise the change for this property.
        /// </summary>
        public bool IsGroupBoxVisible
        {
            get
            {
                return IsAddButtonSelected || IsEditButtonSelected;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return _cancelCommand.Value;
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                return _saveCommand.Value;
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                return _deleteCommand.Value;
            }
        }

        public ICommand EditCommand
        {
            get
            {
                return _editCommand.Value;
            }
        }

        public bool IsAddButtonSelected
        {
            get
            {
                return _isAddButtonSelected;
            }
            set
            {
                if (value == _isAddButtonSelected)
                {
                    return;
                }
                _isAddButtonSelected = value;
                OnPropertyChanged("IsAddButtonSelected");
                OnPropertyChanged("IsGroupBoxVisible");
            }
        }

        public bool IsEditButtonSelected
        {
            get
            {
                return _isEditButtonSelected;
            }
            set
            {
                if (value == _isEditButtonSelected)
                {
                    return;
                }
                _isEditButtonSelected = value;
                OnPropertyChanged("IsEditButtonSelected");
                OnPropertyChanged("IsGroupBoxVisible");
            }
        }

        /// <summary>
        /// The signature picked in the list. Edit copies it into the cache instead of editing it in
        /// place.
        /// </summary>
        public EmailAccountSignatureModel SelectedEmailAccountSignatureModel
        {
            get
            {
                return _selectedEmailAccountSignatureModel;
            }
            set
            {
                if (value == _selectedEmailAccountSignatureModel)
                {
                    return;
                }
                _selectedEmailAccountSignatureModel = value;
                OnPropertyChanged("SelectedEmailAccountSignatureModel");
            }
        }

        /// <summary>
        /// Setting a new cache also calls InitializeTeamModels.
        /// </summary>
        public EmailAccountSignatureModel SelectedEmailAccountSignatureModelCache
        {
            get
            {
                return _selectedEmailAccountSignatureModelCache;
            }
            set
            {
                if (value == _selectedEmailAccountSignatureModelCache)
                {
                    return;
                }
                _selectedEmailAccountSignatureModelCache = value;
                InitializeTeamModels();
                OnPropertyChanged("SelectedEmailAccountSignatureModelCache");
            }
        }


        public List<EnumEnumerationMember> UserEmailAccountsList
        {
            get
            {
                return _userEmailAccountsList;
            }
            set
            {
                _userEmailAccountsList = value;
                OnPropertyChanged("UserEmailAccountsList");
            }
        }
        private Guid? _currentEmaillFilterFolderGuid;
        /// <summary>
        /// Mirrors the value into the edited filter, so the filter must be non-null when this is
        /// set.
        /// </summary>
        public Guid? CurrentEmaillFilterFolderGuid
        {
            get
            {
                return _currentEmaillFilterFolderGuid;
            }
            set
            {
                _currentEmaillFilterFolderGuid = value;
                OnPropertyChanged("CurrentEmaillFilterFolderGuid");
                CurrentEmailRulesFilter.CurrentEmaillRulesFilterFolderGuid = value;
            }
        }
        private EmailFolder _currentRulesFilterEmaillFolder;
        /// <summary>
        /// Setting null clears the folder GUID stored in the edited filter.
        /// </summary>
        public EmailFolder CurrentRulesFilterEmaillFolder
        {
            get
            {
                return _currentRulesFilterEmaillFolder;
            }
            set
            {
                _currentRulesFilterEmaillFolder = value;
                OnPropertyChanged("CurrentRulesFilterEmaillFolder");
                CurrentEmailRulesFilter.CurrentEmaillRulesFilterFolderGuid = _currentRulesFilterEmaillFolder?.FolderGuid;
            }
        }


        /// <summary>
        /// Has no equality check, so choosing the same account again still reloads signatures,
        /// autocomplete addresses and folders, and rebuilds the rule list for it.
        /// </summary>
        public EnumEnumerationMember SelectedUserEmailAccountListItem
        {
            get
            {
                return _selectedUserEmailAccountListItem;
            }
            set
            {
                _selectedUserEmailAccountListItem = value;
                OnPropertyChanged("SelectedUserEmailAccountListItem");
                InitializeEmailAccountSignatureModels();
                RefreshListOfInitialisesEmails();

                InitializeEmailFolders();
                OnPropertyChanged("EmailRuleFiltersModels");
            }
        }

        /// <summary>
        /// Reads the EmailAccount held in the selected entry. The setter looks the account up by
        /// ID. A non-null value is required, and an ID that is not in the list leaves nothing
        /// selected.
        /// </summary>
        public EmailAccount SelectedUserEmailAccount
        {
            get
            {
                return SelectedUserEmailAccountListItem != null ? (EmailAccount)SelectedUserEmailAccountListItem.Value : null;
            }
            set
            {
                SelectedUserEmailAccountListItem = UserEmailAccountsList.FirstOrDefault(x => x.ID == value.ID);
                OnPropertyChanged("SelectedUserEmailAccount");
            }
        }


        /// <summary>
        /// Lists the accounts of the given user that the logged user created or holds the All
        /// permission on, sorted by SMTP address and listed once per ID. It then selects the last
        /// active account. With no such accounts, the list is left empty and the selection is not
        /// changed.
        /// </summary>
        public void InitializeEmailAccounts(User currentUser)
        {

            if (currentUser == null) return;

            if (_userEmailAccountsList == null)
            {
                _userEmailAccountsList = new List<EnumEnumerationMember>();
            }
            UserEmailAccountsList.Clear();
            var selectedEmailAccounts = currentUser.EmailAccounts?.Where(x =>
                    x.CreatedBy.ID == CurrentLoggedUser.ID ||
                    x.Permissions.Any(y => y.User.ID == CurrentLoggedUser.ID && y.EmailPermissionType == EmailPermissionType.All)
                    ).OrderBy(x => x.EmailSmtp).ToList();
            if (selectedEmailAccounts != null && selectedEmailAccounts.Count > 0)
            {
                foreach (EmailAccount emailAccount in selectedEmailAccounts)
                {
                    EnumEnumerationMember enumEnumerationMember = new EnumEnumerationMember();
                    enumEnumerationMember.Description = emailAccount.EmailSmtp ?? "";
                    enumEnumerationMember.ID = emailAccount.ID;
                    enumEnumerationMember.Value = emailAccount;
                    if (_userEmailAccountsList.FirstOrDefault(x => x.ID == emailAccount.ID) == null)
                    {
                        UserEmailAccountsList.Add(enumEnumerationMember);
                    }
                }
                // Assigns a new list through the setter, so bindings see a new reference rather
                // than changes made in place.
                UserEmailAccountsList = _userEmailAccountsList.ToList();
                OnPropertyChanged("UserEmailAccountsList");
                SelectLastActiveUserEmailAccount();

            }

        }

        /// <summary>
        /// An ID of 0 means no last active account is recorded. An unknown ID falls back to the
        /// first account. This is only called when the list is non-empty, so the setter always
        /// receives an account.
        /// </summary>
        private void SelectLastActiveUserEmailAccount()
        {
            if (_applicationAgent.SelectLastActiveUserEmailAccountID != 0)
            {
                SelectedUserEmailAccount = (EmailAccount)(_userEmailAccountsList.FirstOrDefault(x => x.ID == _applicationAgent.SelectLastActiveUserEmailAccountID) ?? _userEmailAccountsList.FirstOrDefault())?.Value;
            }
            else
            {
                SelectedUserEmailAccount = (EmailAccount)_userEmailAccountsList.FirstOrDefault()?.Value;
            }
        }

        /// <summary>
        /// Each read replaces the field with a copy sorted by name and renumbers Index from 0 in
        /// that order. For example, Work and Home become Home = 0 and Work = 1. The list view
        /// helpers use Index as the container position.
        /// </summary>
        public ObservableCollection<EmailAccountSignatureModel> EmailAccountSignaturesModels
        {
            get
            {
                int count = 0;
                _emailAccountSignaturesModels = new ObservableCollection<EmailAccountSignatureModel>(_emailAccountSignaturesModels.OrderBy(x => x.Name));
                foreach (EmailAccountSignatureModel model in _emailAccountSignaturesModels)
                {
                    model.Index = count++;
                }
                return _emailAccountSignaturesModels;
            }
        }

        /// <summary>
        /// Turning both flags off hides the edit group box through IsGroupBoxVisible.
        /// </summary>
        private void ResetAllActiveButtons()
        {
            IsAddButtonSelected = false;
            IsEditButtonSelected = false;
        }

        /// <summary>
        /// Drops the editor's model. During an edit this is the cache copy, so the selected list
        /// item keeps its values.
        /// </summary>
        private void CancelCommandExecute()
        {
            IsAddButtonSelected = false;
            IsEditButtonSelected = false;
            EmailAccountSignatureModel = new EmailAccountSignatureModel();
        }

        /// <summary>
        /// The parameter must be the signature ListView, since the helper casts it. Flags are
        /// cleared first so only Add is active.
        /// </summary>
        private void AddCommandExecute(object userListView)
        {
            ResetAllActiveButtons();
            EmailAccountSignatureModel = new EmailAccountSignatureModel();
            IsAddButtonSelected = true;
            ClearFocusOnCurrentUserListView(userListView);
        }

        /// <summary>
        /// Does nothing without a selection. The editor is bound to a new cache copy, so changes
        /// show in the list only after Save maps them back.
        /// </summary>
        private void EditCommandExecute(object userListView)
        {
            if (SelectedEmailAccountSignatureModel == null) return;
            ResetAllActiveButtons();
            IsEditButtonSelected = true;
            SelectedEmailAccountSignatureModelCache = new EmailAccountSignatureModel();
            MapData(SelectedEmailAccountSignatureModelCache, SelectedEmailAccountSignatureModel);
            EmailAccountSignatureModel = SelectedEmailAccountSignatureModelCache;
            SetFocusOnCurrentUserListViewItem(userListView);
            InitializeTeamModels();
        }
        /// <summary>
        /// Copies the editable fields and the position. IsFirstDefault and IsSecondDefault are not
        /// copied.
        /// </summary>
        private void MapData(EmailAccountSignatureModel target, EmailAccountSignatureModel source)
        {
            target.ID = source.ID;
            target.Index = source.Index;

            target.EmailSignatureDefaultType = source.EmailSignatureDefaultType;
            target.Name = source.Name;
            target.TextDescription = source.TextDescription;
        }
        /// <summary>
        /// Uses AllowDrop on the item containers to mark the selected row: true for the selected
        /// one, false for the others. It depends on Index matching each item's position in the
        /// ListView, as numbered by the EmailAccountSignaturesModels getter.
        /// </summary>
        private void SetFocusOnCurrentUserListViewItem(object userListView)
        {
            ListView listView = (ListView)userListView;
            if (SelectedEmailAccountSignatureModel == null)
            {
                return;
            }
            else
            {
                ListViewItem listViewItem;
                foreach (EmailAccountSignatureModel model in listView.Items)
                {
                    if (model.Index != SelectedEmailAccountSignatureModel.Index)
                    {
                        listViewItem = (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(model.Index);
                        if (listViewItem != null)
                            listViewItem.AllowDrop = false;
                    }
                }
                listViewItem = (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(SelectedEmailAccountSignatureModel.Index);
                if (listViewItem != null)
                    listViewItem.AllowDrop = true;
                listView.ScrollIntoView(SelectedEmailAccountSignatureModel);

            }
        }
        /// <summary>
        /// Needs a selected signature. The exception thrown without one is caught and logged. It
        /// removes the signature from the database and from the working list, then refreshes the
        /// bound list.
        /// </summary>
        private void DeleteCommandExecute(object obj)
        {

            try
            {
                ResetAllActiveButtons();
                long toBeDeletedEmailAccountID = SelectedEmailAccountSignatureModel.ID;
                _manageDatabase.DeleteEmailAccountSignatureAsync(SelectedEmailAccountSignatureModel.ID);
                _log.Info(String.Format("The email signature with id /{0}/ was deleted", SelectedEmailAccountSignatureModel.ID), true);
                _emailAccountSignaturesModels.Remove(SelectedEmailAccountSignatureModel);
                OnPropertyChanged("EmailAccountSignaturesModels");
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message, true);

            }
        }

        /// <summary>
        /// The parameter must be the signature ListView. Add inserts a new record, and Edit updates
        /// the stored one from the cache copy. Both branches first reset other signatures that hold
        /// the chosen default type. Either way, the models are finally rebuilt from the selected
        /// account's Signatures collection.
        /// </summary>
        private void SaveCommandExecute(object userListView)
        {
            if (IsAddButtonSelected)
            {
                // Names must be unique among the account's loaded signatures. The check uses
                // ordinal string equality, so "Work" and "work" both pass.
                EmailAccountSignatureModel sameMailAccountSignature = _emailAccountSignaturesModels.FirstOrDefault(x => x.Name == EmailAccountSignatureModel.Name);
                if (sameMailAccountSignature != null)
                {
                    _log.Error("The email account with the user " + EmailAccountSignatureModel.Name + " exist yet ", true);
                    return;
                }
                EmailAccountSignature emailAccountSignature = new EmailAccountSignature()
                {
                    EmailSignatureDefaultType=EmailAccountSignatureModel.EmailSignatureDefaultType,
                    Name = EmailAccountSignatureModel.Name,
                    Text = EmailAccountSignatureModel.TextDescription,
                    EmailAccount = SelectedUserEmailAccount,
                    EmailAccountId = SelectedUserEmailAccount.ID,
                    GUID = Guid.NewGuid()

                };
                // Before inserting, other signatures of this account with the same default type
                // are set back to None in the database, so the new one takes that type over.
                if(EmailAccountSignatureModel.EmailSignatureDefaultType!=EmailSignatureDefaultType.None)
                {
                    // delete olded default as  by default for new
                    ResetAllDefaultSignatures(EmailAccountSignatureModel.EmailSignatureDefaultType);
                }
                // Blocks until the insert returns the new ID. The model takes that ID so
                // ScrollToListViewIndex can find it.
                long addedSignatureID = _manageDatabase.AddEmailAccountSignatureAsync(emailAccountSignature).Result;
                EmailAccountSignatureModel.ID = addedSignatureID;

                _emailAccountSignaturesModels.Add(EmailAccountSignatureModel);
                _log.Info(String.Format("The signature with the id:/{0}/ was added", EmailAccountSignatureModel.ID), true);
                OnPropertyChanged("EmailAccountSignaturesModels");
                ResetAllActiveButtons();
                ScrollToListViewIndex((ListView)userListView, addedSignatureID);

            }
            else if (IsEditButtonSelected)
            {
                // Reloads the stored record by the cache's ID. If it no longer exists, the method
                // returns with the editor still open.
                EmailAccountSignature storedSignature = _manageDatabase.GetEmailAccountSignatureAsync(SelectedEmailAccountSignatureModelCache.ID, false).Result;
                if (storedSignature == null)
                {
                    return;
                }
                // Any other signature of this account that holds the same default type is set back
                // to None first. The edited record is then updated, so it ends up carrying the
                // type even if it was among those reset.
                if (SelectedEmailAccountSignatureModelCache.EmailSignatureDefaultType!= EmailSignatureDefaultType.None)
                {
                    // delete olded default as  by default for new
                    ResetAllDefaultSignatures(SelectedEmailAccountSignatureModelCache.EmailSignatureDefaultType);
                }
                    storedSignature.EmailSignatureDefaultType = SelectedEmailAccountSignatureModelCache.EmailSignatureDefaultType;
                storedSignature.Name = SelectedEmailAccountSignatureModelCache.Name;
                storedSignature.Text = SelectedEmailAccountSignatureModelCache.TextDescription;
                _manageDatabase.UpdateEmailAccountSignatureAsync(storedSignature);
                // After Edit, EmailAccountSignatureModel is the cache object, so this finds the
                // list item with the same ID and copies the edited values into it.
                EmailAccountSignatureModel emailAccountModel = _emailAccountSignaturesModels.Where(x => x.ID == EmailAccountSignatureModel.ID).FirstOrDefault();
                MapData(emailAccountModel, EmailAccountSignatureModel);
                _log.Info(String.Format("The email signature with id :/{0}/ was updated", EmailAccountSignatureModel.ID), true);
                OnPropertyChanged("EmailAccountSignaturesModels");
                ResetAllActiveButtons();
                ScrollToListViewIndex((ListView)userListView, EmailAccountSignatureModel.ID);

            }
            // Runs for Add, Edit, and also when neither flag is set. It replaces the working list,
            // including the model just added or mapped.
            InitializeEmailAccountSignatureModels();
        }

        /// <summary>
        /// Sets every loaded signature that holds the given default type back to None in the
        /// database. The in-memory models keep their old value until they are reloaded.
        /// </summary>
        private void ResetAllDefaultSignatures(EmailSignatureDefaultType emailSignatureDefaultType)
        {
            if(_emailAccountSignaturesModels!=null && _emailAccountSignaturesModels.Count>0)
            {
                List<EmailAccountSignatureModel> emailAccountSignatures = _emailAccountSignaturesModels.Where(x => x.EmailSignatureDefaultType == emailSignatureDefaultType).ToList();
                if(emailAccountSignatures!=null && emailAccountSignatures.Count>0)
                {
                    foreach (var item in emailAccountSignatures)
                    {
                        // Each record is fetched and updated one at a time, blocking on each read.
                        EmailAccountSignature emailAccountSignature = _manageDatabase.GetEmailAccountSignatureAsync(item.ID, false).Result;
                        emailAccountSignature.EmailSignatureDefaultType = EmailSignatureDefaultType.None;
                        _manageDatabase.UpdateEmailAccountSignatureAsync(emailAccountSignature);
                    }
                }
            }
        }

        /// <summary>
        /// Makes sure the main email-accounts directory exists, then the account's own subdirectory
        /// inside it. I/O errors are logged instead of thrown.
        /// </summary>
        private void CreateAFolderInPathToEmailAccountsOfTheEmailAccountIfNotExtst(EmailAccount emailAccount)
        {
            string pathToEmailAccountsMainDirectoryName = _applicationAgent.PathToEmailAccountsMainDirectoryName(String.Empty);
            try
            {
                if (!System.IO.Directory.Exists(pathToEmailAccountsMainDirectoryName))
                {
                    System.IO.DirectoryInfo di = System.IO.Directory.CreateDirectory(pathToEmailAccountsMainDirectoryName);
                    string path = GetPathToEmailAccountDirectory(pathToEmailAccountsMainDirectoryName, emailAccount.ID);
                    if (path != null)
                    {
                    }
                }
                else
                {
                    string path = GetPathToEmailAccountDirectory(pathToEmailAccountsMainDirectoryName, emailAccount.ID);
                    if (path != null)
                    {
                    }
                }
            }
            catch (System.IO.IOException e)
            {

                _log.Error(e.Message, true);
            }
        }

        /// <summary>
        /// Returns the account's directory path inside the main directory and creates it if
        /// missing. An IOException is logged and gives null.
        /// </summary>
        private string GetPathToEmailAccountDirectory(string pathToEmailAccountMainDirectoryName, long emailAccountID)
        {
            string path = null;
            try
            {
                string emailAccountFolderName = _applicationAgent.EmailAccountFolderName(emailAccountID);
                path = System.IO.Path.Combine(pathToEmailAccountMainDirectoryName, emailAccountFolderName);
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.DirectoryInfo di = System.IO.Directory.CreateDirectory(path);
                }
            }
            catch (System.IO.IOException e)
            {
                _log.Error(e.Message, true);
                return null;
            }
            return path;
        }
        /// <summary>
        /// Finds the item with the given signature ID and uses its Index to select it, scroll to it
        /// and mark its container with AllowDrop. It then clears the selection again. If no item
        /// has the ID, nothing happens.
        /// </summary>
        public void ScrollToListViewIndex(ListView listView, long signatureID)
        {
            foreach (EmailAccountSignatureModel signatureModel in listView.Items)
            {
                if (signatureModel.ID == signatureID)
                {
                    listView.SelectedItem = listView.Items.GetItemAt(signatureModel.Index);
                    listView.ScrollIntoView(listView.Items[signatureModel.Index]);
                    //found the listview item
                    ListViewItem listViewItem = listView.ItemContainerGenerator.ContainerFromItem(listView.SelectedItem) as ListViewItem;
                    if (listViewItem != null)
                        listViewItem.AllowDrop = true;
                    listView.SelectedItem = null;
                    listView.ScrollIntoView(listViewItem);
                }
            }
        }
        /// <summary>
        /// Clears the AllowDrop mark on every container the ListView has generated.
        /// </summary>
        private void ClearFocusOnCurrentUserListView(object userListView)
        {
            ListView listView = (ListView)userListView;
            foreach (EmailAccountSignatureModel model in listView.Items)
            {
                ListViewItem listViewItem = (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(model.Index);
                if (listViewItem != null)
                    listViewItem.AllowDrop = false;
            }
        }


        protected override void Refresh(RefreshType? refreshType = null)
        {
            // Only a change of the view size recalculates the column widths. Other refresh types do nothing
            // here.
            if (refreshType == RefreshType.RefreshViewSize)
            {
                // Both widths take the navigation panel width minus the command panel width, at
                // 44% and 51% of that difference.
                WidthColumnSecond = GetWidthColumnEditUser(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
                WidthFirstColumn = GetWidthColumnManageUsers(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
            }
        }


        /// <summary>
        /// The steps run in this order because of what each needs. The control is stored first,
        /// because later steps touch it. The user is reloaded so the settings are current. Column
        /// widths are set. Users and signature types are loaded before the accounts. Selecting an
        /// account already reloads signatures, autocomplete addresses, folders and rules, and the
        /// calls after it repeat those steps. Any exception is logged with the method name, and the
        /// cursor is reset in all cases.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {
            try
            {
                _emailRulesSettingUC = obj as EmailRulesSettingsUC;
                CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;
                WidthColumnSecond = GetWidthColumnEditUser(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
                WidthFirstColumn = GetWidthColumnManageUsers(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
                Mouse.OverrideCursor = null;
                InitializeResponsibleUsersForSignaturess();
                InitializeEmailSignatureType();

                InitializeEmailAccounts(CurrentLoggedUser);
                InitializeEmailAccountSignatureModels();
                EmailAutocompleteList = GetEmailAutocompleteList();
                OnPropertyChanged("EmailAutocompleteList");
                InitializeEmailFolders();
                OnPropertyChanged("EmailRuleFiltersModels");

            }catch(Exception ex)
            {
                _log.Error("EmailRulesSettingsVM.ViewLoaded 100520232217 " + ex.Message, true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }






        private List<string> _emailAutocompleteList;
        public List<string> EmailAutocompleteList
        {
            get
            {
                return _emailAutocompleteList;
            }
            set
            {
                _emailAutocompleteList = value;
                OnPropertyChanged("EmailAutocompleteList");
            }
        }
        /// <summary>
        /// Collects the non-empty addresses from the selected account's autocomplete entries in
        /// their stored order, keeping duplicates. With no account, or no entries, the list is
        /// empty.
        /// </summary>
        private List<string> GetEmailAutocompleteList()
        {
            List<string> emailAutocompleteList = new List<string>();
            if (SelectedUserEmailAccount?.EmailAutoCompleteList != null && SelectedUserEmailAccount?.EmailAutoCompleteList.Count > 0)
            {
                foreach (var item in SelectedUserEmailAccount.EmailAutoCompleteList)
                {
                    if (!string.IsNullOrEmpty(item.Email)) emailAutocompleteList.Add(item.Email);
                }
            }

            return emailAutocompleteList;
        }
        /// <summary>
        /// The order of this palette sets the indices returned by GetColorIndex.
        /// </summary>
        public IEnumerable<SolidColorBrush> TestDataWitNull
        {
            get
            {
                // Position 0 of the palette. GetColorIndex also returns 0 for null and for colours
                // it does not list.
                yield return new SolidColorBrush(Colors.GhostWhite);
                yield return new SolidColorBrush(Colors.White);
                yield return new SolidColorBrush(Colors.LightYellow);
                yield return new SolidColorBrush(Colors.AliceBlue);
                yield return new SolidColorBrush(Colors.OldLace);
                yield return new SolidColorBrush(Colors.Honeydew);
                yield return new SolidColorBrush(Colors.MistyRose);
                yield return new SolidColorBrush(Colors.Azure);
                yield return new SolidColorBrush(Colors.Lavender);
                yield return new SolidColorBrush(Colors.LavenderBlush);

                yield return ((SolidColorBrush)new BrushConverter().ConvertFrom("#ffb3ba"));
                // Light Colors
                yield return ((SolidColorBrush)new BrushConverter().ConvertFrom("#ffdfba"));
                yield return ((SolidColorBrush)new BrushConverter().ConvertFrom("#ffffba"));
                yield return ((SolidColorBrush)new BrushConverter().ConvertFrom("#baffc9"));
                yield return ((SolidColorBrush)new BrushConverter().ConvertFrom("#bae1ff"));


            }
        }

        /// <summary>
        /// Cycles the priority NotSet → Low → Normal → High → NotSet. Any other value goes back to
        /// NotSet. The change is raised on the filter object itself, because the bound property
        /// belongs to the filter, not to this view model.
        /// </summary>
        private void EmailPriorityChangedCommandExecute(object obj)
        {
            if (CurrentEmailRulesFilter.EmailPriorityFilter == EmailPriority.NotSet) CurrentEmailRulesFilter.EmailPriorityFilter = EmailPriority.Low;
            else if (CurrentEmailRulesFilter.EmailPriorityFilter == EmailPriority.Low) CurrentEmailRulesFilter.EmailPriorityFilter = EmailPriority.Normal;
            else if (CurrentEmailRulesFilter.EmailPriorityFilter == EmailPriority.Normal) CurrentEmailRulesFilter.EmailPriorityFilter = EmailPriority.High;
            else if (CurrentEmailRulesFilter.EmailPriorityFilter == EmailPriority.High) CurrentEmailRulesFilter.EmailPriorityFilter = EmailPriority.NotSet;

            else CurrentEmailRulesFilter.EmailPriorityFilter = EmailPriority.NotSet;
            CurrentEmailRulesFilter.PropertyChangedTrigger("EmailPriorityFilter");
            Mouse.OverrideCursor = null;
        }
        private void OnCreateEmailTaskCommandExecute(object obj)
        {
            // Toggles task creation on the edited filter. No notification is raised here.
            CurrentEmailRulesFilter.CreateTask = !CurrentEmailRulesFilter.CreateTask;
        }







        private ObservableCollection<EnumEnumerationMember> _emailFolderTypesWithNUll;

        public ObservableCollection<EnumEnumerationMember> EmailFolderTypesWithNUll
        {
            get
            {
                if (_emailFolderTypesWithNUll == null)
                {
                    _emailFolderTypesWithNUll = new ObservableCollection<EnumEnumerationMember>();
                }

                return _emailFolderTypesWithNUll;
            }
        }

        /// <summary>
        /// Builds a new collection from the EmailFolderType values and replaces the field. The old
        /// instance is cleared first, so anything still bound to it becomes empty until the
        /// notification makes bindings read the new one.
        /// </summary>
        private void InitializeTaskTypesWithNull()
        {
            if (_emailFolderTypesWithNUll != null)
            {
                _emailFolderTypesWithNUll.Clear();
            }

            ObservableCollection<EnumEnumerationMember> _newTaskTypes = new ObservableCollection<EnumEnumerationMember>(Helper.GetEnumValues(typeof(EmailFolderType), true));
            _emailFolderTypesWithNUll = _newTaskTypes;
            OnPropertyChanged("EmailFolderTypesWithNUll");

        }

        private ObservableCollection<EnumEnumerationMember> _numberCommonKeyTypesWithNull;

        public ObservableCollection<EnumEnumerationMember> NumberCommonKeyTypesWithNull
        {
            get
            {
                if (_numberCommonKeyTypesWithNull == null)
                {
                    _numberCommonKeyTypesWithNull = new ObservableCollection<EnumEnumerationMember>();
                }

                return _numberCommonKeyTypesWithNull;
            }
        }

        /// <summary>
        /// Same pattern as InitializeTaskTypesWithNull, for NumberCommonKeyType.
        /// </summary>
        private void InitializeBinderTypesWithNull()
        {
            if (_numberCommonKeyTypesWithNull != null)
            {
                _numberCommonKeyTypesWithNull.Clear();
            }

            ObservableCollection<EnumEnumerationMember> _newTaskTypes = new ObservableCollection<EnumEnumerationMember>(Helper.GetEnumValues(typeof(NumberCommonKeyType), true));
            _numberCommonKeyTypesWithNull = _newTaskTypes;
            OnPropertyChanged("NumberCommonKeyTypesWithNull");

        }
        /// <summary>
        /// Returns the column width for the user list.
        /// </summary>
        /// <param name="actualWidth">The actual View width.</param>
        /// <param name="currentCommandPanelWidth">The current with of the command panel.</param>
        /// <returns>The calculated width.</returns>
        private double GetWidthColumnManageUsers(double actualWidth, double currentCommandPanelWidth)
        {
            // For example, a navigation panel 1200 wide with a 200-wide command panel leaves 1000,
            // so this returns 510 and GetWidthColumnEditUser returns 440.
            return ((actualWidth - currentCommandPanelWidth) * 51) / 100;
        }

        /// <summary>
        /// Returns the column width for the edit user.
        /// </summary>
        /// <param name="actualWidth">The actual View width.</param>
        /// <param name="currentCommandPanelWidth">The current with of the command panel.</param>
        /// <returns>The calculated width.</returns>
        private double GetWidthColumnEditUser(double actualWidth, double currentCommandPanelWidth)
        {
            return ((actualWidth - currentCommandPanelWidth) * 44) / 100;
        }
        /// <summary>
        /// Clears and refills the working list in place from the selected account's Signatures,
        /// copying both default flags and the default type. Without an account, the list stays
        /// empty.
        /// </summary>
        private void InitializeEmailAccountSignatureModels()
        {
            _emailAccountSignaturesModels.Clear();
            if (SelectedUserEmailAccount != null && SelectedUserEmailAccount?.Signatures != null)
            {
                foreach (EmailAccountSignature plot in SelectedUserEmailAccount?.Signatures)
                {
                    _emailAccountSignaturesModels.Add(new EmailAccountSignatureModel()
                    {
                        ID = plot.ID,
                        Name = plot.Name,
                        TextDescription = plot.Text,
                        IsFirstDefault = plot.IsFirstDefault,
                        IsSecondDefault = plot.IsSecondDefault,
                        EmailSignatureDefaultType= plot.EmailSignatureDefaultType
                    });
                }
            }
            OnPropertyChanged("EmailAccountSignaturesModels");
        }

        protected override void ViewUnloaded(object obj)
        {

        }

        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.InformationPanel;
        }

        /// <summary>
        /// The title comes from the translator, looked up by resource key.
        /// </summary>
        internal override string ReturnViewTitle()
        {
            return LanguageTranslator.Instance["Organisation.ViewTitle.NaviagtionPanelMaintainCosttragers"];
        }




        public ObservableCollection<EnumEnumerationMember> EmailSignatureTypes
        {
            get
            {
                if (_emailSignatureTypes == null)
                {
                    _emailSignatureTypes = new ObservableCollection<EnumEnumerationMember>();
                }

                return _emailSignatureTypes;
            }
        }

        /// <summary>
        /// Loads the EmailSignatureDefaultType values into a new collection and sets the editor's
        /// default type to None.
        /// </summary>
        private void InitializeEmailSignatureType()
        {
            if (_emailSignatureTypes != null)
            {
                _emailSignatureTypes.Clear();
            }

            ObservableCollection<EnumEnumerationMember> newTaskTypes = new ObservableCollection<EnumEnumerationMember>(Helper.GetEnumValues(typeof(EmailSignatureDefaultType), false));
            _emailSignatureTypes = newTaskTypes;
            // The editor starts at None, which requires None to be among the enum values
            // returned.
            EmailAccountSignatureModel.EmailSignatureDefaultType = (EmailSignatureDefaultType)_emailSignatureTypes.FirstOrDefault(x => (EmailSignatureDefaultType)x.Value == EmailSignatureDefaultType.None).Value;
            OnPropertyChanged("EmailSignatureTypes");

        }

        /// <summary>
        /// Each read stores a copy sorted by Description back into the field, so
        /// InitializeResponsibleUsersForSignaturess clears the field's current instance when it
        /// calls Clear on this.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> SystemUsers
        {
            get
            {
                if (_systemUsers == null)
                {
                    _systemUsers = new ObservableCollection<EnumEnumerationMember>();
                }
                _systemUsers = new ObservableCollection<EnumEnumerationMember>(_systemUsers.OrderBy(x => x.Description));
                return _systemUsers;
            }
        }

        /// <summary>
        /// Lists each active user once per ID as "LastName FirstName", followed by "(o.)" for
        /// external employees.
        /// </summary>
        private void InitializeResponsibleUsersForSignaturess()
        {
            SystemUsers.Clear();
            if (_usersFromDatabase != null)
            {
                foreach (User user in _usersFromDatabase)
                {
                    if (!user.IsInactive)
                    {
                        EnumEnumerationMember enumEnumerationMember = new EnumEnumerationMember();

                        string isManagment = user.IsExternalEmployee ? "(o.)" : "";
                        if (_usersFromDatabase?.FirstOrDefault(x => x.ID == user.ID) is User currentUser)
                        {
                            enumEnumerationMember.Description = user.LastName + " " + user.FirstName + " " + isManagment;
                            enumEnumerationMember.ID = user.ID;
                            enumEnumerationMember.Value = _usersFromDatabase?.FirstOrDefault(x => x.ID == user.ID);
                            if (_systemUsers.FirstOrDefault(x => x.ID == user.ID) == null)
                            {
                                _systemUsers.Add(enumEnumerationMember);
                            }
                        }
                    }
                }
            }

            OnPropertyChanged("SystemUsers");
        }

        private EnumEnumerationMember _selectedUserBinderListItem;
        /// <summary>
        /// Stores the selected project's ID, or null, into the edited filter, so
        /// CurrentEmailRulesFilter must be set first.
        /// </summary>
        public EnumEnumerationMember SelectedUserBinderListItem
        {
            get
            {
                return _selectedUserBinderListItem;
            }
            set
            {
                _selectedUserBinderListItem = value;
                CurrentEmailRulesFilter.SelectedProjectID = SelectedProject?.ID;
                OnPropertyChanged("SelectedUserBinderListItem");
            }
        }
        public Project SelectedProjectNow
        {
            get;set;
        }
        /// <summary>
        /// The setter selects the entry whose ID matches the given project. It also stores the
        /// given project in SelectedProjectNow, even when no entry matches.
        /// </summary>
        public Project SelectedProject
        {
            get
            {
                return SelectedUserBinderListItem != null ? (Project)SelectedUserBinderListItem.Value : null;

            }
            set
            {
                SelectedUserBinderListItem = UserProjectsList.FirstOrDefault(x => x.ID == value?.ID);
                SelectedProjectNow = value;
                OnPropertyChanged("SelectedProject");
            }
        }
        private List<EnumEnumerationMember> _userProjectList;
        /// <summary>
        /// Each read returns a new list sorted by Description. Adding to or removing from the
        /// result does not change the stored list.
        /// </summary>
        public List<EnumEnumerationMember> UserProjectsList
        {
            get
            {
                return _userProjectList?.OrderBy(x => x.Description).ToList();
            }
            set
            {
                _userProjectList = value;
                OnPropertyChanged("UserProjectsList");
            }
        }


        /// <summary>
        /// Collects the projects the user owns or belongs to, privately or publicly, most recently
        /// updated first. Archived projects are skipped, and each project is listed once per ID.
        /// Labels read "Name (Index)" when an index is set. For example, "Alpha" with index "7"
        /// becomes "Alpha (7)".
        /// </summary>
        private void InitializeUserProjects(User currentUser)
        {
            if (currentUser == null) return;

            if (_userProjectList == null)
            {
                _userProjectList = new List<EnumEnumerationMember>();
            }
            _userProjectList.Clear();
            // Union removes only entries that compare equal. The ID check in the loop catches
            // repeats that are separate objects. Reverse puts the newest LastUpdatedDate first.
            var selectedProjects = currentUser.OwnsProjects.Union(currentUser.PrivateMemberInProjects).Union(currentUser.PublicMemberInProjects)
                .OrderBy(x => x.LastUpdatedDate).Reverse().ToList();
            if (selectedProjects != null && selectedProjects.Count > 0)
            {
                foreach (Project project in selectedProjects)
                {
                    if (!project.IsArchived)
                    {
                        EnumEnumerationMember enumEnumerationMember = new EnumEnumerationMember();
                        string index = !string.IsNullOrEmpty(project.Index?.Trim()) ? "(" + project.Index + ")" : string.Empty;
                        enumEnumerationMember.Description = project.Name + " " + index;
                        enumEnumerationMember.ID = project.ID;
                        // Each project's team is read from the database and attached to it, one
                        // query per listed project.
                        project.Team = _manageDatabase.GetTeam(project.TeamId);
                        enumEnumerationMember.Value = project;
                        if (_userProjectList.FirstOrDefault(x => x.ID == project.ID) == null)
                        {
                            _userProjectList.Add(enumEnumerationMember);
                        }
                    }
                }
                UserProjectsList = _userProjectList.ToList();
                OnPropertyChanged("UserProjectsList");
            }

            Mouse.OverrideCursor = null;
        }
        private void InitializeTeamModels()
        {


        }

    }
}
