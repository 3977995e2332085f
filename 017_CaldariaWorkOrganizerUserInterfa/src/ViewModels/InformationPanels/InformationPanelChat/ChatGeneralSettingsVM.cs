/*
 * Lets the logged-in user choose two chat folders, one for the cache and one for downloads, and
 * stores them in that user's settings. The constructor reads the user from the database once.
 * ViewLoaded then fills both text boxes from the user's settings, and shows the Personal folder
 * for any path that is empty. The two folder-picker commands only change the text box properties.
 * Nothing is stored until SaveCommand writes both paths into the user's settings and updates the
 * user in the database.
 */
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using GalaSoft.MvvmLight.CommandWpf;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.Windows.Input;
using System.IO;
using System;
using System.Windows.Forms;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelChat;
using TextBlock = System.Windows.Controls.TextBlock;
using Path = System.IO.Path;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelChat
{
    /// <summary>
    /// Settings page for the chat folders, reported to the base view model as a general settings
    /// panel.
    /// </summary>
    internal class ChatGeneralSettingsVM : BaseMvvmViewModel, IChatGeneralSettingsVM
    {
        #region Fields

        private readonly IApplicationAgent _applicationAgent;
        private readonly Lazy<ICommand> _saveCommand;
        /// <summary>
        /// Text bound to the cache path box; it holds edits that are not yet saved and is refilled
        /// on every ViewLoaded.
        /// </summary>
        private string _cachePathTextBox;
        /// <summary>
        /// The user whose settings are read on load and written on save; it is set once in the
        /// constructor.
        /// </summary>
        private User _currentLoggedUser;
        private string _downloadPathTextBox;
        private readonly Lazy<ICommand> _selectCachePathCommand;
        private readonly Lazy<ICommand> _selectDownloadPathCommand;
        private readonly IManageConfiguration _manageConfiguration;
        private readonly IManageDatabase _manageDatabase;
        private readonly ILog _log;

        #endregion

        #region Constructors

        public ChatGeneralSettingsVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, IManageDatabase managaDatabase, IManageConfiguration manageConfiguration, ILog log, IManageDatabase manageDatabase) : base(applicationAgent, manageObservableObject)
        {
            _log = log;
            _manageDatabase = manageDatabase;
            _applicationAgent = applicationAgent;
            _manageConfiguration = manageConfiguration;

            // Each command is built on the first read of its property, and the two picker commands
            // can always execute.
            _selectCachePathCommand = new Lazy<ICommand>(() => new GalaSoft.MvvmLight.Command.RelayCommand(SelectCachePathCommandExecute, () => true));
            _selectDownloadPathCommand = new Lazy<ICommand>(() => new GalaSoft.MvvmLight.Command.RelayCommand(SelectDownloadPathCommandExecute, () => true));
            // The true passed here is MvvmLight's keepTargetAlive flag, not a can-execute
            // condition, so saving is never disabled.
            _saveCommand = new Lazy<ICommand>(() => new GalaSoft.MvvmLight.Command.RelayCommand(SaveCommandExecute, true));

            var configuration = _manageConfiguration.GetConfiguration();

            // CurrentUserID must have a value, or Value throws. The async read is waited on with
            // Result, so construction blocks until the user is loaded.
            CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID!.Value, false).Result;
        }
        #endregion

        #region Properties Public

        public string CachePathTextBox
        {
            get => _cachePathTextBox;
            set
            {
                // PropertyChanged is raised only when the text differs, so setting the same path
                // again does not notify the view.
                if (_cachePathTextBox != value)
                {
                    _cachePathTextBox = value;
                    OnPropertyChanged(nameof(CachePathTextBox));
                }
            }
        }

        public string DownloadPathTextBox
        {
            get => _downloadPathTextBox;
            set
            {
                if (_downloadPathTextBox != value)
                {
                    _downloadPathTextBox = value;
                    OnPropertyChanged(nameof(DownloadPathTextBox));
                }
            }
        }

        public User CurrentLoggedUser
        {
            get => _currentLoggedUser;
            // Unlike the path setters, this setter notifies on every assignment, even when the
            // same user is set again.
            set
            {
                _currentLoggedUser = value;
                OnPropertyChanged(nameof(CurrentLoggedUser));
            }
        }

        public ICommand SelectCachePathCommand => _selectCachePathCommand.Value;
        public ICommand SelectDownloadPathCommand => _selectDownloadPathCommand.Value;
        public ICommand SaveCommand => _saveCommand.Value;
        #endregion

        #region Private methods
        /// <summary>
        /// Opens a folder picker that starts at the current cache path. OK replaces the text with
        /// the chosen folder; cancel leaves the text as it was.
        /// </summary>
        private void SelectCachePathCommandExecute()
        {
            var dialog = new CommonOpenFileDialog();
            dialog.InitialDirectory = CachePathTextBox;
            dialog.IsFolderPicker = true;
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                CachePathTextBox = dialog.FileName;
            }
        }

        /// <summary>
        /// Same flow as the cache picker, but it starts at the download path and writes to it.
        /// </summary>
        private void SelectDownloadPathCommandExecute()
        {
            var dialog = new CommonOpenFileDialog();
            dialog.InitialDirectory = DownloadPathTextBox;
            dialog.IsFolderPicker = true;
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                DownloadPathTextBox = dialog.FileName;
            }
        }

        /// <summary>
        /// Copies both text boxes into the user's settings and writes the user to the database. The
        /// edited settings are handed back through SetUserSettings before UpdateUser, so the stored
        /// user carries the new paths.
        /// </summary>
        private void SaveCommandExecute()
        {
            // The wait cursor covers the database write, and the finally block resets it even when
            // saving fails.
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

            try
            {
                var loggedUserSettings = CurrentLoggedUser.GetUserSettings();

                loggedUserSettings.ChatCachePath = CachePathTextBox;
                loggedUserSettings.ChatDownloadPath = DownloadPathTextBox;

                CurrentLoggedUser.SetUserSettings(loggedUserSettings);

                _manageDatabase.UpdateUser(CurrentLoggedUser!);

                _log.Info(LanguageTranslator.Instance["SettingsChat.TheCachePathWasChanged"], true);
            }
            catch (Exception)
            {
                _log.Error(LanguageTranslator.Instance["SettingsChat.TheCachePathWasNotChanged"], true);
            }
            finally
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }

        #endregion

        #region Protected methods
        /// <summary>
        /// Does nothing, so the paths are read again only when the view loads.
        /// </summary>
        protected override void Refresh(RefreshType? refreshType = null)
        {
        }

        #endregion

        #region Protected methods
        /// <summary>
        /// Runs each time the view loads, so edits left unsaved from an earlier visit are replaced
        /// by the stored paths. A null or empty stored path shows the Personal folder, which is
        /// only displayed and is not stored until Save is used.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {
            string? cachePath = null;
            string? downloadPath = null;

            var loggedUserSettings = CurrentLoggedUser.GetUserSettings();

            cachePath = loggedUserSettings.ChatCachePath;
            downloadPath = loggedUserSettings.ChatDownloadPath;

            if (!string.IsNullOrEmpty(cachePath))
            {
                CachePathTextBox = cachePath;
            }
            else
            {
                CachePathTextBox = Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString();
            }

            if (!string.IsNullOrEmpty(downloadPath))
            {
                DownloadPathTextBox = downloadPath;
            }
            else
            {
                DownloadPathTextBox = Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString();
            }

            // Resets the cursor to the default once both paths are filled.
            System.Windows.Input.Mouse.OverrideCursor = null;
        }

        protected override void ViewUnloaded(object obj)
        {
        }

        #endregion

        #region Internal methods
        /// <summary>
        /// Tells the base view model which kind of panel this page is.
        /// </summary>
        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.GeneralSettings;
        }

        internal override string ReturnViewTitle()
        {
            return LanguageTranslator.Instance["Chat.ChatSetting.Settings"];
        }

        #endregion
    }
}
