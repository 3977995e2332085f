/*
 * Backs the email settings panel: when the view loads it reads the email main folder and the disc
 * space limit from the first settings record, lets the user pick a folder or clear it, and writes
 * both back on save. It also edits a named list of email account pre-configurations stored in that
 * same record. Add/save and delete each load the list, change it, persist the record, then raise a
 * change for EmailAccountPreConfigurations so the bound list reloads from storage. Every read goes
 * through GetSettings().FirstOrDefault(), so all operations share one settings record.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.WindowsAPICodePack.Dialogs;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelSystem
{
    /// <summary>
    /// View model for the email settings view; the base class calls ViewLoaded, and the XAML binds
    /// to the commands and properties below.
    /// </summary>
    internal class SettingsEmailVM : BaseMvvmViewModel, ISettingsEmailVM
    {
        private readonly Lazy<ICommand> _saveCommand;
        private string _emailPathTextBox;
        private int _maxEmailDiscSpaceInMbProEmailAccount;
        private EmailAccountPreConfiguration _currentEmailAccountPreConfiguration;
        private readonly Lazy<ICommand> _selectEmailPathCommand;
        private readonly IManageConfiguration _manageConfiguration;
        private readonly IApplicationAgent _applicationAgent;
        private readonly IManageDatabase _manageDatabase;
        private readonly ILog _log;
        private readonly Lazy<ICommand> _addSavePreConfigurationCommand;
        private readonly Lazy<ICommand> _deletePreConfigurationCommand;
        private readonly Lazy<ICommand> _resetPreConfigurationCommand;
        private readonly Lazy<ICommand> _setDefaultPathCommand;
        private bool _isSaveFilterButtonEnabled;
        private ObservableCollection<EnumEnumerationMember> _emailAccountPreConfigurations;

        /// <summary>
        /// Only stores the services and wraps each command in a Lazy, so a command object is built
        /// on first binding; nothing is loaded from the database here.
        /// </summary>
        public SettingsEmailVM(
            IApplicationAgent applicationAgent,
            IManageObservableObject manageObservableObject,
            IManageConfiguration manageConfiguration,
            IManageDatabase manageDatabase,
            ILog log)
            : base(applicationAgent, manageObservableObject)
        {
            _log = log;
            _manageDatabase = manageDatabase;
            _applicationAgent = applicationAgent;
            _manageConfiguration = manageConfiguration;
            _selectEmailPathCommand = new Lazy<ICommand>(() => new RelayCommand(SelectEmailPathCommandExecute));
            // For the MvvmLight RelayCommand, the true argument is keepTargetAlive, which keeps a
            // strong reference to this view model's save method.
            _saveCommand = new Lazy<ICommand>(() => new RelayCommand(SaveCommandExecute, true));
            var configuration = _manageConfiguration.GetConfiguration();
            _addSavePreConfigurationCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddSavePreConfigurationCommandExecute));
            _deletePreConfigurationCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeletePreConfigurationCommandExecute));
            _resetPreConfigurationCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnResetPreConfigurationCommandExecute));
            // Starts with an empty pre-configuration so the editor fields have an object to bind
            // to before the list is first read.
            CurrentEmailAccountPreConfiguration = new EmailAccountPreConfiguration();
            _setDefaultPathCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnSetDefaultPathCommandExecute));
        }


        /// <summary>
        /// Clearing the path means a later save stores an empty folder, which makes IsDefaultPathOn
        /// true and makes ViewLoaded show the executing directory instead.
        /// </summary>
        private void OnSetDefaultPathCommandExecute(object obj)
        {
            this.EmailPathTextBox = "";
        }

        public ICommand SetDefaultPathCommand => _setDefaultPathCommand?.Value;

        public ICommand ResetPreConfigurationCommand => _resetPreConfigurationCommand?.Value;

        public ICommand AddSavePreConfigurationCommand => _addSavePreConfigurationCommand?.Value;

        public EmailAccountPreConfiguration CurrentEmailAccountPreConfiguration
        {
            get
            {
                return _currentEmailAccountPreConfiguration;
            }
            set
            {
                _currentEmailAccountPreConfiguration = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Upserts the edited pre-configuration by provider name. A blank name is rejected with a
        /// logged error, and nothing is saved.
        /// </summary>
        private void AddSavePreConfigurationCommandExecute(object obj)
        {
            if (string.IsNullOrEmpty(CurrentEmailAccountPreConfiguration.EmailProviderName))
            {
                _log.Error("The email provider  name can not be empty", true);
                return;
            }

            var setting = _manageDatabase.GetSettings()
                .FirstOrDefault();

            List<EmailAccountPreConfiguration> data = null;

            data = setting.GetEmailAccountPreConfigurationSettings<EmailAccountPreConfiguration>();

            if (data == null)
            {
                data = new List<EmailAccountPreConfiguration>();
            }

            // Matching is by name only: if "Alpha" is already stored and the editor holds a new
            // object named "Alpha", the old entry is removed and the edited object is added in its
            // place.
            var filter = data.FirstOrDefault(x => x?.EmailProviderName == CurrentEmailAccountPreConfiguration?.EmailProviderName);
            if (filter != null)
            {
                data.Remove(filter);
                data.Add(CurrentEmailAccountPreConfiguration);
                _log.Info($"Existing email provider  {filter.EmailProviderName} was adjusted.", true);
            }
            else
            {
                CurrentEmailAccountPreConfiguration.EmailProviderName = CurrentEmailAccountPreConfiguration?.EmailProviderName;
                data.Add(CurrentEmailAccountPreConfiguration);
                _log.Info($"New email provider {CurrentEmailAccountPreConfiguration.EmailProviderName} was added.", true);
            }

            // The list is written into the settings object first, and only then does UpdateSetting
            // persist that record.
            setting.SetEmailAccountPreConfigurationSettings( data );

            _manageDatabase.UpdateSetting(setting);
            // Disables the save button until GotFocusFilterName re-evaluates the name.
            IsSaveFilterButtonEnabled = false;
            // Raising this change makes the getter run again, which reloads the list from storage
            // and also resets the editor to a blank pre-configuration.
            OnPropertyChanged(nameof(EmailAccountPreConfigurations));

            // Clears any wait cursor set elsewhere so the normal cursor returns after the command.
            Mouse.OverrideCursor = null;
        }

        public ObservableCollection<EnumEnumerationMember> EmailAccountPreConfigurations
        {
            get
            {
                if (_emailAccountPreConfigurations == null)
                {
                    _emailAccountPreConfigurations = new ObservableCollection<EnumEnumerationMember>();
                }
                // The getter rebuilds the whole collection on every read, so raising a change for
                // EmailAccountPreConfigurations is what reloads the list after an add or a delete.
                _emailAccountPreConfigurations.Clear();
                // A blank first entry with a null Value lets the selector show "no
                // pre-configuration" as a choice.
                _emailAccountPreConfigurations.Add(new EnumEnumerationMember
                {
                    Value = null,
                    Description = ""
                });
                var setting = _manageDatabase.GetSettings()
                    .FirstOrDefault();

                List<EmailAccountPreConfiguration> data = null;

                data = setting.GetEmailAccountPreConfigurationSettings<EmailAccountPreConfiguration>();

                if (data == null)
                {
                    data = new List<EmailAccountPreConfiguration>();
                }

                if (data != null && data.Count > 0)
                {
                    // Entries are shown sorted by provider name, whatever order they are stored
                    // in; the null-conditional lets a null entry sort without throwing.
                    var orderEmailAccountPreConfiguration = new List<EmailAccountPreConfiguration>(data.OrderBy(x => x?.EmailProviderName));

                    foreach (var filter in orderEmailAccountPreConfiguration)
                    {
                        _emailAccountPreConfigurations.Add(new EnumEnumerationMember
                        {
                            Value = filter,
                            Description = filter?.EmailProviderName
                        });
                    }
                }

                // Each read of this property replaces the current pre-configuration, so the editor
                // is cleared every time the list is rebound.
                CurrentEmailAccountPreConfiguration = new EmailAccountPreConfiguration();
                return _emailAccountPreConfigurations;
            }
        }

        private void OnResetPreConfigurationCommandExecute(object obj)
        {
            CurrentEmailAccountPreConfiguration = new EmailAccountPreConfiguration();
        }

        /// <summary>
        /// Focus handler for the provider name text box. It enables the save button only when the
        /// typed name is not already stored. For example, with "Alpha" stored, typing "Alpha"
        /// disables it and "Beta" enables it. If nothing is stored yet, the lookup yields null and
        /// the button is enabled.
        /// </summary>
        public void GotFocusFilterName(object sender, RoutedEventArgs routedEventArgs)
        {
            var providerNameTextBox = sender as TextBox;
            if (providerNameTextBox != null)
            {
                var setting = _manageDatabase.GetSettings()
                    .FirstOrDefault();

                List<EmailAccountPreConfiguration> data = null;
                data = setting.GetEmailAccountPreConfigurationSettings<EmailAccountPreConfiguration>();

                var currentFilter = data?.FirstOrDefault(x => x?.EmailProviderName == providerNameTextBox?.Text);
                if (currentFilter != null)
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
        /// Bound to the save button's enabled state; raises a change on every set, even when the
        /// value is unchanged.
        /// </summary>
        public bool IsSaveFilterButtonEnabled
        {
            get => _isSaveFilterButtonEnabled;
            set
            {
                _isSaveFilterButtonEnabled = value;
                OnPropertyChanged(nameof(IsSaveFilterButtonEnabled));
            }
        }

        public ICommand DeletePreConfigurationCommand => _deletePreConfigurationCommand?.Value;

        /// <summary>
        /// Removes the stored entry whose provider name equals the editor's name. A blank name is
        /// rejected. An unknown name removes nothing, but the unchanged list is still written back
        /// and the view still reloads.
        /// </summary>
        private void DeletePreConfigurationCommandExecute(object obj)
        {
            if (string.IsNullOrEmpty(CurrentEmailAccountPreConfiguration.EmailProviderName))
            {
                _log.Error("The email profider  name can not be empty", true);
                return;
            }

            var setting = _manageDatabase.GetSettings()
                .FirstOrDefault();

            List<EmailAccountPreConfiguration> data = null;
            data = data = setting.GetEmailAccountPreConfigurationSettings<EmailAccountPreConfiguration>();

            if (data == null)
            {
                data = new List<EmailAccountPreConfiguration>();
            }

            var filter = data.FirstOrDefault(x => x.EmailProviderName == CurrentEmailAccountPreConfiguration?.EmailProviderName);

            if (filter != null)
            {
                _log.Info($"Email provider name {filter.EmailProviderName} was deleted.", true);
                data.Remove(filter);
            }
            // Persists the possibly unchanged list, then reloads the bound list, which also clears
            // the editor.
            setting.SetEmailAccountPreConfigurationSettings(data);
            _manageDatabase.UpdateSetting(setting);
            OnPropertyChanged(nameof(EmailAccountPreConfigurations));
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Holds the email main folder shown in the view. The equality check skips notifications
        /// when the same path is set again.
        /// </summary>
        public string EmailPathTextBox
        {
            get => _emailPathTextBox;

            set
            {
                if (_emailPathTextBox == value)
                    return;

                _emailPathTextBox = value;
                OnPropertyChanged(nameof(EmailPathTextBox));
            }
        }

        /// <summary>
        /// Mirrors setting.MaxEmailDiscSpaceInMb. It is filled in ViewLoaded and copied back onto
        /// the setting in SaveCommandExecute.
        /// </summary>
        public int MaxEmailDiscSpaceInMbProEmailAccount
        {
            get => _maxEmailDiscSpaceInMbProEmailAccount;

            set
            {
                if (_maxEmailDiscSpaceInMbProEmailAccount == value)
                    return;

                _maxEmailDiscSpaceInMbProEmailAccount = value;
                OnPropertyChanged(nameof(MaxEmailDiscSpaceInMbProEmailAccount));
            }
        }

        public ICommand SaveCommand => _saveCommand.Value;
        public ICommand SelectEmailPathCommand => _selectEmailPathCommand.Value;

        private void SelectEmailPathCommandExecute()
        {
            // Opens a folder picker that starts at the currently shown path.
            var commonOpenFileDialog = new CommonOpenFileDialog
            {
                InitialDirectory = EmailPathTextBox, IsFolderPicker = true
            };

            // Only a confirmed choice replaces the path; cancelling leaves it as it was.
            if (commonOpenFileDialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                EmailPathTextBox = commonOpenFileDialog.FileName;
            }

        }


        /// <summary>
        /// Saves the folder path and the disc space limit under a wait cursor. The cursor is reset
        /// in finally, so it is cleared on both success and failure.
        /// </summary>
        private void SaveCommandExecute()
        {
            Mouse.OverrideCursor = Cursors.Wait;

            try
            {
                var setting = _manageDatabase.GetSettings()
                    .FirstOrDefault();

                var settingsDictionary = setting.GetSettings();

                // The path is written into the settings dictionary under the shared-folder key. An
                // empty path stored here is what IsDefaultPathOn treats as the default.
                settingsDictionary[SettingType.WindowsSharedFolderEmailMainFolder] = EmailPathTextBox;
                setting.MaxEmailDiscSpaceInMb = MaxEmailDiscSpaceInMbProEmailAccount;
                // The record is updated by its ID with the modified dictionary.
                _manageDatabase.UpdateSetting(setting.ID, settingsDictionary);
                _log.Info(LanguageTranslator.Instance["SettingsBinder.TheMainFolderOfTheEmailAccountWasChanged"], true);
                // IsDefaultPathOn is computed from storage, so it is re-raised after saving to
                // refresh its binding.
                OnPropertyChanged("IsDefaultPathOn");
            }
            catch (Exception ex)
            {
                // Any failure while reading or updating settings ends here, and a translated
                // failure message is logged.
                _log.Error(LanguageTranslator.Instance["SettingsBinder.TheMainFolderOfTheEmailAccountWasNotChanged"], true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// True when the stored settings have no email main folder key, or when the value under it
        /// is null or empty. For example, a missing key or "" gives true, while a non-empty path
        /// gives false. It reads the database on every get.
        /// </summary>
        public bool IsDefaultPathOn
        {
            get
            {
                var setting = _manageDatabase.GetSettings()
                    .FirstOrDefault();

                string tmpEmailPath = null;
                var settingsDictionary = setting.GetSettings();
                if (settingsDictionary.ContainsKey(SettingType.WindowsSharedFolderEmailMainFolder))
                {
                    tmpEmailPath = settingsDictionary[SettingType.WindowsSharedFolderEmailMainFolder];
                }

                if (!string.IsNullOrEmpty(tmpEmailPath))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Intentionally empty; this panel reloads its data only in ViewLoaded.
        /// </summary>
        protected override void Refresh(BusinessLayout.ObservableObject.Enums.RefreshType? refreshType = null)
        {
        }

        /// <summary>
        /// Loads the stored folder and disc space limit into the bound properties. With no stored
        /// folder, it shows the application's executing directory instead, but storage keeps the
        /// empty value until the user saves.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {
            var setting = _manageDatabase.GetSettings().FirstOrDefault();

            string tmpEmailPath = null;
            var settingsDictionary = setting.GetSettings();
            if (settingsDictionary.ContainsKey(SettingType.WindowsSharedFolderEmailMainFolder))
            {
                tmpEmailPath = settingsDictionary[SettingType.WindowsSharedFolderEmailMainFolder];
            }

            if (!string.IsNullOrEmpty(tmpEmailPath))
            {
                EmailPathTextBox = tmpEmailPath;
            }
            else
            {
                EmailPathTextBox = _applicationAgent.CurrentExecutingDirectory;
            }

            MaxEmailDiscSpaceInMbProEmailAccount = setting.MaxEmailDiscSpaceInMb;
        }

        protected override void ViewUnloaded(object obj)
        {
        }

        /// <summary>
        /// Panel layout type this view model reports to the base class.
        /// </summary>
        internal override Caldaria.WorkOrganizer.Common.Enums.PanelType ReturnPatternPanelType()
        {
            return Caldaria.WorkOrganizer.Common.Enums.PanelType.Panel01;
        }

        /// <summary>
        /// Window title comes from the localization table by key.
        /// </summary>
        internal override string ReturnViewTitle()
        {
            return LanguageTranslator.Instance["SettingsGeneral.ViewTitle.NaviagtionPanelSystemSettingsProject"];
        }
    }
}
