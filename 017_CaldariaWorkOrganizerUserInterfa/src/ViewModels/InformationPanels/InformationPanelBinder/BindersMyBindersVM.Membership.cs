/*
 * Lets the current user join, leave, follow or unfollow the binder shown in the panel, or ask for
 * membership or editor rights in it. Each command takes the view model passed as its parameter,
 * reads its BinderModel, and loads the binder entities from _manageDatabase, blocking on .Result.
 * Direct changes edit the model's member, editor or follower collections, raise change
 * notifications so the bindings refresh, copy those collections onto the loaded entity and write
 * that entity back. Requests instead store one original BinderRequest plus one copy for each
 * active owner, all sharing a GUID, and alarm each owner. A separate helper rebuilds the document
 * tree view for the selected binder.
 */
using GalaSoft.MvvmLight.Command;
using MvvmDialogs;
using MvvmDialogs.FrameworkDialogs.OpenFile;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Question;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Models.Binder;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBinder;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBinder
{
    internal partial class BindersMyBindersVM : BaseMvvmViewModel, IBindersMyBindersVM
    {
        #region Methods

        /// <summary>
        /// Toggles the current user's membership. In a public binder the user is added or removed
        /// at once. In a private binder (or when IsPublicBinder is null, which also takes the else
        /// branch) leaving is direct, but joining sends a Read request to the owners. Every path
        /// that does not return early ends by writing binderTmp back.
        /// </summary>
        private void AddOrRemoveUserFromBinderCommandExecute(object obj)
        {
            var viewModel = obj as BindersMyBindersVM;

            var binderModel = viewModel.BinderModel;

            // All binders are fetched and the one with the model's ID is taken as the entity to
            // persist. The membership collections are then copied onto it.
            var bindersTmp = _manageDatabase.GetBindersAsync(false).Result;

            var binderTmp = bindersTmp.FirstOrDefault(x => x.ID == binderModel.ID);

            if (binderModel.IsPublicBinder.HasValue && binderModel.IsPublicBinder.Value)
            {
                if (binderModel.UserBelongsToBinder)
                {
                    // Service-role users are refused before anything changes. The return also
                    // skips the database update at the end.
                    if (CurrentLoggedUser.Role == UserRole.Service)
                    {
                        _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.YouAreServiceYouCanNotBeRemovedFromTheBinder"], true);
                        return;
                    }

                    // Example: PublicMembers = {current user} gives count 1 and a match, so an
                    // error is logged and nothing is removed. The refresh and save below still
                    // run.
                    if (binderModel.PublicMembers != null && binderModel.PublicMembers.Count == 1 && binderModel.PublicMembers.Contains(CurrentLoggedUser))
                    {
                        _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.AtLeastoneMemberMustStayInTheBinder"], true);
                    }
                    else
                    {
                        // The user is removed from the editors as well, so leaving a binder also
                        // drops edit rights in it.
                        binderModel.PublicMembers.Remove(CurrentLoggedUser);
                        binderModel.PublicEditors.Remove(CurrentLoggedUser);
                    }

                    // Rebuilds the member and editor display lists from the model's collections,
                    // which have just changed.
                    InitializePublicMembersModels();
                    InitializePublicEditorsModels();

                    // The computed flags depend on the changed collections, so each one is
                    // announced separately for the bindings to read again.
                    binderModel.PropertyChangedTrigger("UserBelongsToBinder");

                    binderModel.PropertyChangedTrigger("UserIsOwner");
                    binderModel.PropertyChangedTrigger("UserIsEditor");
                    binderModel.PropertyChangedTrigger("CountOfMembers");

                    // The entity is given the model's own collection instances. The final
                    // UpdateBinderAsync persists them.
                    binderTmp.PublicMembers = binderModel.PublicMembers;
                    binderTmp.PublicEditors = binderModel.PublicEditors;
                }
                else
                {
                    // The Contains guard keeps a repeated join from adding the user twice.
                    if (!binderModel.PublicMembers.Contains(CurrentLoggedUser))
                        binderModel.PublicMembers.Add(CurrentLoggedUser);

                    binderModel.PropertyChangedTrigger("UserBelongsToBinder");

                    InitializePublicMembersModels();

                    //Default User Is Just Member
                    binderModel.PropertyChangedTrigger("UserIsOwner");
                    binderModel.PropertyChangedTrigger("UserIsEditor");

                    binderModel.PropertyChangedTrigger("CountOfMembers");

                    // Only members change on a public join, so only that collection is copied. The
                    // user starts as a plain member, not an editor.
                    binderTmp.PublicMembers = binderModel.PublicMembers;
                }
            }
            else
            {
                if (binderModel.UserBelongsToBinder)
                {
                    if (CurrentLoggedUser.Role == UserRole.Service)
                    {
                        _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.YouAreServiceYouCanNotBeRemovedFromTheBinder"], true);
                        return;
                    }

                    // Owners leave without being asked. Other members must confirm, because
                    // rejoining a private binder means sending a new request.
                    if (!binderModel.Owners.Contains(CurrentLoggedUser))
                    {
                        var question = new QuestionDialogViewModel(LanguageTranslator.Instance["Binder.BindersBinders.LeaveBinder"],
                                                               String.Format(LanguageTranslator.Instance["Binder.BindersBinders.DoYouReallyWantToLeaveTheBinder.NextTimeYouWillNeedAConfirmationToBelongsToTheBinder"], "text else TEST"));
                        // GetValueOrDefault makes a dialog closed without an answer count as No,
                        // which cancels before anything changes.
                        bool result = _dialogService.ShowCustomDialog<QuestionDialog>(this, question).GetValueOrDefault();
                        if (!result)
                        {
                            return;
                        }
                    }

                    // Same last-member rule as in the public branch, applied to PrivateMembers.
                    if (binderModel.PrivateMembers != null && binderModel.PrivateMembers.Count == 1 && binderModel.PrivateMembers.Contains(CurrentLoggedUser))
                    {
                        _log.Error(LanguageTranslator.Instance["Binders.BindersBinders.AtLeastoneMemberMustStayInTheBinder"], true);
                    }
                    else
                    {
                        binderModel.PrivateMembers.Remove(CurrentLoggedUser);
                        binderModel.PrivateEditors.Remove(CurrentLoggedUser);
                    }

                    binderModel.PropertyChangedTrigger("UserBelongsToBinder");
                    InitializePrivateMembersModels();
                    InitializePrivateEditorsModels();
                    
                    if (binderModel.BinderType == BinderType.Personal )
                    {
                        binderModel?.PropertyChangedTrigger("UserIsOwner");
                        binderModel?.PropertyChangedTrigger("UserIsEditor");
                    }

                    binderModel.PropertyChangedTrigger("UserIsOwner");
                    binderModel.PropertyChangedTrigger("UserIsEditor");
                    binderModel.PropertyChangedTrigger("CountOfMembers");

                    binderTmp.PrivateMembers = binderModel.PrivateMembers;
                    binderTmp.PrivateEditors = binderModel.PrivateEditors;

                }
                else
                {
                    // Non-service users joining a private binder send a request. Service users
                    // only get an info message, and binderTmp is still written back unchanged.
                    if (CurrentLoggedUser.Role != UserRole.Service)
                    {
                        // The latest earlier request is looked up by binder ID only, whether it
                        // was for membership or editing.
                        var earlierBinderRequest = CurrentLoggedUser.BinderRequests.OrderByDescending(x => x.ID).FirstOrDefault(x => x.Binder.ID == binderModel.ID);

                        // A new request is sent unless the latest one is still pending. An
                        // accepted one no longer blocks it: the user has left the binder since.
                        if (earlierBinderRequest == null || (earlierBinderRequest != null && earlierBinderRequest.DecisionType != DecisionType.NotDecidedYet))
                        {
                            // Warns when the latest request was decided as something other than
                            // Accepted. The new request is still sent.
                            if (earlierBinderRequest != null && earlierBinderRequest.DecisionType != DecisionType.Accepted && earlierBinderRequest.DecisionType != DecisionType.NotDecidedYet)
                            {
                                _log.Warning("The decision was declined once yet but the request was send.", true);
                            }

                            // The original request is the one the requester owns (IsCopy false).
                            // Its GUID is shared by every copy made for the owners.
                            var binderRequestOriginal = new BinderRequest();

                            binderRequestOriginal.DecisionType = DecisionType.NotDecidedYet;
                            binderRequestOriginal.IsCopy = false;
                            binderRequestOriginal.GUID = Guid.NewGuid();
                            binderRequestOriginal.RequestedBy = CurrentLoggedUser;
                            binderRequestOriginal.UpdatedDate = DateTime.Now;

                            // Looks up the same entity as binderTmp in the same list, so the
                            // request refers to the stored binder rather than the view model.
                            var binder = bindersTmp.FirstOrDefault(x => x.ID == binderModel.ID);

                            binderRequestOriginal.Binder = binder;

                            // Membership requests ask for Read permission. IsPublicBinder is not
                            // set here, so it keeps BinderRequest's default.
                            binderRequestOriginal.PermissionType = PermissionType.Read;

                            if (binderRequestOriginal.BelongsToUsers == null)
                            {
                                binderRequestOriginal.BelongsToUsers = new System.Collections.ObjectModel.Collection<User>();
                            }

                            // Example: active owners A and B, with C inactive, give BelongsToUsers
                            // {A, B, current user}.
                            foreach (var item in GetBelongsToUsers(binderModel))
                            {
                                binderRequestOriginal.BelongsToUsers.Add(item);
                            }

                            if (binderRequestOriginal.BinderResponsibles == null)
                            {
                                binderRequestOriginal.BinderResponsibles = new System.Collections.ObjectModel.Collection<BinderResponsible>();
                            }

                            // Only active owners become responsibles, each one starting at
                            // NotDecidedYet.
                            foreach (var item in GetBinderResponsibles(binderModel))
                            {
                                binderRequestOriginal.BinderResponsibles.Add(item);
                            }

                            // The owners' copies are stored and alarmed before the original is
                            // added on the next line.
                            CreateCopiesForBinderRequestResponsibles(binderRequestOriginal);

                            // Blocks until the insert completes.
                            var new_id = _manageDatabase.AddBinderRequestAsync(binderRequestOriginal).Result;

                            _log.Warning("TheBinderisPrivateTheRequestToBeAMemberOfTheBinderWasSendToOwner", true);
                        }
                        else
                        {
                            _log.Error("Binder.BindersBinders.TheRequestForTheBinderExistsYetCheckMyRequests", true);
                        }
                    }
                    else
                    {
                        //SEND None
                        _log.Info("YouAreServiceYouDontHaveToRequestToBeaMemberOfTheBinder", true);
                    }
                }
            }

            // Runs for every branch that did not return early. Its result is neither awaited nor
            // read.
            _manageDatabase.UpdateBinderAsync(binderTmp);
        }


        /// <summary>
        /// Toggles whether the current user follows the binder. It edits PublicFollowers or
        /// PrivateFollowers depending on IsPublicBinder (null takes the private side), then
        /// persists that collection on the loaded entity.
        /// </summary>
        private void UserFollowsOrUnfollowsBinderCommandExecute(object obj)
        {
            var viewModel = obj as BindersMyBindersVM;

            var binderModel = viewModel.BinderModel;

            var bindersTmp = _manageDatabase.GetBindersAsync(false).Result;

            var binderTmp = bindersTmp.FirstOrDefault(x => x.ID == binderModel.ID);

            if (binderModel.IsPublicBinder.HasValue && binderModel.IsPublicBinder.Value)
            {
                if (binderModel.UserFollowsBinder)
                {
                    binderModel.PublicFollowers.Remove(CurrentLoggedUser);

                    binderModel.PropertyChangedTrigger("UserFollowsBinder");

                    binderTmp.PublicFollowers = binderModel.PublicFollowers;
                }
                else
                {
                    // Adding to a binder that has no followers yet creates the collection first.
                    if (binderModel.PublicFollowers == null)
                        binderModel.PublicFollowers = new System.Collections.ObjectModel.Collection<User>();

                    binderModel.PublicFollowers.Add(CurrentLoggedUser);

                    binderModel.PropertyChangedTrigger("UserFollowsBinder");

                    binderTmp.PublicFollowers = binderModel.PublicFollowers;
                }
            }
            else
            {
                // Same toggle applied to the private follower list.
                if (binderModel.UserFollowsBinder)
                {
                    binderModel.PrivateFollowers.Remove(CurrentLoggedUser);

                    binderModel.PropertyChangedTrigger("UserFollowsBinder");

                    binderTmp.PrivateFollowers = binderModel.PrivateFollowers;
                }
                else
                {
                    if (binderModel.PrivateFollowers == null)
                        binderModel.PrivateFollowers = new System.Collections.ObjectModel.Collection<User>();

                    binderModel.PrivateFollowers.Add(CurrentLoggedUser);

                    binderModel.PropertyChangedTrigger("UserFollowsBinder");

                    binderTmp.PrivateFollowers = binderModel.PrivateFollowers;
                }
            }


            _manageDatabase.UpdateBinderAsync(binderTmp);
        }


        /// <summary>
        /// Sends a request for Edit permission to the binder's active owners. It only does so when
        /// the user is a member but not yet an editor, and no earlier matching request blocks it.
        /// Service-role users only get an info message.
        /// </summary>
        private void AddUserToEditorsCommandExecute(object obj)
        {
            if (CurrentLoggedUser.Role != UserRole.Service)
            { 
                var viewModel = obj as BindersMyBindersVM;

                var binderModel = viewModel.BinderModel;

                // Validation failures log their own error, so nothing else happens here when this
                // returns false.
                if (ValidateUserIsMemberButNotEditor(CurrentLoggedUser, binderModel))
                {
                    //Send Request

                    var bindersTmp = _manageDatabase.GetBindersAsync(false).Result;

                    var binderTmp = bindersTmp.FirstOrDefault(x => x.ID == binderModel.ID);

                    // Unlike the membership lookup, this matches on both binder ID and
                    // IsPublicBinder and takes the first match in collection order, not the
                    // highest ID.
                    var earlierBinderRequest = CurrentLoggedUser.BinderRequests.FirstOrDefault(x =>
                    x.Binder.ID == binderModel.ID && 
                    x.IsPublicBinder == binderModel.IsPublicBinder );

                    // Blocks a new request while the earlier one is pending or was accepted.
                    // Example: an Accepted edit request leads to the error at the else branch.
                    if (earlierBinderRequest == null || (earlierBinderRequest != null && earlierBinderRequest.DecisionType != DecisionType.Accepted && earlierBinderRequest.DecisionType != DecisionType.NotDecidedYet))
                    {
                        if (earlierBinderRequest != null && earlierBinderRequest.DecisionType != DecisionType.Accepted && earlierBinderRequest.DecisionType != DecisionType.NotDecidedYet && earlierBinderRequest.IsPublicBinder == binderModel.IsPublicBinder)
                        {
                            _log.Warning("The decision was declined once yet but the request was send.", true);
                        }

                        var binderRequestOriginal = new BinderRequest();

                        binderRequestOriginal.DecisionType = DecisionType.NotDecidedYet;
                        binderRequestOriginal.IsCopy = false;
                        binderRequestOriginal.GUID = Guid.NewGuid();
                        binderRequestOriginal.RequestedBy = CurrentLoggedUser;
                        binderRequestOriginal.UpdatedDate = DateTime.Now;

                        var binder = bindersTmp.FirstOrDefault(x => x.ID == binderModel.ID);

                        binderRequestOriginal.Binder = binder;

                        // Recording IsPublicBinder lets later lookups tell an edit request for the
                        // public side apart from one for the private side.
                        binderRequestOriginal.PermissionType = PermissionType.Edit;
                        binderRequestOriginal.IsPublicBinder = binderModel.IsPublicBinder;


                        // Reloads the current user before building the lists below.
                        // GetBelongsToUsers and the alarms then use the reloaded instance, while
                        // RequestedBy keeps the instance set above.
                        CurrentLoggedUser = _manageDatabase.GetUserAsync(CurrentLoggedUser.ID, true).Result;

                        

                        if (binderRequestOriginal.BelongsToUsers == null)
                        {
                            binderRequestOriginal.BelongsToUsers = new System.Collections.ObjectModel.Collection<User>();
                        }

                        foreach (var item in GetBelongsToUsers(binderModel))
                        {
                            binderRequestOriginal.BelongsToUsers.Add(item);
                        }

                        if (binderRequestOriginal.BinderResponsibles == null)
                        {
                            binderRequestOriginal.BinderResponsibles = new System.Collections.ObjectModel.Collection<BinderResponsible>();
                        }

                        foreach (var item in GetBinderResponsibles(binderModel))
                        {
                            binderRequestOriginal.BinderResponsibles.Add(item);
                        }

                        // As in the membership path, copies and alarms go out before the original
                        // is stored.
                        CreateCopiesForBinderRequestResponsibles(binderRequestOriginal);

                        var new_id = _manageDatabase.AddBinderRequestAsync(binderRequestOriginal).Result;

                        _log.Info("TheRequestToBeAEditorOfTheBinderWasSendToOwner", true);
                    }
                    else
                    {
                        _log.Error("Binder.BindersBinders.TheRequestForTheBinderExistsYetCheckMyRequests", true);
                    }


                }
            }
            else
            {
                //Inform
                _log.Info("YouAreServiceYouDontHaveToRequestToBeEditorOfTheBinder", true);
            }
        }

        /// <summary>
        /// Returns true only if the user is a member but not an editor on the side the binder's
        /// IsPublicBinder selects. Failures log an error, except when IsPublicBinder is null.
        /// </summary>
        private bool ValidateUserIsMemberButNotEditor(User currentLoggedUser, BinderModel binderModel)
        {
            if (binderModel.IsPublicBinder.HasValue && binderModel.IsPublicBinder.Value)
            {
                // For a public binder, a user who is already a member and editor on the private
                // side is refused first.
                if (UserIsMemberOfTheBinder(currentLoggedUser, binderModel.PrivateMembers) &&
                    UserIsEditorOfTheBinder(currentLoggedUser, binderModel.PrivateEditors))
                {
                    _log.Error("YouAreAMemberAndEditorInPrivateBinderDontNeedThePermission (check private binder)", true);
                    return false;
                }

                if (UserIsMemberOfTheBinder(currentLoggedUser, binderModel.PublicMembers) &&
                    !UserIsEditorOfTheBinder(currentLoggedUser, binderModel.PublicEditors))
                {
                    return true;
                }
                else
                {
                    _log.Error("You are not a member of the binder yet or you are a editor yet check it please (check public binder)", true);
                    return false;
                }
            }
            else if (binderModel.IsPublicBinder.HasValue && !binderModel.IsPublicBinder.Value)
            {
                if (UserIsMemberOfTheBinder(currentLoggedUser, binderModel.PrivateMembers) &&
                    !UserIsEditorOfTheBinder(currentLoggedUser, binderModel.PrivateEditors))
                {
                    return true;
                }
                else
                {
                    _log.Error("You are not a member of the binder yet or you are a editor yet check it please(check private binder)", true);
                    return false;
                }
            }
            else
            {
                // IsPublicBinder null returns false without logging, so the editor command
                // silently does nothing.
                return false;
            }
        }

        /// <summary>
        /// Matches by ID, so a different instance of the same user still counts, unlike the
        /// Contains calls used in the membership command. A null or empty list gives false.
        /// </summary>
        private bool UserIsEditorOfTheBinder(User currentLoggedUser, ICollection<User> editors)
        {
            if (editors != null && editors.Count > 0)
            {
                foreach (var item in editors)
                {
                    if (currentLoggedUser.ID == item.ID)
                        return true;
                }
            } 

            return false;
        }


        /// <summary>
        /// Same ID comparison as UserIsEditorOfTheBinder, applied to a member list.
        /// </summary>
        private bool UserIsMemberOfTheBinder(User currentLoggedUser, ICollection<User> members)
        {
            if (members != null && members.Count > 0)
            {
                foreach (var item in members)
                {
                    if (currentLoggedUser.ID == item.ID)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Makes one copy request per responsible and stores it, then alarms that responsible about
        /// it. Each copy mirrors the original's fields and marks who it was copied for.
        /// </summary>
        private void CreateCopiesForBinderRequestResponsibles(BinderRequest binderRequestOriginal)
        {
            foreach (var item in binderRequestOriginal.BinderResponsibles)
            {
                var responsibleRequests = new BinderRequest();

                responsibleRequests.DecisionType = DecisionType.NotDecidedYet;
                responsibleRequests.IsCopy = true;
                // The shared GUID ties each copy to the original and is the value passed in the
                // alarm.
                responsibleRequests.GUID = binderRequestOriginal.GUID;
                responsibleRequests.RequestedBy = binderRequestOriginal.RequestedBy;
                responsibleRequests.UpdatedDate = binderRequestOriginal.UpdatedDate;
                // CopiedForUser marks which responsible this copy belongs to.
                responsibleRequests.CopiedForUser = item.User;
                responsibleRequests.Binder = binderRequestOriginal.Binder;
                responsibleRequests.PermissionType = binderRequestOriginal.PermissionType;
                responsibleRequests.IsPublicBinder = binderRequestOriginal.IsPublicBinder;

                if (responsibleRequests.BelongsToUsers == null)
                {
                    responsibleRequests.BelongsToUsers = new System.Collections.ObjectModel.Collection<User>();
                }

                // Every copy lists all responsibles plus the requester, not only its own
                // recipient.
                foreach (var itemInner in GetBelongsToUsers(binderRequestOriginal.BinderResponsibles))
                {
                    responsibleRequests.BelongsToUsers.Add(itemInner);
                }

                if (responsibleRequests.BinderResponsibles == null)
                {
                    responsibleRequests.BinderResponsibles = new System.Collections.ObjectModel.Collection<BinderResponsible>();
                }

                // Builds new BinderResponsible objects, so each copy gets its own undecided
                // entries instead of sharing the original's instances.
                foreach (var itemInner in GetBinderResponsible(binderRequestOriginal.BinderResponsibles))
                {
                    responsibleRequests.BinderResponsibles.Add(itemInner);
                }

                // Wait blocks per copy. If an insert fails, its exception stops the loop, and
                // copies already stored and alarmed stay as they are.
                _manageDatabase.AddBinderRequestAsync(responsibleRequests).Wait();

                // Alarms the responsible from the current user with BinderPermission, naming the
                // requests-to-me control and the binder command panel view model, and carrying the
                // GUID.
                _manageAlarm.SendAlarmToUser(CurrentLoggedUser, item.User, AlarmEventType.BinderPermission, typeof(BindersRequestsToMeUC),
                    typeof(CommandPanels.CommandPanelBinder.CommandPanelBinderVM),
                    "Binder permission request", responsibleRequests.GUID);
            }
        }
        
        /// <summary>
        /// Collects the users of the given responsibles and adds the current user once. A null
        /// collection throws in the foreach.
        /// </summary>
        private ICollection<User> GetBelongsToUsers(ICollection<BinderResponsible> binderResponsibles)
        {
            IList<User> users = new List<User>();

            foreach (var item in binderResponsibles)
            {
                users.Add(item.User);
            }

            // Contains relies on User equality, so the current user is not listed twice when
            // already among the responsibles.
            if (!users.Contains(CurrentLoggedUser))
            {
                users.Add(CurrentLoggedUser);
            }

            return users;
        }

        /// <summary>
        /// Same as the overload above, but derives the responsibles from the binder's active
        /// owners.
        /// </summary>
        private ICollection<User> GetBelongsToUsers(BinderModel binderModel)
        {
            IList<User> users = new List<User>();
            var binderResponsibels = GetBinderResponsibles(binderModel);

            foreach (var item in binderResponsibels)
            {
                users.Add(item.User);
            }

            if (!users.Contains(CurrentLoggedUser))
            {
                users.Add(CurrentLoggedUser);
            }

            return users;
        }

        /// <summary>
        /// Copies responsibles into fresh entries reset to NotDecidedYet and skips inactive users.
        /// A null or empty input gives an empty list.
        /// </summary>
        private IEnumerable<BinderResponsible> GetBinderResponsible(ICollection<BinderResponsible> originalBinderResponsibles)
        {
            IList<BinderResponsible> binderResponsibles = new List<BinderResponsible>();

            if (originalBinderResponsibles != null && originalBinderResponsibles.Count > 0)
            {
                foreach (var item in originalBinderResponsibles)
                {
                    var binderResponsible = new BinderResponsible();

                    binderResponsible.User = item.User;
                    binderResponsible.DecisionType = DecisionType.NotDecidedYet;

                    // Inactive users are dropped after their entry is built, so they never reach
                    // the returned list.
                    if (!item.User.IsInactive) //list only users who are active. Inactives are not needed.
                    {
                        binderResponsibles.Add(binderResponsible);
                    }
                }
            }

            return binderResponsibles;
        }

        /// <summary>
        /// Turns the binder's active owners into undecided responsibles. A null model or null
        /// Owners gives an empty list, and then the request has no copies and no alarms.
        /// </summary>
        private ICollection<BinderResponsible> GetBinderResponsibles(BinderModel binderModel)
        {
            IList<BinderResponsible> binderResponsibles = new List<BinderResponsible>();

            if (binderModel != null && binderModel.Owners != null)
            {
                foreach (var item in binderModel.Owners)
                {
                    var binderResponsible = new BinderResponsible();

                    binderResponsible.User = item;
                    binderResponsible.DecisionType = DecisionType.NotDecidedYet;

                    if (!item.IsInactive) //list only users who are active. Inactives are not needed.
                    {
                        binderResponsibles.Add(binderResponsible);
                    }
                }
            }

            return binderResponsibles;
        }

        /// <summary>
        /// Shows the selected binder's document as the single root of the tree view.
        /// </summary>
        private void InitialiseTreeViewDocuments()
        {

            var document = SelectedBinderNow?.Document;

            if (document == null)
            {
                if (SelectedBinderNow != null)
                {
                    // When the selected binder has no loaded Document, all documents are fetched
                    // and matched on DocumentId.
                    document = _manageDatabase.GetDocumentsAsync(false).Result?.FirstOrDefault(x => x.ID == SelectedBinderNow.DocumentId);
                }
                // With no document, the method returns and the tree keeps its previous items.
                if (document == null)
                    return;
            }

            // A list with one document makes that document the only root passed to
            // GetDocumentTree.
            var documentTreeRoot = GetDocumentTree(null, null, new List<Document> { document });

            // The null-conditionals make this a no-op when the tree view has not been assigned.
            // Refresh makes the view show the replaced item.
            _treeViewDocuments?.Items?.Clear();
            _treeViewDocuments?.Items?.Add(documentTreeRoot);
            _treeViewDocuments?.Items?.Refresh();
        }
        #endregion

    }
}
