using GalaSoft.MvvmLight.Command;
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.WindowsAPICodePack.Shell;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelApplication;
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Runtime.CompilerServices;

using Caldaria.WorkOrganizer.BusinessLayout.Configuration;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelApplication
{
    /// <summary>
    /// The application settings view model
    /// </summary>
    /// <seealso cref="Caldaria.WorkOrganizer.UserInterface.ViewModels.BaseMvvmViewModel" />
    /// <seealso cref="Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelApplication.IApplicationSettingsVM" />
    internal class ApplicationSettingsVM : BaseMvvmViewModel, IApplicationSettingsVM
    {
        #region Private Fields

        /// <summary>
        /// The application agent
        /// </summary>
        private readonly IApplicationAgent _applicationAgent;

        /// <summary>
        /// The save command
        /// </summary>
        private readonly Lazy<ICommand> _saveCommand;

        /// <summary>
        /// The cache path text box
        /// </summary>
        private string _cachePathTextBox;

        /// <summary>
        /// The current logged user
        /// </summary>
        private User _currentLoggedUser;

        /// <summary>
        /// The download path text box
        /// </summary>
        private string _downloadPathTextBox;
        /// <summary>
        /// The select cache path command
        /// </summary>
        private readonly Lazy<ICommand> _selectCachePathCommand;
        /// <summary>
        /// The select download path command
        /// </summary>
        private readonly Lazy<ICommand> _selectDownloadPathCommand;
        /// <summary>
        /// The manage configuration
        /// </summary>
        private readonly IManageConfiguration _manageConfiguration;

        /// <summary>
        /// The manage database
        /// </summary>
        private readonly IManageDatabase _manageDatabase;
        /// <summary>
        /// The log
        /// </summary>
        private readonly ILog _log;


        #endregion Private Fields

        #region Public Constructors

      
        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationSettingsVM" /> class.
        /// </summary>
        /// <param name="applicationAgent"></param>
        /// <param name="manageObservableObject"></param>
        /// <param name="managaDatabase"></param>
        /// <param name="manageConfiguration"></param>
        /// <param name="log"></param>
        /// <param name="manageDatabase"></param>
        public ApplicationSettingsVM(IApplicationAgent applicationAgent,
            IManageObservableObject manageObservableObject,
            IManageDatabase managaDatabase,
            IManageConfiguration manageConfiguration,
            ILog log,
            IManageDatabase manageDatabase) : base(applicationAgent, manageObservableObject)
        {
            _log = log;
            _manageDatabase = manageDatabase;
            _applicationAgent = applicationAgent;
            _manageConfiguration = manageConfiguration;

            // Both folder commands can always run. Lazy builds each command the first time its
            // property is read, usually when the view binds to it.
            _selectCachePathCommand = new Lazy<ICommand>(() => new RelayCommand(SelectCachePathCommandExecute, () => true));
            _selectDownloadPathCommand = new Lazy<ICommand>(() => new RelayCommand(SelectDownloadPathCommandExecute, () => true));

            // In MVVM Light the second argument is keepTargetAlive, so the command keeps a strong
            // reference to this view model's method.
            _saveCommand = new Lazy<ICommand>(() => new RelayCommand(SaveCommandExecute, true));

            IApplicationConfiguration _applicationConfiguration = _manageConfiguration.GetConfiguration();
            // The user is loaded once, here, and the load is waited on synchronously.
            // CurrentUserID must hold a value, since reading Value on an empty nullable throws
            // InvalidOperationException.
            CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;
        }
        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Gets or sets the cache path text box.
        /// </summary>
        /// <value>
        /// The cache path text box.
        /// </value>
        public string CachePathTextBox { get { return _cachePathTextBox; } set { if (_cachePathTextBox != value) { _cachePathTextBox = value; OnPropertyChanged(); } } }

        /// <summary>
        /// Gets or sets the download path text box.
        /// </summary>
        /// <value>
        /// The download path text box.
        /// </value>
        public string DownloadPathTextBox { get { return _downloadPathTextBox; } set { if (_downloadPathTextBox != value) { _downloadPathTextBox = value; OnPropertyChanged(); } } }

        /// <summary>
        /// Gets or sets the currrent logged user.
        /// </summary>
        /// <value>
        /// The currrent logged user.
        /// </value>
        public User CurrentLoggedUser { get { return _currentLoggedUser; } set { _currentLoggedUser = value; OnPropertyChanged(); } }

        /// <summary>
        /// Gets the select cache path command.
        /// </summary>
        /// <value>
        /// The select cache path command.
        /// </value>
        public ICommand SelectCachePathCommand { get { return _selectCachePathCommand.Value; } }

        /// <summary>
        /// Gets the select download path command.
        /// </summary>
        /// <value>
        /// The select download path command.
        /// </value>
        public ICommand SelectDownloadPathCommand { get { return _selectDownloadPathCommand.Value; } }

        /// <summary>
        /// Gets the save command.
        /// </summary>
        /// <value>
        /// The save command.
        /// </value>
        public ICommand SaveCommand { get { return _saveCommand.Value; } }

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// Selects the cache path command execute.
        /// </summary>
        private void SelectCachePathCommandExecute()
        {
            CommonOpenFileDialog dialog = new CommonOpenFileDialog();
            // The dialog opens at the folder currently shown. If the dialog is cancelled, the text
            // box keeps its value.
            dialog.InitialDirectory = CachePathTextBox;
            dialog.IsFolderPicker = true;
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                CachePathTextBox = dialog.FileName;
            }
        }

        /// <summary>
        /// Selects the download path command execute.
        /// </summary>
        private void SelectDownloadPathCommandExecute()
        {
            CommonOpenFileDialog dialog = new CommonOpenFileDialog();
            // The dialog opens at the folder currently shown. If the dialog is cancelled, the
            // download path stays as it was.
            dialog.InitialDirectory = DownloadPathTextBox;
            dialog.IsFolderPicker = true;
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                DownloadPathTextBox = dialog.FileName;
            }
        }

        /// <summary>
        /// Saves the command execute.
        /// </summary>
        private void SaveCommandExecute()
        {
            // The wait cursor is set before the try, so the finally block clears it whether saving
            // succeeds or fails.
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            try
            {
                // The settings are read, changed and written back with SetUserSettings before
                // UpdateUser. This way the stored user object carries the new paths when it is
                // saved.
                UserSettings userSettings = CurrentLoggedUser.GetUserSettings();
                // The paths are saved exactly as they appear in the text boxes. No check is made
                // that the folders exist.
                userSettings.ApplicationCachePath = CachePathTextBox;
                userSettings.ApplicationDownloadPath = DownloadPathTextBox;
               
                CurrentLoggedUser.SetUserSettings(userSettings);
                _manageDatabase.UpdateUser(CurrentLoggedUser);
                // This message is logged only after UpdateUser returns without throwing.
                _log.Info(LanguageTranslator.Instance["SettingsProject.TheCachePathWasChanged"], true);
            }
            catch (Exception)
            {
                // Any exception, including one caused by a null user, ends here with the same
                // message and is not rethrown. The text boxes keep the edited paths.
                _log.Error(LanguageTranslator.Instance["SettingsProject.TheCachePathWasNotChanged"], true);
            }
            finally
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Refreshes the specified refresh type.
        /// </summary>
        /// <param name="refreshType">Type of the refresh.</param>
        protected override void Refresh(RefreshType? refreshType = null)
        {
        }

        /// <summary>
        /// Called when [view loaded].
        /// </summary>
        /// <param name="obj">The object.</param>
        protected override void ViewLoaded(object obj)
        {
            string cachePath = null;
            string downloadPath = null;

            // The settings come from the user loaded in the constructor, not from a fresh read.
            // They show that load plus any saves made through this instance.
            UserSettings userSettings = CurrentLoggedUser.GetUserSettings();
            cachePath = userSettings.ApplicationCachePath;
            downloadPath = userSettings.ApplicationDownloadPath;

            // A null or empty saved path falls back to the Personal folder, which is the documents
            // folder. The fallback is only shown in the text box and is not stored until Save
            // runs.
            if (!string.IsNullOrEmpty(cachePath))
            {
                CachePathTextBox = cachePath;
            }
            else
            {
                CachePathTextBox = (Environment.GetFolderPath(Environment.SpecialFolder.Personal)).ToString();
            }
            // The download path follows the same rule as the cache path, so each folder falls back
            // on its own.
            if (!string.IsNullOrEmpty(downloadPath))
            {
                DownloadPathTextBox = downloadPath;
            }
            else
            {
                DownloadPathTextBox = (Environment.GetFolderPath(Environment.SpecialFolder.Personal)).ToString();
            }
            // This clears any override cursor still in effect when the view appears, so the view
            // opens with the normal cursor.
            System.Windows.Input.Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Called when [view unloaded].
        /// </summary>
        /// <param name="obj">The object.</param>
        protected override void ViewUnloaded(object obj)
        {
        }

        /// <summary>
        /// Returns the pattern panel type.
        /// </summary>
        /// <returns>The panel type.</returns>
        internal override PanelType ReturnPatternPanelType()
        {
            // The settings view is shown as a side panel.
            return PanelType.Side;
        }

        /// <summary>
        /// Returns the title of the view.
        /// </summary>
        /// <returns></returns>
        internal override string ReturnViewTitle()
        {
            // The title is looked up through the translator, so it follows the current language.
            return LanguageTranslator.Instance["Applications.ApplicationSetting.Settings"];
        }

        #endregion Private Methods
    }
}
