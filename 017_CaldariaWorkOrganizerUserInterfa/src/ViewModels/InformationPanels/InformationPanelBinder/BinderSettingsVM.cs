/*
 * Backs the settings panel where the logged-in user chooses the Binder cache and download folders.
 * The constructor loads the current user from the database and waits for it. When the view loads,
 * the two path properties are filled from that user's stored settings, with the Documents folder
 * as the fallback when a stored path is empty. Each select command opens a folder picker that
 * starts at the current path and writes the chosen folder back to its property. The save command
 * copies both properties into the user's settings and persists the user, so it depends on
 * CurrentLoggedUser having been loaded by the constructor.
 */
using GalaSoft.MvvmLight.Command;
using Microsoft.WindowsAPICodePack.Dialogs;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBinder;
using System;
using System.Windows;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBinder
{
    /// <summary>
    /// View Model das configurações do Binder
    /// </summary>
    internal class BinderSettingsVM : BaseMvvmViewModel, Interfaces.InformationPanels.InformationPanelBinder.IBinderSettingsVM
    {

        /// <summary>
        /// Supplies CurrentUserID, which the constructor uses once to look up the logged-in user.
        /// </summary>
        private readonly IApplicationAgent _applicationAgent;

        /// <summary>
        /// Each command is wrapped in Lazy, so its RelayCommand is built the first time its
        /// property is read and the same instance is returned after that.
        /// </summary>
        private readonly Lazy<ICommand> _saveCommand;

        private string _binderPathTextBox;

        private string _cachePathTextBox;

        /// <summary>
        /// Set in the constructor. ViewLoaded and SaveCommandExecute both go through its
        /// GetUserSettings/SetUserSettings pair.
        /// </summary>
        private User _currentLoggedUser;

        private string _downloadPathTextBox;

        private readonly Lazy<ICommand> _selectCachePathCommand;

        private readonly Lazy<ICommand> _selectDownloadPathCommand;

        private readonly IManageConfiguration _manageConfiguration;

        private readonly IManageDatabase _manageDatabase;

        /// <summary>
        /// Receives the success or failure message of a save.
        /// </summary>
        private readonly ILog _log;

        /// <summary>
        /// Contrutor padrão
        /// </summary>
        public BinderSettingsVM(IApplicationAgent applicationAgent,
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

            // The can-execute predicate always returns true, so the picker command is always
            // enabled.
            _selectCachePathCommand = new Lazy<ICommand>(() => new RelayCommand(
                () => SelectCachePathCommandExecute(),
                () => true));

            _selectDownloadPathCommand = new Lazy<ICommand>(() => new RelayCommand(
                () => SelectDownloadPathCommandExecute(),
                () => true));

            // No predicate is passed, so save is always enabled. In MvvmLight the boolean argument
            // is keepTargetAlive, which makes the command hold a strong reference to the execute
            // delegate's target.
            _saveCommand = new Lazy<ICommand>(() => new RelayCommand(
                () => SaveCommandExecute(),
                true));

            IApplicationConfiguration obj = _manageConfiguration.GetConfiguration();

            // .Result blocks the constructor until the user is fetched, so CurrentLoggedUser is
            // set before the view can load or save.
            CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;
        }
 
        /// <summary>
        /// Caminho
        /// </summary>
        public string CachePathTextBox
        {
            get
            {
                return _cachePathTextBox;
            }
            set
            {
                // Returning early when the value is unchanged avoids sending a redundant
                // PropertyChanged notification to the bound text box.
                if (_cachePathTextBox == value)
                    return;

                _cachePathTextBox = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Caminho
        /// </summary>
        public string DownloadPathTextBox
        {
            get
            {
                return _downloadPathTextBox;
            }
            set
            {
                if (_downloadPathTextBox == value)
                    return;

                _downloadPathTextBox = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Usuário logado
        /// </summary>
        public User CurrentLoggedUser
        {
            get { return _currentLoggedUser; }
            set
            {
                // Unlike the path setters, this raises PropertyChanged on every assignment, even
                // when the same user is assigned again.
                _currentLoggedUser = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Comando para selecionar o caminho do cache
        /// </summary>
        public ICommand SelectCachePathCommand
        {
            get { return _selectCachePathCommand.Value; }
        }

        /// <summary>
        /// Comando para selecionar o caminho de download
        /// </summary>
        public ICommand SelectDownloadPathCommand
        {
            get { return _selectDownloadPathCommand.Value; }
        }

        /// <summary>
        /// Comando para salvar
        /// </summary>
        public ICommand SaveCommand
        {
            get { return _saveCommand.Value; }
        }

        /// <summary>
        /// Comando de execução de seleção do caminho do cache
        /// </summary>
        private void SelectCachePathCommandExecute()
        {
            var dialog = new CommonOpenFileDialog();
            // Starts the picker at the path currently shown. IsFolderPicker makes it return a
            // folder instead of a file.
            dialog.InitialDirectory = CachePathTextBox;
            dialog.IsFolderPicker = true;

            // Only an OK result updates the path; cancelling leaves CachePathTextBox unchanged.
            // With a folder picker, FileName holds the selected folder's path.
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                CachePathTextBox = dialog.FileName;
            }
        }

        /// <summary>
        /// Comando de execução de seleção do caminho de download
        /// </summary>
        private void SelectDownloadPathCommandExecute()
        {
            var dialog = new CommonOpenFileDialog();
            dialog.InitialDirectory = DownloadPathTextBox;
            dialog.IsFolderPicker = true;

            // Follows the same flow as the cache picker, applied to DownloadPathTextBox.
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                DownloadPathTextBox = dialog.FileName;
            }
        }

        /// <summary>
        /// Comando de execução de salvar as configurações
        /// </summary>
        private void SaveCommandExecute()
        {
            // The wait cursor stays on for the whole save. The finally block restores the cursor
            // whether the update succeeds or throws.
            Mouse.OverrideCursor = Cursors.Wait;

            try
            {
                // The settings are read, changed and written back as one object. The two Binder
                // paths replace their old values, and every other setting goes back as it was
                // read.
                UserSettings userSettings = CurrentLoggedUser.GetUserSettings();
                userSettings.BinderCachePath = CachePathTextBox;
                userSettings.BinderDownloadPath = DownloadPathTextBox;

                CurrentLoggedUser.SetUserSettings(userSettings);
                // This database update is what makes the new paths persist; before it, the change
                // exists only in the in-memory user.
                _manageDatabase.UpdateUser(CurrentLoggedUser);

                _log.Info(LanguageTranslator.Instance["SettingsBinder.TheCachePathWasChanged"], true);
            }
            catch (Exception)
            {
                // Any exception from reading settings or updating the user ends up here. A failed
                // save therefore only logs an error and leaves the panel usable.
                _log.Error(LanguageTranslator.Instance["SettingsBinder.TheCachePathWasNotChanged"], true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Atualiza o observador do objeto (obrigatorio)
        /// </summary>
        /// <param name="refreshType"></param>
        protected override void Refresh(RefreshType? refreshType = null)
        {
            
        }

        /// <summary>
        /// Evento carrregou a página
        /// </summary>
        /// <param name="obj"></param>
        protected override void ViewLoaded(object obj)
        {
            try
            {
                string savedCachePath = null;
                string downloadCachePath = null;

                // If the settings cannot be read, the catch below swallows the exception and both
                // text boxes keep their earlier values, which are null on a first load.
                UserSettings userSettings = CurrentLoggedUser.GetUserSettings();
                savedCachePath = userSettings.BinderCachePath;
                downloadCachePath = userSettings.BinderDownloadPath;

                // IsNullOrEmpty treats an empty stored path the same as null. For example, a
                // BinderCachePath of "" makes the text box show the Documents folder from
                // SpecialFolder.Personal instead.
                if (!string.IsNullOrEmpty(savedCachePath))
                {
                    CachePathTextBox = savedCachePath;

                }
                else
                {
                    CachePathTextBox = Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString();
                }

                if (!string.IsNullOrEmpty(downloadCachePath))
                {
                    DownloadPathTextBox = downloadCachePath;
                }
                else
                {
                    DownloadPathTextBox = Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString();
                }

            }
            catch (Exception)
            {
                //NÃO LOGAR
            }
            finally
            {
                // Clears any cursor override, including a wait cursor, once loading ends.
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Evento descarregou a página
        /// </summary>
        /// <param name="obj"></param>
        protected override void ViewUnloaded(object obj)
        {
            
        }

        /// <summary>
        /// Retorna o tipo de panel
        /// </summary>
        /// <returns></returns>
        internal override PanelType ReturnPatternPanelType()
        {
            // Tells the base class that this view model is shown as an information panel.
            return PanelType.InformationPanel;
        }

        /// <summary>
        /// Retorna o título da view
        /// </summary>
        /// <returns></returns>
        internal override string ReturnViewTitle()
        {
            // The title is looked up by key in the LanguageTranslator table and is not hard-coded.
            return LanguageTranslator.Instance["News.ViewTitle.NaviagtionPanelBinderSettings"];
        }
    }

}
