/*
 * Handles joining, leaving and following projects ("binders"), picking a logo and saving a project
 * for the project information panel, working on the shared BinderModel, CurrentLoggedUser and the
 * add/edit mode flags. Follow and membership commands find the stored project by ID, change the
 * model's collections, raise change notifications, then write those collections back through
 * _manageDatabase. Joining a private project instead creates a ProjectRequest, stores one copy per
 * active owner and sends each owner an alarm. Saving validates and maps the model, persists it,
 * then copies a newly chosen logo into the project's logo folder under a time-stamped name.
 */
using GalaSoft.MvvmLight.Command;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Question;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Models.Project;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelProject;
using Microsoft.Win32;
using MvvmDialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using IPanelLog = Caldaria.WorkOrganizer.Common.Plugins.IPanelLog;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    partial class ProjectsProjectsVM : BaseMvvmViewModel, IProjectsProjectsVM
    {
        /// <summary>
        /// Toggles whether the current user follows the project passed as the command parameter,
        /// using the public followers for public projects and the private followers otherwise.
        /// </summary>
        private void UserFollowsOrUnfollowsBinderCommandExecute(object obj)
        {
            // Leaves add/edit mode, so the edit form is closed whenever the follow state changes.
            IsAddBinderButtonSelected = false;
            IsEditBinderButtonSelected = false;
            var binderModel = (obj as ProjectModel);
            // Waits synchronously for the full project list, then picks the stored record with the
            // same ID as the clicked model.
            var projects = _manageDatabase.GetProjectsAsync().Result;
            var projectDb = projects.FirstOrDefault(x => x.ID == binderModel.ID);
            // With no stored record the follow state is left untouched and only an error is shown.
            if (projectDb == null)
            {
                _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.BinderWasNotUpdated"], isShownInTitlePanel: true);
                return;
            }
            // A null IsPublicBinder falls through to the private branch, so only an explicit true
            // counts as public.
            if ((binderModel.IsPublicBinder.HasValue && binderModel.IsPublicBinder.Value))
            {
                if (binderModel.UserFollowsBinder)
                {
                    binderModel.PublicFollowers.Remove(CurrentLoggedUser);
                    // The notification makes bindings re-read UserFollowsBinder after the
                    // followers collection changed.
                    binderModel.PropertyChangedTrigger(nameof(ProjectModel.UserFollowsBinder));
                    // The model's collection itself is assigned to the stored record, so the
                    // persisted list is exactly the edited one.
                    projectDb.PublicFollowers = binderModel.PublicFollowers;
                }
                else
                {
                    // Followers may be null on a project nobody has followed yet, so the
                    // collection is created before the first add.
                    if (binderModel.PublicFollowers == null) binderModel.PublicFollowers = new Collection<User>();
                    binderModel.PublicFollowers.Add(CurrentLoggedUser);
                    binderModel.PropertyChangedTrigger(nameof(ProjectModel.UserFollowsBinder));
                    projectDb.PublicFollowers = binderModel.PublicFollowers;
                }
            }
            else
            {
                if (binderModel.UserFollowsBinder)
                {
                    binderModel.PrivateFollowers.Remove(CurrentLoggedUser);
                    binderModel.PropertyChangedTrigger(nameof(ProjectModel.UserFollowsBinder));
                    projectDb.PrivateFollowers = binderModel.PrivateFollowers;
                }
                else
                {
                    if (binderModel.PrivateFollowers == null) binderModel.PrivateFollowers = new Collection<User>();
                    binderModel.PrivateFollowers.Add(CurrentLoggedUser);
                    binderModel.PropertyChangedTrigger(nameof(ProjectModel.UserFollowsBinder));
                    projectDb.PrivateFollowers = binderModel.PrivateFollowers;
                }
            }
            // One update call persists whichever of the four branches ran.
            _manageDatabase.UpdateProjectAsync(projectDb);
        }

        /// <summary>
        /// Lets the user pick a JPEG or PNG file and stores its absolute path as the logo only if
        /// the size check passes.
        /// </summary>
        private void SelectPictureCommandExecute()
        {
            var fileDialog = new OpenFileDialog();
            fileDialog.DefaultExt = ".png";
            // Three filter entries: all supported types, JPEG only and PNG only.
            fileDialog.Filter = "All supported graphics|*.jpg;*.jpeg;*.png|" +
                "JPEG (*.jpg;*.jpeg)|*.jpg;*.jpeg|Portable Network Graphic (*.png)|*.png";

            // Starts in the parent of the user's Personal folder, or an empty directory when there
            // is no parent.
            fileDialog.InitialDirectory = Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString()) ?? "";
            var result = fileDialog.ShowDialog();

            // ShowDialog returns a nullable bool, and only true accepts; cancelling leaves
            // LogoPath unchanged.
            if (result == true)
            {
                if (ValidateUserPictureSize(fileDialog.FileName))
                {
                    // The path stays absolute here; saving later copies the file and replaces it
                    // with a relative name.
                    BinderModel.LogoPath = fileDialog.FileName;
                }
            }
        }

        /// <summary>
        /// Returns true only for an existing, decodable image at most 222 pixels high and wide;
        /// every false path clears BinderModel.LogoPath and shows an error. For example 200x222
        /// passes, 223x100 fails.
        /// </summary>
        private bool ValidateUserPictureSize(string absolutePathToUserPicture)
        {
            if (File.Exists(absolutePathToUserPicture))
            {
                var img = new BitmapImage();
                // The image is actually read at EndInit, so decoding errors surface inside the try
                // block below.
                img.BeginInit();
                img.UriSource = new Uri(absolutePathToUserPicture ?? "");
                try
                {
                    img.EndInit();
                }
                catch (Exception e)
                {
                    // A file that is not a decodable image is refused like a too large one.
                    BinderModel.LogoPath = string.Empty;
                    _log.Error(e.Message, isShownInTitlePanel: true);
                    return false;
                }
                // Both sides must satisfy the limit; one oversized side is enough to refuse the
                // file.
                if (img.PixelHeight <= 222 && img.PixelWidth <= 222)
                {
                    return true;
                }
                else
                {
                    BinderModel.LogoPath = string.Empty;
                    // The numeric arguments are filled into the placeholders of the translated
                    // message.
                    _log.Error(string.Format(LanguageTranslator.Instance["MyProfile.Notofication.PictureHeightMustBeSmallerEqualThan222pxAnWidthSmallerEqualThan222pxBestResult777x777"], 777, 777, 777, 777), isShownInTitlePanel: true);
                }
            }
            else
            {
                BinderModel.LogoPath = string.Empty;
                _log.Error(LanguageTranslator.Instance["MyProfile.Notofication.PathToImageIsEmptyOrNotExist"], isShownInTitlePanel: true);
            }
            return false;
        }

        /// <summary>
        /// Joins or leaves the clicked project for the current user. Public projects change
        /// membership directly; leaving a private one may need confirmation, and joining a private
        /// one sends a membership request instead.
        /// </summary>
        private void AddOrRemoveUserFromBinderCommandExecute(object obj)
        {
            IsAddBinderButtonSelected = false;
            IsEditBinderButtonSelected = false;
            var binderModel = (obj as ProjectModel);
            // Same lookup as the follow command: full list loaded synchronously, record matched by
            // ID, error and exit when not found.
            var projects = _manageDatabase.GetProjectsAsync().Result;
            var projectDb = projects.FirstOrDefault(x => x.ID == binderModel.ID);
            if (projectDb == null)
            {
                _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.BinderWasNotUpdated"], isShownInTitlePanel: true);
                return;
            }
            if (binderModel.IsPublicBinder.HasValue && binderModel.IsPublicBinder.Value)
            {                
                if (binderModel.UserBelongsToBinder)
                {
                    // Service users cannot leave; the return happens before any model or database
                    // change.
                    if (CurrentLoggedUser.Role == UserRole.Service)
                    {
                        _log.Error(LanguageTranslator.Instance["Projects.ProjectsProjects.YouAreServiceYouCanNotBeRemovedFromTheBinder"], isShownInTitlePanel: true);
                        return;
                    }
                    // When the current user is the only public member the removal is refused with
                    // an error, yet the notifications and the final update still run with the
                    // unchanged lists.
                    if (binderModel.PublicMembers != null
                        && binderModel.PublicMembers.Count == 1 && binderModel.PublicMembers.Contains(CurrentLoggedUser))
                    {
                        _log.Error(LanguageTranslator.Instance["Projects.ProjectsProjects.AtLeastoneMemberMustStayInTheProject"], isShownInTitlePanel: true);
                    }
                    else
                    {
                        // Leaving removes the user from both members and editors, so a former
                        // member keeps no edit right.
                        binderModel.PublicMembers.Remove(CurrentLoggedUser);
                        binderModel.PublicEditors.Remove(CurrentLoggedUser);
                    }
                    // Rebuilds the member and editor lists shown in the panel from the changed
                    // collections before the flags are re-read.
                    InitializePublicMembersModels();
                    InitializePupbliEditorsModels();
                    binderModel.PropertyChangedTrigger(nameof(ProjectModel.UserBelongsToBinder));
                    binderModel.PropertyChangedTrigger(nameof(ProjectModel.UserIsOwner));
                    binderModel.PropertyChangedTrigger(nameof(ProjectModel.UserIsEditor));
                    binderModel.PropertyChangedTrigger(nameof(ProjectModel.CountOfMembers));
                    // Both collections are copied onto the stored record so the final update
                    // persists them.
                    projectDb.PublicMembers = binderModel.PublicMembers;
                    projectDb.PublicEditors = binderModel.PublicEditors;
                }
                else
                {
                    // The Contains check keeps a repeated join from adding the user twice.
                    if (!binderModel.PublicMembers.Contains(CurrentLoggedUser)) binderModel.PublicMembers.Add(CurrentLoggedUser);
                    binderModel.PropertyChangedTrigger(nameof(ProjectModel.UserBelongsToBinder));
                    InitializePublicMembersModels();
                    binderModel.PropertyChangedTrigger(nameof(ProjectModel.UserIsOwner));
                    binderModel.PropertyChangedTrigger(nameof(ProjectModel.UserIsEditor));
                    binderModel.PropertyChangedTrigger(nameof(ProjectModel.CountOfMembers));
                    projectDb.PublicMembers = binderModel.PublicMembers;
                }
            }
            else
            {
                if (binderModel.UserBelongsToBinder)
                {
                    if (CurrentLoggedUser.Role == UserRole.Service)
                    {
                        _log.Error(LanguageTranslator.Instance["Projects.ProjectsProjects.YouAreServiceYouCanNotBeRemovedFromTheBinder"], isShownInTitlePanel: true);
                        return;
                    }
                    // Owners leave without the question dialog; other members must confirm first.
                    if (!binderModel.Owners.Contains(CurrentLoggedUser))
                    {
                        var q = new QuestionDialogViewModel($"{LanguageTranslator.Instance["Projects.ProjectsProjects.LeaveBinder"]}",
                                    string.Format(LanguageTranslator.Instance["Projects.ProjectsProjects.DoYouReallyWantToLeaveTheBinder.NextTimeYouWillNeedAConfirmationToBelongsToTheBinder"], "text else TEST"));
                        // ShowCustomDialog returns a nullable bool; closing the dialog (null)
                        // counts as no, and the method returns before anything is changed.
                        if(!(_dialogService.ShowCustomDialog<QuestionDialog>(this, q) ?? false))
                        {
                            return;
                        }
                    }
                    // Same sole-member guard as the public branch, applied to the private members.
                    if (binderModel.PrivateMembers != null
                        && binderModel.PrivateMembers.Count == 1 && binderModel.PrivateMembers.Contains(CurrentLoggedUser))
                    {
                        _log.Error(LanguageTranslator.Instance["Projects.ProjectsProjects..AtLeastoneMemberMustStayInTheBinder"], isShownInTitlePanel: true);
                    }
                    else
                    {
                        binderModel.PrivateMembers.Remove(CurrentLoggedUser);
                        binderModel.PrivateEditors.Remove(CurrentLoggedUser);
                    }
                    // Private leave refreshes the same flags as the public one, but on the private
                    // member and editor models.
                    binderModel.PropertyChangedTrigger(nameof(ProjectModel.UserBelongsToBinder));
                    InitializePrivateMembersModels();
                    InitializePrivateEditorsModels();
                    binderModel.PropertyChangedTrigger(nameof(ProjectModel.UserIsOwner));
                    binderModel.PropertyChangedTrigger(nameof(ProjectModel.UserIsEditor));
                    binderModel.PropertyChangedTrigger(nameof(ProjectModel.CountOfMembers));
                    projectDb.PrivateMembers = binderModel.PrivateMembers;
                    projectDb.PrivateEditors = binderModel.PrivateEditors;

                }
                else
                {
                    // Service users get only an information message, since they need no request to
                    // join.
                    if (CurrentLoggedUser.Role != UserRole.Service)
                    {
                        // Looks for an earlier request of this user for this project among the
                        // user's ProjectRequests.
                        var decisionExists = CurrentLoggedUser.ProjectRequests.FirstOrDefault(x => x.Project.ID == binderModel.ID);

                        // A new request is created only when none exists or the existing one is
                        // neither Declined nor Unknown; for example a pending request with
                        // DecisionType.Unknown lands in the else branch and shows an error.
                        if (decisionExists == null || (decisionExists != null
                            && !(decisionExists.DecisionType == DecisionType.Declined
                            || decisionExists.DecisionType == DecisionType.Unknown)))
                        {
                            if (decisionExists != null && !(decisionExists.DecisionType == DecisionType.Declined
                                     || decisionExists.DecisionType == DecisionType.Unknown))
                            {
                                _log.Warning("The decision was declined once yet but the request was send.", isShownInTitlePanel: true);
                            }
                            // The request starts undecided, is the original (IsCopy false) and
                            // gets a fresh GUID that every copy will share.
                            var binderRequest = new ProjectRequest();
                            binderRequest.DecisionType = DecisionType.Unknown;
                            binderRequest.IsCopy = false;
                            binderRequest.GUID = Guid.NewGuid();
                            binderRequest.RequestedBy = CurrentLoggedUser;
                            binderRequest.UpdatedDate = DateTime.Now;
                            // Uses the project entity from the list loaded at the start, the same
                            // record as projectDb.
                            var binder = projects.FirstOrDefault(x => x.ID == binderModel.ID);
                            binderRequest.Project = binder;
                            // A membership request always asks for Read permission.
                            binderRequest.PermissionType = PermissionType.Read;
                            binderRequest.IsPublicProject = binderModel.IsPublicBinder;                            
                            if (binderRequest.BelongsToUsers == null)
                            {
                                binderRequest.BelongsToUsers = new Collection<User>();
                            }
                            // Belongs-to users are the active owners plus the current user, added
                            // once.
                            foreach (var belongsToUser in GetBelongsToUsers(binderModel))
                            {
                                binderRequest.BelongsToUsers.Add(belongsToUser);
                            }
                            if (binderRequest.ProjectResponsibles == null)
                            {
                                binderRequest.ProjectResponsibles = new Collection<ProjectResponsible>();
                            }
                            // Responsibles are fresh entries for the active owners, each with an
                            // Unknown decision.
                            foreach (var responsible in GetProjectResponsibles(binderModel))
                            {
                                binderRequest.ProjectResponsibles.Add(responsible);
                            }
                            // The per-owner copies are stored and alarmed before the original
                            // request itself is added.
                            CreateCopiesForBinderRequestResponsibles(binderRequest);
                            var requestId = _manageDatabase.AddProjectRequestAsync(binderRequest).Result;
                            _log.Warning("TheBinderisPrivateTheRequestToBeAMemberOfTheBinderWasSendToOwner", isShownInTitlePanel: true);
                        }
                        else
                        {
                            _log.Error("Binder.BindersBinders.TheRequestForTheBinderExistsYetCheckMyRequests", isShownInTitlePanel: true);
                        }
                    }
                    else
                    {
                        _log.Info("YouAreServiceYouDontHaveToRequestToBeaMemberOfTheProject", isShownInTitlePanel: true);
                    }
                }
            }
            // Runs on every path that did not return early, including a join request or a refused
            // removal, where the project lists are unchanged.
            _manageDatabase.UpdateProjectAsync(projectDb);
        }

        /// <summary>
        /// Collects the users of the project's active owners and appends the current user if not
        /// already present. For owners A (active), B (inactive) and current user C the result is
        /// [A, C].
        /// </summary>
        private ICollection<User> GetBelongsToUsers(ProjectModel binderModel)
        {
            IList<User> belongsTo = new List<User>();
            var binderResponsibles = GetProjectResponsibles(binderModel);
            foreach (var projectResponsible in binderResponsibles)
            {
                belongsTo.Add(projectResponsible.User);
            }
            if (!belongsTo.Contains(CurrentLoggedUser))
            {
                belongsTo.Add(CurrentLoggedUser);
            }
            return belongsTo;
        }

        /// <summary>
        /// Same collection as the model-based overload, but built from an existing list of
        /// responsibles, as used when copying a request.
        /// </summary>
        private ICollection<User> GetBelongsToUsers(ICollection<ProjectResponsible> binderResponsibles)
        {
            IList<User> belongsTo = new List<User>();
            foreach (var projectResponsible in binderResponsibles)
            {
                belongsTo.Add(projectResponsible.User);
            }
            if (!belongsTo.Contains(CurrentLoggedUser))
            {
                belongsTo.Add(CurrentLoggedUser);
            }
            return belongsTo;
        }

        /// <summary>
        /// Creates one copy of the request per responsible, stores each one and sends that
        /// responsible an alarm that points to the requests-to-me view.
        /// </summary>
        private void CreateCopiesForBinderRequestResponsibles(ProjectRequest binderRequestOriginal)
        {
            foreach(var binderResponsibleUser in binderRequestOriginal.ProjectResponsibles)
            {
                // Each copy keeps the original's GUID, requester, date, project and public flag,
                // marks IsCopy and records the owner it is meant for in CopiedForUser.
                var copyOriginal = new ProjectRequest();
                copyOriginal.DecisionType = DecisionType.Unknown;
                copyOriginal.IsCopy = true;
                copyOriginal.GUID = binderRequestOriginal.GUID;
                copyOriginal.RequestedBy = binderRequestOriginal.RequestedBy;
                copyOriginal.UpdatedDate = binderRequestOriginal.UpdatedDate;
                copyOriginal.CopiedForUser = binderResponsibleUser.User;
                copyOriginal.Project = binderRequestOriginal.Project;
                copyOriginal.PermissionType = PermissionType.Read;
                copyOriginal.IsPublicProject = binderRequestOriginal.IsPublicProject;
                if (copyOriginal.BelongsToUsers == null)
                {
                    copyOriginal.BelongsToUsers = new Collection<User>();
                }
                // Each copy receives its own new belongs-to list and its own new responsible
                // objects, not the original's instances.
                foreach (var belongsToUser in GetBelongsToUsers(binderRequestOriginal.ProjectResponsibles))
                {
                    copyOriginal.BelongsToUsers.Add(belongsToUser);
                }
                if (copyOriginal.ProjectResponsibles == null)
                {
                    copyOriginal.ProjectResponsibles = new Collection<ProjectResponsible>();
                }
                // New responsible objects are made with Unknown decisions; responsibles whose user
                // is inactive are left out.
                foreach (var moduleResponsible in GetProjectResponsible(binderRequestOriginal.ProjectResponsibles))
                {
                    copyOriginal.ProjectResponsibles.Add(moduleResponsible);
                }
                // The copy is stored and awaited before its alarm is sent, and the alarm carries
                // the copy's GUID, which matches the original's.
                _manageDatabase.AddProjectRequestAsync(copyOriginal).Wait();
                _manageAlarm.SendAlarmToUser(CurrentLoggedUser, binderResponsibleUser.User, AlarmEventType.ProjectPermission,
                    typeof(ProjectsRequestsToMeUC), typeof(CommandPanelProjectVM), "Project permission request",
                    copyOriginal.GUID, AlarmType.UserAlarm);
            }
        }
        /// <summary>
        /// Makes new responsible entries that keep only the User of each input item, reset the
        /// decision to Unknown and skip inactive users; null or empty input gives an empty list.
        /// </summary>
        private IEnumerable<ProjectResponsible> GetProjectResponsible(ICollection<ProjectResponsible> binderResponsibles1)
        {
            IList<ProjectResponsible> source = new List<ProjectResponsible>();
            if (binderResponsibles1 != null && binderResponsibles1.Count > 0)
            {
                foreach (var item in binderResponsibles1)
                {
                    var targetResponsible = new ProjectResponsible();
                    targetResponsible.User = item.User;
                    targetResponsible.DecisionType = DecisionType.Unknown;
                    if (!item.User.IsInactive)
                    {
                        source.Add(targetResponsible);
                    }
                }
            }
            return source;
        }

        /// <summary>
        /// Turns the model's owners into new responsible entries with an Unknown decision, skipping
        /// inactive owners; a null model or null owners gives an empty list.
        /// </summary>
        private ICollection<ProjectResponsible> GetProjectResponsibles(ProjectModel binderModel)
        {
            IList<ProjectResponsible> responsibleUpdated = new List<ProjectResponsible>();
            if (binderModel != null && binderModel.Owners != null)
            {
                foreach (var responsible in binderModel.Owners)
                {
                    var resp = new ProjectResponsible();
                    resp.User = responsible;
                    resp.DecisionType = DecisionType.Unknown;
                    if (!responsible.IsInactive)
                    {
                        responsibleUpdated.Add(resp);
                    }
                }
            }
            return responsibleUpdated;
        }

        /// <summary>
        /// Saves the project form either as a new project (add mode) or onto the stored record
        /// (edit mode), showing a wait cursor meanwhile.
        /// </summary>
        private void SaveBinderCommandExecute(object obj)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            if (IsAddBinderButtonSelected)
            {
                try
                {
                    // A validation failure returns inside try, so finally still resets the cursor,
                    // but the search boxes below are not cleared.
                    if (!ValidateBinder(BinderModel))
                    {
                        _log.Error("Check the values name etc.", isShownInTitlePanel: true);
                        return;
                    }
                    // A null mapping result means nothing is stored and only an error is shown.
                    Project binderModel = MapAddBinder();
                    if(binderModel != null)
                    {
                        // The ID exists only after the insert, and the logo folder depends on it,
                        // so the logo is copied afterwards and a second update stores the new
                        // relative logo name.
                        var binderId = _manageDatabase.AddProjectAsync(binderModel).Result;
                        binderModel.ID = binderId;
                        CreateBinderDirectoryAndUpdateIfExist(binderModel);
                        _manageDatabase.UpdateProjectAsync(binderModel);

                        _log.Info(LanguageTranslator.Instance["Binders.BindersBinders.NewBinderWasAdded"], isShownInTitlePanel: true);
                        // Reloads the project list and leaves add mode after a successful insert.
                        InitializeProjectModels();
                        IsAddBinderButtonSelected = false;
                        IsEditBinderButtonSelected = false;
                    }
                    else
                    {
                        _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.NewBinderWasnotAdded"], isShownInTitlePanel: true);
                    }
                }
                catch (Exception e)
                {
                    _log.Error(e.Message, isShownInTitlePanel: true);
                }
                finally
                {
                    Mouse.OverrideCursor = null;
                }
            }
            else if (IsEditBinderButtonSelected)
            {
                try
                {
                    if (!ValidateBinder(BinderModel))
                    {
                        _log.Error("Check the values name etc.", isShownInTitlePanel: true);
                        return;
                    }
                    // Edit mode re-reads the record from the database and maps the form values
                    // onto it, rather than saving the model object.
                    var binderInDatabase = _manageDatabase.GetProjectAsync(BinderModel.ID).Result;
                    if (binderInDatabase != null)
                    {
                        binderInDatabase = MapUpdateBinder(binderInDatabase);
                        CreateBinderDirectoryAndUpdateIfExist(binderInDatabase);
                        // A false update result stops before the reload, so the form stays in edit
                        // mode with the user's values.
                        if (!_manageDatabase.UpdateProjectAsync(binderInDatabase).Result)
                        {
                            _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.BinderWasNotUpdated"], isShownInTitlePanel: true);
                            return;
                        }

                        _log.Info(LanguageTranslator.Instance["Binders.BindersBinders.BinderWasUpdated"], isShownInTitlePanel: true);
                        InitializeProjectModels();
                        IsAddBinderButtonSelected = false;
                        IsEditBinderButtonSelected = false;
                    }
                    else
                    {
                        _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.BinderWasNotUpdated"], isShownInTitlePanel: true);
                    }
                }
                catch (Exception e)
                {
                    _log.Error(e.Message, isShownInTitlePanel: true);
                }
                finally
                {
                    Mouse.OverrideCursor = null;
                }
            }
            // Clears all search boxes after both branches unless one of them returned early.
            FindOwnerTextBox = string.Empty;
            FindBinderTextBox = string.Empty;
            FindPrivateMemberTextBox = string.Empty;
            FindPrivateEditorTextBox = string.Empty;
            FindPublicMemberTextBox = string.Empty;
            FindPublicEditorTextBox = string.Empty;
        }

        /// <summary>
        /// Builds the root document of a binder: named "*", ordinal and level 0, no parent, enabled
        /// and not archived. It is passed to AddDocumentAsync and the same instance is returned.
        /// </summary>
        private Document GetDefaultDocument(Binder binder)
        {
            var defaultDocument = new Document();
            defaultDocument.Ordinal = 0;
            defaultDocument.Parent = null;
            defaultDocument.CreatedDate = DateTime.Now;
            defaultDocument.Level = 0;
            defaultDocument.IsVirtual = false;
            defaultDocument.IsEnabled = true;
            defaultDocument.IsArchived = false;
            defaultDocument.Name = "*";
            defaultDocument.Binder = binder;
            _manageDatabase.AddDocumentAsync(defaultDocument);
            return defaultDocument;
        }

        /// <summary>
        /// Resolves a stored relative logo name to main projects folder / project folder / logo
        /// folder / name. Rooted or empty input returns an empty string, as does a file that does
        /// not exist, which also logs an error.
        /// </summary>
        private string GetAbsolutePathToLogo(string relativePathToLogo, long binderID)
        {
            string absolutePath = string.Empty;
            if (!Path.IsPathRooted(relativePathToLogo) && !string.IsNullOrEmpty(relativePathToLogo))
            {
                string pathToBinderMainDirectory = _applicationAgent.PathToProjectsMainDirectoryName("");
                string pathBinderDirectoryName = _applicationAgent.ProjectFolderName(binderID);
                string pathToDocumentsBinderName = Path.Combine(pathToBinderMainDirectory, pathBinderDirectoryName);
                string pathBinderLogoDirectoryName = _applicationAgent.ProjectLogoFolderName();
                string pathBinderLogoDirectory = Path.Combine(pathToDocumentsBinderName, pathBinderLogoDirectoryName);
                // GetFullPath normalises the combined path so the existence check and the result
                // use the same form.
                absolutePath = Path.GetFullPath(Path.Combine(pathBinderLogoDirectory, relativePathToLogo));
                if (!File.Exists(absolutePath ?? ""))
                {
                    _log.Error("The project logo: " + absolutePath + " does not exist", isShownInTitlePanel: true);
                    absolutePath = string.Empty;
                }
            }
            return absolutePath;
        }

        /// <summary>
        /// Copies a newly chosen logo into the project's logo folder and replaces LogoPath with the
        /// copied file's relative name; the caller must persist the project afterwards. Only a
        /// rooted LogoPath is copied, so an already relative name is left alone.
        /// </summary>
        private void CreateBinderDirectoryAndUpdateIfExist(Project binder)
        {
            string pathToDocumentsBinderMainDirectory = _applicationAgent.PathToProjectsMainDirectoryName("");
            try
            {
                // The branches differ only in that the main folder is created first when missing;
                // the rest of the steps are the same.
                if (!Directory.Exists(pathToDocumentsBinderMainDirectory))
                {
                    DirectoryInfo di = Directory.CreateDirectory(pathToDocumentsBinderMainDirectory);
                    string pathToBinderDirectory = GetPathToBinderDirectory(pathToDocumentsBinderMainDirectory, binder.ID);
                    if (pathToBinderDirectory != null)
                    {
                        string pathToProjectLogoDirectory = GetPathToProjectLogoDirectory(pathToBinderDirectory);
                        if (pathToProjectLogoDirectory != null)
                        {
                            // Path.IsPathRooted returns false for null or empty, so a project
                            // without a logo skips the copy.
                            if (Path.IsPathRooted(binder.LogoPath)) // absolute path
                            {
                                string pictureOnlyName = Path.GetFileName(binder.LogoPath);
                                // Second and millisecond are concatenated as text, e.g. second 5
                                // and millisecond 42 give "542", so "logo.png" becomes
                                // "542logo.png".
                                string timeStamp = DateTime.Now.Second.ToString() + DateTime.Now.Millisecond.ToString();
                                string logoPath = Path.GetFullPath(Path.Combine(pathToProjectLogoDirectory, timeStamp + pictureOnlyName));
                                string originalPath = binder.LogoPath;
                                // Empties the logo folder but keeps it, so only the newest logo
                                // stays after the copy.
                                Caldaria.WorkOrganizer.Common.OperationHelper.Types.CommonHelper.DeleteContentOfDirectory(new DirectoryInfo(pathToProjectLogoDirectory ?? ""), deleteCurrentDirectory: false);
                                File.Copy(originalPath ?? "", logoPath ?? "", overwrite: true);
                                // Resets the copied file's attributes to Normal, so a read-only
                                // source does not leave a read-only copy behind.
                                File.SetAttributes(logoPath ?? "", FileAttributes.Normal);
                                // Stores only the file name; GetAbsolutePathToLogo rebuilds the
                                // full path from it later.
                                binder.LogoPath = timeStamp + pictureOnlyName;
                            }
                        }
                    }
                }
                else
                {
                    string pathToBinderDirectory = GetPathToBinderDirectory(pathToDocumentsBinderMainDirectory, binder.ID);
                    if (pathToBinderDirectory != null)
                    {
                        string pathToProjectLogoDirectory = GetPathToProjectLogoDirectory(pathToBinderDirectory);
                        if (pathToProjectLogoDirectory != null)
                        {
                            if (Path.IsPathRooted(binder.LogoPath)) // absolute path
                            {
                                string pictureOnlyName = Path.GetFileName(binder.LogoPath);
                                string timeStamp = DateTime.Now.Second.ToString() + DateTime.Now.Millisecond.ToString();
                                string logoPath = Path.GetFullPath(Path.Combine(pathToProjectLogoDirectory, timeStamp + pictureOnlyName));
                                string originalPath = binder.LogoPath;
                                Caldaria.WorkOrganizer.Common.OperationHelper.Types.CommonHelper.DeleteContentOfDirectory(new DirectoryInfo(pathToProjectLogoDirectory ?? ""), deleteCurrentDirectory: false);
                                File.Copy(originalPath ?? "", logoPath ?? "", overwrite: true);
                                File.SetAttributes(logoPath ?? "", FileAttributes.Normal);
                                // Same relative-name rule as the branch that first creates the
                                // main folder.
                                binder.LogoPath = timeStamp + pictureOnlyName;
                            }
                        }
                    }
                }
            }
            catch (IOException ex)
            {
                _log.Error(ex.Message, isShownInTitlePanel: true);

            }
        }

        /// <summary>
        /// Builds project directory / document folder name / project ID and creates that folder
        /// when it does not exist yet; an IOException is logged and ignored.
        /// </summary>
        private void CreateDocumentsDirectory(string pathToBinderDirectory, string binderDocumentFolderName, long binderId)
        {
            string pathToDocumentBinderDocumentDirectory = null;
            try
            {
                string pathBinderLogoFolderName = _applicationAgent.ProjectLogoFolderName();
                pathToDocumentBinderDocumentDirectory = Path.Combine(pathToBinderDirectory, binderDocumentFolderName, binderId.ToString());
                if (!Directory.Exists(pathToDocumentBinderDocumentDirectory))
                {
                    DirectoryInfo di = Directory.CreateDirectory(pathToDocumentBinderDocumentDirectory);
                }
            }
            catch (IOException ex)
            {
                _log.Error(ex.Message, isShownInTitlePanel: true);
            }
        }

        /// <summary>
        /// Returns the logo subfolder of a project folder, creating it when it does not exist yet;
        /// an IOException is logged and gives null, which makes callers skip the logo copy.
        /// </summary>
        private string GetPathToProjectLogoDirectory(string pathToProjectDirectory)
        {
            string pathProjectDocumentDirectory = null;
            try
            {
                string pathBinderDocumentsFolderName = _applicationAgent.ProjectLogoFolderName();
                pathProjectDocumentDirectory = Path.Combine(pathToProjectDirectory, pathBinderDocumentsFolderName);
                if (!Directory.Exists(pathProjectDocumentDirectory))
                {
                    DirectoryInfo di = Directory.CreateDirectory(pathProjectDocumentDirectory);
                }
            }
            catch (IOException ex)
            {
                _log.Error(ex.Message, isShownInTitlePanel: true);
                return null;
            }
            return pathProjectDocumentDirectory;
        }
    }
}
