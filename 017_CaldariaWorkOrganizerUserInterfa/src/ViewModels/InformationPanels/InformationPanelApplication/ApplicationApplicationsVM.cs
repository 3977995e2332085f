/*
 * Manages the list of applications in a view that swaps an edit form or a documentation view into
 * a content control of its own user control. ViewLoaded captures that control and fills
 * Applications from the database; Add and Edit fill EditedApplication and show the edit form, Save
 * writes it and reloads, Delete removes the selected one and reloads, and Start launches its
 * executable. Every database call is awaited synchronously with Wait or Result, so each command
 * blocks until the call finishes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Process.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelApplication;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelApplication;
using GalaSoft.MvvmLight.Command;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelApplication
{
    /// <summary>
    /// View model of the applications list and of its edit and documentation partial views: the
    /// applications are listed, added, edited and deleted through IManageDatabase and started
    /// through IManageProcess.
    /// </summary>
    internal class ApplicationApplicationsVM : BaseMvvmViewModel, IApplicationApplicationsVM
    {
        private readonly IManageDatabase _manageDatabase;
        private readonly IManageProcess _manageProcess;
        private readonly ILog _log;
        private readonly Lazy<ICommand> _addCommand;
        private readonly Lazy<ICommand> _editCommand;
        private readonly Lazy<ICommand> _saveCommand;
        private readonly Lazy<ICommand> _deleteCommand;
        private readonly Lazy<ICommand> _showDocumentationCommand;
        private readonly Lazy<ICommand> _startCommand;
        /// <summary>
        /// Set only by ViewLoaded; Add, Edit and ShowDocumentation dereference it, so they assume
        /// the view has loaded with an ApplicationApplicationsUC.
        /// </summary>
        private ApplicationApplicationsUC _applicationApplicationsUC;
        private Applikation _selectedApplication;
        /// <summary>
        /// Starts as a blank application with ID 0, which Save treats as new.
        /// </summary>
        private Applikation _editedApplication = new Applikation();

        public ApplicationApplicationsVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject,
            IManageDatabase manageDatabase, IManageProcess manageProcess, ILog log) : base(applicationAgent, manageObservableObject)
        {
            _manageDatabase = manageDatabase;
            _manageProcess = manageProcess;
            _log = log;
            // Each command is built on first access of its property and is always executable; the
            // selection checks live in the execute methods.
            _addCommand = new Lazy<ICommand>(() => new RelayCommand(AddCommandExecute, () => true));
            _editCommand = new Lazy<ICommand>(() => new RelayCommand(EditCommandExecute, () => true));
            _saveCommand = new Lazy<ICommand>(() => new RelayCommand(SaveCommandExecute, () => true));
            _deleteCommand = new Lazy<ICommand>(() => new RelayCommand(DeleteCommandExecute, () => true));
            _showDocumentationCommand = new Lazy<ICommand>(() => new RelayCommand(ShowDocumentationCommandExecute, () => true));
            _startCommand = new Lazy<ICommand>(() => new RelayCommand(StartCommandExecute, () => true));
        }

        #region Properties

        public ObservableCollection<Applikation> Applications { get; } = new ObservableCollection<Applikation>();

        /// <summary>
        /// Returns every value of the enum, re-enumerated on each read.
        /// </summary>
        public IEnumerable<ColorApplicationType> ColorApplicationTypes => Enum.GetValues(typeof(ColorApplicationType)).Cast<ColorApplicationType>();

        public Applikation SelectedApplication
        {
            get => _selectedApplication;
            set
            {
                _selectedApplication = value;
                OnPropertyChanged(nameof(SelectedApplication));
            }
        }

        /// <summary>
        /// The application of the edit view: a new one, or a copy of the selected one that Save
        /// writes back, so that what is typed reaches the database only when it is saved.
        /// </summary>
        public Applikation EditedApplication
        {
            get => _editedApplication;
            set
            {
                _editedApplication = value;
                OnPropertyChanged(nameof(EditedApplication));
            }
        }

        public ICommand AddCommand => _addCommand.Value;
        public ICommand EditCommand => _editCommand.Value;
        public ICommand SaveCommand => _saveCommand.Value;
        public ICommand DeleteCommand => _deleteCommand.Value;
        public ICommand ShowDocumentationCommand => _showDocumentationCommand.Value;
        public ICommand StartCommand => _startCommand.Value;

        #endregion

        #region Commands

        private void AddCommandExecute()
        {
            // A fresh object has ID 0, so a later Save adds it instead of updating.
            EditedApplication = new Applikation();
            _applicationApplicationsUC.EditOrShowDocumentContentControl.Content = new ApplicationEditViewPartialUC(this);
        }

        private void EditCommandExecute()
        {
            if (SelectedApplication == null)
                return;
            // The copy keeps the selected application's ID so Save finds the stored row, and takes
            // its Members, which CopyApplication does not carry; typing in the form changes the
            // copy, not the listed item.
            EditedApplication = CopyApplication(new Applikation { ID = SelectedApplication.ID, Members = SelectedApplication.Members }, SelectedApplication);
            _applicationApplicationsUC.EditOrShowDocumentContentControl.Content = new ApplicationEditViewPartialUC(this);
        }

        /// <summary>
        /// A new application is added; an edited one is written onto the stored one. The edit view
        /// then starts a new application.
        /// </summary>
        private void SaveCommandExecute()
        {
            // ID 0 marks an application never saved.
            if (EditedApplication.ID == 0)
            {
                _manageDatabase.AddApplicationAsync(EditedApplication).Wait();
            }
            else
            {
                // The stored entity is loaded and overwritten field by field, so only the fields
                // CopyApplication copies change in the database.
                Applikation storedApplication = _manageDatabase.GetApplicationAsync(EditedApplication.ID).Result;
                _manageDatabase.UpdateApplicationAsync(CopyApplication(storedApplication, EditedApplication)).Wait();
            }

            // Logged before EditedApplication is replaced, so the saved name is the one reported.
            _log.Info($"The application {EditedApplication.Name} was saved", true);
            EditedApplication = new Applikation();
            // Reloading replaces every item in Applications with fresh database objects.
            LoadApplications();
        }

        private void DeleteCommandExecute()
        {
            if (SelectedApplication == null)
                return;
            // A failed delete propagates out of Wait and the list is not reloaded.
            _manageDatabase.DeleteApplicationAsync(SelectedApplication.ID).Wait();
            // SelectedApplication still holds the deleted object here, so its name is still
            // readable for the log.
            _log.Info($"The application {SelectedApplication.Name} was deleted", true);
            LoadApplications();
        }

        private void ShowDocumentationCommandExecute()
        {
            _applicationApplicationsUC.EditOrShowDocumentContentControl.Content = new ApplicationShowDocumentationViewPartialUC(this);
        }

        private void StartCommandExecute()
        {
            // A null selection is checked first and a missing executable name is sent as an empty
            // string; a null selection or ProcessStart returning false logs a warning.
            if (SelectedApplication == null || !_manageProcess.ProcessStart(SelectedApplication.ExecutableFileName ?? ""))
                _log.Warning("The application can not be started", true);
        }

        #endregion

        /// <summary>
        /// Copies the seven editable fields but never ID or Members, and returns target so the call
        /// can be used inline.
        /// </summary>
        private static Applikation CopyApplication(Applikation target, Applikation source)
        {
            target.Name = source.Name;
            target.Index = source.Index;
            target.Description = source.Description;
            target.ExecutableFileName = source.ExecutableFileName;
            target.Responsible = source.Responsible;
            target.ResponsibleContact = source.ResponsibleContact;
            target.ColorApplicationType = source.ColorApplicationType;
            return target;
        }

        private void LoadApplications()
        {
            Applications.Clear();
            // The database result is sorted by Name before adding; the collection is cleared first
            // so a reload never duplicates entries.
            foreach (Applikation application in _manageDatabase.GetApplicationsAsync(true).Result.OrderBy(x => x.Name))
                Applications.Add(application);
        }

        #region BaseOverride
        /// <summary>
        /// Nothing is refreshed on request; the list changes only on load or after Save and Delete.
        /// </summary>
        protected override void Refresh(RefreshType? refreshType = null)
        {
        }
        protected override void ViewLoaded(object obj)
        {
            try
            {
                // The as cast leaves the field null if the loaded object is some other type;
                // exceptions from loading are logged by message only.
                _applicationApplicationsUC = obj as ApplicationApplicationsUC;
                LoadApplications();
            }
            catch (Exception ex)
            {
                _log.Error("ApplicationApplicationsVM.ViewLoaded " + ex.Message, true);
            }
        }
        protected override void ViewUnloaded(object obj)
        {
        }
        /// <summary>
        /// Same panel pattern as the other application views in this folder.
        /// </summary>
        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.NavigationAndControl;
        }
        internal override string ReturnViewTitle()
        {
            return Caldaria.WorkOrganizer.UserInterface.Common.Localization.LanguageTranslator.Instance["MyProfile.ViewTitle.NaviagtionPanelApplicationMAnager"];
        }
        #endregion
    }
}
