/*
 * Handles adding, renaming and deleting the versions of the current document in the binder panel,
 * and decides whether the logged-in user may see a binder's attachments. Two flags, add mode and
 * edit mode, are cleared together by ResetAllActiveVersionsButtons before either is set, so only
 * one mode is on at a time. Both flags also drive the versions group box. Saving checks the
 * version name, writes to the database by blocking on async calls, then updates VersionModels and
 * the document's Versions list. It then rebuilds the DocumentVersions dictionary. History entries
 * are started without being awaited.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization.Binder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Models;
using Caldaria.WorkOrganizer.UserInterface.Models.Verssion;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.UserInterface.Models.Document;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBinder
{
    internal partial class BindersMyBindersVM : BaseMvvmViewModel, IBindersMyBindersVM
    {
        /// <summary>
        /// Returns true once the logged-in user's ID is found among the members and owners that fit
        /// the binder type. Private binders use PrivateMembers plus Owners, and Public binders use
        /// PublicMembers plus Owners. A PrivateAndPublic binder adds PublicMembers only when
        /// IsPublicBinder is true and the argument is true; otherwise it uses PrivateMembers plus
        /// Owners. Any other binder type gives false.
        /// </summary>
        public bool UserCanSeeAttachment(bool privateAttachmentIsVisibleForPublicMembers)
        {
            var result = false;

            if (SelectedBinderNow != null)
            {
                if (SelectedBinderNow.BinderType == BinderType.Private)
                {
                    var membersAndOwners = SelectedBinderNow.PrivateMembers.Union(SelectedBinderNow.Owners)
                        .Distinct();

                    if(membersAndOwners != null)
                    {
                        foreach (var item in membersAndOwners)
                        {
                            if (item.ID == CurrentLoggedUser.ID) { return true; }
                        }
                    }
                }
                else if (SelectedBinderNow.BinderType == BinderType.Public)
                {
                    var membersAndOwners = SelectedBinderNow.PublicMembers.Union(SelectedBinderNow.Owners)
                        .Distinct();

                    if (membersAndOwners != null)
                    {
                        foreach (var item in membersAndOwners)
                        {
                            if (item.ID == CurrentLoggedUser.ID) { return true; }
                        }
                    }
                }
                else if (SelectedBinderNow.BinderType == BinderType.PrivateAndPublic)
                {
                    if(SelectedBinderNow.IsPublicBinder == true)
                    {
                        if(privateAttachmentIsVisibleForPublicMembers == true)
                        {
                            var membersAndOwners = SelectedBinderNow.PublicMembers.Union(SelectedBinderNow.PrivateMembers).Union(SelectedBinderNow.Owners)
                                .Distinct();

                            if (membersAndOwners != null)
                            {
                                foreach (var item in membersAndOwners)
                                {
                                    if (item.ID == CurrentLoggedUser.ID) { return true; }
                                }
                            }
                        }
                        else
                        {
                            var membersAndOwners = SelectedBinderNow.PrivateMembers.Union(SelectedBinderNow.Owners)
                        .Distinct();

                            if (membersAndOwners != null)
                            {
                                foreach (var item in membersAndOwners)
                                {
                                    if (item.ID == CurrentLoggedUser.ID) { return true; }
                                }
                            }
                        }
                    }
                    else
                    {
                        var membersAndOwners = SelectedBinderNow.PrivateMembers.Union(SelectedBinderNow.Owners)
                       .Distinct();

                        if (membersAndOwners != null)
                        {
                            foreach (var item in membersAndOwners)
                            {
                                if (item.ID == CurrentLoggedUser.ID) { return true; }
                            }
                        }
                    }
                }
            }
            else
            {
                // With no selected binder the result stays false and only an info message is
                // logged.
                _log.Info("selected binder is null 190920242022", true);
            }

            return result;
        }

        public bool IsAddVersionButtonEnabled
        {
            get
            {
                return _isAddVersionButtonEnabled;
            }
            set
            {
                _isAddVersionButtonEnabled = value;
                // IsGroupBoxVersionsVisible is derived from this flag, so the view is told to read
                // it again as well.
                OnPropertyChanged("IsAddVersionButtonEnabled");
                OnPropertyChanged("IsGroupBoxVersionsVisible");
            }
        }

        public bool IsEditVersionButtonEnabled
        {
            get
            {
                return _isEditVersionButtonEnabled;
            }
            set
            {
                _isEditVersionButtonEnabled = value;
                OnPropertyChanged("IsEditVersionButtonEnabled");
                OnPropertyChanged("IsGroupBoxVersionsVisible");
            }
        }

        /// <summary>
        /// Each read builds a new collection sorted by Version, highest first, and numbers Index
        /// from 0 in that order. For items with Version 1, 3 and 2, the result is 3, 2, 1 with
        /// Index 0, 1, 2. Because the instance changes, callers raise
        /// OnPropertyChanged("VersionModels") after editing it so bindings pick up the new one.
        /// </summary>
        public ObservableCollection<VersionModel> VersionModels
        {
            get
            {
                if (_versionModels == null)
                {
                    _versionModels = new ObservableCollection<VersionModel>();
                }

                var index = 0;

                _versionModels = new ObservableCollection<VersionModel>(_versionModels.OrderByDescending(x => x.Version));


                foreach (var item in _versionModels)
                {
                    item.Index = index++;
                }

                return _versionModels;
            }
        }

        public VersionModel CurrentVersionModel
        {
            get { return _currentVersionModel; }
            set
            {
                // Setting the same reference again raises no notification.
                if (value == _currentVersionModel)
                    return;

                _currentVersionModel = value;
                OnPropertyChanged("CurrentVersionModel");
            }
        }

        public bool IsGroupBoxVersionsVisible
        {
            // True while either add or edit mode is on, so clearing both flags hides the group
            // box.
            get { return IsAddVersionButtonEnabled || IsEditVersionButtonEnabled; }
        }

        public ICommand AddVersionCommand
        {
            // Each command is read through the Value of its backing field on every get.
            get { return _addVersionCommand.Value; }
        }


        public ICommand CancelVersionCommand
        {
            get { return _cancelVersionCommand.Value; }
        }

        public ICommand SaveVersionCommand
        {
            get { return _saveVersionCommand.Value; }
        }

        public ICommand DeleteVersionCommand
        {
            get { return _deleteVersionCommand.Value; }
        }

        public ICommand EditVersionCommand
        {
            get { return _editVersionCommand.Value; }
        }

        private void AddVersionCommandExecute(object userListView)
        {


            // Edit mode is cleared first, so add mode never stays on together with it.
            ResetAllActiveVersionsButtons();
            ClearFocusOnCurrentUserListView(userListView);

            // A fresh model gives the form an empty version to fill in.
            CurrentVersionModel = new VersionModel();
            IsAddVersionButtonEnabled = true;
        }

        private void CancelCommandExecute()
        {
            ResetAllActiveVersionsButtons();
            // Clearing both flags leaves neither mode on, and the form gets an empty model.
            CurrentVersionModel = new VersionModel();
        }

        /// <summary>
        /// Sets AllowDrop to false on every row container that exists. Rows without a container
        /// give null and are skipped. It expects a ListView whose items are VersionModel objects;
        /// any other argument throws on the cast.
        /// </summary>
        private void ClearFocusOnCurrentUserListView(object userListView)
        {
            var listView = (ListView)userListView;

            foreach (var item in listView.Items)
            {
                // Index serves as the row position here, which matches the numbering done by the
                // VersionModels getter.
                var listViewItem = (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(((VersionModel)item).Index);
                if (listViewItem != null) { listViewItem.AllowDrop = false; };
            }
        }

        private void SaveVersionCommandExecute(object userListView)
        {
            // A name that fails ParseVersion after trimming is logged with the expected format,
            // and nothing else runs, not even the refresh at the end.
            if (StringOperationHelper.ParseVersion(CurrentVersionModel.VersionName.Trim()) == false)
            {
                _log.Error(string.Format(LanguageBinderTranslator.Instance["Binder.BindersMyBinders.TheVersionNameIsNotValidCheckItAndTryAgain{0}TheFormatIsLike:1.1.1"], CurrentVersionModel.VersionName.Trim()), true);
                return;
            }

            if (IsAddVersionButtonEnabled)
            {
                if (IsAddDocumentationButtonActive == true)
                {
                    // An ID of 0 means the document is not stored yet, so a default document is
                    // saved first to give the version something to belong to. If that fails, the
                    // save stops.
                    if (CurrentDocumentItemModel.ID == 0)
                    {
                        var defaultDocumentSaved = AddDefaultDocumentToDatabaseAdjustStructureAndSetToDocumentEdit();

                        if (!defaultDocumentSaved)
                            return;


                        // document history
                        _ = _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                        {
                            Binder = SelectedBinderNow,
                            CurrentDocument = null,
                            Who = CurrentLoggedUser,
                            When = DateTime.Now,
                            What = "New document /" + CurrentDocumentItemModel.Name + "(" + CurrentDocumentItemModel.Index + ")/ was added."
                        });
                    }
                }

                // A version whose name matches exactly is treated as a duplicate and stops the
                // add.
                var versionModelronly = VersionModels.FirstOrDefault(x => x.VersionName.CompareTo(CurrentVersionModel.VersionName) == 0);

                if (versionModelronly != null)
                {
                    _log.Error("The version " + CurrentVersionModel.VersionName + " exist yet ", true);
                    return;
                }

                // The document is loaded from the database by ID so the new version refers to the
                // stored record.
                var version = new Verssion
                {
                    VersionName = CurrentVersionModel.VersionName.Trim(),
                    Document = _manageDatabase.GetDocumentAsync(CurrentDocumentItemModel.ID, false).Result,
                };

                // The ID returned by the database is used for the list model and for scrolling to
                // the new row.
                var versionID = _manageDatabase.AddVersionAsync(version).Result;
                VersionModels.Add(GetNewVersionModel(versionID, CurrentVersionModel.VersionName.Trim(), version.Document));
                // The version is also added to the document's own list, which
                // AktualiseDocumentVersions reads at the end.
                CurrentDocumentItemModel?.Versions.Add(version);

                _log.Info("The version:/" + CurrentVersionModel.VersionName + "/ was added", true);

                OnPropertyChanged("VersionModels");

                ResetAllActiveVersionsButtons();
                // Flags are reset before scrolling, so the mode ends whether or not the row is
                // found.
                ScrollToListViewIndex((ListView)userListView, versionID);

                // document history
                _ = _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                {
                    Binder = SelectedBinderNow,
                    CurrentDocument = null,
                    Who = CurrentLoggedUser,
                    When = DateTime.Now,
                    What = "In the document /" + CurrentDocumentItemModel.Name + "(" + CurrentDocumentItemModel.Index + ")/ new version /" + CurrentVersionModel.VersionName + "/ was added."
                });
            }
            else if (IsEditVersionButtonEnabled)
            {
                // The stored version is loaded first; if it is not found, nothing is renamed.
                var currentVersion = _manageDatabase.GetVersionAsync(CurrentVersionModel.ID, false).Result;
                if (currentVersion == null)
                {
                    _log.Error("The version " + CurrentVersionModel.VersionName + " was not saved", true);
                    return;
                }

                // The edited model is a copy of the list item passed to EditVersionCommandExecute,
                // so that item is left out by its ID. Any count above 0 means another version has
                // the same name.
                var count = VersionModels.Where(x => x.ID != CurrentVersionModel.ID && x.VersionName.CompareTo(CurrentVersionModel.VersionName) == 0).Count();
                if (count>0)
                {
                    _log.Error("The version " + CurrentVersionModel.VersionName + " exist yet ", true);
                    return;
                }

                // The database is updated first, and only on success are the list item and the
                // document's version renamed in memory.
                currentVersion.VersionName = CurrentVersionModel.VersionName;
                if (!_manageDatabase.UpdateVersionAsync(currentVersion).Result)
                {
                    _log.Error("The version " + CurrentVersionModel.VersionName + " was not saved", true);
                    return;
                }

                // Both the list item and the document's version are found by ID, because
                // CurrentVersionModel is a separate copy.
                var versionmodel = VersionModels.Where(x => x.ID == CurrentVersionModel.ID).FirstOrDefault();
                versionmodel.VersionName = CurrentVersionModel.VersionName;
                var documentVersion = CurrentDocumentItemModel?.Versions.Where(x => x.ID == CurrentVersionModel.ID).FirstOrDefault();
                documentVersion.VersionName = CurrentVersionModel.VersionName;
                OnPropertyChanged("VersionModels");

                ResetAllActiveVersionsButtons();
                ScrollToListViewIndex((ListView)userListView, CurrentVersionModel.ID);

                // document history
                _ = _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                {
                    Binder = SelectedBinderNow,
                    CurrentDocument = currentVersion.Document,
                    Who = CurrentLoggedUser,
                    When = DateTime.Now,
                    What = "In the document /" + currentVersion.Document.Name + "(" + currentVersion.Document.Index + ")/ the version /" + currentVersion.VersionName + "/ was updated "
                });

            }

            // Runs after either branch completes, and also when neither mode is on; every early
            // return skips it.
            AktualiseDocumentVersions();
        }

        /// <summary>
        /// Rebuilds the name-to-version lookup from the current document's versions. A null entry
        /// under the empty key is added first, then the names in order of Version, highest first.
        /// When two versions share a name, only the one with the higher Version is kept. For
        /// example, "1.0" with Version 1 and "1.1" with Version 2 give the keys "", "1.1", "1.0".
        /// </summary>
        private void AktualiseDocumentVersions()
        {
            DocumentVersions = new Dictionary<string, object>();
            DocumentVersions.Add("", null);

            var versions = new ObservableCollection<Verssion>(CurrentDocumentItemModel.Versions.OrderByDescending(x => x.Version)); ;
            foreach (var item in versions)
            {
                if (!DocumentVersions.ContainsKey(item.VersionName))
                {
                    DocumentVersions.Add(item.VersionName, item);
                }
            }

            OnPropertyChanged("DocumentVersions");

            // Flipping this flag gives a property change even when the dictionary contents are
            // unchanged.
            RefreshDocumentVersions = !RefreshDocumentVersions;
            OnPropertyChanged("RefreshDocumentVersions");

        }



        /// <summary>
        /// Index is left unset; the VersionModels getter assigns it the next time the list is read.
        /// </summary>
        private VersionModel GetNewVersionModel(long versionID, string versionName, Document document)
        {
            var versionModel = new VersionModel
            {
                ID = versionID,
                VersionName = versionName,
                Document = document
            };

            return versionModel;
        }

        /// <summary>
        /// Selects the row whose item ID equals freeDayID, scrolls it into view and sets AllowDrop
        /// on its container to true. This relies on each item's Index matching its position in
        /// listView.Items.
        /// </summary>
        public void ScrollToListViewIndex(ListView listView, long freeDayID)
        {
            foreach (VersionModel item in listView.Items)
            {
                if (item.ID == freeDayID)
                {
                    listView.SelectedItem = listView.Items.GetItemAt(item.Index);
                    listView.ScrollIntoView(listView.Items[item.Index]);

                    var uielement = listView.ItemContainerGenerator.ContainerFromItem(listView.SelectedItem) as ListViewItem;
                    if (uielement != null) { uielement.AllowDrop = true; };

                    listView.ScrollIntoView(uielement);
                }
            }
        }

        /// <summary>
        /// Both modes are cleared before edit mode is set, so add mode never stays on together with
        /// it.
        /// </summary>
        private void EditVersionCommandExecute(object versionObject)
        {
            ResetAllActiveVersionsButtons();

            IsEditVersionButtonEnabled = true;
            // The form edits a copy, so a cancelled or refused edit leaves the list item as
            // stored. If the argument is not a VersionModel, CurrentVersionModel becomes null.
            CurrentVersionModel = versionObject is VersionModel model ? new VersionModel { ID = model.ID, VersionName = model.VersionName, CurrentDocumentId = model.CurrentDocumentId, Document = model.Document, Attachments = model.Attachments, Index = model.Index } : null;
        }

        /// <summary>
        /// Sets AllowDrop to true on the row of CurrentVersionModel and to false on every other row
        /// that has a container. It uses Index as the container position, and nothing happens when
        /// no version is current.
        /// </summary>
        private void SetFocusOnCurrentUserListViewItem(object userListView)
        {
            var listView = (ListView)userListView;

            if (CurrentVersionModel == null)
                return;

            foreach (VersionModel item in listView.Items)
            {
                if (item.Index == CurrentVersionModel.Index)
                    continue;

                var uielement = (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(item.Index);
                if (uielement != null) { uielement.AllowDrop = false; };
            }

            var uielementforCurrentRow = (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(CurrentVersionModel.Index);
            if (uielementforCurrentRow != null) { uielementforCurrentRow.AllowDrop = true; };
            listView.ScrollIntoView(uielementforCurrentRow);
        }

        /// <summary>
        /// Failures, a failed delete's and those surfaced through .Result included, are logged
        /// and end the method. The in-memory lists are only changed after the database calls and
        /// the history entry.
        /// </summary>
        private void DeleteVersionCommandExecute(object obj)
        {
            CurrentVersionModel = obj as VersionModel;

            try
            {
                ResetAllActiveVersionsButtons();

                // GetAwaiter().GetResult() rethrows the original exception rather than an
                // AggregateException, so the logged message is the real one.
                _manageDatabase.DeleteVersionAsync(Convert.ToInt64(CurrentVersionModel.ID)).GetAwaiter().GetResult();
                _log.Info("The version /" + CurrentVersionModel.VersionName + "/ was deleted", true);

                // document history
                var document = _manageDatabase.GetDocumentAsync(CurrentDocumentItemModel.ID, false).Result;
                // The history entry is started but not awaited, so a failure in it is not caught
                // here.
                _ = _manageDatabase.AddDocumentHistoryAsync(new DocumentHistory
                {
                    Binder = SelectedBinderNow,
                    CurrentDocument = document,
                    Who = CurrentLoggedUser,
                    When = DateTime.Now,
                    What = "In the document /" + document.Name + "(" + document.Index + ")/ the version /" + CurrentVersionModel.VersionName + "/ was deleted "
                });


                // Remove this item from the document items model
                CurrentDocumentItemModel?.Versions.Remove(CurrentDocumentItemModel?.Versions.Where(x => x.ID == CurrentVersionModel.ID).FirstOrDefault());


                // The rebuilt collection holds the same item objects, so Remove can find the model
                // that was passed in.
                VersionModels.Remove(CurrentVersionModel);
                OnPropertyChanged("VersionModels");
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message, true);
                return;
            }
        }

        /// <summary>
        /// Each setter notifies IsGroupBoxVersionsVisible, so clearing both flags also updates the
        /// group box.
        /// </summary>
        private void ResetAllActiveVersionsButtons()
        {
            IsAddVersionButtonEnabled = false;
            IsEditVersionButtonEnabled = false;
        }

    }
}
