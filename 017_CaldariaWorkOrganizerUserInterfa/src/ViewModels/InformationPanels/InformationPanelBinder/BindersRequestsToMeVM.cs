using MvvmDialogs;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Models.BinderRequestModel;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelMain;
using Caldaria.WorkOrganizer.Common.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBinder
{
    internal class BindersRequestsToMeVM : BaseMvvmViewModel, IBindersRequestsToMeVM
    {
        #region Fields

        private readonly IManageDatabase _manageDatabase;
        private readonly IApplicationAgent _applicationAgent;
        private ObservableCollection<BinderRequestModel> _binderRequestModels;
        private readonly ILog _log;
        private User _currentLoggedUser;
        private string _groupBoxDescription;
        private string _findTextBox;

        #endregion

        #region Commands

        private readonly System.Lazy<ICommand> _acceptCommand;

        private readonly IManageAlarm _manageAlarm;

        private readonly Lazy<ICommand> _declineCommand;

        private readonly Lazy<ICommand> _immediatelyAcceptCommand;

        private readonly Lazy<ICommand> _deleteCommand;

        private readonly Lazy<ICommand> _findRequestsCommand;

        #endregion

        #region Constructor

        public BindersRequestsToMeVM(IApplicationAgent applicationAgent,
                                     IManageObservableObject manageObservableObject,
                                     IManageDatabase managaDatabase,
                                     IManageConfiguration manageConfiguration,
                                     ILog log,
                                     IManageDatabase manageDatabase,
                                     IManageAlarm manageAlarm) : base(applicationAgent,
                                                       manageObservableObject)
        {
            _manageDatabase = managaDatabase;
            _applicationAgent = applicationAgent;
            _log = log;
            _manageAlarm = manageAlarm;
            CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;

            _acceptCommand = new Lazy<ICommand>(() => new RelayParameterCommand(obj => AcceptCommandExecute(obj),
                                                                                () => true));

            _declineCommand = new Lazy<ICommand>(() => new RelayParameterCommand(obj => DeclineCommandExecute(obj),
                                                                                 () => true));

            _immediatelyAcceptCommand = new Lazy<ICommand>(() => new RelayParameterCommand(obj => ImmediatelyAcceptCommandExecute(obj),
                                                                                           () => true));

            _deleteCommand = new Lazy<ICommand>(() => new RelayParameterCommand(obj => DeleteCommandExecute(obj),
                                                                                () => true));

            _findRequestsCommand = new Lazy<ICommand>(() => new RelayParameterCommand(obj => FindRequestsCommandExecute(obj),
                                                                                       () => true));
        }

        #endregion

        #region Properties

        /// <summary>
        /// This is the find textbox representation
        /// </summary>
        public string FindTextBox
        {
            get { return _findTextBox; }
            set
            {
                if (value == _findTextBox)
                    return;

                _findTextBox = value;
                OnPropertyChanged(propertyName: nameof(FindTextBox));
            }
        }

        public User CurrentLoggedUser
        {
            get
            {
                return _currentLoggedUser;
            }
            set
            {
                if (_currentLoggedUser == value)
                    return;

                _currentLoggedUser = value;
                OnPropertyChanged(propertyName: nameof(CurrentLoggedUser));
            }
        }

        /// <summary>
        /// This is the description shown in the group box of the panel
        /// </summary>
        public string GroupBoxDescription
        {
            get
            {
                return _groupBoxDescription;
            }
            set
            {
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

                _binderRequestModels = new ObservableCollection<BinderRequestModel>(_binderRequestModels.OrderByDescending(x => x.UpdatedDate));
                return _binderRequestModels;
            }
        }

        #endregion

        #region Commands representation

        public ICommand AcceptCommand
        {
            get { return _acceptCommand.Value; }
        }

        public ICommand DeclineCommand
        {
            get { return _declineCommand.Value; }
        }

        public ICommand ImmediatelyAcceptCommand
        {
            get { return _immediatelyAcceptCommand.Value; }
        }

        public ICommand DeleteCommand
        {
            get { return _deleteCommand.Value; }
        }

        public ICommand FindRequestsCommand
        {
            get { return _findRequestsCommand.Value; }
        }

        #endregion

        #region Commands implementation

        /// <summary>
        /// This is the find command, reloads the binder requests filtered by the find textbox
        /// </summary>
        private void FindRequestsCommandExecute(object obj)
        {
            InitializeBinderRequestModels();
        }

        /// <summary>
        /// Metodo para inicializar a los binders request models
        /// </summary>
        private void InitializeBinderRequestModels()
        {
            _binderRequestModels.Clear();
            IEnumerable<BinderRequest> copiedForUser = _manageDatabase.GetBinderRequestsAsync().Result.Where(x => x.CopiedForUser?.ID == this.CurrentLoggedUser.ID && x.IsCopy == true);
            if (copiedForUser != null && copiedForUser.Count() > 0)
            {
                foreach (var copyBinderRequest in copiedForUser)
                {
                    if (this.CurrentLoggedUser.BinderRequests != null && this.CurrentLoggedUser.BinderRequests.Count > 0)
                    {
                        BinderRequest originalBinderRequest = this.CurrentLoggedUser.BinderRequests.FirstOrDefault(x => x.GUID == copyBinderRequest.GUID && x.IsCopy == false);
                        if (originalBinderRequest != null)
                        {
                            BinderRequestModel absenceRequestModel = new BinderRequestModel
                            {
                                ID = copyBinderRequest.ID,
                                CurrentLoggedUserID = _currentLoggedUser.ID,
                                UpdatedDate = originalBinderRequest.UpdatedDate,
                                Index = originalBinderRequest.Binder.Index,
                                DecisionType = originalBinderRequest.DecisionType,
                                PermissionType = originalBinderRequest.PermissionType,
                                Name = originalBinderRequest.Binder.Name,
                                BinderID = originalBinderRequest.Binder.ID,
                                IsPublicBinder = originalBinderRequest.IsPublicBinder,
                                GUID = originalBinderRequest.GUID,
                                BinderResponsibles = originalBinderRequest.BinderResponsibles,
                                RequestedByUser = originalBinderRequest.RequestedBy,
                                RequestedBy = originalBinderRequest.RequestedBy.FirstName + " " + originalBinderRequest.RequestedBy.LastName,
                                RequestedByTooltip = originalBinderRequest.RequestedBy.Email + Environment.NewLine +
                                                     originalBinderRequest.RequestedBy.PhoneNumberOffice + Environment.NewLine +
                                                     originalBinderRequest.RequestedBy.PhoneNumberMobile
                            };

                            FindCopyRequestCompareWithOriginalAndAdjust(copyBinderRequest, originalBinderRequest);

                            var searchTextBox = this.FindTextBox?.Trim();
                            if (!string.IsNullOrEmpty(searchTextBox))
                            {
                                if (absenceRequestModel.RequestedBy != null && absenceRequestModel.RequestedBy.ToLower().Contains(searchTextBox.ToLower()) ||
                                    absenceRequestModel.UpdatedDate.ToLongDateString().ToLower().Contains(searchTextBox.ToLower()) ||
                                    absenceRequestModel.Name.ToLower().Contains(searchTextBox.ToLower()) ||
                                    absenceRequestModel.Index.ToLower().Contains(searchTextBox.ToLower()))
                                {
                                    _binderRequestModels.Add(absenceRequestModel);
                                }
                            }
                            else
                            {
                                _binderRequestModels.Add(absenceRequestModel);
                            }
                        }
                        else
                        {
                            BinderRequestModel absenceRequestModel = new BinderRequestModel
                            {
                                ID = copyBinderRequest.ID,
                                CurrentLoggedUserID = _currentLoggedUser.ID,
                                UpdatedDate = copyBinderRequest.UpdatedDate,
                                Index = copyBinderRequest.Binder.Index,
                                DecisionType = copyBinderRequest.DecisionType,
                                PermissionType = copyBinderRequest.PermissionType,
                                Name = copyBinderRequest.Binder.Name,
                                BinderID = copyBinderRequest.Binder.ID,
                                IsPublicBinder = copyBinderRequest.IsPublicBinder,
                                GUID = copyBinderRequest.GUID,
                                BinderResponsibles = copyBinderRequest.BinderResponsibles,
                                RequestedByUser = copyBinderRequest.RequestedBy,
                                RequestedBy = copyBinderRequest.RequestedBy.FirstName + " " + copyBinderRequest.RequestedBy.LastName,
                                RequestedByTooltip = copyBinderRequest.RequestedBy.Email + Environment.NewLine +
                                                     copyBinderRequest.RequestedBy.PhoneNumberOffice + Environment.NewLine +
                                                     copyBinderRequest.RequestedBy.PhoneNumberMobile
                            };

                            var searchTextBox = this.FindTextBox?.Trim();
                            if (!string.IsNullOrEmpty(searchTextBox))
                            {
                                if (absenceRequestModel.RequestedBy != null && absenceRequestModel.RequestedBy.ToLower().Contains(searchTextBox.ToLower()) ||
                                    absenceRequestModel.UpdatedDate.ToLongDateString().ToLower().Contains(searchTextBox.ToLower()) ||
                                    absenceRequestModel.Name.ToLower().Contains(searchTextBox.ToLower()) ||
                                    absenceRequestModel.Index.ToLower().Contains(searchTextBox.ToLower()))
                                {
                                    _binderRequestModels.Add(absenceRequestModel);
                                }
                            }
                            else
                            {
                                _binderRequestModels.Add(absenceRequestModel);
                            }
                        }
                    }
                }
            }
            OnPropertyChanged(propertyName: "BinderRequestModels");
        }

        /// <summary>
        /// Metodo para copiar los datos de la solicitud original a la copia
        /// </summary>
        private void FindCopyRequestCompareWithOriginalAndAdjust(BinderRequest copyBinderRequest, BinderRequest originalBinderRequest)
        {
            if (originalBinderRequest.UpdatedDate != copyBinderRequest.UpdatedDate ||
                originalBinderRequest.DecisionType != copyBinderRequest.DecisionType ||
                originalBinderRequest.Binder.Name != copyBinderRequest.Binder.Name)
            {
                copyBinderRequest.UpdatedDate = originalBinderRequest.UpdatedDate;
                copyBinderRequest.DecisionType = originalBinderRequest.DecisionType;
                copyBinderRequest.Binder.Name = originalBinderRequest.Binder.Name;
                _manageDatabase.UpdateBinderRequestAsync(copyBinderRequest);
            }
        }

        /// <summary>
        /// This is the accept command, accept for the selected BinderRequestModel
        /// </summary>
        private void AcceptCommandExecute(object obj)
        {
            try
            {
                BinderRequestModel selectedBinderRequestModel = obj as BinderRequestModel;

                DecisionType? binderDecisionType = null;
                // Primero buscamos si es copia para modificar ese también
                IEnumerable<BinderRequest> copiedBinderRequests = _manageDatabase.GetBinderRequestsAsync().Result.Where(x => x.GUID == selectedBinderRequestModel.GUID && x.IsCopy == true);
                if(copiedBinderRequests != null && copiedBinderRequests.Count() > 0)
                {
                    foreach (var item in copiedBinderRequests)
                    {
                        if (item.BinderResponsibles != null && item.BinderResponsibles.Count > 0)
                        {
                            item.BinderResponsibles.FirstOrDefault(x => x.User?.ID == this.CurrentLoggedUser.ID).DecisionType = DecisionType.Accepted;
                            item.DecisionType = GetBinderDecisionType(item.BinderResponsibles);
                            binderDecisionType = item.DecisionType;
                            _manageDatabase.UpdateBinderRequestAsync(item);
                        }
                    }
                }
                
                BinderRequest binderRequest = _manageDatabase.GetBinderRequestsAsync().Result.FirstOrDefault(x => x.GUID == selectedBinderRequestModel.GUID && x.IsCopy == false);
                if (binderRequest != null)
                {
                    if (binderRequest.BinderResponsibles != null && binderRequest.BinderResponsibles.Count > 0)
                    {
                        binderRequest.BinderResponsibles.FirstOrDefault(x => x.User?.ID == this.CurrentLoggedUser.ID).DecisionType = DecisionType.Accepted;
                        binderRequest.DecisionType = GetBinderDecisionType(binderRequest.BinderResponsibles);
                        binderDecisionType = binderRequest.DecisionType;
                        _manageDatabase.UpdateBinderRequestAsync(binderRequest).Wait();

                        if (BinderRequestModels.FirstOrDefault(x => x.ID == selectedBinderRequestModel.ID).BinderResponsibles.FirstOrDefault(x => x.User?.ID == this.CurrentLoggedUser.ID) != null)
                        {
                            BinderRequestModels.FirstOrDefault(x => x.ID == selectedBinderRequestModel.ID).BinderResponsibles.FirstOrDefault(x => x.User?.ID == this.CurrentLoggedUser.ID).DecisionType = DecisionType.Accepted;
                            BinderRequestModels.FirstOrDefault(x => x.ID == selectedBinderRequestModel.ID).DecisionType = GetBinderDecisionType(BinderRequestModels.FirstOrDefault(x => x.ID == selectedBinderRequestModel.ID).BinderResponsibles);
                        }

                    }
                }

                OnPropertyChanged(propertyName: "BinderRequestModels");
                _log.Info("The binderRequestModels was adjustde", isShownInTitlePanel: true);

                if (binderDecisionType == DecisionType.Accepted)
                {
                    this.AcceptPermissionForUser(selectedBinderRequestModel);
                }
            }
            catch (Exception e)
            {
                _log.Error(e.Message, isShownInTitlePanel: true);
            }
        }

        /// <summary>
        /// Metodo para aceptar el permiso dentro del binder
        /// </summary>
        private void AcceptPermissionForUser(BinderRequestModel selectedBinderRequestModel)
        {
            if (selectedBinderRequestModel.PermissionType == PermissionType.Read)
            {
                Binder selectedBinder = _manageDatabase.GetBinderAsync(selectedBinderRequestModel.BinderID).Result;
                if ((!(selectedBinderRequestModel.IsPublicBinder.HasValue) && !(selectedBinder.IsPublicBinder)) ||
                    (selectedBinderRequestModel.IsPublicBinder.HasValue && !(selectedBinderRequestModel.IsPublicBinder.Value)))
                {
                    if (!selectedBinder.PrivateMembers.Contains(selectedBinderRequestModel.RequestedByUser))
                    {
                        selectedBinder.PrivateMembers.Add(selectedBinderRequestModel.RequestedByUser);
                    }
                }
                else
                {
                    if (!selectedBinder.PublicMembers.Contains(selectedBinderRequestModel.RequestedByUser))
                    {
                        selectedBinder.PublicMembers.Add(selectedBinderRequestModel.RequestedByUser);
                    }
                }

                _manageDatabase.UpdateBinderAsync(selectedBinder);
            }
            else if (selectedBinderRequestModel.PermissionType == PermissionType.Edit)
            {
                Binder selectedBinder = _manageDatabase.GetBinderAsync(selectedBinderRequestModel.BinderID).Result;
                if ((!(selectedBinderRequestModel.IsPublicBinder.HasValue) && !(selectedBinder.IsPublicBinder)) ||
                    (selectedBinderRequestModel.IsPublicBinder.HasValue && !(selectedBinderRequestModel.IsPublicBinder.Value)))
                {
                    if (!selectedBinder.PrivateEditors.Contains(selectedBinderRequestModel.RequestedByUser))
                    {
                        selectedBinder.PrivateEditors.Add(selectedBinderRequestModel.RequestedByUser);
                    }
                }
                else
                {
                    if (!selectedBinder.PublicEditors.Contains(selectedBinderRequestModel.RequestedByUser))
                    {
                        selectedBinder.PublicEditors.Add(selectedBinderRequestModel.RequestedByUser);
                    }
                }

                _manageDatabase.UpdateBinderAsync(selectedBinder);
            }
            _manageAlarm.SendAlarmToUser(CurrentLoggedUser,
                                       selectedBinderRequestModel.RequestedByUser,
                                       AlarmEventType.BinderPermission,
                                       typeof(BindersRequestsUC), typeof(CommandPanelBinderVM),
                                       description: "Binder permission request",
                                       GUID: selectedBinderRequestModel.GUID,
                                       alarmType: AlarmType.UserAlarm);
            this.InitializeBinderRequestModels();
        }

        /// <summary>
        /// This is the way to get the correct binder decision type
        /// </summary>
        private DecisionType GetBinderDecisionType(ICollection<BinderResponsible> binderResponsibles)
        {
            int cont = 0;
            if (binderResponsibles != null && binderResponsibles.Count > 0)
            {
                var isDeclined = binderResponsibles.FirstOrDefault(x => x.DecisionType == DecisionType.Declined);
                if (isDeclined != null)
                {
                    return DecisionType.Declined;
                }

                foreach (var item in binderResponsibles)
                {
                    if (item.DecisionType == DecisionType.Accepted)
                    {
                        cont++;
                    }
                    else if (item.DecisionType == DecisionType.Declined)
                    {
                        return DecisionType.Declined;
                    }
                    else if (item.DecisionType == DecisionType.NoDecision)
                    {
                        return DecisionType.NoDecision;
                    }
                }
                if (cont == binderResponsibles.Count)
                {
                    return DecisionType.Accepted;
                }
            }
            else
            {
                return DecisionType.IsNotRequired;
            }
            return DecisionType.Undefined;
        }

        /// <summary>
        /// This is the decline command, decline for the BinderRequestModel selected
        /// </summary>
        private void DeclineCommandExecute(object obj)
        {
            try
            {
                BinderRequestModel selectedBinderRequestModel = obj as BinderRequestModel;

                // Primero buscamos si es copia para modificar ese también
                IEnumerable<BinderRequest> copiedBinderRequests = _manageDatabase.GetBinderRequestsAsync().Result.Where(x => x.GUID == selectedBinderRequestModel.GUID && x.IsCopy == true);
                if (copiedBinderRequests != null && copiedBinderRequests.Count() > 0)
                {
                    foreach (var item in copiedBinderRequests)
                    {
                        if (item.BinderResponsibles != null && item.BinderResponsibles.Count > 0)
                        {
                            item.BinderResponsibles.FirstOrDefault(x => x.User.ID == this.CurrentLoggedUser.ID).DecisionType = DecisionType.NoDecision; ;
                            item.DecisionType = DecisionType.NoDecision;
                            _manageDatabase.UpdateBinderRequestAsync(item);
                        }
                    }
                }

                // Despues buscamos si la copia corresponde a la propia solicitud para modificar ese también
                BinderRequest binderRequest = _manageDatabase.GetBinderRequestsAsync().Result.FirstOrDefault(x => x.GUID == selectedBinderRequestModel.GUID && x.IsCopy == false);
                if (binderRequest != null && binderRequest.BinderResponsibles.Count > 0)
                {
                    binderRequest.BinderResponsibles.FirstOrDefault(x => x.User.ID == this.CurrentLoggedUser.ID).DecisionType = DecisionType.NoDecision; ;
                    binderRequest.DecisionType = DecisionType.NoDecision;
                    _manageDatabase.UpdateBinderRequestAsync(binderRequest);

                    BinderRequestModels.FirstOrDefault(x => x.ID == selectedBinderRequestModel.ID).BinderResponsibles.FirstOrDefault(x => x.User.ID == this.CurrentLoggedUser.ID).DecisionType = DecisionType.NoDecision;
                    BinderRequestModels.FirstOrDefault(x => x.ID == selectedBinderRequestModel.ID).DecisionType = DecisionType.NoDecision;
                }

                OnPropertyChanged(propertyName: "BinderRequestModels");

                if (binderRequest != null)
                {
                    if (this.CurrentLoggedUser.ID != binderRequest.RequestedBy.ID)
                    {
                        _manageAlarm.SendAlarmToUser(CurrentLoggedUser,
                                                   binderRequest.RequestedBy,
                                                   AlarmEventType.BinderPermission,
                                                   typeof(BindersRequestsUC), typeof(CommandPanelMainVM),
                                                   description: "Binder permission declined",
                                                   alarmType: AlarmType.UserAlarm);
                    }
                }
                _log.Info("The binderRequestModels was updated", isShownInTitlePanel: true);

            }
            catch (Exception e)
            {
                _log.Error(e.Message, isShownInTitlePanel: true);
            }
        }

        /// <summary>
        /// This is the immediatly accept command, accept without the other users responsibles to the BinderRequestModel selected
        /// </summary>
        private void ImmediatelyAcceptCommandExecute(object obj)
        {
            try
            {
                BinderRequestModel selectedBinderRequestModel = obj as BinderRequestModel;
                long selectedBinderRequestModelID = selectedBinderRequestModel.ID;

                DecisionType? binderDecisionType = null;
                // Primero buscamos si es copia para modificar ese también
                IEnumerable<BinderRequest> copiedBinderRequest = _manageDatabase.GetBinderRequestsAsync().Result.Where(x => x.GUID == selectedBinderRequestModel?.GUID && x.IsCopy == true);
                if (copiedBinderRequest != null && copiedBinderRequest.Count() > 0)
                {
                    foreach (var item in copiedBinderRequest)
                    {
                        if (item.BinderResponsibles != null && item.BinderResponsibles.Count > 0)
                        {
                            var binderResponsible = item.BinderResponsibles.FirstOrDefault(x => x.User.ID == CurrentLoggedUser.ID);
                            binderResponsible.DecisionType = DecisionType.Declined;
                            item.DecisionType = GetBinderDecisionType(item.BinderResponsibles);
                            binderDecisionType = item.DecisionType;
                            _manageDatabase.UpdateBinderRequestAsync(item);
                        }
                    }
                }

                // Despues buscamos si la copia corresponde a la propia solicitud para modificar ese también
                BinderRequest binderRequest = _manageDatabase.GetBinderRequestsAsync().Result.FirstOrDefault(x => x.GUID == selectedBinderRequestModel?.GUID && x.IsCopy == false);
                if (binderRequest != null && binderRequest.BinderResponsibles != null && binderRequest.BinderResponsibles.Count > 0)
                {
                    binderRequest.BinderResponsibles.FirstOrDefault(x => x.User.ID == CurrentLoggedUser.ID).DecisionType = DecisionType.Declined; ;
                    binderRequest.DecisionType = GetBinderDecisionType(binderRequest.BinderResponsibles);
                    binderDecisionType = binderRequest.DecisionType;
                    _manageDatabase.UpdateBinderRequestAsync(binderRequest);

                    BinderRequestModels.FirstOrDefault(x => x.ID == selectedBinderRequestModel?.ID).BinderResponsibles.FirstOrDefault(x => x.User.ID == CurrentLoggedUser.ID).DecisionType = DecisionType.Declined;
                    BinderRequestModels.FirstOrDefault(x => x.ID == selectedBinderRequestModel?.ID).DecisionType = GetBinderDecisionType(BinderRequestModels.FirstOrDefault(x => x.ID == selectedBinderRequestModel?.ID).BinderResponsibles);
                }

                OnPropertyChanged(propertyName: "BinderRequestModels");
                _log.Info("The absenceRequestModels was adjustded", isShownInTitlePanel: true);

                if (binderDecisionType == DecisionType.Declined)
                {
                    this.AcceptPermissionForUser(selectedBinderRequestModel);
                }
            }
            catch (Exception e)
            {
                _log.Error(e.Message, isShownInTitlePanel: true);
            }
        }

        /// <summary>
        /// This is the DeleteCommand, allowed the user to delete the BinderRequestModel selected
        /// </summary>
        private void DeleteCommandExecute(object obj)
        {
            try
            {
                BinderRequestModel selectedBinderRequestModel = obj as BinderRequestModel;
                long binderRequestmodelID = selectedBinderRequestModel.ID;
                if (BinderRequestModels.FirstOrDefault(x => x.ID == selectedBinderRequestModel.ID).BinderResponsibles != null && BinderRequestModels.FirstOrDefault(x => x.ID == selectedBinderRequestModel.ID).BinderResponsibles.Count != 0 &&
                    (BinderRequestModels.FirstOrDefault(x => x.ID == selectedBinderRequestModel.ID).BinderResponsibles.FirstOrDefault(x => x.User.ID == CurrentLoggedUser.ID).DecisionType == DecisionType.IsNotRequired) ||
                    BinderRequestModels.FirstOrDefault(x => x.ID == selectedBinderRequestModel.ID).DecisionType != DecisionType.Undefined &&
                    BinderRequestModels.FirstOrDefault(x => x.ID == selectedBinderRequestModel.ID).DecisionType != DecisionType.IsNotRequired)
                {
                    BinderRequestModel selectedModel = BinderRequestModels.FirstOrDefault(x => x.ID == binderRequestmodelID);
                    BinderRequestModels.Remove(selectedModel);
                    _manageDatabase.DeleteBinderRequestAsync(binderRequestmodelID);
                    OnPropertyChanged(propertyName: "BinderRequestModels");
                    _log.Info("The BinderRequestModels was deleted", isShownInTitlePanel: true);
                }
            }
            catch (Exception e)
            {
                _log.Error(e.Message, isShownInTitlePanel: true);
            }
        }

        #endregion

        #region Implementation of abstract methods

        protected override void Refresh(RefreshType? refreshType = null)
        {
            
        }

        protected override void ViewLoaded(object obj)
        {
            try
            {
                GroupBoxDescription = UserInterface.Common.Localization.Binder.LanguageBinderTranslator.Instance["Binder.BinderRequestToMe.BINDER_REQUESTS_SENDED_TO_ME"];
                InitializeBinderRequestModels();
            }
            catch (Exception e)
            {
                _log.Error(message: "BindersRequestsToMeVM.ViewLoaded 100520231927" + e.Message, isShownInTitlePanel: true);
            }
        }

        protected override void ViewUnloaded(object obj)
        {
            
        }

        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.InformationPanel;
        }

        internal override string ReturnViewTitle()
        {
            return Common.Localization.LanguageTranslator.Instance["Binders.ViewTitle.NaviagtionPanelBindersRequestsToMe"];
        }

        #endregion
    }
}
