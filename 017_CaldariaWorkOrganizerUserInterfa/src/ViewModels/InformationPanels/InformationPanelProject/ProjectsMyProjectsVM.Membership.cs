/*
 * Mirrors the selected binder's public and private member and editor lists, and the selected
 * project's support labels, into observable UI collections. It also builds project models with a
 * multi-line description and a recent-activity text. The join/leave command edits the binder
 * model's lists, rebuilds those collections and raises change notifications on the binder model.
 * It then copies the lists back onto the matching database project and saves it. For a private
 * binder, a non-member instead files an on-hold access request. A second command adds or removes
 * the current user as a watcher of the current task and saves the matching cached task.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Input;
using Microsoft.WindowsAPICodePack.Dialogs;
using Caldaria.WorkOrganizer.BusinessLayout;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.UserInterface.Models;
using Caldaria.WorkOrganizer.UserInterface.Models.Project;
using Caldaria.WorkOrganizer.UserInterface.Models.Task;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using LanguageTranslator = Caldaria.WorkOrganizer.UserInterface.Common.Localization.LanguageTranslator;
using Caldaria.WorkOrganizer.UserInterface.Models.SupportLabel;
using MvvmDialogs;
using Caldaria.WorkOrganizer.UserInterface.Commands;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Question;
using User = Caldaria.WorkOrganizer.CommonLayout.Database.Models.User;
using Project = Caldaria.WorkOrganizer.CommonLayout.Database.Models.Project;
using Binder = Caldaria.WorkOrganizer.CommonLayout.Database.Models.Binder;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    internal partial class ProjectsMyProjectsVM : BaseMvvmViewModel, IProjectsMyProjectsVM, IBindersMyBindersVM
    {
        /// <summary>
        /// Rebuilds PublicMembersModels from BinderModel.PublicMembers, copying only identity and
        /// contact fields into UI user models. With no binder or a null list the collection stays
        /// empty, and the change notification is raised in both cases so bindings refresh.
        /// </summary>
        private void InitializePublicMembersModels()
        {
            PublicMembersModels.Clear();
            if (BinderModel?.PublicMembers != null)
            {
                foreach (var user in BinderModel?.PublicMembers)
                {
                    var userModel = new Models.User
                    {
                        ID = user.ID,
                        FirstName = user.FirstName,
                        LastName = user.LastName,
                        Email = user.Email,
                        PhoneNumberOffice = user.PhoneNumberOffice,
                        PhoneNumberMobile = user.PhoneNumberMobile,
                        IsExternalEmployee = user.IsExternalEmployee,
                    };
                    PublicMembersModels.Add(userModel);
                }
            }
            OnPropertyChanged(nameof(PublicMembersModels));
        }
        /// <summary>
        /// Each read replaces the backing field with a new collection sorted by Name and returns
        /// it, so a caller that keeps an earlier instance no longer sees later contents. Items
        /// added to a returned instance stay in insertion order until the next read re-sorts them:
        /// adding "B" then "A" gives [B, A], and reading the property again yields [A, B].
        /// </summary>
        public ObservableCollection<SupportLabelModel> ProjectSupportLabelModels
        {
            get
            {
                // The first read creates an empty collection instead of returning null.
                if (_projectSupportLabelModels == null)
                {
                    _projectSupportLabelModels = new ObservableCollection<SupportLabelModel>();
                }
                else
                {
                    _projectSupportLabelModels = new ObservableCollection<SupportLabelModel>(
                        _projectSupportLabelModels.OrderBy(x => x.Name));
                }
                return _projectSupportLabelModels;
            }
        }

        /// <summary>
        /// Fills the support-label collection from SelectedProjectNow.SupportLabels. Because the
        /// getter replaces the field on every read, Clear and each Add act on whichever instance is
        /// current at that moment. The final notification makes bindings read a freshly sorted
        /// copy.
        /// </summary>
        private void InitializeProjectSupportLabelModels()
        {
            ProjectSupportLabelModels.Clear();
            if (SelectedProjectNow?.SupportLabels != null)
            {
                foreach (var supportLabel in SelectedProjectNow?.SupportLabels)
                {
                    var supportLabelModel = new SupportLabelModel
                    {
                        ID = supportLabel.ID,
                        Name = supportLabel.Name,
                        Description = supportLabel.Description,
                        NeededInformnation = supportLabel.NeededInformnation,
                        Responsible = supportLabel.Responsible,
                        PathToImage = supportLabel.PathToImage,
                        CurrentProjectId = supportLabel.ID,
                        Project = supportLabel.Project
                    };
                    ProjectSupportLabelModels.Add(supportLabelModel);
                }
            }
            OnPropertyChanged(nameof(ProjectSupportLabelModels));
        }

        /// <summary>
        /// Same rebuild as for public members but from PublicEditors, with each model marked
        /// IsMember = false.
        /// </summary>
        private void InitializePupbliEditorsModels()
        {
            PublicEditorsModels.Clear();
            if (BinderModel?.PublicEditors != null)
            {
                foreach (var user in BinderModel?.PublicEditors)
                {
                    var userModel = new Models.User
                    {
                        ID = user.ID,
                        FirstName = user.FirstName,
                        LastName = user.LastName,
                        Email = user.Email,
                        PhoneNumberOffice = user.PhoneNumberOffice,
                        PhoneNumberMobile = user.PhoneNumberMobile,
                        IsExternalEmployee = user.IsExternalEmployee,
                        IsMember = false,
                    };
                    PublicEditorsModels.Add(userModel);
                }
            }
            OnPropertyChanged(nameof(PublicEditorsModels));
        }
        /// <summary>
        /// Rebuilds PrivateMembersModels from BinderModel.PrivateMembers; a null binder or list
        /// leaves the collection empty but still notifies.
        /// </summary>
        private void InitializePrivateMembersModels()
        {
            PrivateMembersModels.Clear();
            if (BinderModel?.PrivateMembers != null)
            {
                foreach (var user in BinderModel?.PrivateMembers)
                {
                    var userModel = new Models.User
                    {
                        ID = user.ID,
                        FirstName = user.FirstName,
                        LastName = user.LastName,
                        Email = user.Email,
                        PhoneNumberOffice = user.PhoneNumberOffice,
                        PhoneNumberMobile = user.PhoneNumberMobile,
                        IsExternalEmployee = user.IsExternalEmployee,
                    };
                    PrivateMembersModels.Add(userModel);
                }
            }
            OnPropertyChanged(nameof(PrivateMembersModels));
        }
        /// <summary>
        /// Rebuilds PrivateEditorsModels from BinderModel.PrivateEditors, with the same
        /// empty-but-notify behaviour for a null binder or list.
        /// </summary>
        private void InitializePrivateEditorsModels()
        {
            PrivateEditorsModels.Clear();
            if (BinderModel?.PrivateEditors != null)
            {
                foreach (var user in BinderModel?.PrivateEditors)
                {
                    var userModel = new Models.User
                    {
                        ID = user.ID,
                        FirstName = user.FirstName,
                        LastName = user.LastName,
                        Email = user.Email,
                        PhoneNumberOffice = user.PhoneNumberOffice,
                        PhoneNumberMobile = user.PhoneNumberMobile,
                        IsExternalEmployee = user.IsExternalEmployee,
                    };
                    PrivateEditorsModels.Add(userModel);
                }
            }
            OnPropertyChanged(nameof(PrivateEditorsModels));
        }


        /// <summary>
        /// Maps a database project into a ProjectModel carrying the supplied type and GUID; ID and
        /// IdNumber both take project.ID.
        /// </summary>
        private ProjectModel GetBinder(Project project, ProjectType projestType, Guid guid)
        {
            var projectModel = new ProjectModel();
            projectModel.ID = project.ID;
            projectModel.IdNumber = project.ID;
            projectModel.GUID = guid;
            projectModel.ProjectType = projestType;
            projectModel.Name = project.Name;
            projectModel.Index = project.Index;
            projectModel.Email = project.Email;
            projectModel.PhoneNumber = project.PhoneNumber;
            projectModel.IsArchived = project.IsArchived;
            projectModel.Year = project.Year;
            projectModel.CreatedDate = project.CreatedDate;
            projectModel.LastUpdatedDate = project.LastUpdatedDate;
            projectModel.IsVisibleOnlyForMembers = project.IsVisibleOnlyForMembers;
            // The logo path is trimmed (null stays null), passed through GetBinderLogo, then
            // resolved to an absolute file path, which is empty when the file does not exist.
            projectModel.LogoPath = GetBinderLogo(project.LogoPath?.Trim());
            projectModel.AbsolutePathToLogo = GetAbsolutePathToLogo(projectModel.LogoPath, projectModel.ID);
            // A null description contributes nothing to the last line of the displayed text.
            var descriptionAbstract = (project.Description != null ? project.Description : string.Empty);
            // DescriptionToShow stacks four lines: owners joined by ", ", then the creator's name
            // with the short creation date, then the team name with its ID in parentheses, then
            // the description. Two owners give "Responsible: First1 Last1, First2 Last2"; a
            // missing team gives "Team:  ()".
            var descriptionToShow = string.Format("Responsible: {0}", GetBinderResponsible(project.Owners))
                                    + Environment.NewLine
                                    + string.Format("Created by:{0} {1} {2}", project.CreatedBy?.FirstName, project.CreatedBy?.LastName, project.CreatedDate.ToShortDateString())
                                    + Environment.NewLine
                                    + string.Format("Team: {0} ({1})", project.Team?.Name, project.Team?.ID)
                                    + Environment.NewLine
                                    + descriptionAbstract;
            projectModel.DescriptionToShow = descriptionToShow;
            projectModel.Description = project.Description;
            projectModel.IsPublicBinder = project.IsPublicBinder;
            projectModel.ColorProjectType = project.ColorProjectType;
            projectModel.CurrentLoggedUser = CurrentLoggedUser;
            projectModel.Owners = project.Owners;
            projectModel.PrivateMembers = project.PrivateMembers;
            projectModel.PublicMembers = project.PublicMembers;
            projectModel.PrivateEditors = project.PrivateEditors;
            projectModel.PublicEditors = project.PublicEditors;
            projectModel.PrivateFollowers = project.PrivateFollowers;
            projectModel.PublicFollowers = project.PublicFollowers;
            // Checked last, after CurrentLoggedUser and every member and follower list have been
            // copied onto the model. The recent-activity text is built only for followed binders;
            // otherwise it keeps the model's default.
            if (projectModel.UserFollowsBinder)
            {
                projectModel.NotificationDescriptionToShow = GetNotificationDescriptionToShow(project);
            }
            return projectModel;
        }
        /// <summary>
        /// Lists a project's history from the last 32 days, newest first, one line per entry:
        /// elapsed time, the author's first and last name, then the entry text. It returns an empty
        /// string for a null project, a null or empty history, or no entries inside the window.
        /// </summary>
        private string GetNotificationDescriptionToShow(Project project)
        {
            string notificationDescriptionToShow = string.Empty;
            if (project != null && project.History != null && project.History.Count() > 0)
            {
                IOrderedEnumerable<ProjectHistory> histories;
                const int days = 32;
                var fromDateTime = DateTime.Now.AddDays(-days);
                // Only entries newer than 32 days before now are kept, so an entry 40 days old is
                // skipped.
                histories = project.History.Where(x => x.When > fromDateTime).OrderByDescending(x => x.When);
                foreach (var history in histories)
                {
                    if (history == null) continue;
                    // Elapsed minutes are truncated by the int cast, so 125.9 minutes becomes 125
                    // before the helper formats it.
                    var difference = DateTime.Now - history.When;
                    var differenceInMinutes = difference.TotalMinutes;
                    var timeFormatFromMinutes = StringOperationHelper.GetTimeFormatFromMinutes((int)differenceInMinutes, false);
                    notificationDescriptionToShow +=
                          $"{timeFormatFromMinutes} " +
                          $"{history?.Who.FirstName} " +
                          $"{history?.Who.LastName} " +
                          $"{history?.What}{Environment.NewLine}";
                }
            }

            return notificationDescriptionToShow;
        }
        /// <summary>
        /// Setting the property to empty first and then to the built text raises two change
        /// notifications. The cursor is cleared here again after GetHistoryOfDocument's finally
        /// block has already cleared it.
        /// </summary>
        private void OnHistoryDocumentCommandExecute(object obj)
        {
            HistoryOfDocument = string.Empty;
            HistoryOfDocument = GetHistoryOfDocument();
            Mouse.OverrideCursor = null;
        }
        public string HistoryOfDocument
        {
            get
            {
                return _historyOfDocument;
            }
            set
            {
                _historyOfDocument = value;
                OnPropertyChanged(nameof(HistoryOfDocument));
            }
        }
        /// <summary>
        /// Builds the current task's history text while the wait cursor is shown. Entries from the
        /// last 111 days are listed newest first as long date, short time, author and text. Only
        /// when that window is empty does it fall back to 363 days, and those lines start with an
        /// extra space. A null CurrentTaskModel yields an empty string, and so does any exception,
        /// which is logged with a numeric prefix.
        /// </summary>
        private string GetHistoryOfDocument()
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                string historyOfDocument = string.Empty;
                var fromDateTime = DateTime.Now.AddDays(-111);
                IOrderedEnumerable<TaskHistory> taskHistories = CurrentTaskModel?.Histories.Where(x => x.When > fromDateTime).OrderByDescending(x => x.When);
                if (taskHistories != null && taskHistories.Count() > 0)
                {
                    foreach (var taskHistory in taskHistories)
                    {
                        if (taskHistory == null) continue;
                        historyOfDocument += $"{taskHistory.When.ToLongDateString()} " +
                         $"{taskHistory.When.ToShortTimeString()} " +
                                             $"{taskHistory.Who.FirstName} " +
                                             $"{taskHistory.Who.LastName} " +
                                             $"{taskHistory.What}{Environment.NewLine}";
                    }
                }
                else
                {
                    // Fallback when nothing falls within 111 days: a task whose newest entry is
                    // 200 days old shows it here, while entries older than 363 days are never
                    // shown.
                    IOrderedEnumerable<TaskHistory> taskHistories1 = CurrentTaskModel?.Histories.Where(x => x.When > DateTime.Now.AddDays(-363)).OrderByDescending(x => x.When);
                    if (taskHistories1 != null)
                        foreach (var taskHistory in taskHistories1)
                        {
                            if (taskHistory == null) continue;
                            historyOfDocument += $" {taskHistory.When.ToLongDateString()} " +
                        $"{taskHistory.When.ToShortTimeString()} " +
                                                 $"{taskHistory.Who.FirstName} " +
                                                 $"{taskHistory.Who.LastName} " +
                                                 $"{taskHistory.What}{Environment.NewLine}";
                        }
                }
                return historyOfDocument;
            }
            catch (Exception exception)
            {
                _log.Error("11205222031" + exception.Message, true);
                return string.Empty;
            }
            finally
            {
                // Runs after both the normal return and the logged exception, so the wait cursor
                // never outlives this method.
                Mouse.OverrideCursor = null;
            }
        }
        /// <summary>
        /// Joins owners as "First Last" separated by ", "; null or empty owners give an empty
        /// string. The object return type only feeds string.Format in GetBinder.
        /// </summary>
        private object GetBinderResponsible(ICollection<User> owners)
        {
            if (owners != null && owners.Count > 0)
                return string.Join(", ", owners.Select(x => $"{x.FirstName} {x.LastName}"));
            else
                return string.Empty;
        }

        /// <summary>
        /// Resolves a relative logo path under the projects main directory, then the folder for
        /// binderID, then the logo folder; GetFullPath normalises segments such as "..". Rooted,
        /// null or empty input returns an empty string, as does a resolved path that does not name
        /// an existing file. Callers therefore test for empty, not null.
        /// </summary>
        private string GetAbsolutePathToLogo(string relativePathToLogo, long binderID)
        {
            string binderLogoAbsolutePath = string.Empty;
            if (!Path.IsPathRooted(relativePathToLogo) && !string.IsNullOrEmpty(relativePathToLogo))
            {
                var pathToProjectsMain = _applicationAgent.PathToProjectsMainDirectoryName("");
                var pathToBinderFolder = _applicationAgent.BinderFolderName(binderID);
                var pathToFolder = Path.Combine(pathToProjectsMain, pathToBinderFolder);
                var pathToFolderWithProjectLogo = _applicationAgent.ProjectLogoFolderName();
                var pathToImages = Path.Combine(pathToFolder, pathToFolderWithProjectLogo);
                binderLogoAbsolutePath = System.IO.Path.GetFullPath(System.IO.Path.Combine(pathToImages, relativePathToLogo));
                if (!File.Exists(binderLogoAbsolutePath ?? ""))
                {
                    binderLogoAbsolutePath = string.Empty;
                }
            }
            return binderLogoAbsolutePath;
        }
        /// <summary>
        /// The result is the argument unchanged.
        /// </summary>
        private string GetBinderLogo(string pathToBinderLogo)
        {
            var pathsToFolder = _applicationAgent.PathToBinderMainFolder;
            return pathToBinderLogo;
        }
        /// <summary>
        /// When publicOrPrivateBinderWasSet is true, the answer is project.IsPublicBinder.
        /// Otherwise ProjectType decides: Public gives true, while Private, Undefined and any other
        /// value give false.
        /// </summary>
        private bool GetIfIsPublicMember(Project project, bool publicOrPrivateBinderWasSet)
        {
            bool isPublicMember = false;
            if (publicOrPrivateBinderWasSet)
            {
                isPublicMember = project.IsPublicBinder ? true : false;
            }
            else
            {
                switch (project.ProjectType)
                {
                    case ProjectType.Private:
                        isPublicMember = false;
                        break;
                    case ProjectType.Public:
                        isPublicMember = true;
                        break;
                    case ProjectType.Undefined:
                        break;
                    default:
                        break;
                }
            }
            return isPublicMember;

        }
        /// <summary>
        /// Compares IDs against the union of owners and private members and stops at the first
        /// match; a null Owners or PrivateMembers throws when Union is called.
        /// </summary>
        private bool CurrentUserIsOwnerOrBelongsToPrivateMembers(Binder binder, User currentLoggedUser)
        {
            foreach (var user in binder.Owners.Union(binder.PrivateMembers))
                if (user.ID == currentLoggedUser.ID)
                    return true;
            return false;
        }
        /// <summary>
        /// Toggles the current user's membership of the binder held by the view model passed as the
        /// command parameter. Public binders are joined or left directly. Private binders are left
        /// after a confirmation for non-owners, and joined only through an on-hold ProjectRequest.
        /// </summary>
        private void AddOrRemoveUserFromBinderCommandExecute(object obj)
        {

            var viewModel = obj as ProjectsMyProjectsVM;
            
            var binderModel = viewModel.BinderModel;
            // Blocks on the async load through Result, then takes the entity whose ID matches the
            // binder as the target of the list copies and the save at the end.
            var projects = _manageDatabase.GetProjectsAsync(false).Result;
            var project = projects.FirstOrDefault(x => x.ID == binderModel.ID);
            if (binderModel.IsPublicBinder == true)
            {
                if (binderModel.UserBelongsToBinder)
                {
                    // Service-role users cannot leave; the method exits here without changing or
                    // saving anything.
                    if (CurrentLoggedUser.Role == UserRole.Service)
                    {
                        _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.YouAreServiceYouCanNotBeRemovedFromTheProject"], true);
                        Mouse.OverrideCursor = null; return;
                    }
                    // A user who is the only public member stays and gets an error, yet the models
                    // are still rebuilt and the unchanged lists still copied back and saved. With
                    // two members the user is removed from both members and editors.
                    if (binderModel.PublicMembers != null && binderModel.PublicMembers.Count == 1 && binderModel.PublicMembers.Contains(CurrentLoggedUser))
                    {
                        _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.AtLeastoneMemberMustStayInTheProject"], true);
                    }
                    else
                    {
                        binderModel.PublicMembers.Remove(CurrentLoggedUser);
                        binderModel.PublicEditors.Remove(CurrentLoggedUser);
                    }
                    // Both UI collections are rebuilt from the edited lists before the binder
                    // model announces changes to its membership flags and member count, so the
                    // panel shows the new state.
                    InitializePublicMembersModels();
                    InitializePupbliEditorsModels();
                    binderModel.PropertyChangedTrigger(nameof(ProjectModel.UserBelongsToBinder));
                    binderModel.PropertyChangedTrigger(nameof(ProjectModel.UserIsOwner));
                    binderModel.PropertyChangedTrigger(nameof(ProjectModel.UserIsEditor));
                    binderModel.PropertyChangedTrigger(nameof(ProjectModel.CountOfMembers));
                    project.PublicMembers = binderModel.PublicMembers;
                    project.PublicEditors = binderModel.PublicEditors;
                }
                else
                {
                    // Joining a public binder needs no approval, and the Contains check keeps the
                    // user from being added twice. Editors are untouched, so only PublicMembers is
                    // copied back.
                    if (!binderModel.PublicMembers.Contains(CurrentLoggedUser))
                        binderModel.PublicMembers.Add(CurrentLoggedUser);
                    binderModel.PropertyChangedTrigger(nameof(ProjectModel.UserBelongsToBinder));
                    InitializePublicMembersModels();
                    binderModel.PropertyChangedTrigger(nameof(ProjectModel.UserIsOwner));
                    binderModel.PropertyChangedTrigger(nameof(ProjectModel.UserIsEditor));
                    binderModel.PropertyChangedTrigger(nameof(ProjectModel.CountOfMembers));
                    project.PublicMembers = binderModel.PublicMembers;

                }
            }
            else
            {
                if (binderModel.UserBelongsToBinder)
                {
                    if (CurrentLoggedUser.Role == UserRole.Service)
                    {
                        _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.YouAreServiceYouCanNotBeRemovedFromTheBinder"], true);
                        Mouse.OverrideCursor = null; return;
                    }
                    // Non-owners must confirm leaving, and any dialog result other than true
                    // returns without changes or a save. Owners skip the question.
                    if (!binderModel.Owners.Contains(CurrentLoggedUser))
                    {
                        var questionDialogViewModel = new QuestionDialogViewModel(LanguageTranslator.Instance["Binder.BindersBinders.LeaveBinder"],
                            string.Format(LanguageTranslator.Instance["Binder.BindersBinders.DoYouReallyWantToLeaveTheBinder.NextTimeYouWillNeedAConfirmationToBelongsToTheBinder"], "text else TEST"));

                        if (_dialogService.ShowCustomDialog<QuestionDialog>(
                            this,
                            questionDialogViewModel) != true)
                        {
                            return;
                        }
                    }
                    // Same last-member rule as for public binders, applied to PrivateMembers.
                    if (binderModel.PrivateMembers != null && binderModel.PrivateMembers.Count == 1 && binderModel.PrivateMembers.Contains(CurrentLoggedUser))
                    {
                        _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.AtLeastoneMemberMustStayInTheBinder"], true);
                    }
                    else
                    {
                        binderModel.PrivateMembers.Remove(CurrentLoggedUser);
                        binderModel.PrivateEditors.Remove(CurrentLoggedUser);
                    }
                    binderModel.PropertyChangedTrigger(nameof(ProjectModel.UserBelongsToBinder));
                    InitializePrivateMembersModels();
                    InitializePrivateEditorsModels();
                    binderModel.PropertyChangedTrigger(nameof(ProjectModel.UserIsOwner));
                    binderModel.PropertyChangedTrigger(nameof(ProjectModel.UserIsEditor));
                    binderModel.PropertyChangedTrigger(nameof(ProjectModel.CountOfMembers));
                    // The private lists, edited or not, are copied back onto the entity for the
                    // save at the end.
                    project.PrivateMembers = binderModel.PrivateMembers;
                    project.PrivateEditors = binderModel.PrivateEditors;
                }
                else
                {
                    // Joining a private binder files a request instead of adding the user. A new
                    // request is made when the user has none for this binder, or has one whose
                    // decision is neither Allowed nor OnHold. A pending or allowed request only
                    // produces an error message.
                    if (CurrentLoggedUser.Role != UserRole.Service)
                    {
                        var projectRequest = CurrentLoggedUser.ProjectRequests.FirstOrDefault(x => x.Project.ID == binderModel.ID);
                        if (projectRequest == null || (projectRequest != null && projectRequest.DecisionType != DecisionType.Allowed && projectRequest.DecisionType != DecisionType.OnHold))
                        {
                            if (projectRequest != null && projectRequest.DecisionType != DecisionType.Allowed && projectRequest.DecisionType != DecisionType.OnHold)
                            {
                                // Logged as a warning, but the new request is still created.
                                _log.Warning("The decision was declined once yet but the request was send.", true);
                            }
                            // The request starts OnHold with Read permission, a fresh GUID, the
                            // current user as requester and the current time.
                            var projectRequestToCreate = new ProjectRequest();
                            projectRequestToCreate.DecisionType = DecisionType.OnHold;
                            projectRequestToCreate.IsCopy = false;
                            projectRequestToCreate.GUID = Guid.NewGuid();
                            projectRequestToCreate.RequestedBy = CurrentLoggedUser;
                            projectRequestToCreate.UpdatedDate = DateTime.Now;
                            // The entity with the binder's ID is looked up again in the loaded
                            // list and becomes the request's project.
                            Project project1 = projects.FirstOrDefault(x => x.ID == binderModel.ID);
                            projectRequestToCreate.Project = project1;
                            projectRequestToCreate.PermissionType = PermissionType.Read;
                            if (projectRequestToCreate.BelongsToUsers == null)
                            {
                                projectRequestToCreate.BelongsToUsers = new Collection<User>();
                            }
                            // Recipients and responsibles come from the binder model through
                            // helpers; each collection is created first only when the new request
                            // has none.
                            foreach (var user in GetBelongsToUsers(binderModel))
                            {
                                projectRequestToCreate.BelongsToUsers.Add(user);
                            }
                            if (projectRequestToCreate.ProjectResponsibles == null)
                            {
                                projectRequestToCreate.ProjectResponsibles = new Collection<ProjectResponsible>();
                            }
                            foreach (var projectResponsible in GetBinderResponsibles(binderModel))
                            {
                                projectRequestToCreate.ProjectResponsibles.Add(projectResponsible);
                            }
                            // Copies for the responsibles are created before the request is
                            // stored, and the insert blocks through Result.
                            CreateCopiesForBinderRequestResponsibles(projectRequestToCreate);
                            var resultProjectRequestId = _manageDatabase.AddProjectRequestAsync(projectRequestToCreate).Result;
                            _log.Warning("TheBinderisPrivateTheRequestToBeAMemberOfTheBinderWasSendToOwner", true);
                        }
                        else
                        {
                            _log.Error("Binder.BindersBinders.TheRequestForTheBinderExistsYetCheckMyRequests", true);
                        }
                    }
                    else
                    {
                        // Service-role users get only an information message, and no request is
                        // made.
                        _log.Info("YouAreServiceYouDontHaveToRequestToBeaMemberOfTheBinder", true);
                    }
                }
            }
                // Every path that reaches this line saves the project, including the request and
                // service paths where none of its lists were edited.
                _manageDatabase.UpdateProjectAsync(project);
            Mouse.OverrideCursor = null;
        }
        /// <summary>
        /// Toggles the current user as a watcher of the current task. Users outside the task's
        /// project are refused when the task is members-only, and external users when it is
        /// intern-only. Otherwise the model's watcher list is edited and assigned to the cached
        /// task with the same ID, which is then saved. Afterwards the watcher display is rebuilt,
        /// and so is the teams tree when the workspace is active.
        /// </summary>
        private void AddRemoveUserFromWatchingTheTaskCommandExecute(object obj)
        {
            if (CurrentTaskModel.OnlyProjectMembersCanSee && !UserIsMemberOfTheProject(CurrentLoggedUser, CurrentTaskModel.Project))
            {
                _log.Error(LanguageTranslator.Instance["Projects.ProjectsMyProjects.OnlyProjectMemberCanWatchTheTask"], true);
                Mouse.OverrideCursor = null; return;
            }
            if (CurrentTaskModel.OnlyInternUserCanSee && CurrentLoggedUser.IsExternalEmployee)
            {
                _log.Error(LanguageTranslator.Instance["Projects.ProjectsMyProjects.OnlyInternUsersCanWatchTheTask"], true);
                Mouse.OverrideCursor = null; return;
            }

                // The cached task matched by ID receives the model's watcher collection, so the
                // save below stores the edited list.
                ICollection<Taask> tasksFromWiki = _tasksCache;
                Taask taskForWatchers = tasksFromWiki?.FirstOrDefault(x => x.ID == CurrentTaskModel.ID);
                if (CurrentTaskModel.UserWatchsTask)
                {
                    CurrentTaskModel.Watchers.Remove(CurrentLoggedUser);
                    CurrentTaskModel.PropertyChangedTrigger(nameof(TaskModel.UserWatchsTask));
                    taskForWatchers.Watchers = CurrentTaskModel.Watchers;
                }
                else
                {
                    // A null watcher list is created before the first watcher is added.
                    if (CurrentTaskModel.Watchers == null)
                        CurrentTaskModel.Watchers = new ObservableCollection<User>();
                    CurrentTaskModel.Watchers.Add(CurrentLoggedUser);

                    CurrentTaskModel.PropertyChangedTrigger(nameof(TaskModel.UserWatchsTask));
                    taskForWatchers.Watchers = CurrentTaskModel.Watchers;
                }
                _manageDatabase.UpdateTaskAsync(taskForWatchers);
                // Refreshes after the save call so the watcher display and, with the workspace
                // active, the teams tree reflect the toggle.
                InitializeTaskWatchers();
                if (IsMyWorkspaceActive)
                {
                    InitialiseTreeViewTeams();
                }
            Mouse.OverrideCursor = null;
        }
    }
}
