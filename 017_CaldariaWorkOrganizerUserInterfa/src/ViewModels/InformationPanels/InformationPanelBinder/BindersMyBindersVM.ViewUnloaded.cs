/*
 * Tears down and persists state for the binders panel view model, and creates binder news entries.
 * On unload, it cancels pending loads and releases the document viewer. It then writes the
 * selected binder and the visibility toggle into the logged user's settings and blocks while a
 * shared flag for the last-updated-documents load is still false. Application close saves the same
 * settings through a separate handler. News entries are built from the current document, its shown
 * attachment and the selected binder.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Models.Binder;
using Caldaria.WorkOrganizer.UserInterface.Models.Document;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBinder;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBinder;

internal partial class BindersMyBindersVM : BaseMvvmViewModel, IBindersMyBindersVM
{
    #region Private Methods

    /// <summary>
    /// Builds a news record that links the selected binder, the current document and the attachment
    /// on display, then hands it to the database layer. Its name joins the document and attachment
    /// names, so "Plan" and "page.pdf" give "Plan / page.pdf".
    /// </summary>
    private void AddNewNewsCommandExecute(object obj)
    {
        // Any exception raised while reading the current models or building the record is logged
        // instead of thrown, so the command never breaks the view.
        try
        {
            // TeamID falls back to 0 when the selected binder has no team.
            var newNew = new BinderNew()
            {
                Name = CurrentDocumentItemModel.Name + " / " + CurrentAttachementToShow.Name,
                BinderID = SelectedBinderNow.ID,
                BinderName = SelectedBinderNow.Name,
                BinderIndex = SelectedBinderNow.Index,
                DocumentID = CurrentDocumentItemModel.ID,
                DocumentIndex = CurrentDocumentItemModel.Index,
                DocumentName = CurrentDocumentItemModel.Name,
                TeamID = SelectedBinderNow.Team != null ? SelectedBinderNow.Team.ID : 0,
                AttachementID = CurrentAttachementToShow.ID,
                NotificationShowLevelType = CurrentDocumentItemModel.NotificationShowLevelType,
                PublishDate = DateTime.Now,
                Publisher = CurrentLoggedUser,
                Responsible = CurrentDocumentItemModel.Responsible,
                FileType = FileTypeOfAttachmentDocumentViewer,
                PathToDocumentCache = CachePath,
                AbsolutePathToDocument = AbsolutePathToAttachmentDocumentViewer
            };

            _manageDatabase.AddBinderNewAsync(newNew);

            _log.Info($"New news was added", true);
        }
        catch (Exception e)
        {
            _log.Error($"Error adding news " + e, true);
        }
    }

    #endregion

    #region Protected Methods

    protected override void ViewUnloaded(object bindersMyBindersWindow)
    {
        // Cancels this panel's token before anything else, so its running loads can stop early
        // while the view is torn down.
        cancellation.Cancel();
        // A fresh source replaces the cancelled one, so loads started later get a token that is
        // not already cancelled, even when the teardown below fails.
        cancellation = new CancellationTokenSource();

        // _lock and the task flag are static, so every instance of this view model
        // shares them. This lock serializes unloads across all instances, and it is held through
        // the whole wait below.
        lock (_lock)
        {
            try
            {
                if (_navigationManager != null)
                    _navigationManager.NavigationParameter = null;
                try
                {
                    // If the argument is not a BindersMyBindersUC, f is null and the resulting
                    // exception is swallowed by the empty catch, so settings are still saved
                    // below.
                    var f = (bindersMyBindersWindow as BindersMyBindersUC);
                    f.DocumentViewer.DisposeUserControl();
                    f.DocumentViewer.DataContext = null;
                }
                catch
                {
                }

                // Settings are saved only for a real binder, meaning one that is non-null and has
                // a non-zero ID.
                if (SelectedBinderNow != null && SelectedBinderNow.ID != 0)
                {
                    // Settings are read from the in-memory user before it is reloaded, then
                    // applied to the fresh copy from the database. The saved record therefore
                    // carries the latest database state plus these two values.
                    var b = CurrentLoggedUser.GetUserSettings();

                    b.BinderLastSelectedBinderID = SelectedBinderNow.ID;
                    b.IsHiderOrShowBinderEnabled = IsHiderOrShowBinderEnabled;
                    
                    _applicationAgent.BinderLastSelectedBinderID = SelectedBinderNow.ID;

                    CurrentLoggedUser = _manageDatabase.GetUserAsync(CurrentLoggedUser.ID, false).Result;

                    CurrentLoggedUser.SetUserSettings(b);

                    _manageDatabase.UpdateUser(CurrentLoggedUser);
                }

                // Waits 300 ms first, then up to twelve more 500 ms pauses while the shared flag
                // stays false. The longest wait is 300 + 12 × 500 = 6300 ms, and the lock is held
                // the whole time.
                Thread.Sleep(300);

                if (!_lastUpdatedDocumentsTaskFinished)
                {
                    Thread.Sleep(500);
                }

                if (!_lastUpdatedDocumentsTaskFinished)
                {
                    Thread.Sleep(500);
                }

                if (!_lastUpdatedDocumentsTaskFinished)
                {
                    Thread.Sleep(500);
                }

                if (!_lastUpdatedDocumentsTaskFinished)
                {
                    Thread.Sleep(500);
                }

                if (!_lastUpdatedDocumentsTaskFinished)
                {
                    Thread.Sleep(500);
                }

                if (!_lastUpdatedDocumentsTaskFinished)
                {
                    Thread.Sleep(500);
                }

                if (!_lastUpdatedDocumentsTaskFinished)
                {
                    Thread.Sleep(500);
                }

                if (!_lastUpdatedDocumentsTaskFinished)
                {
                    Thread.Sleep(500);
                }

                if (!_lastUpdatedDocumentsTaskFinished)
                {
                    Thread.Sleep(500);
                }

                if (!_lastUpdatedDocumentsTaskFinished)
                {
                    Thread.Sleep(500);
                }

                if (!_lastUpdatedDocumentsTaskFinished)
                {
                    Thread.Sleep(500);
                }

                if (!_lastUpdatedDocumentsTaskFinished)
                {
                    Thread.Sleep(500);
                }

                // Forces a garbage collection once the viewer has been disposed and detached from
                // its data context.
                System.GC.Collect();
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Saves the same settings as an unload does when the application closes. Here the visibility
    /// toggle is stored even when no binder is selected, and no exception handling wraps the
    /// database calls.
    /// </summary>
    private void _manageEventManager_ApplicationClosed(object sender, EventArgs e)
    {
        var b = CurrentLoggedUser.GetUserSettings();

        if (SelectedBinderNow != null && SelectedBinderNow.ID != 0)
        {
            b.BinderLastSelectedBinderID = SelectedBinderNow.ID;
            _applicationAgent.BinderLastSelectedBinderID = SelectedBinderNow.ID;
        }

        b.IsHiderOrShowBinderEnabled = IsHiderOrShowBinderEnabled;
        // Reloads the user by ID and then applies the settings captured before the reload, the
        // same order used on unload.
        CurrentLoggedUser = _manageDatabase.GetUserAsync(CurrentLoggedUser.ID, false).Result;

        CurrentLoggedUser.SetUserSettings(b);
        _manageDatabase.UpdateUser(CurrentLoggedUser);
    }

    #endregion

    #region Private Fields

    /// <summary>
    /// Thin async wrapper, so the last-updated documents and item models can be refreshed as a
    /// single awaitable call.
    /// </summary>
    private async Task RefreshLastUpdatedDocumentsAsync()
    {
        await InitializeLastUpdatedDocumentsAndMyItemModels();
    }

    /// <summary>
    /// Static, so the lock in ViewUnloaded is shared by every instance of this view model.
    /// </summary>
    private static object _lock = new object();

    /// <summary>
    /// Per instance. It is cancelled and replaced on every unload.
    /// </summary>
    private CancellationTokenSource cancellation = new CancellationTokenSource();

    private static Task _lastUpdatedDocumentsTask = null;

    /// <summary>
    /// Static and shared across instances. The unload wait polls it and stops sleeping as soon as
    /// it becomes true.
    /// </summary>
    private static bool _lastUpdatedDocumentsTaskFinished = false;

    /// <summary>
    /// Thin async wrapper around loading the documents last updated by the current user.
    /// </summary>
    private async Task RefreshLastUpdatedByMeDocumentsAsync()
    {
        await InitializeLastUpdatedByMeDocumentsItemModels();
    }

    #endregion

    #region Internal Methods

    /// <summary>
    /// Identifies this view model as the "my binders" navigation panel.
    /// </summary>
    internal override PanelType ReturnPatternPanelType()
    {
        return PanelType.NavigationPanelBindersMyBinders;
    }

    internal override string ReturnViewTitle()
    {
        // The title is looked up by key in the localization singleton, so it follows the current
        // UI language.
        return LanguageTranslator.Instance["Binders.ViewTitle.NaviagtionPanelBindersMyBinders"];
    }

    #endregion

}
