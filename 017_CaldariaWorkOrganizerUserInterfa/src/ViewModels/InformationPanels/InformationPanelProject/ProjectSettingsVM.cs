/*
 * Backs a settings panel where the logged-in user picks two folders, a project cache path and a
 * project download path, and saves them into that user's stored settings. The constructor loads
 * the user synchronously. When the view loads, the two text properties are filled from the user's
 * settings, or from the Personal folder when a setting is empty. Two folder-picker commands update
 * those properties in place. The save command copies both values back into the user's settings and
 * writes the user through the database manager, so nothing is persisted until save runs.
 */
using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.Dialogs;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using GalaSoft.MvvmLight.Command;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization.Project;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using System.Drawing.Design;
using System;
using System.Windows;
using System.Windows.Input;
using Caldaria.WorkOrganizer.Common.Enums;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    internal class ProjectSettingsVM : BaseMvvmViewModel, IProjectSettingsVM
    {

        public ProjectSettingsVM
            (
            IApplicationAgent applicationAgent,
            IManageObservableObject manageObservableObject,
            IManageDatabase managaDatabase,
            IManageConfiguration manageConfiguration,
            ILog log,
            IManageDatabase manageDatabase
            )
            : base(applicationAgent, manageObservableObject)
        {
            this._log = log;
            this._manageDatabase = manageDatabase;
            this._applicationAgent = applicationAgent;
            this._manageConfiguration = manageConfiguration;
            // Each command is built on the first read of its property, and each one can always
            // execute.
            this._selectCachePathCommand = new Lazy<ICommand>(() => new RelayCommand(this.SelectCachePathCommandExecute, () => true));
            this._selectDownloadPathCommand = new Lazy<ICommand>(() => new RelayCommand(this.SelectDownloadPathCommandExecute, () => true));
            this._saveCommand = new Lazy<ICommand>(() => new RelayCommand(this.SaveCommandExecute, true));

            IApplicationConfiguration USERCONFIGURATION = this._manageConfiguration.GetConfiguration();
            // Blocks on the async lookup so CurrentLoggedUser is set before ViewLoaded or
            // SaveCommandExecute reads its settings; a failure here is thrown from the constructor
            // rather than logged.
            this.CurrentLoggedUser = this._manageDatabase.GetUserAsync(this._applicationAgent.CurrentUserID.Value, false).Result;
        }

        private readonly IApplicationAgent _applicationAgent;
        private readonly Lazy<ICommand> _saveCommand;
        private string _cachePathTextBox;
        private User _currentLoggedUser;
        private string _downloadPathTextBox;
        private readonly Lazy<ICommand> _selectCachePathCommand;
        private readonly Lazy<ICommand> _selectDownloadPathCommand;
        private readonly IManageConfiguration _manageConfiguration;
        private readonly IManageDatabase _manageDatabase;
        private readonly ILog _log;

        public string CachePathTextBox
        {
            get { return _cachePathTextBox; }
            set
            {
                // An assignment of the same value returns early, so the binding is not notified
                // again when a picker returns the folder already shown.
                if (_cachePathTextBox == value)
                {
                    return;
                }

                _cachePathTextBox = value;
                OnPropertyChanged(nameof(CachePathTextBox));
            }
        }

        public string DownloadPathTextBox
        {
            get { return _downloadPathTextBox; }
            set
            {
                if (_downloadPathTextBox == value)
                {
                    return;
                }

                _downloadPathTextBox = value;
                OnPropertyChanged(nameof(DownloadPathTextBox));
            }
        }

        public User CurrentLoggedUser
        {
            get { return this._currentLoggedUser; }
            set
            {
                // Unlike the path setters, this raises PropertyChanged even when the same user is
                // assigned again.
                this._currentLoggedUser = value;
                this.OnPropertyChanged(nameof(this.CurrentLoggedUser));
            }
        }

        public ICommand SelectCachePathCommand
        {
            get { return this._selectCachePathCommand.Value; }
        }

        public ICommand SelectDownloadPathCommand
        {
            get { return this._selectDownloadPathCommand.Value; }
        }

        public ICommand SaveCommand
        {
            get { return this._saveCommand.Value; }
        }

        /// <summary>
        /// Opens a folder picker that starts at the current cache path; only an OK result
        /// overwrites the text, so cancelling keeps the path already shown.
        /// </summary>
        private void SelectCachePathCommandExecute()
        {
            CommonOpenFileDialog openFileDialog = new CommonOpenFileDialog();
            openFileDialog.InitialDirectory = CachePathTextBox;
            openFileDialog.IsFolderPicker = true;
            if (openFileDialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                CachePathTextBox = openFileDialog.FileName;
            }
        }

        /// <summary>
        /// Same flow as the cache picker, applied to the download path.
        /// </summary>
        private void SelectDownloadPathCommandExecute()
        {
            CommonOpenFileDialog openFileDialog = new CommonOpenFileDialog();
            openFileDialog.InitialDirectory = DownloadPathTextBox;
            openFileDialog.IsFolderPicker = true;
            if (openFileDialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                DownloadPathTextBox = openFileDialog.FileName;
            }
        }

        /// <summary>
        /// Writes both text values into the user's settings and persists the user, reporting
        /// success or failure through the log. The wait cursor covers the database call, and the
        /// finally block clears it whether or not saving fails.
        /// </summary>
        private void SaveCommandExecute()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                var settingsUser = CurrentLoggedUser.GetUserSettings();
                settingsUser.ProjectCachePath = CachePathTextBox;
                settingsUser.ProjectDownloadPath = DownloadPathTextBox;
                // The changed settings are put back on the user object before UpdateUser saves
                // that object.
                CurrentLoggedUser.SetUserSettings(settingsUser);
                this._manageDatabase.UpdateUser(CurrentLoggedUser);
                this._log.Info(LanguageTranslator.Instance["SettingsProject.TheCachePathWasChanged"] , true);
            }
            catch (Exception e)
            {
                this._log.Error(LanguageTranslator.Instance["SettingsProject.TheCachePathWasNotChanged"], true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        /// <summary>
        /// Does nothing for any refresh type; the paths are reloaded only when the view loads
        /// again.
        /// </summary>
        protected override void Refresh(RefreshType? refreshType = null)
        {
        }
        /// <summary>
        /// Fills both paths from the stored settings, and a null or empty stored path falls back to
        /// the Personal special folder. For example, an empty ProjectCachePath shows the user's
        /// documents folder, while a set ProjectDownloadPath is shown as stored. Any exception is
        /// logged as a warning.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {
            try
            {
                string PATChachePath = null;
                string PATDownloadPath = null;

                UserSettings userSettings = CurrentLoggedUser.GetUserSettings();
                PATChachePath = userSettings.ProjectCachePath;
                PATDownloadPath = userSettings.ProjectDownloadPath;

                if (!string.IsNullOrEmpty(PATChachePath))
                {
                    CachePathTextBox = PATChachePath;
                }
                else
                {
                    CachePathTextBox = Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString();
                }

                if (!string.IsNullOrEmpty(PATDownloadPath))
                {
                    DownloadPathTextBox = PATDownloadPath;
                }
                else
                {
                    DownloadPathTextBox = Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString();
                }

                Mouse.OverrideCursor = null;
            }
            catch (Exception ex)
            {
                this._log.Warning(LanguageTranslator.Instance["SettingsProject.VieLoaded 78989745"], true);
            }
        }

        protected override void ViewUnloaded(object obj)
        {
        }

        /// <summary>
        /// Reports the Pattern panel type to the base view model.
        /// </summary>
        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.Pattern;
        }
        /// <summary>
        /// The title is looked up by key in the translator on each call, so it follows the current
        /// language.
        /// </summary>
        internal override string ReturnViewTitle()
        {
            return LanguageTranslator.Instance["Projects.ProjectSetting.Settings"];
        }
    }
}
