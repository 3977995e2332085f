/*
 * Loads the My Binders panel and fills the lookup lists and recent-document lists that the panel
 * binds to. ViewLoaded opens either the binder named by a navigation parameter or the user's own
 * binders. If a binder ends up selected, it wires up the document tree, resets the filters and
 * calls the Initialize methods that rebuild the font color, notification level, key type and
 * responsible user lists. Several list properties hand out a freshly built or sorted collection on
 * each read, so an Initialize method changes the backing field and then raises PropertyChanged to
 * make the view read it again. The last-updated lists are built off the UI thread, and each change
 * is pushed back through InvokeOnUIThread; ViewLoaded and the initializers share _lock.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cursors = System.Windows.Input.Cursors;
using GalaSoft.MvvmLight.CommandWpf;
using Microsoft.WindowsAPICodePack.Internal;
using MvvmDialogs;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Models.Binder;
using Caldaria.WorkOrganizer.UserInterface.Models.Document;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBinder;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBinder
{
    internal partial class BindersMyBindersVM : BaseMvvmViewModel, IBindersMyBindersVM
    {
        /// <summary>
        /// Runs when the view is loaded, with the view passed in as an object. The whole load
        /// happens under _lock, which the initializers below take again on the same thread (a C#
        /// lock is reentrant) and which the background task started here has to wait for.
        /// </summary>
        protected override void ViewLoaded(object bindersMyBindersWindow)
        {
            lock (_lock)
            {
                try
                {
                    // Mouse.OverrideCursor replaces the cursor for the whole application. Each way
                    // out of this method (the early return, the normal end and the catch) sets it
                    // back to null.
                    Mouse.OverrideCursor = Cursors.Wait;

                    // Only a My Binders parameter marked as coming from the information region
                    // opens one given binder; any other parameter, or none, falls through to the
                    // user's own binders.
                    if (_navigationManager.NavigationParameter is IMyBindersParameter myBindersParameter &&
                        myBindersParameter.NaviagtionParameterType == NaviagtionParameterType.FromInformationRegion)
                    {
                        IsMyBindersButtonActive = false;
                        
                        // .Result blocks the calling thread until the database read finishes; an
                        // exception thrown there is caught below and logged.
                        var binderToLoad = _manageDatabase.GetBinderAsync(myBindersParameter.BinderID).Result;
                        // The public flag and the GUID are taken from the navigation parameter and
                        // overwrite the values the loaded record carries.
                        binderToLoad.IsPublicBinder = myBindersParameter.IsPublicBinder.Value;
                        binderToLoad.GUID = myBindersParameter.BinderGUID;

                        InitializeBinder(binderToLoad, true);

                        SelectedBinderNow = binderToLoad;

                        Mouse.OverrideCursor = Cursors.Wait;
                        // The task is started without being awaited. Its method takes _lock, which
                        // this thread still holds, so the last-updated search only starts once
                        // ViewLoaded has finished and therefore reads the filters after they are
                        // reset further down.
                        Task.Run(async () => await InitializeLastUpdatedDocumentsAndMyItemModels());
                        
                        SelectedBinderNow = binderToLoad;
                    }
                    else
                    {
                        IsMyBindersButtonActive = true;
                        InitializeUserBinders(CurrentLoggedUser);
                        
                    }
                    
                    // If neither branch leaves a binder selected, the content area is hidden and
                    // none of the lists below are built.
                    if (SelectedBinderNow == null)
                    {
                        ShowBinderContent = false;
                        Mouse.OverrideCursor = null;
                        return;
                    }

                    ShowBinderContent = true;

                    Mouse.OverrideCursor = Cursors.Wait;

                    // The as cast gives null for any other view object; in that case the tree
                    // setup is skipped but the remaining lists are still built.
                    _bindersMyBindersUC = bindersMyBindersWindow as BindersMyBindersUC;

                    if (_bindersMyBindersUC != null)
                    {
                        _treeViewDocuments = _bindersMyBindersUC.TreeViewDocuments;

                        // Live sorting makes the item collection re-sort when properties used by
                        // its sort descriptions change, not only when items are added.
                        _treeViewDocuments.Items.IsLiveSorting = true;

                        InitialiseTreeViewDocuments();
                    }

                    Mouse.OverrideCursor = Cursors.Wait;
                    InitializeAttachmentVersionsWithNull();
                    Mouse.OverrideCursor = Cursors.Wait;
                    InitalizeDocumentViewerOnCurrentDocumentItemModelChanged(CurrentDocumentItemModel);

                    Mouse.OverrideCursor = Cursors.Wait;
                    InitializeFontColors();

                    InitializeDocumentResponsibleUsers();
                    
                    Mouse.OverrideCursor = Cursors.Wait;
                    InitializeBinderTypesWithNull();

                    Mouse.OverrideCursor = Cursors.Wait;
                    InitializeNotificationShowLevelTypes();

                    // Filters are reset on every load: year, month, responsible person, last
                    // updater and key type go to null, and the archived filter goes to false.
                    DocumentYearFilter = null;
                    Mouse.OverrideCursor = Cursors.Wait;
                    InitializeDocumentMonths();

                    DocumentMonthFilter = null;
                    
                    DocumentIsArchivedFilter = false;
                    ResponsibleDocumentFilter = null;
                    LastUpdatedByFilter = null;
                    NumberCommonKeyTypeFilter = null;
                    
                    Mouse.OverrideCursor = Cursors.Wait;
                    InitializeDocumentYears();
                    
                    // The hide/show binder setting is read from the logged user's settings each
                    // time the view loads.
                    var userSettings = CurrentLoggedUser.GetUserSettings();

                    IsHiderOrShowBinderEnabled = userSettings.IsHiderOrShowBinderEnabled;
                    
                    Mouse.OverrideCursor = null;
                    
                }
                catch (Exception ex)
                {
                    // Resetting the cursor here keeps a failed load from leaving the wait cursor
                    // on. The log line carries the method name and a fixed tag in front of the
                    // exception message.
                    Mouse.OverrideCursor = null;
                    ((IPanelLog)_log).Error("BindersMyBindersVM.ViewLoaded 100520231923121 " + ex.Message, true);
                }
            }
        }


        /// <summary>
        /// Builds the last-updated-by filter choices anew on every read: a blank entry with a null
        /// Value, then every responsible user, all sorted by Description. With users described as
        /// Beta and Alpha, the result is blank, Alpha, Beta, because an empty string sorts before
        /// any other. The field holds the instance handed out by the previous read, so that earlier
        /// instance is cleared and refilled, unsorted, before a new sorted copy replaces it.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> LastDocumentUpdateUsers
        {
            get
            {
                if (_lastDocumentUpdateUsers == null)
                {
                    _lastDocumentUpdateUsers = new ObservableCollection<EnumEnumerationMember>();
                }
                
                _lastDocumentUpdateUsers.Clear();
                _lastDocumentUpdateUsers.Add(new EnumEnumerationMember() {Value = null, Description = ""});
                
                if (_documentResponsibleUsers != null)
                {
                    foreach (var documentResponsibleUsers in _documentResponsibleUsers)
                    {
                        _lastDocumentUpdateUsers.Add(documentResponsibleUsers);
                    }
                }
                
                _lastDocumentUpdateUsers = new ObservableCollection<EnumEnumerationMember>(_lastDocumentUpdateUsers?.OrderBy(x => x.Description));
                
                return _lastDocumentUpdateUsers;
            }
        }
        
        /// <summary>
        /// Built the same way as LastDocumentUpdateUsers but kept in its own field, so the two
        /// lists never share a collection instance.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> ResponsibleDocumentUsers
        {
            get
            {
                if (_responsibleDocumentUsers == null)
                {
                    _responsibleDocumentUsers = new ObservableCollection<EnumEnumerationMember>();
                }
                
                _responsibleDocumentUsers.Clear();
                _responsibleDocumentUsers.Add(new EnumEnumerationMember() {Value = null, Description = ""});
                
                if (_documentResponsibleUsers != null)
                {
                    foreach (var documentResponsibleUsers in _documentResponsibleUsers)
                    {
                        _responsibleDocumentUsers.Add(documentResponsibleUsers);
                    }
                }
                
                _responsibleDocumentUsers = new ObservableCollection<EnumEnumerationMember>(_responsibleDocumentUsers?.OrderBy(x => x.Description));
                
                return _responsibleDocumentUsers;
            }
        }
        
        /// <summary>
        /// Returns a copy of NumberCommonKeyTypesWithNull's backing list, or an empty list while
        /// that list has not been created. The copy holds the same member objects in a separate
        /// collection.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> NumberCommonKeyTypesWithNullFilter
        {
            get
            {
                if (_numberCommonKeyTypesWithNullFilter == null)
                {
                    _numberCommonKeyTypesWithNullFilter = new ObservableCollection<EnumEnumerationMember>();
                }
                
                if (_numberCommonKeyTypesWithNull != null)
                    _numberCommonKeyTypesWithNullFilter = new ObservableCollection<EnumEnumerationMember>(_numberCommonKeyTypesWithNull);
                
                return _numberCommonKeyTypesWithNullFilter;
            }
        }

        /// <summary>
        /// Each read replaces the field with a new collection sorted by Description, so
        /// InitializeDocumentResponsibleUsers clears and fills whichever instance the last read
        /// left in the field.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> DocumentResponsibleUsers
        {
            get
            {
                if (_documentResponsibleUsers == null)
                {
                    _documentResponsibleUsers = new ObservableCollection<EnumEnumerationMember>();
                }    
                
                _documentResponsibleUsers = new ObservableCollection<EnumEnumerationMember>(_documentResponsibleUsers?.OrderBy(x => x.Description));
                
                return _documentResponsibleUsers;
            }
        }
        
        /// <summary>
        /// Fills _documentResponsibleUsers from BinderModel's members, chosen by binder type, then
        /// raises change notifications so the three user lists above are rebuilt from it. When
        /// called from ViewLoaded, the lock is simply re-entered.
        /// </summary>
        private void InitializeDocumentResponsibleUsers()
        {
            lock (_lock)
            {

                Task.Delay(8).Wait();
                
                _documentResponsibleUsers.Clear();

                IEnumerable<User> team = null;
                
                // Private binders use private members plus owners, and Public binders use public
                // members plus owners. PublicToRead also yields public members plus owners. Any
                // other type leaves team null, so the list stays empty after the clear above.
                if (BinderModel.BinderType == BinderType.Private)
                {
                    team = BinderModel.PrivateMembers.Union(BinderModel.Owners).Distinct();
                }
                else if (BinderModel.BinderType == BinderType.Public)
                {
                    team = BinderModel.PublicMembers.Union(BinderModel.Owners).Distinct();
                }
                else if (BinderModel.BinderType == BinderType.PublicToRead)
                {
                    team = BinderModel.PublicMembers.Union(BinderModel.Owners).Union(BinderModel.PublicMembers).Distinct();
                }
                
                if (team != null)
                {
                    foreach (var user in team)
                    {
                        // Inactive users get no entry, so they appear in none of the three user
                        // lists.
                        if (user.IsInactive)
                            continue;

                        var userEnumEnumerationMember = new EnumEnumerationMember();
                        // The description is the last name, a space, then the first name, and it
                        // is the sort key for the lists above.
                        userEnumEnumerationMember.Description = user.LastName + " " + user.FirstName;
                        userEnumEnumerationMember.ID = user.ID;
                        userEnumEnumerationMember.Value = user;

                        // Union and Distinct compare User objects by whatever equality User
                        // defines, so this ID check is what keeps a single entry per user ID.
                        if (_documentResponsibleUsers?.FirstOrDefault(x => x.ID == user.ID) == null)
                        {
                            _documentResponsibleUsers.Add(userEnumEnumerationMember);
                        }
                    }
                }

                // Whenever this runs, the current document's responsible person is set to the
                // logged user.
                if (CurrentDocumentItemModel != null) CurrentDocumentItemModel.Responsible = CurrentLoggedUser;

                OnPropertyChanged(nameof(DocumentResponsibleUsers));
                OnPropertyChanged(nameof(LastDocumentUpdateUsers));
                OnPropertyChanged(nameof(ResponsibleDocumentUsers));
            }
        }
        
        public ObservableCollection<EnumEnumerationMember> FontColorsTypes
        {
            get
            {
                if (_fontColorsTypes == null)
                {
                    _fontColorsTypes = new ObservableCollection<EnumEnumerationMember>();
                }
                return _fontColorsTypes;
            }
        }
        
        /// <summary>
        /// Replaces the color list with a new one built from the ColorDocumentType members. The
        /// previous instance is cleared first, so a view still bound to it sees it empty until it
        /// reads the property again. The current document's font color is then set to the Black
        /// member's value.
        /// </summary>
        private void InitializeFontColors()
        {
            _fontColorsTypes?.Clear();
            
            var ColorDocumentTypes =
                new ObservableCollection<EnumEnumerationMember>(Helper.GetEnumValues(typeof(ColorDocumentType), false));
            
            _fontColorsTypes = ColorDocumentTypes; 
            
            if (CurrentDocumentItemModel != null) CurrentDocumentItemModel.FontColor = (ColorDocumentType)_fontColorsTypes
                ?.FirstOrDefault(x =>
                    (ColorDocumentType)x
                    .Value == ColorDocumentType.Black).Value;
            
            OnPropertyChanged(nameof(FontColorsTypes));
        }
        
        public ObservableCollection<EnumEnumerationMember> NotificationShowLevelTypes
        {
            get
            {
                if (_notificationShowLevelTypes == null)
                {
                    _notificationShowLevelTypes = new ObservableCollection<EnumEnumerationMember>();
                }
                return _notificationShowLevelTypes;
            }
        }
        
        /// <summary>
        /// Follows the same pattern as InitializeFontColors, but for NotificationShowLevelType, and
        /// gives the current document the AllUsers value.
        /// </summary>
        private void InitializeNotificationShowLevelTypes()
        {
            _notificationShowLevelTypes?.Clear();
            
            var notificationShowLeveslTypesList =
                new ObservableCollection<EnumEnumerationMember>(Helper.GetEnumValues(typeof(NotificationShowLevelType), false));
            
            _notificationShowLevelTypes = notificationShowLeveslTypesList; 
            
            if (CurrentDocumentItemModel != null) CurrentDocumentItemModel.NotificationShowLevelType = (NotificationShowLevelType)_notificationShowLevelTypes
                ?.FirstOrDefault(x =>
                    (NotificationShowLevelType)x
                    .Value == NotificationShowLevelType.AllUsers).Value;
            
            OnPropertyChanged(nameof(NotificationShowLevelTypes));
        }
        
        public ObservableCollection<EnumEnumerationMember> NumberCommonKeyTypesWithNull
        {
            get
            {
                if (_numberCommonKeyTypesWithNull == null)
                {
                    _numberCommonKeyTypesWithNull = new ObservableCollection<EnumEnumerationMember>();
                }

                return _numberCommonKeyTypesWithNull;
            }
        }
        
        /// <summary>
        /// The setter raises PropertyChanged even when the value is unchanged.
        /// </summary>
        public bool ShowBinderContent
        {
            get => _showBinderContent;
            set
            {
                _showBinderContent = value;
                OnPropertyChanged(nameof(ShowBinderContent));
            }
        }
        
        /// <summary>
        /// Builds the NumberCommonKeyType list, passing true to Helper.GetEnumValues where the
        /// color and notification lists pass false. It clears the current document's key, then
        /// notifies both the list and its filter property so the filter copy is rebuilt.
        /// </summary>
        private void InitializeBinderTypesWithNull()
        {
            _numberCommonKeyTypesWithNull?.Clear();
            
            var numberCommonKeyTypeEnumsWithNull =
                new ObservableCollection<EnumEnumerationMember>(Helper.GetEnumValues(typeof(NumberCommonKeyType), true));
            
            _numberCommonKeyTypesWithNull = numberCommonKeyTypeEnumsWithNull; 
            
            if (CurrentDocumentItemModel != null) CurrentDocumentItemModel.NumberCommonKey = null;
            
            OnPropertyChanged(nameof(NumberCommonKeyTypesWithNull));
            OnPropertyChanged(nameof(NumberCommonKeyTypesWithNullFilter));
        }
        
        /// <summary>
        /// The reference check stops a repeated assignment of the same item from expanding the tree
        /// and refreshing the viewer again.
        /// </summary>
        public DocumentItemModel SelectedLastUpdatedDocumentsItemModel
        {
            get => _selectedLastUpdatedDocumentsItemModel;
            set
            {
                if (ReferenceEquals(value, _selectedLastUpdatedDocumentsItemModel)) return;
                _selectedLastUpdatedDocumentsItemModel = value;
                OnPropertyChanged(nameof(SelectedLastUpdatedDocumentsItemModel));
                
                AdjustTreeViewAndCurrentDocumentViewer(value);
            }
        }

        /// <summary>
        /// Expands the document tree from the root toward the document with value's ID, then runs
        /// the tree click command with CurrentDocumentItemModel. With a null value, only the
        /// command runs.
        /// </summary>
        private void AdjustTreeViewAndCurrentDocumentViewer(DocumentItemModel value)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            
            if (value != null)
                ExpandDocumentItem(null, null, new List<DocumentItemModel>() { RootDocumentItemModel }, value.ID);
            
            
            SelectedTreeViewItemClickedCommandExecute(CurrentDocumentItemModel);
            
            Mouse.OverrideCursor = null;
        }
        
        /// <summary>
        /// Runs the action on the UI thread, which owns the bound lists; where no application
        /// runs (the view model without its window), on the calling thread.
        /// </summary>
        private static void InvokeOnUIThread(Action action)
        {
            // Dispatcher.Invoke is synchronous, so the background task waits until the action has
            // run on the UI thread before it goes on.
            if (System.Windows.Application.Current == null) action();
            else System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, action);
        }

        /// <summary>
        /// The method has no await of its own, so it runs to its end at once. The lock only guards
        /// starting the inner task and storing it in _lastUpdatedDocumentsTask; the search inside
        /// runs outside the lock. Task.Run checks cancellation.Token only before the delegate
        /// starts.
        /// </summary>
        private async Task InitializeLastUpdatedDocumentsAndMyItemModels()
        {
            lock (_lock)
            {
                _lastUpdatedDocumentsTask = Task.Run(async () =>
                {
                    InvokeOnUIThread(() =>
                    {
                        // Both lists are emptied before the search; the ?. leaves a list that was
                        // never created as it is.
                        _lastUpdatedDocumentsItemModels?.Clear();
                        _lastUpdatedByMeDocumentsItemModels?.Clear();
                    });

                    var boundBinders = new List<string>();            
                    foreach (var boundBinderGUID in SelectedBinderNow.BoundBinders)
                    {
                        boundBinders.Add(((BaseModel)boundBinderGUID).GUID.ToString());
                    }

                    // A last-updated-by filter with a non-null Value switches the search to the
                    // binders that user takes part in, looked up by the user's Login. Its string
                    // form is only used further down to tell whether the filter is set.
                    EnumEnumerationMember lastUpdatedByFilterEnumEnumerationMember = (EnumEnumerationMember)LastUpdatedByFilter;
                    string lastUpdatedByFilterEnumEnumerationMemberStr = null;
                    BindersIdsFromUsers_Result usersModelReal = null;
                    
                    if (lastUpdatedByFilterEnumEnumerationMember?.Value != null)
                    {
                        lastUpdatedByFilterEnumEnumerationMemberStr = lastUpdatedByFilterEnumEnumerationMember.Value.ToString();
                        usersModelReal = await _manageDatabase.GetBindersIdsFromUser(((User)lastUpdatedByFilterEnumEnumerationMember.Value).Login);
                    }
                    
                    EnumEnumerationMember responsibleDocumentFilterEnumEnumerationMember = (EnumEnumerationMember)ResponsibleDocumentFilter;
                    
                    string responsibleDocumentFilterEnumEnumerationMemberStr = null;
                    
                    if (responsibleDocumentFilterEnumEnumerationMember?.Value != null)
                    {
                        // The responsible filter is sent as the member's ID, not as its Value.
                        responsibleDocumentFilterEnumEnumerationMemberStr =
                            responsibleDocumentFilterEnumEnumerationMember.ID.ToString();
                    }

                    // The key type goes to the query as its integer text; for example, an enum
                    // member with value 2 gives "2".
                    EnumEnumerationMember numberCommonKeyTypeFilterEnumEnumerationMember = NumberCommonKeyTypeFilter == null ? null : new EnumEnumerationMember { Value = NumberCommonKeyTypeFilter.Value };
                    string numberCommonKeyTypeFilterEnumEnumerationMemberStr = null;
                    if (numberCommonKeyTypeFilterEnumEnumerationMember != null)
                    {
                        numberCommonKeyTypeFilterEnumEnumerationMemberStr = ((int)numberCommonKeyTypeFilterEnumEnumerationMember.Value).ToString();    
                    }
                    
                    EnumEnumerationMember archivedFilterEnumEnumerationMember = new EnumEnumerationMember();               
                    archivedFilterEnumEnumerationMember.Value = DocumentIsArchivedFilter;
                    // The archived filter is always sent, as the ToString text of its value, for
                    // example "False" after ViewLoaded's reset.
                    string archivedFilterEnumEnumerationMemberStr = archivedFilterEnumEnumerationMember.Value.ToString();

                    // The selected binder's users go to the query joined by commas, or as null
                    // when there are none.
                    var users = await _manageDatabase.GetUsersFromBinders(SelectedBinderNow.GUID);

                    
                    List<string> binderIDsReal = new List<string>();
                    
                    // The Owned, Public and Private fields are comma-separated lists, and each is
                    // split and de-duplicated on its own. With Owned "1,2,1" and Public "2", the
                    // list holds 1, 2, 2. A field with no comma is added whole, and an empty field
                    // adds nothing.
                    if (usersModelReal != null)
                    {
                        if (!string.IsNullOrEmpty(usersModelReal.Owned))
                        {
                            if (usersModelReal.Owned.Contains(","))
                            {
                                var ownedBinders = usersModelReal.Owned.Split(',').Distinct();
                        
                                foreach (var usersModelsRealOwned in ownedBinders)
                                {
                                    binderIDsReal.Add(usersModelsRealOwned);
                                }
                            }
                            else
                            {
                                binderIDsReal.Add(usersModelReal.Owned);
                            }
                        }

                        if (!string.IsNullOrEmpty(usersModelReal.Public))
                        {
                            if (usersModelReal.Public.Contains(","))
                            {
                                var publicBinders = usersModelReal.Public.Split(',').Distinct();

                                foreach (var usersModelsRealPublic in publicBinders)
                                {
                                    binderIDsReal.Add(usersModelsRealPublic);
                                }
                            }
                            else
                            {
                                binderIDsReal.Add(usersModelReal.Public);
                            }
                        }


                        if (!string.IsNullOrEmpty(usersModelReal.Private))
                        {
                            if (usersModelReal.Private.Contains(","))
                            {
                                var privateBinders = usersModelReal.Private.Split(',').Distinct();

                                foreach (var usersModelsRealPublic in privateBinders)
                                {
                                    binderIDsReal.Add(usersModelsRealPublic);
                                }
                            }
                            else
                            {
                                binderIDsReal.Add(usersModelReal.Private);
                            }
                        }
                    }
                    
                    
                    
                    // When a last-updated-by filter is set, the selected binder's own GUID text is
                    // removed from that user's binders.
                    if (lastUpdatedByFilterEnumEnumerationMemberStr != null) 
                    {
                        binderIDsReal = binderIDsReal.Where(x => x != ((BaseModel)SelectedBinderNow).GUID.ToString()).ToList();
                    }

                    // Month and year are fixed to All. Binder IDs and users are joined with
                    // commas, or passed as null when empty. The last two arguments are "1" when
                    // the filtered user has any public or any private binders, and "0" otherwise,
                    // which covers every search made without that filter.
                    var modifiedSearchTestFilterResult = 
                        await _manageDatabase.GetModifiedSearchTestFilterResult
                        (
                            MonthType.All, 
                            YearType.All, 
                            archivedFilterEnumEnumerationMemberStr,
                            !binderIDsReal.Any() ? null : string.Join(",", binderIDsReal),
                            users.ToList().Count <= 0 ? null : string.Join(",", users.ToList()),
                            null,
                            null, 
                            responsibleDocumentFilterEnumEnumerationMemberStr,
                            numberCommonKeyTypeFilterEnumEnumerationMemberStr,
                            null,
                            !string.IsNullOrEmpty(usersModelReal?.Public) ? "1" : "0",
                            !string.IsNullOrEmpty(usersModelReal?.Private) ? "1" : "0"
                        );

                    // Only the ten most recent results are turned into document models, each by
                    // loading its binder and searching that binder for the document GUID.
                    var modifiedDocuments = modifiedSearchTestFilterResult.OrderByDescending(x => x.LastUpdatedDate).Take(10).ToList();
                    
                    foreach (var modifiedDocument in modifiedDocuments)
                    {
                        var modifiedBinderModel = await _manageDatabase.GetBinderAsync(modifiedDocument.Value.BinderGUID);

                        var binderModel = new BinderModel(modifiedBinderModel, _log);
                        
                        var modifiedDocumentItemModel = binderModel.SearchDocumentItemModelStatusesAndCommentsAndBoundDocumensAndVersions(modifiedDocument.Value.DocumentGUID, binderModel);
                        
                        // Each add runs on the UI thread. The field is then replaced by a copy
                        // sorted newest first and cut to 33, and PropertyChanged makes the view
                        // read it again. A document the search does not find is skipped.
                        InvokeOnUIThread(() =>
                        {
                        if (modifiedDocumentItemModel != null)
                        _lastUpdatedDocumentsItemModels.Add(modifiedDocumentItemModel);
                        
                        _lastUpdatedDocumentsItemModels = new ObservableCollection<DocumentItemModel>(_lastUpdatedDocumentsItemModels.OrderByDescending(x => x.LastUpdatedDate).Take(33));
                        
                        OnPropertyChanged(nameof(LastUpdatedDocumentsItemModels));
                        });
                    }
                    
                    // && binds tighter than ||, which gives three cases: no responsible person and
                    // last updated by the user; responsible and last updated by the user; or
                    // responsible with no last updater. A document the user updated while someone
                    // else is responsible is left out, as is one the user is responsible for that
                    // someone else updated. Names are compared with the user's Login.
                    var myModifiedDocuments = modifiedSearchTestFilterResult.Where(x => x.Value.ResponsibleName == null && x.Value.LastUpdatedByName == CurrentLoggedUser.Login || x.Value.ResponsibleName == CurrentLoggedUser.Login && x.Value.LastUpdatedByName == CurrentLoggedUser.Login ||x.Value.ResponsibleName == CurrentLoggedUser.Login && x.Value.LastUpdatedByName == null).OrderByDescending(x => x.LastUpdatedDate).Take(10).ToList();
                    
                    foreach (var modifiedDocument in myModifiedDocuments)
                    {
                        var modifiedBinderModel = await _manageDatabase.GetBinderAsync(modifiedDocument.Value.BinderGUID);

                        var binderModel = new BinderModel(modifiedBinderModel, _log);
                        
                        var modifiedDocumentItemModel = binderModel.SearchDocumentItemModelStatusesAndCommentsAndBoundDocumensAndVersions(modifiedDocument.Value.DocumentGUID, binderModel);
                        
                        // Uses the same UI-thread add, sort and 33 cap as the general list.
                        InvokeOnUIThread(() =>
                        {
                        if (modifiedDocumentItemModel != null)
                            _lastUpdatedByMeDocumentsItemModels.Add(modifiedDocumentItemModel);
                        
                        _lastUpdatedByMeDocumentsItemModels = new ObservableCollection<DocumentItemModel>(_lastUpdatedByMeDocumentsItemModels.OrderByDescending(x => x.LastUpdatedDate).Take(33));
                        
                        OnPropertyChanged(nameof(LastUpdatedByMeDocumentsItemModels));
                        });
                    }

                }, cancellation.Token);
            }
        }
        
        /// <summary>
        /// The first read creates an empty collection. Each later read returns a new collection,
        /// sorted newest first and cut to 33, and stores it in the field.
        /// </summary>
        public ObservableCollection<DocumentItemModel> LastUpdatedDocumentsItemModels
        {
            get
            {
                if ( _lastUpdatedDocumentsItemModels == null)
                {
                    _lastUpdatedDocumentsItemModels = new ObservableCollection<DocumentItemModel>();
                }
                else
                {
                    _lastUpdatedDocumentsItemModels = new ObservableCollection<DocumentItemModel>(_lastUpdatedDocumentsItemModels
                        ?.OrderByDescending(x => x.LastUpdatedDate)
                        .Take(33));
                }
                
                return _lastUpdatedDocumentsItemModels;
            }
        }

        /// <summary>
        /// Works like SelectedLastUpdatedDocumentsItemModel, but for the user's own list.
        /// </summary>
        public DocumentItemModel SelectedLastUpdatedByMeDocumentsItemModel
        {
            get => _selectedLastUpdatedByMeDocumentsItemModel;
            set
            {
                if (ReferenceEquals(value, _selectedLastUpdatedByMeDocumentsItemModel)) return;
                _selectedLastUpdatedByMeDocumentsItemModel = value;
                OnPropertyChanged(nameof(SelectedLastUpdatedByMeDocumentsItemModel));
                
                AdjustTreeViewAndCurrentDocumentViewer(value);
            }
        }
    }
}
