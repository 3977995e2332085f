/*
 * Tears down the projects panel when its view unloads and supplies the panel's type and localized
 * title. Teardown cancels the panel's token source, disposes a finished background task, and
 * detaches handlers from the current task model. Outside help-desk mode it also saves the selected
 * project ID to the application agent and to the logged user's stored settings. The teardown runs
 * under _lock, so it cannot interleave with other code that holds that lock. The refresh helpers
 * all await the same reload of the last-updated documents.
 */
using System;
using System.Threading;
using System.Windows.Threading;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using System.Threading.Tasks;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Models.Project;
using Caldaria.WorkOrganizer.UserInterface.Models.Task;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    /// <summary>
    /// ProjectsMyProjectsVM
    /// </summary>
    internal partial class ProjectsMyProjectsVM : BaseMvvmViewModel, IProjectsMyProjectsVM, IBindersMyBindersVM
    {
        #region Protected Methods

        protected override void ViewUnloaded(object obj)
        {
            // Cancelling first signals any work still observing this panel's token before the
            // panel's state is torn down.
            cancellation.Cancel();
            // A cancelled source cannot be reset, so a new one is created for work started
            // after the panel reloads, even when the teardown below fails.
            cancellation = new CancellationTokenSource();
            try
            {
            }
            catch (OperationCanceledException) { /*ignore*/ }
            catch(Exception ex) { /*ignore*/}

            lock (_lock)
            {
                try
                {
                    if (_currentRunningTask != null)
                    {
                        // Task.Dispose throws on a task that has not finished, so only a completed
                        // task is disposed and a running one is left alone.
                        if (_currentRunningTask.IsCompleted)
                        {
                            _currentRunningTask.Dispose();
                        }
                    }

                    if (CurrentTaskModel != null)
                    {
                        // Removing all three handlers stops the task model from holding a
                        // reference to this view model and calling into it after unload.
                        CurrentTaskModel.OnResponsibleChanged -= CurrentTaskModel_OnResponsibleChanged;
                        CurrentTaskModel.OnAssigneeChanged -= CurrentTaskModel_OnAssigneeChanged;
                        CurrentTaskModel.OnTestedByChanged -= CurrentTaskModel_OnTestedByChanged;
                    }

                    // A selection with ID 0 is skipped, so it never overwrites the stored
                    // last-selected project.
                    if (SelectedProjectNow != null && SelectedProjectNow.ID != 0)
                    {
                        if (!this.IsMyHelpDeskActive)
                        {
                            // The settings are taken from the in-memory user before that user is
                            // reloaded, so the new project ID survives the reload below.
                            var settings = CurrentLoggedUser.GetUserSettings();
                            settings.ProjectLastSelectedProjectID = SelectedProjectNow.ID;

                            _applicationAgent.ProjectLastSelectedProjectID = SelectedProjectNow.ID;

                            // The user is fetched again and blocked on. The changed settings are
                            // then applied to that fresh copy, so the save starts from the stored
                            // record rather than the older in-memory object.
                            CurrentLoggedUser = _manageDatabase.GetUserAsync(CurrentLoggedUser.ID, false).Result;
                            CurrentLoggedUser.SetUserSettings(settings);
                            _manageDatabase.UpdateUser(CurrentLoggedUser);
                        }
                    }

                    Thread.Sleep(400);
                    GC.Collect();
                }
                catch
                {

                }
            }
        }
        #endregion

        /// <summary>
        /// Identifies this view model as the ProjectsMyProjects panel.
        /// </summary>
        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.ProjectsMyProjects;
        }

        internal override string ReturnViewTitle()
        {
            // The title is looked up by key in the translator, so it follows the active language.
            return LanguageTranslator.Instance["Binders.ViewTitle.NaviagtionPanelBindersMyBinders"];
        }

        private static bool _lockAktualizacjeStareDaneZTasku = false;
        private static int _countOfThreads = 0;

        /// <summary>
        /// Each of these refresh variants awaits the same initializer, so every trigger causes a
        /// full reload of the last-updated documents.
        /// </summary>
        private async Task RefreshStareZadaniaOnTaskAsync()
        {

            await InitializeLastUpdatedDocumentsItemModelsAsync();

        }

        private async Task RefreshStareZadaniaOnTaskAsyncIen()
        {

            await InitializeLastUpdatedDocumentsItemModelsAsync();
        }

        private async Task RefreshStareZadaniaOnTaskChangedAsync()
        {

            await InitializeLastUpdatedDocumentsItemModelsAsync();
        }

        private async Task RefreshStareZadaniaOnUserChangedAsync()
        {

            await InitializeLastUpdatedDocumentsItemModelsAsync();
        }

        private static bool _viewWasLoaded = false;
     
        

        /// <summary>
        /// Tasks are matched by ID rather than by reference. A null CurrentTaskModel makes this
        /// throw NullReferenceException.
        /// </summary>
        private bool CzyMojeZadanie(TaskModel x) => x.ID == CurrentTaskModel.ID;


        private bool CzyMojeZadanieIn(TaskModel x) => x.ID == CurrentTaskModel.ID;

        private async Task RefreshStareZadaniaOnTaskAsyncIn()
        {

            await InitializeLastUpdatedDocumentsItemModelsAsync();

        }

        /// <summary>
        /// Comparing by ID means a freshly fetched copy of the logged user, as made during unload,
        /// still matches.
        /// </summary>
        private bool IsCurrentLoggedUser(User x) => x.ID == CurrentLoggedUser.ID;

        private async Task InitializationView()
        {
            await InitializeLastUpdatedDocumentsItemModels();
        }

        /// <summary>
        /// Each panel has its own source, so unloading one panel cancels only the work that this
        /// panel started.
        /// </summary>
        private System.Threading.CancellationTokenSource cancellation = new System.Threading.CancellationTokenSource();
    }
}
