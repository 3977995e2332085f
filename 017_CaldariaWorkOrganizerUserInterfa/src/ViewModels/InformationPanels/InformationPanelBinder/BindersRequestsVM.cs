/*
 * Shows the logged-in user's own binder requests and lets the user delete them. The constructor
 * loads the current user from the database and waits for the result. When the view loads, that
 * user's BinderRequests are filtered and mapped into BinderRequestModel rows in one shared
 * collection. The property getter hands that collection out re-sorted newest first. The delete
 * command removes a row from that collection and issues database deletes for the request, and for
 * an accepted request also for its copies and alarms that share its GUID; errors in loading and
 * deleting are logged, not rethrown.
 */
using Autofac;
using Autofac.Core;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Models.BinderRequestModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Localization = Caldaria.WorkOrganizer.UserInterface.Common.Localization;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBinder
{
    internal class BindersRequestsVM : BaseMvvmViewModel, IBindersRequestsVM
    {
        #region ATTRIBUTES
        private readonly IManageDatabase _manageDatabase;
        private readonly IApplicationAgent _applicationAgent;
        #endregion ATTRIBUTES

        #region VARIABLES
        private ObservableCollection<BinderRequestModel> _binderRequestModels;
        private User _currentLoggedUser;
        private string _groupBoxDescription;
        private readonly Lazy<ICommand> _deleteCommand;
        private readonly ILog _log;
        #endregion VARIABLES

        #region CONSTRUCTOR
        public BindersRequestsVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, IManageDatabase managaDatabase   , IManageConfiguration manageConfiguration, ILog log, IManageDatabase manageDatabase):base(applicationAgent, manageObservableObject)
        {
            _applicationAgent = applicationAgent;
            _manageDatabase = managaDatabase;

            _log = log;
            // Blocks on the asynchronous lookup through Result, so construction does not finish
            // until the user has been read.
            CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;
            // The command object is built on the first read of DeleteCommand, and its can-execute
            // check always returns true.
            _deleteCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteCommandExecute, () => true));
        }
        #endregion CONSTRUCTOR

        #region PROPERTIES
        #region LOGGED USER
        public User CurrentLoggedUser
        {
            get
            {
                return _currentLoggedUser;
            }
            set 
            {
                // Assigning the value already held raises no PropertyChanged event.
                if (value == _currentLoggedUser)
                    return;

                _currentLoggedUser = value;
                OnPropertyChanged(nameof(CurrentLoggedUser));
            }
        }
        #endregion LOGGED USER

        public string GroupBoxDescription
        {
            get
            {
                return _groupBoxDescription;
            }
            set 
            {
                // No equality check here, so every assignment raises PropertyChanged.
                _groupBoxDescription = value;
                OnPropertyChanged(nameof(GroupBoxDescription));
            }
        }

        public ObservableCollection<BinderRequestModel> BinderRequestModels
        {
            get
            {
                if (_binderRequestModels == null)
                {
                    _binderRequestModels = new ObservableCollection<BinderRequestModel>();
                }
                // Each read replaces the field with a new collection, sorted by UpdatedDate in
                // descending order, so the caller always gets the current contents newest first. A
                // row added later still appears in order on the next read, which
                // OnPropertyChanged(nameof(BinderRequestModels)) triggers through bindings.
                _binderRequestModels = new ObservableCollection<BinderRequestModel>(_binderRequestModels.OrderByDescending(x => x.UpdatedDate));
                return _binderRequestModels;
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                return _deleteCommand.Value;
            }
        }
        #endregion PROPERTIES

        #region FUNCTIONS
        #region COMMANDS

        private void InitializeBinderRequestModels()
        {
            // Expects the field to exist already; the BinderRequestModels getter is what creates
            // it.
            _binderRequestModels.Clear();

            if (CurrentLoggedUser.BinderRequests != null && CurrentLoggedUser.BinderRequests.Count > 0)
            {
                // Keeps requests made by the current user, updated strictly after midnight two
                // years before today, and not copies. A request updated at exactly that midnight
                // is therefore left out, while one updated later on the same day is kept.
                IEnumerable<CommonLayout.Database.Models.BinderRequest> binderRequests = CurrentLoggedUser.BinderRequests.Where(x => x.RequestedBy.ID == CurrentLoggedUser.ID && x.UpdatedDate > DateTime.Today.AddYears(-2) && !x.IsCopy);
                foreach (CommonLayout.Database.Models.BinderRequest binderRequest in binderRequests)
                {
                    _binderRequestModels.Add(new BinderRequestModel()
                    {
                        ID = binderRequest.ID,
                        UpdatedDate = binderRequest.UpdatedDate,
                        Index = binderRequest.Binder.Index,
                        Name = binderRequest.Binder.Name,
                        DecisionType = binderRequest.DecisionType,
                        PermissionType = binderRequest.PermissionType,
                        GUID = binderRequest.GUID,
                        BinderResponsibles = binderRequest.BinderResponsibles,
                        CurrentLoggedUserID = CurrentLoggedUser.ID
                    });
                }
            }
            // Tells bindings to read the getter again, which also sorts the freshly added rows.
            OnPropertyChanged(nameof(BinderRequestModels));
        }

        private void DeleteCommandExecute(object obj)
        {
            try
            {
                // A parameter that is not a BinderRequestModel becomes null here, fails on the
                // next line and ends in the catch block, where it is logged.
                BinderRequestModel selectedBinderRequestModel = obj as BinderRequestModel;

                // Only accepted requests have copies and alarms to clean up. They are found by the
                // GUID they share with the selected request.
                if(selectedBinderRequestModel.DecisionType == DecisionType.Accepted)
                {
                    IEnumerable<CommonLayout.Database.Models.BinderRequest> binderRequestsCopies = _manageDatabase.GetBinderRequestsAsync(false).Result.Where(x=>x.GUID == selectedBinderRequestModel.GUID && x.IsCopy);
                    foreach(CommonLayout.Database.Models.BinderRequest binderRequestCopy in binderRequestsCopies)
                    {
                        // The returned task is discarded, so the loop does not wait for each
                        // delete, and its outcome is not checked by this try block.
                        _ = _manageDatabase.DeleteBinderRequestAsync(binderRequestCopy.ID);
                    }

                    IEnumerable<Alarm> alarms = _manageDatabase.GetAlarmsAsync(false).Result.Where(x => x.GUID == selectedBinderRequestModel.GUID);
                    if (alarms != null)
                    {
                        foreach (Alarm alarm in alarms)
                        {
                            _ = _manageDatabase.DeleteAlarm(alarm.ID);
                        }

                    }
                }

                // Looked up by ID in the collection the getter returns, which is also the
                // collection stored in the field, so the removal affects the stored rows.
                BinderRequestModel binderRequest = BinderRequestModels.FirstOrDefault(x=>x.ID == selectedBinderRequestModel.ID);
                BinderRequestModels.Remove(binderRequest);

                // The original request is deleted last, after its row has already left the
                // displayed list.
                _ = _manageDatabase.DeleteBinderRequestAsync(selectedBinderRequestModel.ID);
                _log.Info("Binder.BinderMyRequests.TheBinderRequestWasDeleted", true);
                OnPropertyChanged(nameof(BinderRequestModels));
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message, true);
            }
        }
        #endregion COMMANDS

        #region HELPERS
        /// <summary>
        /// Refresh requests are ignored; the list is only rebuilt when the view loads.
        /// </summary>
        protected override void Refresh(RefreshType? refreshType = null)
        {
        }
        #endregion HELPERS

        #region EVENTS
        protected override void ViewLoaded(object obj)
        {
            try
            {
                InitializeBinderRequestModels();
                // Sits in the same try block as the list load, so if loading throws, the
                // description is not set either.
                GroupBoxDescription = Localization.Binder.LanguageBinderTranslator.Instance["Binder.BinderRequest.BINDER_REQUESTS_TO_JOIN"];
            }
            catch (Exception ex)
            {
                _log.Error("BindersRequestsVM.ViewLoaded 1005202319272" + ex.Message, true);
            }
        }

        protected override void ViewUnloaded(object obj)
        {
            //ignore
        }
        #endregion EVENTS
        #endregion FUNCTIONS

        #region ABSTRACT FUNCTIONS
        /// <summary>
        /// Links this view model to the BINDER_EDIT panel type.
        /// </summary>
        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.BINDER_EDIT;
        }

        internal override string ReturnViewTitle()
        {
            // Reads the view title from the general translator, while the group box text above
            // comes from the binder translator.
            return Caldaria.WorkOrganizer.UserInterface.Common.Localization.LanguageTranslator.Instance["Binders.ViewTitle.NaviagtionPanelBindersRequests"];
        }
        #endregion ABSTRACT FUNCTIONS
    }
}
