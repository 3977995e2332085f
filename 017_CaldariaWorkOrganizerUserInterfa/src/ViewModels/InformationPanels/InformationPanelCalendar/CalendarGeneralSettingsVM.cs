/*
 * Edits the current user's calendar download and cache folder paths for an information panel. The
 * constructor loads the user from the database by the application agent's current user ID. When
 * the view loads, the saved paths are copied into bindable text properties, and an empty value
 * falls back to the Personal special folder. Folder-picker commands replace a path only when the
 * dialog is confirmed. The save command writes both paths back into the user's settings and
 * updates the user in the database, logging a localized success or error message.
 */
using GalaSoft.MvvmLight.Command;
using Microsoft.WindowsAPICodePack.Dialogs;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization.Email;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;
using System;
using System.Windows;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelCalendar
{
    ////#####################################################################################################################################################################

    /// <summary>
    /// ViewModel Settings Options View
    /// </summary>
    internal class CalendarGeneralSettingsVM : BaseMvvmViewModel, ICalendarGeneralSettingsVM
    {
        /// <summary>
        /// Supplies CurrentUserID, which the constructor uses to load the user whose settings this
        /// panel edits.
        /// </summary>
        private readonly IApplicationAgent _applicationAgent;

        /// <summary>
        /// Each command is wrapped in Lazy, so its RelayCommand is built the first time its public
        /// property is read, not in the constructor.
        /// </summary>
        private readonly Lazy<ICommand> _saveCommand;

        private string _binderPathTextBox;

        private string _pathToEmailArchivTextBox;

        /// <summary>
        /// The same user instance is used from load to save: ViewLoaded reads its settings,
        /// SaveCommandExecute writes them back, and that instance is what UpdateUser receives.
        /// </summary>
        private User _currentLoggedUser;

        /// <summary>
        /// Bound download folder; ViewLoaded fills it, and typing or the folder picker changes it.
        /// Save persists it as CalendarDownloadPath.
        /// </summary>
        private string _downloadPathTextBox;

        /// <summary>
        /// Bound cache folder; it follows the same lifecycle as the download path and is saved as
        /// CalendarCachePath.
        /// </summary>
        private string _cachePathTextBox;

        private readonly Lazy<ICommand> _selectPathToEmailArchivCommand;

        private readonly Lazy<ICommand> _selectDownloadPathCommand;

        private readonly IManageConfiguration _manageConfiguration;


        /// <summary>
        /// Used both to load the user in the constructor and to persist the changed user on save.
        /// </summary>
        private readonly IManageDatabase _manageDatabase;

        /// <summary>
        /// Receives the localized outcome message of each save attempt.
        /// </summary>
        private readonly ILog _log;

        private readonly Lazy<ICommand> _selectCachePathCommand;

        //#####################################################################################################################################################################

        /// <summary>
        /// Constructor
        /// </summary>
        public CalendarGeneralSettingsVM
             (IApplicationAgent applicationAgent, 
                                IManageObservableObject manageObservableObject,
                                IManageDatabase managaDatabase,
                                IManageConfiguration manageConfiguration,
                                ILog log,
                                IManageDatabase manageDatabase) : base(applicationAgent, manageObservableObject)
        {
            _log = log;
            // The field is set from the last constructor parameter, manageDatabase.
            _manageDatabase = manageDatabase;
            _applicationAgent = applicationAgent;

            _manageConfiguration = manageConfiguration;

            _selectPathToEmailArchivCommand = new Lazy<ICommand>(() => new RelayCommand(SelectArchivPathCommandExecute));
            _selectCachePathCommand = new Lazy<ICommand>(() => new RelayCommand(SelectCachePathCommandExecute));
            _selectDownloadPathCommand = new Lazy<ICommand>(() => new RelayCommand(SelectDownloadPathCommandExecute));
            // The second argument is MvvmLight's keepTargetAlive flag, so the command holds a
            // strong reference to this view model's delegate instead of a weak one.
            _saveCommand = new Lazy<ICommand>(() => new RelayCommand(SaveCommandExecute, true));

            var config = _manageConfiguration.GetConfiguration();



            // CurrentUserID is cast to int before the lookup. Loading the user here means the
            // CurrentLoggedUser setter raises its change notification during construction.
            CurrentLoggedUser = _manageDatabase.GetUser((int)_applicationAgent.CurrentUserID);

        }


        /// <summary>
        /// Cache path TextBox
        /// </summary>
        public string CachePathTextBox
        {
            get { return _cachePathTextBox; }

            set
            {
                // Skipping equal values avoids a PropertyChanged event, and the binding refresh it
                // causes, when the same path is assigned again.
                if (_cachePathTextBox == value)
                {
                    return;
                }

                _cachePathTextBox = value;
                OnPropertyChanged("CachePathTextBox");
            }
        }


        /// <summary>
        /// Download path TextBox
        /// </summary>
        public string DownloadPathTextBox
        {
            get { return _downloadPathTextBox; }

            set
            {
                // The same equality guard applies, so assigning an unchanged download path raises
                // no notification.
                if (_downloadPathTextBox == value)
                {
                    return;
                }

                _downloadPathTextBox = value;
                OnPropertyChanged("DownloadPathTextBox");
            }
        }
        //#####################################################################################################################################################################

        /// <summary>
        /// Path to email archiv TextBox
        /// </summary>
        public string PathToEmailArchivTextBox
        {
            get { return _pathToEmailArchivTextBox; }

            set
            {
                // The same equality guard applies to the archive path.
                if (_pathToEmailArchivTextBox == value)
                {
                    return;
                }

                _pathToEmailArchivTextBox = value;
                OnPropertyChanged("PathToEmailArchivTextBox");
            }
        }

        //#####################################################################################################################################################################

        /// <summary>
        /// CurrentLoggedUser
        /// </summary>
        public User CurrentLoggedUser
        {
            get
            {
                return _currentLoggedUser;
            }

            set
            {
                // Unlike the path properties, this setter has no equality check, so it notifies
                // even when the same user is assigned again.
                _currentLoggedUser = value;
                OnPropertyChanged("CurrentLoggedUser");
            }
        }

        //#####################################################################################################################################################################

        /// <summary>
        /// Select path to email archiv Command
        /// </summary>
        public ICommand SelectPathToEmailArchivCommand
        {
            get
            {
                // The first read creates the RelayCommand, and every later read returns that same
                // instance.
                return _selectPathToEmailArchivCommand.Value;
            }
        }

        public ICommand SelectCachePathCommand
        {
            get
            {
                return _selectCachePathCommand.Value;
            }
        }

        public ICommand SelectDownloadPathCommand
        {
            get
            {
                return _selectDownloadPathCommand.Value;
            }
        }

        /// <summary>
        /// Save Command
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                return _saveCommand.Value;
            }
        }




        //#####################################################################################################################################################################

        /// <summary>
        /// SelectPathToEmailArchiv command execute
        /// </summary>
        private void SelectArchivPathCommandExecute()
        {

        }



        //#####################################################################################################################################################################

        /// <summary>
        /// Select Cache Path command execute
        /// </summary>
        private void SelectCachePathCommandExecute()
        {
            // Opens a folder picker that starts in the current cache path. For example, with
            // CachePathTextBox set to the Personal folder, the dialog opens there.
            CommonOpenFileDialog dialog = new CommonOpenFileDialog();
            dialog.InitialDirectory = CachePathTextBox;
            dialog.IsFolderPicker = true;
            // ShowDialog blocks until the user closes the picker.
            CommonFileDialogResult result = dialog.ShowDialog();
            // Only Ok updates the path. On Cancel, CachePathTextBox keeps its previous value and
            // no change notification is raised.
            if (result == CommonFileDialogResult.Ok)
            {
                CachePathTextBox = dialog.FileName;
            }
        }
        //#####################################################################################################################################################################

        /// <summary>
        /// Select Download Path command execute
        /// </summary>
        private void SelectDownloadPathCommandExecute()
        {
            // Works like the cache picker, but seeds the dialog with and writes to
            // DownloadPathTextBox.
            CommonOpenFileDialog dialog = new CommonOpenFileDialog();
            dialog.InitialDirectory = DownloadPathTextBox;
            dialog.IsFolderPicker = true;
            CommonFileDialogResult result = dialog.ShowDialog();
            if (result == CommonFileDialogResult.Ok)
            {
                DownloadPathTextBox = dialog.FileName;
            }
        }



        //#####################################################################################################################################################################

        /// <summary>
        /// Save settings
        /// </summary>
        private void SaveCommandExecute()
        {
            // The wait cursor covers the database update, and the finally block resets it.
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // The settings are read, both paths are assigned, and they are stored back on the
                // user before UpdateUser runs, so the database update carries the new values.
                var settings = CurrentLoggedUser.GetUserSettings();
                settings.CalendarDownloadPath = DownloadPathTextBox;
                settings.CalendarCachePath = CachePathTextBox;
                CurrentLoggedUser.SetUserSettings(settings);
                _manageDatabase.UpdateUser(CurrentLoggedUser);
                // Reaching this line means the settings write and the database update finished
                // without throwing.
                _log.Info(LanguageEmailTranslator.Instance["Calendar.ThePathToCalendarCachePathDownloadPathWasChanged"], true);
            }
            catch (Exception ex)
            {
                // Any exception thrown by reading the settings, writing them or updating the
                // database ends here and is reported as one localized error message. The paths
                // stay in the text boxes, so the user can try again.
                _log.Error(LanguageEmailTranslator.Instance["Calendar.ThePathToCalendarachePathDownloadPathWasNotChanged"], true);
            }
            finally
            {
                // Clearing OverrideCursor in finally restores the normal cursor whether the save
                // succeeded or failed.
                Mouse.OverrideCursor = null;
            }
        }

        //#####################################################################################################################################################################
        /// <summary>
        /// refresh 
        /// </summary>
        protected override void Refresh(RefreshType? refreshType = null)
        {

        }

        //#####################################################################################################################################################################

        /// <summary>
        /// View was loaded
        /// </summary>
        /// <param name="obj">Parameters</param>
        protected override void ViewLoaded(object obj)
        {
            string cachPath = null;
            string downPath = null;



            // Reads the persisted settings of the user loaded in the constructor, so the text
            // boxes show what was last saved.
            var settings = CurrentLoggedUser.GetUserSettings();




            downPath = settings.CalendarDownloadPath;

            cachPath = settings.CalendarCachePath;

            // A null or empty saved path counts as not set. For example, if CalendarCachePath is
            // "", the text box shows the Personal special folder instead.
            if (!string.IsNullOrEmpty(cachPath))
            {
                CachePathTextBox = cachPath;
            }
            else
            {
                // This default only fills the text box. It is persisted only if the user then runs
                // the save command.
                CachePathTextBox = Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString();
            }

            // Applies the same fallback to the download path, so both boxes always have a folder
            // to seed the pickers with.
            if (!string.IsNullOrEmpty(downPath))
            {
                DownloadPathTextBox = downPath;
            }
            else
            {
                DownloadPathTextBox = Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString();
            }

            // set Cursor to Default
            Mouse.OverrideCursor = null;
        }
        //#####################################################################################################################################################################

        protected override void ViewUnloaded(object obj)
        {

        }

        //#####################################################################################################################################################################

        /// <summary>
        /// Return Pattern Panel Type
        /// </summary>
        /// <returns>PatternPanelType</returns>
        internal override PanelType ReturnPatternPanelType()
        {
            // Marks this view model as an information panel for the base class's panel handling.
            return PanelType.InformationPanel;
        }
        //#####################################################################################################################################################################

        /// <summary>
        /// Returns the View Title
        /// </summary>
        /// <returns>Title</returns>
        internal override string ReturnViewTitle()
        {
            // The title comes from the localized string table, so it follows the current UI
            // language.
            return LanguageEmailTranslator.Instance["Calendar.ViewTitle.CalendarGeneralSettings"];
        }
    }
}
