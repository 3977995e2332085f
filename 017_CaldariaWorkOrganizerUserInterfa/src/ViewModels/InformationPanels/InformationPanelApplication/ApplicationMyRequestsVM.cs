/*
 * Shows the current user's own application requests and lets the user delete one. The user is
 * loaded once in the constructor. ViewLoaded rebuilds the list from that user's
 * ApplicationRequests, keeping non-copy requests the user made that were updated within the last
 * two years. Deleting an undecided request first deletes its copies and any alarms that share its
 * GUID, then deletes the request and removes it from the list. The list property hands out a
 * freshly sorted collection, newest first, on every read.
 */
using GalaSoft.MvvmLight.Command;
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
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization.Application;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelApplication;
using Caldaria.WorkOrganizer.UserInterface.Models.Applikation;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelApplication
{
    internal class ApplicationMyRequestsVM : BaseMvvmViewModel, IApplicationMyRequestsVM
    {
        private readonly IManageDatabase _manageDatabase;
        private readonly IApplicationAgent _applicationAgent;

        private ObservableCollection<ApplicationRequestModel> _applicationRequestModels;
        private User _currentLoggedUser;

        private string _groupBoxDescription;
        private readonly Lazy<ICommand> _deleteCommand;
        private readonly ILog _log;
        public ApplicationMyRequestsVM(IApplicationAgent applicationAgent,
                                     IManageObservableObject manageObservableObject,
                                     IManageDatabase managaDatabase,
                                     IManageConfiguration manageConfiguration,
                                     ILog log,
                                     IManageDatabase manageDatabase)
                                  : base(applicationAgent, manageObservableObject)
        {
            _manageDatabase = managaDatabase;
            _applicationAgent = applicationAgent;
            _log = log;
            // Loaded only here, and ViewLoaded does not reload it, so the list reflects the user's
            // requests as fetched at construction.
            CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;
            // The can-execute check always returns true; the command parameter is the row's
            // ApplicationRequestModel.
            _deleteCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteCommandExecute, () => true));

        }

        public User CurrentLoggedUser
        {
            get { return _currentLoggedUser; }
            set
            {
                // Assigning a value equal to the current one raises no change notification.
                if (_currentLoggedUser == value)
                    return;

                _currentLoggedUser = value; OnPropertyChanged(nameof(CurrentLoggedUser));
            }
        }
        public string GroupBoxDescription
        {
            get { return _groupBoxDescription; }
            set { _groupBoxDescription = value; OnPropertyChanged(nameof(GroupBoxDescription)); }
        }

        public ObservableCollection<ApplicationRequestModel> ApplicationRequestModels
        {
            // Each read replaces the field with a new copy sorted by UpdatedDate, newest first.
            // For example, requests updated on days 1, 3 and 2 come back as 3, 2, 1. Bindings keep
            // an earlier instance until PropertyChanged is raised.
            get
            {
                if (_applicationRequestModels == null)
                    _applicationRequestModels = new ObservableCollection<ApplicationRequestModel>();

                _applicationRequestModels = new ObservableCollection<ApplicationRequestModel>(_applicationRequestModels.OrderByDescending(x => x.UpdatedDate));
                return _applicationRequestModels;
            }
        }
        public ICommand DeleteCommand => _deleteCommand.Value;

        private void InitializeApplicationRequestModels()
        {
            // Clears the field directly; this needs ApplicationRequestModels to have been read once so
            // the field is not null.
            _applicationRequestModels.Clear();

            if (CurrentLoggedUser.ApplicationRequests != null && CurrentLoggedUser.ApplicationRequests.Count > 0)
            {
                // Keeps only requests whose RequestedBy is the current user, whose UpdatedDate is
                // strictly after today's midnight two years back, and that are not copies.
                var requests = CurrentLoggedUser.ApplicationRequests.Where(x => x.RequestedBy.ID == CurrentLoggedUser.ID && x.UpdatedDate > DateTime.Today.AddYears(-2) && x.IsCopy == false);

                foreach (var request in requests)
                {
                    // Items are added to the field in source order; the getter sorts them on the
                    // next read, which the notification below triggers.
                    _applicationRequestModels.Add(new ApplicationRequestModel()
                    {
                        ID = request.ID,
                        UpdatedDate = request.UpdatedDate,
                        Index = request.Applikation.Index,
                        Name = request.Applikation.Name,
                        DecisionType = request.DecisionType,
                        PermissionType = request.PermissionType,
                        GUID = request.GUID,
                        ProjectResponsibles = request.ApplicationResponsibles,
                        CurrentLoggedUserID = CurrentLoggedUser.ID,
                    });
                }
            }
            else
            {

            }

            OnPropertyChanged(nameof(ApplicationRequestModels));
        }

        private void DeleteCommandExecute(object obj)
        {
            try
            {
                // A null or non-model parameter gives null here, and the property access below
                // then throws NullReferenceException, which the catch logs.
                var selectedApplicationRequestModel = obj as ApplicationRequestModel;

                // Only undecided requests have their copies and alarms removed; for decided ones
                // only the request itself is deleted.
                if (selectedApplicationRequestModel.DecisionType == DecisionType.Unknown)
                {
                    // Loads every application request through a blocking .Result, then keeps the
                    // copies whose GUID matches the selected row.
                    var requestToBeDeleted = _manageDatabase.GetApplicationRequestsAsync(false).Result.Where(x => x.GUID == selectedApplicationRequestModel.GUID && x.IsCopy == true);
                    foreach (var item in requestToBeDeleted)
                    {
                        // Each delete is waited for, so a failure reaches the catch below and later
                        // steps run only after it completes.
                        _manageDatabase.DeleteApplicationRequestAsync(item.ID).GetAwaiter().GetResult();
                    }

                    // Alarms are matched to the request by GUID alone.
                    var alarmsToBeDeleted = _manageDatabase.GetAlarmsAsync(false).Result.Where(x => x.GUID == selectedApplicationRequestModel.GUID);

                    if (alarmsToBeDeleted != null)
                    {
                        foreach (var item in alarmsToBeDeleted)
                        {
                            _manageDatabase.DeleteAlarm(item.ID);
                        }
                    }
                }

                _manageDatabase.DeleteApplicationRequestAsync(selectedApplicationRequestModel.ID).GetAwaiter().GetResult();
                // Each property read builds a new collection. Remove on the next line acts on the
                // instance now stored in the field, so the removal persists; if no ID matches,
                // FirstOrDefault gives null and Remove returns false.
                var itemToRemove = ApplicationRequestModels.FirstOrDefault(x => x.ID == selectedApplicationRequestModel.ID);
                ApplicationRequestModels.Remove(itemToRemove);

                _log.Info(LanguageApplicationTranslator.Instance["Application.ApplicationMyRequests.TheApplicationRequestWasDeleted"], true);
                OnPropertyChanged(nameof(ApplicationRequestModels));
            }
            catch (Exception ex)
            {
                // A failure partway leaves earlier deletions in place and the list unchanged; only
                // the exception message is logged.
                _log.Error(ex.Message, true);
            }

        }


        #region BaseOverride
        protected async override void Refresh(RefreshType? refreshType = null)
        {

        }
        protected override void ViewLoaded(object obj)
        {
            try
            {
                // Any exception from the rebuild, including a null field or a request without
                // RequestedBy, is logged with this method's prefix; the cursor is reset in finally
                // either way.
                InitializeApplicationRequestModels();
                GroupBoxDescription = LanguageApplicationTranslator.Instance["Application.ApplicationRequest.APPLICATION_MY_REQUESTS"];
            }
            catch (Exception ex)
            {
                _log.Error("ApplicationMyRequestsVM.ViewLoaded 100520232250 " + ex.Message, true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        protected override void ViewUnloaded(object obj)
        {
        }
        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.NavigationAndControl;
        }
        internal override string ReturnViewTitle()
        {
            return LanguageTranslator.Instance["Application.ViewTitle.NaviagtionPanelApplicationMyRequests"];
        }
        #endregion
    }
}
