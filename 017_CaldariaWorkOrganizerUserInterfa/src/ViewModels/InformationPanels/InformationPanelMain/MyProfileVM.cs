/*
 * Backs a profile editing panel for the signed-in user. The constructor loads that user's database
 * record, and the language and country choices are filled from the helper's country-to-culture
 * map. ViewLoaded copies the record into bindable properties and attaches the BackgroundWorker
 * handlers, which ViewUnloaded detaches again. The picture and avatar commands keep a chosen file
 * only if it decodes and fits a pixel bound. Saving runs on the worker: it copies the chosen
 * images into the user image folder under new names, writes the edited fields and settings back
 * through the database interface, then steps the progress bar.
 */
using GalaSoft.MvvmLight.Command;
using Microsoft.Win32;
using MvvmDialogs.FrameworkDialogs.OpenFile;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.Common.OperationHelper.Types;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMain;
using Caldaria.WorkOrganizer.UserInterface.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Colors = Caldaria.WorkOrganizer.Common.Enums.CountryType;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelMain
{
    /// <summary>
    /// OnPropertyChanged and the ViewLoaded, ViewUnloaded, Refresh and pattern hooks come from
    /// BaseMvvmViewModel; the view sees this class through IMyProfileVM.
    /// </summary>
    internal class MyProfileVM : BaseMvvmViewModel, IMyProfileVM
    {
        #region private Fields

        /// <summary>
        /// Set from the managaDatabase argument; _manageDatabase below is given the same argument,
        /// so both fields refer to one instance.
        /// </summary>
        private readonly IManageDatabase _managaDatabase;
        private readonly IApplicationAgent _applicationAgent;
        /// <summary>
        /// Display copy of the record, built by GetCurrentUser; the edits themselves go through the
        /// separate bindable properties.
        /// </summary>
        private User _currentUser;
        private GenderType _gender;
        /// <summary>
        /// Placeholder until GetCurrentUser puts in the stored date, or today's date when none is
        /// stored.
        /// </summary>
        private DateTime _birthday = DateTime.Now;
        private bool _showMyBirthdayDateAnother;
        private string _description;
        private readonly Lazy<ICommand> _saveCommand;
        /// <summary>
        /// A single worker serves every save; SaveCommandExecute checks IsBusy so that a running
        /// save is never started a second time.
        /// </summary>
        private BackgroundWorker _backgroundWorker;
        /// <summary>
        /// Loaded once in the constructor and changed in place by each save, so a later save starts
        /// from the values the earlier one wrote.
        /// </summary>
        private CommonLayout.Database.Models.User _currentUserFromDatabase;
        private double _progressBarValue;
        private bool _isProgressBarVisible;
        /// <summary>
        /// Paths picked in the file dialogs; an empty or null value means the save copies no new
        /// image.
        /// </summary>
        private string _userPicturePathTextBox;
        private string _avatarPathTextBox;
        /// <summary>
        /// Display paths: either a file in the user image folder or the embedded default image URI
        /// that GetCurrentUser falls back to.
        /// </summary>
        private string _userImagePath;
        private string _avatarPath;
        private bool _isScienceTitleAvailable;
        private ObservableCollection<EnumEnumerationMember> _countries = new ObservableCollection<EnumEnumerationMember>();
        private ObservableCollection<EnumEnumerationMember> _genders;
        private readonly Lazy<ICommand> _selectUserPicturePathCommand;
        private readonly Lazy<ICommand> _selectAvatarPicturePathCommand;
        private readonly IManageConfiguration _manageConfiguration;
        private readonly ILog _log;
        /// <summary>
        /// Keyed by the culture string from Common.Helper.CountryCultureInfo, with the CountryType
        /// value stored as the object.
        /// </summary>
        private Dictionary<string, object> _languages;
        /// <summary>
        /// Same shape as Languages; the save turns each value back into a CountryType for the user
        /// settings.
        /// </summary>
        private Dictionary<string, object> _selectedLanguages;
        /// <summary>
        /// Null means no country, which matches the first Countries entry, whose Value is null.
        /// </summary>
        private Colors? _selectedCountry;
        private string _represent;
        private readonly IManageDatabase _manageDatabase;
        #endregion private Fields

        #region Konstructors
        /// <summary>
        /// Loads the record synchronously by blocking on GetUserAsync(...).Result.
        /// CurrentUserID.Value throws when there is no current user ID. Both Initialize methods
        /// catch and log their own errors, and the outer catch swallows anything still left.
        /// </summary>
        public MyProfileVM(

            IApplicationAgent applicationAgent,
            IManageObservableObject manageObservableObject,
            IManageDatabase managaDatabase,
            IManageConfiguration manageConfiguration,
            ILog log,
            IManageDatabase manageDatabase)
            : base(applicationAgent, manageObservableObject)
        {
            _log = log;
            _backgroundWorker = new BackgroundWorker();
            _managaDatabase = managaDatabase;
            _applicationAgent = applicationAgent;
            _selectUserPicturePathCommand = new Lazy<ICommand>(() => new RelayCommand(SelectUserPictureCommandExecute, () => true));
            _selectAvatarPicturePathCommand = new Lazy<ICommand>(() => new RelayCommand(SelectAvatarPictureCommandExecute, () => true));
            _saveCommand = new Lazy<ICommand>(() => new RelayCommand(SaveCommandExecute, !_backgroundWorker.IsBusy));
            _manageConfiguration = manageConfiguration;
            this._manageDatabase = managaDatabase;
            // Must run before InitializeLanguages and InitializeCountries, because both read the
            // saved settings from this record.
            _currentUserFromDatabase = _managaDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value).Result;
            try
            {
                InitializeLanguages();
                InitializeCountries();
            }
            catch
            {

            }

        }
        #endregion Konstructors

        #region private Methods
        /// <summary>
        /// Inverts the country-to-culture map so that each culture string appears once. When two
        /// countries share a string, only the first one met is kept. Saved languages are then
        /// looked up through the same map, so their keys match the entries in Languages.
        /// </summary>
        private void InitializeLanguages()
        {
            try
            {
                foreach (KeyValuePair<Colors, string> item in Common.Helper.CountryCultureInfo)
                {
                    if (!Languages.ContainsKey(item.Value)) Languages.Add(item.Value, item.Key);
                }
                OnPropertyChanged(nameof(Languages));
                UserSettings settings = _currentUserFromDatabase.GetUserSettings();
                if (settings.Languages != null && settings.Languages.Count > 0)
                {
                    foreach (Colors color in settings.Languages)
                    {
                        // The map indexer throws for a saved language that is missing from
                        // CountryCultureInfo; the catch below logs it, and later saved languages
                        // are not added.
                        if (!SelectedLanguages.ContainsKey(Common.Helper.CountryCultureInfo[color])) SelectedLanguages.Add(Common.Helper.CountryCultureInfo[color], color);
                    }
                }
                OnPropertyChanged(nameof(SelectedLanguages));
            }
            catch (System.Exception)
            {
                _log.Error(LanguageTranslator.Instance["MyProfile.Notofication.ErrorUponInitializingLanguages"], true);
            }
        }

        /// <summary>
        /// Builds the country choices: a leading entry with a null Value, then one entry per map
        /// pair whose description is the culture string plus a space. It then selects the saved
        /// country, so the list must be filled before SelectedCountry is set.
        /// </summary>
        private void InitializeCountries()
        {
            try
            {
                Countries.Clear();
                EnumEnumerationMember enumEnumerationMember = new EnumEnumerationMember();
                enumEnumerationMember.Description = "000";
                enumEnumerationMember.ID = 111;
                enumEnumerationMember.Value = null;

                Countries.Add(enumEnumerationMember);

                foreach (KeyValuePair<Colors, string> item in Common.Helper.CountryCultureInfo)
                {
                    EnumEnumerationMember enumEnumerationItem = new EnumEnumerationMember();
                    enumEnumerationItem.Description = item.Value + " ";
                    enumEnumerationItem.ID = 111;
                    enumEnumerationItem.Value = item.Key;
                    if (!Countries.Contains(enumEnumerationItem))
                    {
                        Countries.Add(enumEnumerationItem);
                    }
                }

                OnPropertyChanged(nameof(Languages));
                UserSettings settings = _currentUserFromDatabase.GetUserSettings();
                SelectedCountry = settings.Country;
                OnPropertyChanged(nameof(SelectedCountry));
            }
            catch (System.Exception)
            {
                _log.Error(LanguageTranslator.Instance["MyProfile.Notofication.ErrorUponInitializingCountries"], true);
            }
        }

        /// <summary>
        /// Same flow as SelectUserPictureCommandExecute, but the avatar bound checked by
        /// ValidateAvatarSize is smaller.
        /// </summary>
        private void SelectAvatarPictureCommandExecute()
        {
            OpenFileDialog dlg = new OpenFileDialog() { DefaultExt = ".png", Filter = "All supported graphics|*.jpg;*.jpeg;*.png|JPEG (*.jpg;*.jpeg)|*.jpg;*.jpeg|Portable Network Graphic (*.png)|*.png" };
            // With one argument Path.Combine returns that path unchanged. GetDirectoryName drops
            // its last segment, so a path without a trailing separator opens the dialog in the
            // parent of the executing directory. A null result becomes an empty string.
            dlg.InitialDirectory = Path.GetDirectoryName(Path.Combine(_applicationAgent.CurrentExecutingDirectory)) ?? "";
            // ShowDialog returns bool?, so both a cancel and a null result skip the selection.
            if (dlg.ShowDialog() == true)
            {
                // On failure the validator clears AvatarPathTextBox, so a rejected pick also
                // throws away an earlier accepted one.
                if (ValidateAvatarSize(dlg.FileName))
                {
                    AvatarPathTextBox = dlg.FileName;
                }
            }
        }

        private void SelectUserPictureCommandExecute()
        {
            OpenFileDialog dlg = new OpenFileDialog() { DefaultExt = ".png", Filter = "All supported graphics|*.jpg;*.jpeg;*.png|JPEG (*.jpg;*.jpeg)|*.jpg;*.jpeg|Portable Network Graphic (*.png)|*.png" };
            dlg.InitialDirectory = Path.GetDirectoryName(Path.Combine(_applicationAgent.CurrentExecutingDirectory)) ?? "";
            if (dlg.ShowDialog() == true)
            {
                if (ValidateUserPictureSize(dlg.FileName))
                {
                    UserPicturePathTextBox = dlg.FileName;
                }
            }
        }

        /// <summary>
        /// Accepts a file only if it exists, decodes as a bitmap and is at most 777 pixels in each
        /// dimension. Every failure empties UserPicturePathTextBox and logs a localized message
        /// before returning false.
        /// </summary>
        private bool ValidateUserPictureSize(string absolutePathToUserPicture)
        {
            if (File.Exists(absolutePathToUserPicture))
            {
                // EndInit is where the file is read and decoded, so unreadable content fails there
                // and not at UriSource.
                var bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.UriSource = new Uri(absolutePathToUserPicture ?? "");
                try
                {
                    bitmapImage.EndInit();
                }
                catch (System.Exception ex)
                {
                    // A file that is not a decodable image is refused like a too large one.
                    UserPicturePathTextBox = string.Empty;
                    _log.Error(ex.Message, true);
                    return false;
                }

                // Both bounds are inclusive: 777x777 passes, while 800x600 fails because its width
                // of 800 is over 777. The non-short-circuit & gives the same result as &&.
                if (bitmapImage.PixelHeight <= 777 & bitmapImage.PixelWidth <= 777)
                {
                    return true;
                }
                else
                {
                    UserPicturePathTextBox = string.Empty;
                    // The localized message takes the limits as four format arguments.
                    _log.Error(string.Format(LanguageTranslator.Instance["MyProfile.Notofication.PictureHeightMustBeSmallerEqualThan777pxAnWidthSmallerEqualThan777pxBestResult777x777"], 777, 777, 777, 777), true);
                }
            }
            else
            {
                UserPicturePathTextBox = string.Empty;
                _log.Error(LanguageTranslator.Instance["MyProfile.Notofication.PathToUserImageIsEmptyOrNotExist"], true);
            }
            return false;
        }

        /// <summary>
        /// Same checks as ValidateUserPictureSize with a 333-pixel bound: 333x200 passes and
        /// 334x334 fails. A failure empties AvatarPathTextBox.
        /// </summary>
        private bool ValidateAvatarSize(string absolutePathToUserPicture)
        {
            if (File.Exists(absolutePathToUserPicture))
            {
                var bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.UriSource = new Uri(absolutePathToUserPicture ?? "");
                try
                {
                    bitmapImage.EndInit();
                }
                catch (System.Exception ex)
                {
                    AvatarPathTextBox = string.Empty;
                    _log.Error(ex.Message, true);
                    return false;
                }

                if (bitmapImage.PixelHeight <= 333 & bitmapImage.PixelWidth <= 333)
                {
                    return true;
                }
                else
                {
                    AvatarPathTextBox = string.Empty;
                    // Uses the picture-size message key, filled with the 333 limits in place of
                    // 777.
                    _log.Error(string.Format(LanguageTranslator.Instance["MyProfile.Notofication.PictureHeightMustBeSmallerEqualThan777pxAnWidthSmallerEqualThan777pxBestResult777x777"], 333, 333, 333, 333), true);
                }
            }
            else
            {
                AvatarPathTextBox = string.Empty;
                _log.Error(LanguageTranslator.Instance["MyProfile.Notofication.PathToAvatarIsEmptyOrNotExist"], true);
            }
            return false;
        }
        /// <summary>
        /// Returning while the worker is busy ignores a click made during a save. RunWorkerAsync
        /// would otherwise throw InvalidOperationException. The wait cursor set here is cleared in
        /// _backgroundWorker_RunWorkerCompleted.
        /// </summary>
        private void SaveCommandExecute()
        {
            if (_backgroundWorker.IsBusy)
            {

                return;
            }

            // The bar starts at 35, and DoWork's progress reports then move it from 45 to 95.
            ProgressBarValue = 35.0;
            IsProgressBarVisible = true;

            Mouse.OverrideCursor = Cursors.Wait;
            _backgroundWorker.RunWorkerAsync();
        }
        #endregion private Methods

        /// <summary>
        /// Runs on a worker thread. Images are copied first, so their new file names can be put
        /// into the record before UpdateUser writes it.
        /// </summary>
        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                try
                {

                    #region Save User Picture in Data Directory
                    if (!string.IsNullOrEmpty(this.UserPicturePathTextBox))
                    {
                        double test;
                        // Resolves the folder the same way GetCurrentUser does: a relative result
                        // of PathToUserImages is taken from the executing directory. The folder is
                        // created if it is missing.
                        string userImageDirectory = _applicationAgent.PathToUserImages(_manageConfiguration.PathToDatabase);
                        if (!Path.IsPathRooted(userImageDirectory))
                        {
                            userImageDirectory = Path.GetFullPath(Path.Combine(_applicationAgent.CurrentExecutingDirectory, userImageDirectory));
                        }
                        if (!Directory.Exists(userImageDirectory))
                        {
                            Directory.CreateDirectory(userImageDirectory);
                        }

                        string imageExtension = Path.GetExtension(this.UserPicturePathTextBox);
                        // A GUID file name keeps copies in the shared folder from overwriting each
                        // other, and the original extension is kept. Only the file name goes to
                        // the database, and GetCurrentUser rebuilds the full path from the folder.
                        string newImageName = string.Format("{0}{1}", Guid.NewGuid(), imageExtension);

                        string destinationFile = Path.Combine(userImageDirectory, newImageName ?? "");
                        Dictionary<string, string> copyFileLists = new Dictionary<string, string>() { { this.UserPicturePathTextBox, destinationFile } };
                        // Blocks on the copy task with Wait(). The progress callback only stores
                        // into the local variable test.
                        CommonHelper.CopyFiles(copyFileLists, (prog) => { test = prog; }).Wait();
                        // Points the displayed picture at the copied file, so the view shows the
                        // new image without reloading.
                        this.UserImagePath = destinationFile ?? "";

                        _currentUserFromDatabase.PathToImage = newImageName;
                    }
                    #endregion Save User Picture in Data Directory

                    #region Save User Avatar in Data Directory
                    // Avatars go to the same folder as user pictures and follow the same naming
                    // rule.
                    if (!string.IsNullOrEmpty(this.AvatarPathTextBox))
                    {
                        double test;
                        string avatarDirectory = _applicationAgent.PathToUserImages(_manageConfiguration.PathToDatabase);
                        if (!Path.IsPathRooted(avatarDirectory))
                        {
                            avatarDirectory = Path.GetFullPath(Path.Combine(_applicationAgent.CurrentExecutingDirectory, avatarDirectory));
                        }
                        if (!Directory.Exists(avatarDirectory))
                        {
                            Directory.CreateDirectory(avatarDirectory);
                        }

                        string imageExtension = Path.GetExtension(this.AvatarPathTextBox);
                        string newImageName = string.Format("{0}{1}", Guid.NewGuid(), imageExtension);

                        string destinationFile = Path.Combine(avatarDirectory, newImageName ?? "");
                        Dictionary<string, string> copyFileLists = new Dictionary<string, string>() { { this.AvatarPathTextBox, destinationFile } };
                        CommonHelper.CopyFiles(copyFileLists, (prog) => { test = prog; }).Wait();
                        this.AvatarPath = destinationFile ?? "";

                        _currentUserFromDatabase.PathToAvatar = newImageName;
                    }
                    #endregion Save User Avatar in Data Directory


                    #region Prepare Data to Set in Database
                    // Takes the edited values from the bound properties into the record that was
                    // loaded in the constructor.
                    _currentUserFromDatabase.Gender = Gender;
                    _currentUserFromDatabase.BirthadayDate = Birthday;
                    _currentUserFromDatabase.InformaAboutMyBirthday = ShowMyBirthdayDateAnother;
                    _currentUserFromDatabase.Description = Description;
                    _currentUserFromDatabase.Represent = Represent;

                    UserSettings userSettings = _currentUserFromDatabase.GetUserSettings();
                    // The saved language list is replaced, not merged. An empty selection
                    // therefore saves no languages, and duplicate enum values are added only once.
                    userSettings.Languages.Clear();
                    if (SelectedLanguages != null && SelectedLanguages.Count > 0)
                    {
                        foreach (KeyValuePair<string, object> item in SelectedLanguages)
                        {
                            var color = Helper.CastToEnum<Colors>(item.Value);
                            if (!userSettings.Languages.Contains(color)) userSettings.Languages.Add(color);
                        }
                    }
                    // Country and languages are stored through SetUserSettings. UpdateUser then
                    // writes the remaining record fields.
                    userSettings.Country = SelectedCountry;
                    _manageDatabase.SetUserSettings(_currentUserFromDatabase.ID, userSettings);

                    _managaDatabase.UpdateUser(_currentUserFromDatabase);

                    // Sends the success message to the UI thread through the dispatcher at
                    // Background priority.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                _log.Info(LanguageTranslator.Instance["MyProfile.Notofication.YourProfileWasUpdated"], true);
                            }), System.Windows.Threading.DispatcherPriority.Background);

                    #endregion Prepare Data to Set in Database
                    // These steps run after the data is already saved: 400 ms plus six waits of
                    // 300 ms, about 2.2 seconds in all, reporting 45 to 95 in steps of 10.
                    // BackgroundWorker raises ProgressChanged on the context that started it.
                    Thread.Sleep(400);
                    (sender as BackgroundWorker).ReportProgress(45);
                    Thread.Sleep(300);
                    (sender as BackgroundWorker).ReportProgress(55);
                    Thread.Sleep(300);
                    (sender as BackgroundWorker).ReportProgress(65);
                    Thread.Sleep(300);
                    (sender as BackgroundWorker).ReportProgress(75);
                    Thread.Sleep(300);
                    (sender as BackgroundWorker).ReportProgress(85);
                    Thread.Sleep(300);
                    (sender as BackgroundWorker).ReportProgress(95);
                    Thread.Sleep(300);


                }
                catch (System.Exception ex)
                {

                    // An error in any step is logged on the UI thread. Files copied before the
                    // failure stay in the image folder.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                _log.Error(LanguageTranslator.Instance["Common.ERROR:"], ex, true);
                            }), System.Windows.Threading.DispatcherPriority.Background);
                }
            }
            finally
            {
                // Runs on success and on error, so the bar is always hidden when the work ends,
                // without ever reaching 100.
                IsProgressBarVisible = false;
            }
        }

        /// <summary>
        /// Left empty, so refresh requests leave the panel's state as it is.
        /// </summary>
        protected override void Refresh(RefreshType? refreshType = null)
        {

        }

        #region Overrides
        /// <summary>
        /// Fills CurrentUser and the editable properties from the record, then wires the worker.
        /// WorkerReportsProgress must be true, or ReportProgress in DoWork throws.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {
            try
            {
                CurrentUser = GetCurrentUser(_currentUserFromDatabase);
                _backgroundWorker.WorkerReportsProgress = true;
                _backgroundWorker.DoWork += BackgroundWorker_DoWork;
                _backgroundWorker.ProgressChanged += BackgroundWorker_ProgressChanged;
                _backgroundWorker.RunWorkerCompleted += _backgroundWorker_RunWorkerCompleted;

            }
            catch (System.Exception ex)
            {
                _log.Error("MyProfileVM.ViewLoaded 100520232042 " + ex.Message, true);
            }
        }

        /// <summary>
        /// Detaches the handlers attached in ViewLoaded; any exception from this is ignored.
        /// </summary>
        protected override void ViewUnloaded(object obj)
        {
            try
            {
                _backgroundWorker.DoWork -= BackgroundWorker_DoWork;
                _backgroundWorker.ProgressChanged -= BackgroundWorker_ProgressChanged;
                _backgroundWorker.RunWorkerCompleted -= _backgroundWorker_RunWorkerCompleted;

            }
            catch { }
        }

        #endregion Overrides
        #region  Event Handlers

        /// <summary>
        /// DoWork catches its own errors, so this handler runs after both successful and failed
        /// saves and always restores the cursor.
        /// </summary>
        private void _backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Mouse.OverrideCursor = null;
        }

        private void BackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ProgressBarValue = e.ProgressPercentage;
        }



        #endregion Event Handlers

        #region public Properties
        /// <summary>
        /// Like most setters here, it returns when the value is unchanged, so no redundant
        /// PropertyChanged is raised.
        /// </summary>
        public bool ShowMyBirthdayDateAnother
        {
            get => _showMyBirthdayDateAnother; set
            {
                if (value == _showMyBirthdayDateAnother) return;
                _showMyBirthdayDateAnother = value;
                OnPropertyChanged(nameof(ShowMyBirthdayDateAnother));
            }
        }

        /// <summary>
        /// Created on first read, so it is never null. The setter notifies even when the same
        /// instance is assigned.
        /// </summary>
        public Dictionary<string, object> SelectedLanguages
        {
            get
            {
                if (_selectedLanguages == null)
                {
                    _selectedLanguages = new Dictionary<string, object>();
                }
                return _selectedLanguages;
            }
            set
            {
                _selectedLanguages = value;
                OnPropertyChanged(nameof(SelectedLanguages));
            }
        }

        /// <summary>
        /// Notifies on every set, with no equality check.
        /// </summary>
        public Colors? SelectedCountry
        {
            get => _selectedCountry;
            set
            {

                _selectedCountry = value;
                OnPropertyChanged(nameof(SelectedCountry));
            }
        }

        public Dictionary<string, object> Languages
        {
            get
            {
                if (_languages == null)
                {
                    _languages = new Dictionary<string, object>();
                }
                return _languages;
            }
            set
            {
                if (_languages == value) return;
                _languages = value;
                OnPropertyChanged(nameof(Languages));
            }
        }

        /// <summary>
        /// Each read builds a new collection sorted by Description and stores it back in the field.
        /// Items added through the returned instance are therefore kept for the next read.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> Countries
        {
            get
            {
                if (_countries == null)
                {
                    _countries = new ObservableCollection<EnumEnumerationMember>();
                }
                _countries = new ObservableCollection<EnumEnumerationMember>(_countries.OrderBy(x => x.Description));
                return _countries;
            }
        }

        public string UserPicturePathTextBox
        {
            get { return _userPicturePathTextBox; }
            set
            {
                if (_userPicturePathTextBox == value) return;
                _userPicturePathTextBox = value;
                OnPropertyChanged(nameof(UserPicturePathTextBox));
            }
        }

        public string AvatarPathTextBox
        {
            get { return _avatarPathTextBox; }
            set
            {
                if (_avatarPathTextBox == value) return;
                _avatarPathTextBox = value;
                OnPropertyChanged(nameof(AvatarPathTextBox));
            }
        }

        public DateTime Birthday
        {
            get => _birthday;
            set
            {
                if (value == _birthday) return;
                _birthday = value;
                OnPropertyChanged(nameof(Birthday));
            }
        }

        public GenderType Gender
        {
            get => _gender;
            set
            {
                if (value == _gender) return;
                _gender = value;
                OnPropertyChanged(nameof(Gender));
            }
        }

        public string Description
        {
            get => _description;
            set
            {
                if (value == _description) return;
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        public bool IsScienceTitleAvailable { get => _isScienceTitleAvailable; set { if (value == _isScienceTitleAvailable) return; _isScienceTitleAvailable = value; OnPropertyChanged(nameof(IsScienceTitleAvailable)); } }

        /// <summary>
        /// Built once, on first read, from the GenderType values returned by
        /// Common.Helper.GetEnumValues.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> Genders
        {
            get
            {
                if (_genders == null)
                {
                    _genders = new ObservableCollection<EnumEnumerationMember>();

                    _genders = new ObservableCollection<EnumEnumerationMember>(Common.Helper.GetEnumValues(typeof(GenderType), false));
                }
                return _genders;
            }
        }
        #endregion public Properties

        #region private Methods
        /// <summary>
        /// Copies the record into a new display User and sets the editable properties to match. A
        /// birthday of DateTime.MinValue is shown as today's date. Saving then writes that date
        /// back, because Birthday is copied into the record during the save.
        /// </summary>
        private User GetCurrentUser(CommonLayout.Database.Models.User user)
        {
            User currentUSer = new User();

            currentUSer.ScienceTitle = user.ScienceTitle?.Trim();
            // The title is trimmed first, so a title of only spaces becomes empty and
            // IsScienceTitleAvailable is false.
            this.IsScienceTitleAvailable = string.IsNullOrEmpty(currentUSer.ScienceTitle) ? false : true;
            currentUSer.FirstName = user.FirstName;
            currentUSer.LastName = user.LastName;
            currentUSer.Email = user.Email;
            currentUSer.PhoneNumberOffice = user.PhoneNumberOffice;
            currentUSer.PhoneNumberMobile = user.PhoneNumberMobile;
            currentUSer.Role = user.RoleInTeam;
            currentUSer.Room = user.Room;
            currentUSer.Gender = user.Gender;
            this.Gender = user.Gender;
            currentUSer.BirthadayDate = user.BirthadayDate == DateTime.MinValue ? DateTime.Now : user.BirthadayDate;
            this.Birthday = user.BirthadayDate == DateTime.MinValue ? DateTime.Now : user.BirthadayDate;
            currentUSer.InformaAboutMyBirthday = user.InformaAboutMyBirthday;
            this.ShowMyBirthdayDateAnother = user.InformaAboutMyBirthday;


            currentUSer.Description = user.Description;
            this.Description = user.Description;
            this.Represent = user.Represent;

            // Same folder resolution as the save. A null result from PathToUserImages becomes an
            // empty string, which is not rooted and so resolves to the executing directory.
            string pathToNetwordFolder = _applicationAgent.PathToUserImages(_manageConfiguration.PathToDatabase) ?? "";
            if (!Path.IsPathRooted(pathToNetwordFolder))
            {
                pathToNetwordFolder = Path.GetFullPath(Path.Combine(_applicationAgent.CurrentExecutingDirectory, pathToNetwordFolder));
            }

            // An empty stored name falls back to default_user_image.png in the folder. If that
            // file is missing as well, the embedded pack URI is used.
            this.UserImagePath = !string.IsNullOrEmpty(user.PathToImage) ? Path.Combine(pathToNetwordFolder, user.PathToImage ?? "") : Path.Combine(pathToNetwordFolder, "default_user_image.png");
            if (!File.Exists(this.UserImagePath)) { this.UserImagePath = "pack://application:,,,/Caldaria.WorkOrganizer.UserInterface;;component/Common/Images/Modules/Main/default_user_image.png"; }
            // The avatar uses the same default image and the same fallback as the user picture.
            this.AvatarPath = !string.IsNullOrEmpty(user.PathToAvatar) ? Path.Combine(pathToNetwordFolder, user.PathToAvatar ?? "") : Path.Combine(pathToNetwordFolder, "default_user_image.png");
            if (!File.Exists(this.AvatarPath)) { this.AvatarPath = "pack://application:,,,/Caldaria.WorkOrganizer.UserInterface;;component/Common/Images/Modules/Main/default_user_image.png"; }
            return currentUSer;
        }
        #endregion private Methods

        public string Represent
        {
            get => _represent;
            set
            {
                if (_represent == value) return;
                _represent = value;
                OnPropertyChanged(nameof(Represent));
            }
        }

        public string AvatarPath { get => _avatarPath; set { if (_avatarPath == value) return; _avatarPath = value; OnPropertyChanged(nameof(AvatarPath)); } }

        public string UserImagePath { get => _userImagePath; set { if (_userImagePath == value) return; _userImagePath = value; OnPropertyChanged(nameof(UserImagePath)); } }

        public double ProgressBarValue { get => _progressBarValue; set { if (_progressBarValue == value) return; _progressBarValue = value; OnPropertyChanged(nameof(ProgressBarValue)); } }

        public bool IsProgressBarVisible { get => _isProgressBarVisible; set { if (_isProgressBarVisible == value) return; _isProgressBarVisible = value; OnPropertyChanged(nameof(IsProgressBarVisible)); } }

        /// <summary>
        /// Set only through ViewLoaded, which assigns the result of GetCurrentUser.
        /// </summary>
        public User CurrentUser { get => _currentUser; private set { if (_currentUser == value) return; _currentUser = value; OnPropertyChanged(nameof(CurrentUser)); } }

        #region public Commands
        /// <summary>
        /// Each command is created on its first read and the same instance is returned afterward.
        /// </summary>
        public ICommand SaveCommand => _saveCommand.Value;

        public ICommand SelectUserPicturePathCommand => _selectUserPicturePathCommand.Value;

        public ICommand SelectAvatarPicturePathCommand => _selectAvatarPicturePathCommand.Value;


        #endregion public Commands

        #region Patterns
        /// <summary>
        /// Tells the base class which panel type this view model uses.
        /// </summary>
        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.PatternPanelObservable;
        }

        /// <summary>
        /// The view title is read from the localization table each time this is called.
        /// </summary>
        internal override string ReturnViewTitle()
        {
            return LanguageTranslator.Instance["MyProfile.ViewTitle.NaviagtionPanelMainMyProfile"];
        }
        #endregion Patterns
    }
}
