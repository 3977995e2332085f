/*
 * Edits the three email folder paths (archive, cache and download) stored in the current user's
 * settings. The constructor fetches the user and builds the commands. ViewLoaded fills the three
 * text-box properties from that user's settings and falls back to the Documents folder. The
 * folder-picker commands change those properties one at a time. SaveCommand writes all three back
 * into the user's settings and persists the user through the database manager. CurrentLoggedUser
 * is the state every step relies on, so it must be set before the view loads or a save runs.
 */
using MvvmDialogs;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization.Email;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelEmail
{
    internal class EmailGeneralSettingsVM : BaseMvvmViewModel, IEmailGeneralSettingsVM
    {
        #region CONSTRUCTOR

        public EmailGeneralSettingsVM(IApplicationAgent applicationAgent,
                                      IManageObservableObject manageObservableObject,
                                      IManageDatabase managaDatabase,
                                      IManageConfiguration manageConfiguration,
                                      ILog log,
                                      IManageDatabase manageDatabase)
        : base(applicationAgent, manageObservableObject)
        {

            _log = log;
            _manageDatabase = manageDatabase;
            _applicationAgent = applicationAgent;
            _manageConfiguration = manageConfiguration;

            // Each command is built only on the first read of its property. The canExecute
            // delegate always returns true, so the button is always enabled. In MvvmLight the last
            // argument is keepTargetAlive.
            _selectPathToEmailArchivCommand = new Lazy<ICommand>(() => new GalaSoft.MvvmLight.Command.RelayCommand(SelectArchivPathCommandExecute,
                                                        () => true, false));

            _selectCachePathCommand = new Lazy<ICommand>(() => new GalaSoft.MvvmLight.Command.RelayCommand(SelectCachePathCommandExecute,
                                                        () => true, false));

            _selectDownloadPathCommand = new Lazy<ICommand>(() => new GalaSoft.MvvmLight.Command.RelayCommand(SelectDownloadPathCommandExecute,
                                            () => true, false));

            // This uses the MvvmLight overload without canExecute, so the command is always
            // executable; keepTargetAlive is true here.
            _saveCommand = new Lazy<ICommand>(() => new GalaSoft.MvvmLight.Command.RelayCommand(SaveCommandExecute, true));


            IApplicationConfiguration applicationConfiguration = _manageConfiguration.GetConfiguration();
            // Reading .Result blocks the constructor until the async lookup finishes, so
            // CurrentLoggedUser already holds the user when construction returns. A null
            // CurrentUserID makes the int cast throw here.
            CurrentLoggedUser = _manageDatabase.GetUserAsync((int)_applicationAgent.CurrentUserID, false).Result;
        }
        #endregion CONSTRUCTOR


        #region PRIVATE VARIABLES
        private readonly IApplicationAgent _applicationAgent;
        private string _binderPathTextBox;
        private readonly Lazy<ICommand> _saveCommand;
        private string _pathToEmailArchivTextBox;
        private User _currentLoggedUser;
        private string _downloadPathTextBox;
        private string _cachePathTextBox;
        private readonly Lazy<ICommand> _selectPathToEmailArchivCommand;
        private readonly Lazy<ICommand> _selectDownloadPathCommand;
        private readonly IManageConfiguration _manageConfiguration;
        private readonly IManageDatabase _manageDatabase;
        private readonly ILog _log;
        private readonly Lazy<ICommand> _selectCachePathCommand;
        #endregion PRIVATE VARIABLES

        #region PUBLIC VARIABLES

        /// <summary>
        /// The equality guard skips PropertyChanged when the same path is assigned again, for
        /// example when the view and the folder picker set the same folder.
        /// </summary>
        public string CachePathTextBox
        {
            get => _cachePathTextBox;
            set
            {
                if (_cachePathTextBox == value)
                    return;
                _cachePathTextBox = value;
                OnPropertyChanged("CachePathTextBox");
            }
        }
        public string DownloadPathTextBox
        {
            get => _downloadPathTextBox;
            set
            {
                if (_downloadPathTextBox == value)
                    return;
                _downloadPathTextBox = value;
                OnPropertyChanged("DownloadPathTextBox");
            }
        }
        public string PathToEmailArchivTextBox
        {
            get => _pathToEmailArchivTextBox;
            set
            {
                if (_pathToEmailArchivTextBox == value)
                    return;
                _pathToEmailArchivTextBox = value;
                OnPropertyChanged("PathToEmailArchivTextBox");
            }
        }
        /// <summary>
        /// Unlike the path properties, this setter raises PropertyChanged on every assignment, even
        /// for the same instance.
        /// </summary>
        public User CurrentLoggedUser
        {
            get => _currentLoggedUser;
            set
            {
                _currentLoggedUser = value;
                OnPropertyChanged("CurrentLoggedUser");
            }
        }
        #endregion PUBLIC VARIABLES

        #region PUBLIC COMMANDS
        public ICommand SelectPathToEmailArchivCommand
        {
            get { return _selectPathToEmailArchivCommand.Value; }
        }
        public ICommand SelectCachePathCommand
        {
            get { return _selectCachePathCommand.Value; }
        }
        public ICommand SelectDownloadPathCommand
        {
            get { return _selectDownloadPathCommand.Value; }
        }
        public ICommand SaveCommand
        {
            get { return _saveCommand.Value; }
        }
        #endregion PUBLIC COMMANDS

        #region PRIVATE COMMANDS
        /// <summary>
        /// The dialog opens at the current archive path. Only an Ok result replaces it; on cancel
        /// the text box keeps its value. Assigning through the property updates the bound text box.
        /// </summary>
        private void SelectArchivPathCommandExecute()
        {

            CommonOpenFileDialog dialog = new CommonOpenFileDialog();

            dialog.InitialDirectory = PathToEmailArchivTextBox;
            dialog.IsFolderPicker = true;

            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
               PathToEmailArchivTextBox = dialog.FileName;
            }
        }

        /// <summary>
        /// This follows the same pattern as the archive picker but applies to the cache path.
        /// </summary>
        private void SelectCachePathCommandExecute()
        {


            CommonOpenFileDialog dialog = new CommonOpenFileDialog();

            dialog.InitialDirectory = CachePathTextBox;
            dialog.IsFolderPicker = true;

            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                CachePathTextBox = dialog.FileName;

            }

        }

        /// <summary>
        /// This follows the same pattern as the archive picker but applies to the download path.
        /// </summary>
        private void SelectDownloadPathCommandExecute()
        {


            CommonOpenFileDialog dialog = new CommonOpenFileDialog();

            dialog.InitialDirectory = DownloadPathTextBox;
            dialog.IsFolderPicker = true;

            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                DownloadPathTextBox = dialog.FileName;
            }
        }


        /// <summary>
        /// Only this method persists the paths; the pickers and ViewLoaded change the in-memory
        /// properties alone.
        /// </summary>
        private void SaveCommandExecute()
        {
            // The wait cursor stays set until the finally block clears it, whether the save
            // succeeds or throws.
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

            try
            {
                #region Get User Settings from textboxes
                // The settings object is taken from the user, given the three current paths and
                // then handed back by SetUserSettings before UpdateUser runs. Without that order
                // the database would receive the old settings. A null CurrentLoggedUser throws
                // here and ends in the catch block.
                CommonLayout.Models.UserSettings userSettings = CurrentLoggedUser.GetUserSettings();
                userSettings.EmailArchivPath = PathToEmailArchivTextBox;
                userSettings.EmailDownloadPath = DownloadPathTextBox;
                userSettings.EmailCachePath = CachePathTextBox;
                #endregion Get User Settings from textboxes

                #region Update User Settings for File-Functions
                CurrentLoggedUser.SetUserSettings(userSettings);
                _manageDatabase.UpdateUser(CurrentLoggedUser);
                #endregion Update User Settings for File-Functions

                // The success message is logged only after UpdateUser returns without throwing.
                _log.Info(LanguageEmailTranslator.Instance["Email.ThePathToEmailArchivCachePathDownloadPathWasChanged"], isShownInTitlePanel: true);

            }
            catch (Exception e)
            {
                // Any exception, from the settings access or from the database update, produces
                // this one localized error message in the title panel. The exception details are
                // not logged.
                _log.Error(LanguageEmailTranslator.Instance["Email.ThePathToEmailArchivCachePathDownloadPathWasNotChanged"], isShownInTitlePanel: true);
            }
            finally
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
            }



        }
        #endregion PRIVATE COMMANDS

        #region INTERNAL GET
        /// <summary>
        /// This marks the view model as an information panel for the base class.
        /// </summary>
        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.InformationPanel;
        }
        #endregion INTERNAL GET
        #region PROTECTED COMMANDS
      
        protected override void Refresh(RefreshType? refreshType = null)
        {

        }
        /// <summary>
        /// Each path is resolved on its own. If the stored archive path is set but the cache path
        /// is null or empty, the archive box shows the stored value and the cache box shows the
        /// Documents folder. These fallback values are only written to the user if SaveCommand runs
        /// later.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {

            try
            {
                string cachePath = null;
                string emailArchivPath = null;
                string downloadPath = null;



                #region Load User Settings
                // The settings are read from the user fetched in the constructor, not reloaded
                // from the database, so they reflect that user as fetched then.
                CommonLayout.Models.UserSettings userSettings = CurrentLoggedUser.GetUserSettings();

                emailArchivPath = userSettings.EmailArchivPath;
                downloadPath = userSettings.EmailDownloadPath;
                cachePath = userSettings.EmailCachePath;

                #endregion Load User Settings


                if (!string.IsNullOrEmpty(emailArchivPath))
                {
                    PathToEmailArchivTextBox = emailArchivPath;
                }
                else
                {
                    PathToEmailArchivTextBox = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments).ToString();

                }

                if (!string.IsNullOrEmpty(cachePath))
                {
                    CachePathTextBox = cachePath;
                }
                else
                {
                    CachePathTextBox = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments).ToString();

                }

                if (!string.IsNullOrEmpty(downloadPath))
                {
                    DownloadPathTextBox = downloadPath;
                }
                else
                {
                    DownloadPathTextBox = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments).ToString();

                }
            }
            catch (Exception ex)
            {
                // The error text combines the class and method name, a fixed code string and the
                // exception message, so this failure can be told apart in the log.
                _log.Error(nameof(EmailGeneralSettingsVM) + "." + nameof(ViewLoaded) + " 1005202322121215784 " + ex.Message, isShownInTitlePanel: true);
            }
            finally
            {
                // The cursor override is cleared on every path out of the method, including when
                // this method did not set it.
                System.Windows.Input.Mouse.OverrideCursor = null;
            }

        }
        protected override void ViewUnloaded(object obj)
        {

        }
        #endregion PROTECTED COMMANDS

        #region INTERNAL FUNCTIONS
        /// <summary>
        /// The title is looked up through the email translator on every call, so it follows the
        /// current language.
        /// </summary>
        internal override string ReturnViewTitle()
        {
            return LanguageEmailTranslator.Instance["Email.ViewTitle.EmailGeneralSettings"];
        }
        #endregion INTERNAL FUNCTIONS
    }
}
