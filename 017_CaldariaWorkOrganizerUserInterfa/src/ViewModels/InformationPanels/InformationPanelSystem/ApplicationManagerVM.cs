/*
 * A view model for an information panel that shows the signed-in user's profile in the application
 * manager. The constructor stores the injected services and then loads the current user's record
 * from the database. That record is exposed as a property that raises change notifications. The
 * panel kind and a localized view title are supplied to the base class through overrides, while
 * the refresh and view load and unload hooks do nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelApplication;
using User = Caldaria.WorkOrganizer.UserInterface.Models.User;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelSystem
{
    /// <summary>
    /// Derives from BaseMvvmViewModel, which receives the application agent and observable-object
    /// manager, and implements IApplicationManagerVM for the panel that binds to it.
    /// </summary>
    internal class ApplicationManagerVM : BaseMvvmViewModel, IApplicationManagerVM
    {
        #region Fields

        readonly IManageDatabase _managaDatabase;
        readonly IApplicationAgent _applicationAgent;

        User _currentUser;
        DateTime _birthday = DateTime.Now;
        GenderType _gender;
        bool _showMyBirthdayDateAnother;
        string _description;
        readonly Lazy<System.Windows.Input.ICommand> _saveCommand;

        System.ComponentModel.BackgroundWorker _backgroundWorker;
        Caldaria.WorkOrganizer.CommonLayout.Database.Models.User _currentUserFromDatabase;
        double _progressBarValue;
        bool _isProgressBarVisible;
        string _userPicturePathTextBox;
        string _avatarPathTextBox;
        string _userImagePath;
        string _avatarPath;
        bool _isScienceTitleAvailable;
        ObservableCollection<EnumEnumerationMember> _genders;
        readonly Lazy<System.Windows.Input.ICommand> _selectUserPicturePathCommand;
        readonly Lazy<System.Windows.Input.ICommand> _selectAvatarPicturePathCommand;
        readonly IManageConfiguration _manageConfiguration;
        readonly ILog _log;
        Dictionary<string, object> _languages;
        Dictionary<string, object> _selectedLanguages;
        CountryType? _selectedCountry;
        string _represent;
        ObservableCollection<EnumEnumerationMember> _countries = new ObservableCollection<EnumEnumerationMember>();
        Caldaria.WorkOrganizer.CommonLayout.Database.Models.User _currentLoggedUser;
        readonly IManageDatabase _manageDatabase;

        #endregion



        #region Constructors

        /// <summary>
        /// Both database arguments share one type. The fields that back the lookup and the
        /// ManageDatabase property are both set from managaDatabase.
        /// </summary>
        public ApplicationManagerVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, IManageDatabase managaDatabase, IManageConfiguration manageConfiguration, ILog log, IManageDatabase manageDatabase) : base(applicationAgent, manageObservableObject)
        {
            _log = log;
            _backgroundWorker = new System.ComponentModel.BackgroundWorker();
            _managaDatabase = managaDatabase;
            _applicationAgent = applicationAgent;
            _manageConfiguration = manageConfiguration;
            _manageDatabase = managaDatabase;
            // Reading Result blocks until GetUserAsync finishes, so construction does not return
            // until the record is loaded. The user ID comes from the application agent, and false
            // is passed through unchanged. Assigning through the property rather than the field
            // raises the change notification.
            CurrentLoggedUser = _managaDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value,false).Result;
        }
        #endregion


        #region Properties
        public ILog Log => _log;
        /// <summary>
        /// Holds the database model of the signed-in user, not the UI User model aliased in the
        /// usings.
        /// </summary>
        public Caldaria.WorkOrganizer.CommonLayout.Database.Models.User CurrentLoggedUser
        {
            get { return _currentLoggedUser; }
            set
            {
                _currentLoggedUser = value;
                // The notification is raised on every set, even when the new value equals the old
                // one. Using nameof keeps the notified name in step with the property if it is
                // renamed.
                OnPropertyChanged(nameof(CurrentLoggedUser));
            }
        }
        /// <summary>
        /// Returns the instance stored from the managaDatabase constructor argument, the same
        /// object used to load CurrentLoggedUser.
        /// </summary>
        public IManageDatabase ManageDatabase => _manageDatabase;
        #endregion



        #region Methods

        /// <summary>
        /// Refreshes this instance.
        /// </summary>
        protected override void Refresh(RefreshType? refreshType = null)
        {
        }

        /// <summary>
        /// Called when [view loaded].
        /// </summary>
        protected override void ViewLoaded(object obj)
        {
        }

        /// <summary>
        /// Called when [view unloaded].
        /// </summary>
        protected override void ViewUnloaded(object obj)
        {
        }

        /// <summary>
        /// Returns the type of the pattern panel.
        /// </summary>
        internal override PanelType ReturnPatternPanelType()
        {
            // Reports this view model as the InformationSystem panel kind whenever the base class
            // asks for its pattern panel type.
            return PanelType.InformationSystem;
        }

        /// <summary>
        /// Returns the view title.
        /// </summary>
        internal override string ReturnViewTitle()
        {
            // The title is looked up through the translator at call time, so it follows the
            // current language. The key is used exactly as spelled and must match the resource
            // entry character for character.
            return LanguageTranslator.Instance["MyProfile.ViewTitle.NaviagtionPanelApplicationMAnager"];
        }

        #endregion
    }
}
