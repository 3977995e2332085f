/*
 * Builds the list of binders the logged-in user can open, selects one, and turns the selected
 * binder entity into the BinderModel and user collections the panel binds to.
 * InitializeUserBinders merges the binders the user owns or belongs to and leaves out archived
 * ones. SelectLastActiveBinderChosenByUser then picks the saved or newest binder. InitializeBinder
 * builds BinderModel through GetBinder and then fills the owner, member and editor collections
 * from it, so BinderModel must be set before those fills run. The history helpers build text lines
 * of elapsed time or date, who and what, for the notification area and the document history view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Models.Binder;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.UserInterface.Models.Document;
using System.Windows.Input;
using System.IO;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBinder
{
    internal partial class BindersMyBindersVM : BaseMvvmViewModel, IBindersMyBindersVM
    {
        /// <summary>
        /// Rebuilds _userBinderList from the user's three binder relations. A null user leaves both
        /// lists as they were and only resets the cursor.
        /// </summary>
        private void InitializeUserBinders(CommonLayout.Database.Models.User currentUser)
        {
            // The wait cursor is set before the null check, so each exit path below has to clear
            // it again.
            Mouse.OverrideCursor = Cursors.Wait;

            if (currentUser == null)
            {
                Mouse.OverrideCursor = null;
                return;
            }

            // Created lazily so that the Clear below never runs on null on the first call.
            if (_userBinderList == null)
            {
                _userBinderList = new List<EnumEnumerationMember>();
            }

            _userBinderList.Clear();
            // Union drops duplicates using Binder's default equality. Sorting ascending by
            // LastUpdatedDate and then reversing puts the newest first: binders updated at 10:00
            // and at 12:00 end up as 12:00, then 10:00.
            var userBinders = currentUser.OwnsBinders.Union(currentUser.PrivateMemberInBinders).Union(currentUser.PublicMemberInBinders).OrderBy(x => x.LastUpdatedDate).Reverse().ToList();
            // ToList never returns null, so only the count matters. With no binders,
            // _userBinderList is left empty but UserBindersList and the selection are not
            // reassigned.
            if (userBinders != null && userBinders.Count > 0)
            {
                foreach (Binder binder in userBinders)
                {
                    // Archived binders are never offered in the list.
                    if (binder.IsArchived)
                    {
                        continue;
                    }

                    var userBinderToAdd = new EnumEnumerationMember();
                    // A binder named "Tax" with Index "A1" is shown as "Tax (A1)". A null or blank
                    // index gives "Tax " with a trailing space. The check trims the index but the
                    // untrimmed index is what gets shown.
                    string index = (!string.IsNullOrEmpty(binder.Index?.Trim())) ? "(" + binder.Index + ")" : string.Empty;
                    userBinderToAdd.Description = binder.Name + " " + index;
                    userBinderToAdd.ID = binder.ID;
                    userBinderToAdd.Value = binder;
                    // A second duplicate check by ID. It catches separate instances with the same
                    // ID that Union, comparing objects, can keep.
                    if (_userBinderList.FirstOrDefault(x => x.ID == binder.ID) == null)
                    {
                        _userBinderList.Add(userBinderToAdd);
                    }
                }

                // ToList hands the view a separate list, so later changes to _userBinderList do
                // not alter what is bound.
                UserBindersList = _userBinderList.ToList();
                // The selection is made before the list change is announced.
                SelectLastActiveBinderChosenByUser();
                OnPropertyChanged("UserBindersList");
            }

            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Copies the saved last-selected binder ID from the user settings into _applicationAgent
        /// and selects the matching entry. An ID of 0 means nothing was saved, so the first
        /// (newest) binder is taken. A saved ID missing from the list, or an empty list, sets
        /// SelectedBinder to null.
        /// </summary>
        private void SelectLastActiveBinderChosenByUser()
        {
            CommonLayout.Models.UserSettings userSettings = CurrentLoggedUser.GetUserSettings();
            _applicationAgent.BinderLastSelectedBinderID = userSettings.BinderLastSelectedBinderID;

            if (_applicationAgent.BinderLastSelectedBinderID != 0)
            {
                SelectedBinder = (Binder)_userBinderList.FirstOrDefault(x => x.ID == _applicationAgent.BinderLastSelectedBinderID)?.Value;
            }
            else
            {
                SelectedBinder = (Binder)_userBinderList.FirstOrDefault()?.Value;
            }
        }

        /// <summary>
        /// Prepares the panel for one binder. When publicOrPrivateBinderWasSet is true, the
        /// binder's existing IsPublicBinder value is kept; otherwise it is worked out from the type
        /// and the current user's membership.
        /// </summary>
        private void InitializeBinder(Binder binder,
            bool publicOrPrivateBinderWasSet = false)
        {
            try
            {
                // Buttons are reset even when the binder is null and the method returns early.
                SetAllActiveButtonsOnInactive();
                if (binder == null)
                {
                    return;
                }

                // This writes the computed flag back onto the entity that was passed in, before
                // GetBinder copies it into the model.
                binder.IsPublicBinder = GetIfIsPublicMember(binder, publicOrPrivateBinderWasSet);
                binder.IdNumber = binder.ID;
                // The GUID is read through the BaseModel base type.
                BinderModel = GetBinder(binder, binder.BinderType, ((CommonLayout.Database.Common.BaseModel)binder).GUID);
                OnPropertyChanged("BinderModel");
                SelectedBinderNow = binder;


                Mouse.OverrideCursor = Cursors.Wait;

                // Each of these clears its collection and refills it from BinderModel, so they
                // must run after BinderModel is assigned above.
                InitializeOwnerModels();
                InitializePublicMembersModels();
                InitializePublicEditorsModels();
                InitializePrivateMembersModels();
                // The wait cursor is set again here before InitialiseTreeViewDocuments. The finally
                // block always clears it, including on the early return and on an exception.
                InitializePrivateEditorsModels(); Mouse.OverrideCursor = Cursors.Wait;
                InitialiseTreeViewDocuments();
            }
            catch (Exception)
            {
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Copies the model's owners into new Models.User objects for display and raises a change
        /// for OwnerModels even when there are none.
        /// </summary>
        private void InitializeOwnerModels()
        {
            OwnerModels.Clear();

            if (BinderModel?.Owners != null)
            {
                foreach (var item in BinderModel?.Owners)
                {
                    var userModel = new Models.User()
                    {
                        ID = item.ID,
                        FirstName = item.FirstName,
                        LastName = item.LastName,
                        Email = item.Email,
                        PhoneNumberOffice = item.PhoneNumberOffice,
                        PhoneNumberMobile = item.PhoneNumberMobile,
                        IsExternalEmployee = item.IsExternalEmployee
                    };

                    OwnerModels.Add(userModel);
                }
            }

            OnPropertyChanged("OwnerModels");
        }

        /// <summary>
        /// Same copy as for owners, applied to the public members.
        /// </summary>
        private void InitializePublicMembersModels()
        {
            PublicMembersModels.Clear();

            if (BinderModel?.PublicMembers != null)
            {
                foreach (var item in BinderModel?.PublicMembers)
                {
                    var userModel = new Models.User()
                    {
                        ID = item.ID,
                        FirstName = item.FirstName,
                        LastName = item.LastName,
                        Email = item.Email,
                        PhoneNumberOffice = item.PhoneNumberOffice,
                        PhoneNumberMobile = item.PhoneNumberMobile,
                        IsExternalEmployee = item.IsExternalEmployee
                    };

                    PublicMembersModels.Add(userModel);
                }
            }

            OnPropertyChanged("PublicMembersModels");
        }

        /// <summary>
        /// The only one of the five fills that sets IsMember to false explicitly on each copied
        /// user.
        /// </summary>
        private void InitializePublicEditorsModels()
        {
            PublicEditorsModels.Clear();

            if (BinderModel?.PublicEditors != null)
            {
                foreach (var item in BinderModel?.PublicEditors)
                {
                    var userModel = new Models.User()
                    {
                        ID = item.ID,
                        FirstName = item.FirstName,
                        LastName = item.LastName,
                        Email = item.Email,
                        PhoneNumberOffice = item.PhoneNumberOffice,
                        PhoneNumberMobile = item.PhoneNumberMobile,
                        IsExternalEmployee = item.IsExternalEmployee,
                        IsMember = false,
                    };

                    PublicEditorsModels.Add(userModel);
                }
            }

            OnPropertyChanged("PublicEditorsModels");
        }

        /// <summary>
        /// Same copy as for owners, applied to the private members.
        /// </summary>
        private void InitializePrivateMembersModels()
        {
            PrivateMembersModels.Clear();

            if (BinderModel?.PrivateMembers != null)
            {
                foreach (var item in BinderModel?.PrivateMembers)
                {
                    var userModel = new Models.User()
                    {
                        ID = item.ID,
                        FirstName = item.FirstName,
                        LastName = item.LastName,
                        Email = item.Email,
                        PhoneNumberOffice = item.PhoneNumberOffice,
                        PhoneNumberMobile = item.PhoneNumberMobile,
                        IsExternalEmployee = item.IsExternalEmployee
                    };

                    PrivateMembersModels.Add(userModel);
                }
            }

            OnPropertyChanged("PrivateMembersModels");
        }

        /// <summary>
        /// Same copy as for owners, applied to the private editors.
        /// </summary>
        private void InitializePrivateEditorsModels()
        {
            PrivateEditorsModels.Clear();

            if (BinderModel?.PrivateEditors != null)
            {
                foreach (var item in BinderModel?.PrivateEditors)
                {
                    var userModel = new Models.User()
                    {
                        ID = item.ID,
                        FirstName = item.FirstName,
                        LastName = item.LastName,
                        Email = item.Email,
                        PhoneNumberOffice = item.PhoneNumberOffice,
                        PhoneNumberMobile = item.PhoneNumberMobile,
                        IsExternalEmployee = item.IsExternalEmployee
                    };

                    PrivateEditorsModels.Add(userModel);
                }
            }

            OnPropertyChanged("PrivateEditorsModels");
        }


        /// <summary>
        /// Copies the entity's fields into a new BinderModel. The membership and follower
        /// collections are assigned, not copied, so the model and the entity share them.
        /// </summary>
        private BinderModel GetBinder(Binder binder,
            CommonLayout.Database.Enums.BinderType binderType, Guid guid)
        {
            var binderModel = new BinderModel();

            binderModel.ID = binder.ID;
            binderModel.IdNumber = binder.ID;
            binderModel.GUID = guid;
            binderModel.BinderType = binderType;
            binderModel.Name = binder.Name;
            binderModel.Index = binder.Index;
            binderModel.Email = binder.Email;
            binderModel.PhoneNumber = binder.PhoneNumber;
            binderModel.IsArchived = binder.IsArchived;
            binderModel.Year = binder.Year;
            binderModel.CreatedDate = binder.CreatedDate;
            binderModel.LastUpdatedDate = binder.LastUpdatedDate;
            binderModel.IsVisibleOnlyForMembers = binder.IsVisibleOnlyForMembers;
            // GetBinderLogo hands back its argument, so LogoPath is the trimmed stored path or
            // null.
            binderModel.LogoPath = GetBinderLogo(binder.LogoPath?.Trim());
            // Stays empty unless the logo path is relative and the file exists.
            binderModel.AbsolutePathToLogo = GetAbsolutePathToLogo(binderModel.LogoPath, binderModel.ID);
            var description = (binder.Description != null) ? binder.Description : string.Empty;
            // Gives four lines: the owners joined as "first last, first last", then "Created by:"
            // with no space before the first name plus the short date, then "Team: name (id)",
            // then the description, or an empty line when there is none.
            string descriptionToShow = $"Responsible: {GetBinderResponsible(binder.Owners)}" + Environment.NewLine
                + "Created by:" + binder.CreatedBy?.FirstName + " " + binder.CreatedBy?.LastName + " " + binder.CreatedDate.ToShortDateString() + Environment.NewLine
                + $"Team: {binder.Team?.Name} ({binder.Team?.ID})" + Environment.NewLine
                + description;
            binderModel.DescriptionToShow = descriptionToShow;
            binderModel.Description = binder.Description;
            binderModel.IsPublicBinder = binder.IsPublicBinder;
            binderModel.ColorBinderType = binder.ColorBinderType;
            binderModel.CurrentLoggedUser = CurrentLoggedUser;
            binderModel.Owners = binder.Owners;
            binderModel.PrivateMembers = binder.PrivateMembers;
            binderModel.PublicMembers = binder.PublicMembers;
            binderModel.PrivateEditors = binder.PrivateEditors;
            binderModel.PublicEditors = binder.PublicEditors;
            binderModel.PrivateFollowers = binder.PrivateFollowers;
            binderModel.PublicFollowers = binder.PublicFollowers;

            // The notification text is built only when UserFollowsBinder is true; otherwise it
            // keeps the model's default.
            if (binderModel.UserFollowsBinder)
            { 
                binderModel.NotificationDescriptionToShow = GetNotificationDescriptionToShow(binder);
            }

            return binderModel;
        }

        /// <summary>
        /// Collects activity from the last 27 hours. Document entries come first, for the binder's
        /// documents in newest-updated order, each document's entries newest first. Binder-level
        /// entries are appended after them. Each line reads elapsed time, first and last name of
        /// who, and what.
        /// </summary>
        private string GetNotificationDescriptionToShow(Binder binder)
        {
            var result = string.Empty;
            
            // Waits on the async query through Result, so the caller blocks until it completes.
            var documents = _manageDatabase.GetDocumentsAsync(false).Result.Where(x => x.BinderId == binder?.ID).OrderByDescending(x => x.LastUpdatedDate);
            if (documents != null && documents.Count() > 0)
            {
                // The cutoff is computed once, so every document is compared against the same
                // moment.
                var time = DateTime.Now.AddHours(-27);

                foreach (var document in documents)
                {
                    if (document == null)
                    {
                        continue;
                    }


                    if (document.Histories != null && document.Histories.Count() > 0)
                    {
                        var documentsHistories = document.Histories.Where(x => x.When > time).OrderByDescending(x => x.When);
                        foreach (var documentHistory in documentsHistories)
                        {
                            if (documentHistory == null)
                            {
                                continue;
                            }

                            // The cast truncates, so 90.7 minutes is formatted as 90.
                            double minutesFromChange = (DateTime.Now - documentHistory.When).TotalMinutes;
                            string remainingTime = StringOperationHelper.GetTimeFormatFromMinutes((int)minutesFromChange, false);
                            result += remainingTime + " " + documentHistory.Who.FirstName + " " + documentHistory.Who.LastName + " " + documentHistory.What + Environment.NewLine;
                        }
                    }
                }
            }

            // CurrentDocument == null limits this to entries not tied to a document, which keeps
            // them apart from the per-document entries above. This query uses its own 27-hour
            // cutoff.
            var binderHistories = _manageDatabase.GetDocumentHistoriesAsync(false).Result.Where(x => x.Binder?.ID == binder?.ID && x.CurrentDocument == null && x.When > DateTime.Now.AddHours(-27)).OrderByDescending(x => x.When);
            if (binderHistories != null)
            {
                foreach (var binderHistory in binderHistories)
                {
                    if (binderHistory == null)
                    {
                        continue;
                    }

                    double minutesFromChange = (DateTime.Now - binderHistory.When).TotalMinutes;
                    string remainingTime = StringOperationHelper.GetTimeFormatFromMinutes((int)minutesFromChange, false);
                    result += remainingTime + " " + binderHistory.Who.FirstName + " " + binderHistory.Who.LastName + " " + binderHistory.What + Environment.NewLine;
                }
            }

            return result;
        }

        /// <summary>
        /// Clears the text first, then sets it again; each assignment raises its own change
        /// notification.
        /// </summary>
        private void OnHistoryDocumentCommandExecute(object obj)
        {
            HistoryOfDocument = string.Empty;
            HistoryOfDocument = GetHistoryOfDocument();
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
                OnPropertyChanged("HistoryOfDocument");
            }
        }

        /// <summary>
        /// Lists the current document's history from the last 66 days, newest first. If there are
        /// none, it falls back to the last 363 days and prefixes each line with a space. Any
        /// exception is logged and yields an empty string.
        /// </summary>
        private string GetHistoryOfDocument()
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                string toReturn = string.Empty;

                var time = DateTime.Now.AddDays(-66);

                // The null-conditional guards only CurrentDocumentItemModel. A null model gives
                // null here, then null again in the fallback, and the result is an empty string.
                var histories = CurrentDocumentItemModel?.Histories.Where(x => x.When > time).OrderByDescending(x => x.When);
                if (histories != null && histories.Count() > 0)
                {
                    foreach (var history in histories)
                    {
                        if (history == null)
                        {
                            continue;
                        }

                        // Each line reads the long date, the short time, the first and last name,
                        // and what happened.
                        toReturn += history.When.ToLongDateString() + " " + history.When.ToShortTimeString() + " " + history.Who.FirstName + " " + history.Who.LastName + " " + history.What + Environment.NewLine;
                    }
                }
                else
                {
                    histories = CurrentDocumentItemModel?.Histories.Where(x => x.When > DateTime.Now.AddDays(-363)).OrderByDescending(x => x.When);
                    if (histories != null)
                    {
                        foreach (var history in histories)
                        {
                            if (history == null)
                            {
                                continue;
                            }

                            toReturn += " " + history.When.ToLongDateString() + " " + history.When.ToShortTimeString() + " " + history.Who.FirstName + " " + history.Who.LastName + " " + history.What + Environment.NewLine;
                        }
                    }
                }

                return toReturn;
            }
            catch (Exception ex)
            {
                // Logs the exception message after a fixed code prefix.
                _log.Error("1205222031" + ex.Message, true);
                return string.Empty;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Always returns a string, typed as object. It is only used inside the interpolated
        /// description, where it is turned into text.
        /// </summary>
        private object GetBinderResponsible(ICollection<CommonLayout.Database.Models.User> owners)
        {
            if (owners != null && owners.Count > 0)
            {
                return string.Join(", ", owners.Select(x => x.FirstName + " " + x.LastName));
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Resolves a relative logo path under the binders main directory, then the binder's own
        /// folder, then its logo folder. Rooted, null or empty paths, and files that do not exist,
        /// all give an empty string.
        /// </summary>
        private string GetAbsolutePathToLogo(string relativePathToLogo, long binderID)
        {
            string logo = string.Empty;

            if (!Path.IsPathRooted(relativePathToLogo) && !string.IsNullOrEmpty(relativePathToLogo))
            {
                string pathToBindersMainDirectoryName = _applicationAgent.PathToBindersMainDirectoryName("");
                string binderFolderName = _applicationAgent.BinderFolderName(binderID);
                string pathToBinderFolder = Path.Combine(pathToBindersMainDirectoryName, binderFolderName);
                string binderLogoFolderName = _applicationAgent.BinderLogoFolderName();
                string pathToBinderLogoFolder = Path.Combine(pathToBinderFolder, binderLogoFolderName);
                // GetFullPath normalises the combined path, resolving any ".." segments in the
                // stored relative path.
                logo = Path.GetFullPath(Path.Combine(pathToBinderLogoFolder, relativePathToLogo));

                if (!File.Exists(logo ?? ""))
                {
                    logo = string.Empty;
                }
            }

            return logo;
        }

        /// <summary>
        /// Returns the given path unchanged; the main folder read is not used in the result.
        /// </summary>
        private string GetBinderLogo(string pathToBinderLogo)
        {
            var binderMainFolder = _applicationAgent.PathToBinderMainFolder;

            return pathToBinderLogo;
        }

        /// <summary>
        /// When the flag was already set, the binder's value is kept. Otherwise a Private type
        /// gives false and a Public type gives true. Any other type gives false when the current
        /// user is an owner or private member, and true when not.
        /// </summary>
        private bool GetIfIsPublicMember(Binder binder, bool publicOrPrivateBinderWasSet)
        {
            bool isPublicBinder = false;
            if (publicOrPrivateBinderWasSet)
            {
                isPublicBinder = binder.IsPublicBinder;
            }
            else
            {
                if (binder.BinderType == CommonLayout.Database.Enums.BinderType.Private)
                {
                    isPublicBinder = false;
                }

                else if (binder.BinderType == CommonLayout.Database.Enums.BinderType.Public)
                {
                    isPublicBinder = true;
                }
                else
                {
                    if (CurrentUserIsOwnerOrBelongsToPrivateMembers(binder, CurrentLoggedUser))
                    {
                        isPublicBinder = false;
                    }
                    else
                    {
                        isPublicBinder = true;
                    }
                }
            }

            return isPublicBinder;
        }

        /// <summary>
        /// Compares by ID against the union of owners and private members and returns at the first
        /// match. With no match it returns false.
        /// </summary>
        private bool CurrentUserIsOwnerOrBelongsToPrivateMembers(Binder binder, CommonLayout.Database.Models.User currentLoggedUser)
        {
            var allMembers = binder.Owners.Union(binder.PrivateMembers);
            foreach (var member in allMembers)
            {
                if (member.ID == currentLoggedUser.ID)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
