/*
 * Holds the state of the my-binders view in fields and bindable properties. This covers the
 * injected services, one lazily built command per user action, the chosen binder and its members,
 * the document tree, attachments, versions, comments, search filters, and the flags that enable
 * buttons and the document viewer. Each settable property writes its backing field and then raises
 * a change notification under its own name, without comparing old and new values, so every
 * assignment refreshes the WPF bindings. Each command property returns the Value of its Lazy
 * field, so that field must be assigned before the view first reads the command. SelectedBinder is
 * the only setter that does more: it starts loading the chosen binder after notifying.
 */
using Autofac;
using MvvmDialogs;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Permissions.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Process.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Models.Attachment;
using Caldaria.WorkOrganizer.UserInterface.Models.Binder;
using Caldaria.WorkOrganizer.UserInterface.Models.Document;
using Caldaria.WorkOrganizer.UserInterface.Models.Verssion;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBinder
{
    /// <summary>
    /// The services, command fields, selections, filters and view flags of the my-binders view;
    /// the other pieces of BindersMyBindersVM hold the constructor, the commands and the document tree.
    /// </summary>
    internal partial class BindersMyBindersVM : BaseMvvmViewModel, IBindersMyBindersVM
    {
        /// <summary>
        /// Services are kept for the life of the view model; being readonly, none can be replaced
        /// after construction.
        /// </summary>
        private readonly IManageDatabase _manageDatabase;
        private readonly IApplicationAgent _applicationAgent;
        private readonly INavigationManager _navigationManager;
        private readonly ILog _log;
        /// <summary>
        /// MvvmDialogs service, which lets the view model open dialogs without holding a reference
        /// to any window.
        /// </summary>
        private readonly IDialogService _dialogService;
        private readonly IManageAlarm _manageAlarm;
        private readonly IManagePermissions _managePermissions;
        private readonly ICommandPanelBinderVM _commandPanelBinderVM;
        private readonly IManageProcess _manageProcess;
        /// <summary>
        /// Autofac component context, through which further components can be resolved while the
        /// view model runs instead of all being injected up front.
        /// </summary>
        private readonly IComponentContext _container;
        private readonly IManageEventManager _manageEventManager;
        /// <summary>
        /// The command fields are neither readonly nor initialized here, so each is null until
        /// assigned. Once assigned, a Lazy builds its command on the first read of the matching
        /// property and hands back that same instance on every later read.
        /// </summary>
        private Lazy<ICommand> _addAttachmentCommand;
        private Lazy<ICommand> _addNewDocumentCommand;
        private Lazy<ICommand> _addNewDocumentCommentCommand;
        private Lazy<ICommand> _addNewNewsCommand;
        private Lazy<ICommand> _addOrRemoveUserFromBinderCommand;
        private Lazy<ICommand> _addUserToEditorsCommand;
        private Lazy<ICommand> _addVersionCommand;
        private Lazy<ICommand> _answerDocumentCommentCommand;
        private Lazy<ICommand> _cancelAttachmentCommand;
        private Lazy<ICommand> _cancelDocumentCommand;
        private Lazy<ICommand> _cancelVersionCommand;
        private Lazy<ICommand> _changeFocusButtonCommand;
        private Lazy<ICommand> _controlPasteFileExplorerPathCommand;
        private Lazy<ICommand> _copyAllDocumentCommand;
        private Lazy<ICommand> _copyDocumentCommand;
        private Lazy<ICommand> _copyLinkOfDocumentCommand;
        private Lazy<ICommand> _deleteAttachmentCommand;
        private Lazy<ICommand> _deleteDocumentCommentCommand;
        private Lazy<ICommand> _deleteDocumentItemCommand;
        private Lazy<ICommand> _deleteVersionCommand;
        private Lazy<ICommand> _documentHistoryCommand;
        private Lazy<ICommand> _downDocumentItemCommand;
        private Lazy<ICommand> _downloadDocumentCommand;
        private Lazy<ICommand> _editAttachmentCommand;
        private Lazy<ICommand> _editDocumentCommand;
        private Lazy<ICommand> _editVersionCommand;
        private Lazy<ICommand> _filterCommand;
        private Lazy<ICommand> _findDocumentsCommand;
        private Lazy<ICommand> _goToBindersCommand;
        private Lazy<ICommand> _hideOrShowBinderCommand;
        private Lazy<ICommand> _importFolderStructureCommand;
        private Lazy<ICommand> _lockUnlockDocumentCommand;
        private Lazy<ICommand> _openBinderInNewWindowCommand;
        /// <summary>
        /// This field and the next are two separate commands with near names,
        /// OpenDirectDocumentCommand and OpenDocumentDirectCommand; check which one a binding uses
        /// before changing either.
        /// </summary>
        private Lazy<ICommand> _openDirectDocumentCommand;
        private Lazy<ICommand> _openDocumentDirectCommand;
        private Lazy<ICommand> _refreshBinderCommand;
        private Lazy<ICommand> _refreshDocumentCommand;
        private Lazy<ICommand> _refreshDocumentCommentsCommand;
        private Lazy<ICommand> _saveAttachmentCommand;
        private Lazy<ICommand> _saveDocumentCommand;
        private Lazy<ICommand> _saveDocumentDirectCommand;
        private Lazy<ICommand> _saveVersionCommand;
        private Lazy<ICommand> _selectAttachmentFileExplorerPathCommand;
        private Lazy<ICommand> _selectAttachmentPathCommand;
        private Lazy<ICommand> _selectedAttachmentOfCurrentDocumentChangedCommand;
        /// <summary>
        /// The click command and the preview click command on the next line are distinct fields and
        /// properties, each with its own Lazy.
        /// </summary>
        private Lazy<ICommand> _selectedTreeViewItemClickedCommand;
        private Lazy<ICommand> _selectedTreeViewItemClickedPreviewCommand;
        private Lazy<ICommand> _showAdditionalMenuInBinderCommand;
        private Lazy<ICommand> _switchAddingOrderAscOrDescCommand;
        private Lazy<ICommand> _upDocumentItemCommand;
        private Lazy<ICommand> _uploadDocumentCommand;
        private Lazy<ICommand> _userFollowsOrUnfollowsBinderCommand;
        private Lazy<ICommand> _versionComboBoxChangedCommand;

        /// <summary>
        /// Holds a WPF TreeView control itself rather than data for it; no property here exposes
        /// it.
        /// </summary>
        private TreeView _treeViewDocuments;
        /// <summary>
        /// EnumEnumerationMember collections with no initializer, such as this one, stay null until
        /// assigned, so a binding to them sees null first. Those created inline start empty.
        /// </summary>
        private ObservableCollection<EnumEnumerationMember> _fileTypes;
        private bool _isEditAttachmentButtonEnabled;
        /// <summary>
        /// Not to be confused with _userBindersList further down. Only that field backs the
        /// UserBindersList property; no property here reads this one.
        /// </summary>
        private List<EnumEnumerationMember> _userBinderList;
        /// <summary>
        /// The binder picked in the list. _selectedBinderNow further down is a separate field, set
        /// through its own property.
        /// </summary>
        private Binder _selectedBinder;
        private string _historyOfDocument;
        private bool _showBinderContent;
        /// <summary>
        /// _versionModels and _currentVersionModel have no properties here and start null. The
        /// version shown in the viewer is tracked separately in _currentShowAttachmentVerssion.
        /// </summary>
        private ObservableCollection<VersionModel> _versionModels;
        private VersionModel _currentVersionModel;
        private bool _isAddVersionButtonEnabled;
        private bool _isEditVersionButtonEnabled;
        /// <summary>
        /// Created empty, unlike the WithNull and user lists on the next lines, which start null.
        /// </summary>
        private ObservableCollection<EnumEnumerationMember> _attachmentVersionsWithNull = new ObservableCollection<EnumEnumerationMember>();
        private ObservableCollection<EnumEnumerationMember> _documentResponsibleUsers;
        private ObservableCollection<EnumEnumerationMember> _responsibleDocumentUsers;
        private ObservableCollection<EnumEnumerationMember> _lastDocumentUpdateUsers;
        private ObservableCollection<EnumEnumerationMember> _numberCommonKeyTypesWithNull;
        private ObservableCollection<EnumEnumerationMember> _numberCommonKeyTypesWithNullFilter;
        private ObservableCollection<EnumEnumerationMember> _notificationShowLevelTypes;
        private ObservableCollection<EnumEnumerationMember> _fontColorsTypes;
        private ObservableCollection<EnumEnumerationMember> _documentYears = new ObservableCollection<EnumEnumerationMember>();
        private ObservableCollection<EnumEnumerationMember> _documentMonths = new ObservableCollection<EnumEnumerationMember>();
        /// <summary>
        /// Both filters start at their enum's default value, since no initializer is given.
        /// </summary>
        private MonthType _documentMonthFilter;
        private YearType _documentYearFilter;
        /// <summary>
        /// Starts null, whereas the two last-updated lists just below start as empty collections.
        /// </summary>
        private ObservableCollection<DocumentItemModel> _filteredDocumentItemModels;
        private ObservableCollection<DocumentItemModel> _lastUpdatedDocumentsItemModels = new ObservableCollection<DocumentItemModel>();
        private ObservableCollection<DocumentItemModel> _lastUpdatedByMeDocumentsItemModels = new ObservableCollection<DocumentItemModel>();
        private DocumentItemModel _selectedLastUpdatedDocumentsItemModel;
        private DocumentItemModel _selectedLastUpdatedByMeDocumentsItemModel;
        /// <summary>
        /// Fully qualified as the database User model, a different type from the Models.User used
        /// by the owner, member and editor collections further down.
        /// </summary>
        private CommonLayout.Database.Models.User _currentLoggedUser;
        private Binder _selectedBinderNow;
        private DocumentItemModel _currentDocumentItemModel;
        private DocumentItemModel _currentParentDocumentItemModel;
        private DocumentItemModel _rootDocumentItemModel;
        private AttachmentModel _currentAttachmentModel;
        private Verssion _currentShowAttachmentVerssion;
        private List<EnumEnumerationMember> _userBindersList;
        private string _absolutePathToAttachmentDocumentViewer;
        private FileType _fileTypeOfAttachmentDocumentViewer;
        private string _pathToDocumentCacheDocumentViewer;
        private bool _cancelDocumentViewer;
        private bool _documentViewerIsBusy;
        private bool _isDocumentViewerEnabled;
        private bool _isDocumentViewerCommentPartEnabled;
        private bool _documentHasGotNewComments;
        private Dictionary<string, object> _documentVersions;
        private bool _refreshDocumentVersions;
        private bool _showVersionLabel;
        private bool _showVersionComboBox;
        /// <summary>
        /// _cachePath and _downloadPath start null, and nothing here builds or checks them, so code
        /// reading CachePath or DownloadPath has to handle null.
        /// </summary>
        private string _cachePath;
        private string _downloadPath;
        private string _findTextBox;
        private EnumEnumerationMember _responsibleDocumentFilter;
        private EnumEnumerationMember _lastUpdatedByFilter;
        /// <summary>
        /// Nullable, so null is a state apart from every NumberCommonKeyType member, and it is the
        /// starting value.
        /// </summary>
        private NumberCommonKeyType? _numberCommonKeyTypeFilter;
        /// <summary>
        /// The archived filter starts false; the text filter and the two user filters above start
        /// null.
        /// </summary>
        private bool _documentIsArchivedFilter;
        private bool _isDocumentOpenedDirectly;
        private bool _isEditDocumentationButtonEnabled;
        private bool _isAddDocumentationButtonActive;
        private bool _isReorderingStructureOfTheDocument;
        private bool _isDeletingDocument;
        private bool _isDocumentItemClicked;
        private bool _isFilterButtonEnabled;
        private bool _isHiderOrShowBinderEnabled;
        private bool _isMyBindersButtonActive;
        private bool _isSwitchAddingOrderAscOrDescEnabled;
        private bool _isAddAttachmentButtonEnabled;
        /// <summary>
        /// The five user collections start empty, so bindings never see null before they are
        /// replaced. An ObservableCollection also notifies the view on each Add or Remove made in
        /// place.
        /// </summary>
        private ObservableCollection<Models.User> _ownerModels = new ObservableCollection<Models.User>();
        private ObservableCollection<Models.User> _publicMembersModels = new ObservableCollection<Models.User>();
        private ObservableCollection<Models.User> _publicEditorsModels = new ObservableCollection<Models.User>();
        private ObservableCollection<Models.User> _privateMembersModels = new ObservableCollection<Models.User>();
        private ObservableCollection<Models.User> _privateEditorsModels = new ObservableCollection<Models.User>();
        /// <summary>
        /// _attachmentModels and _atachmentModelsOfCurrentDocument are separate collections; the
        /// second, spelled with one t, backs AtachmentModelsOfCurrentDocument.
        /// </summary>
        private ObservableCollection<AttachmentModel> _attachmentModels = new ObservableCollection<AttachmentModel>();
        private ObservableCollection<AttachmentModel> _atachmentModelsOfCurrentDocument = new ObservableCollection<AttachmentModel>();
        private ObservableCollection<DocumentComment> _documentComments = new ObservableCollection<DocumentComment>();

        /// <summary>
        /// Replacing the BinderModel notifies the view; this property raises nothing for changes
        /// made inside the current model.
        /// </summary>
        public BinderModel BinderModel
        {
            get { return _binderModel; }
            set { _binderModel = value; OnPropertyChanged(nameof(BinderModel)); }
        }

        /// <summary>
        /// The binder chosen in the binder list; choosing one loads it as SelectedBinderNow.
        /// </summary>
        public Binder SelectedBinder
        {
            get { return _selectedBinder; }
            set
            {
                _selectedBinder = value;
                OnPropertyChanged(nameof(SelectedBinder));
                // Runs after the field is stored and the change is raised, so bindings already
                // show the new selection when loading starts. It receives value as given, null
                // included.
                InitializeBinder(value);
            }
        }

        /// <summary>
        /// Computed on every read from DocumentComments, with no setter and no notification of its
        /// own: no comments gives false, and three comments give true. It is unrelated to
        /// DocumentHasGotNewComments below, which is a separately stored flag.
        /// </summary>
        public bool DocumentHasGoComments => DocumentComments.Count > 0;

        public ObservableCollection<EnumEnumerationMember> FileTypes
        {
            get { return _fileTypes; }
            set { _fileTypes = value; OnPropertyChanged(nameof(FileTypes)); }
        }

        public bool IsEditAttachmentButtonEnabled
        {
            get { return _isEditAttachmentButtonEnabled; }
            set { _isEditAttachmentButtonEnabled = value; OnPropertyChanged(nameof(IsEditAttachmentButtonEnabled)); }
        }

        /// <summary>
        /// Typed as the database User; assigning it leaves OwnerModels and the other member lists
        /// untouched.
        /// </summary>
        public CommonLayout.Database.Models.User CurrentLoggedUser
        {
            get { return _currentLoggedUser; }
            set { _currentLoggedUser = value; OnPropertyChanged(nameof(CurrentLoggedUser)); }
        }

        /// <summary>
        /// A plain setter: assigning SelectedBinderNow directly raises only its own notification
        /// and does not start the loading that SelectedBinder triggers.
        /// </summary>
        public Binder SelectedBinderNow
        {
            get { return _selectedBinderNow; }
            set { _selectedBinderNow = value; OnPropertyChanged(nameof(SelectedBinderNow)); }
        }

        /// <summary>
        /// CurrentDocumentItemModel, CurrentParentDocumentItemModel and RootDocumentItemModel are
        /// set one by one. Assigning one leaves the other two as they were, so keeping them
        /// consistent is up to the code that assigns them.
        /// </summary>
        public DocumentItemModel CurrentDocumentItemModel
        {
            get { return _currentDocumentItemModel; }
            set { _currentDocumentItemModel = value; OnPropertyChanged(nameof(CurrentDocumentItemModel)); }
        }

        public DocumentItemModel CurrentParentDocumentItemModel
        {
            get { return _currentParentDocumentItemModel; }
            set { _currentParentDocumentItemModel = value; OnPropertyChanged(nameof(CurrentParentDocumentItemModel)); }
        }

        public DocumentItemModel RootDocumentItemModel
        {
            get { return _rootDocumentItemModel; }
            set { _rootDocumentItemModel = value; OnPropertyChanged(nameof(RootDocumentItemModel)); }
        }

        public AttachmentModel CurrentAttachmentModel
        {
            get { return _currentAttachmentModel; }
            set { _currentAttachmentModel = value; OnPropertyChanged(nameof(CurrentAttachmentModel)); }
        }

        public Verssion CurrentShowAttachmentVerssion
        {
            get { return _currentShowAttachmentVerssion; }
            set { _currentShowAttachmentVerssion = value; OnPropertyChanged(nameof(CurrentShowAttachmentVerssion)); }
        }

        /// <summary>
        /// Backed by a plain List, which sends no collection notifications; only assigning a new
        /// list raises a change the view sees.
        /// </summary>
        public List<EnumEnumerationMember> UserBindersList
        {
            get { return _userBindersList; }
            set { _userBindersList = value; OnPropertyChanged(nameof(UserBindersList)); }
        }

        /// <summary>
        /// The viewer's path, file type and cache path are separate properties, each notifying on
        /// its own. A viewer bound to all three therefore sees them change one at a time, in the
        /// order they are assigned.
        /// </summary>
        public string AbsolutePathToAttachmentDocumentViewer
        {
            get { return _absolutePathToAttachmentDocumentViewer; }
            set { _absolutePathToAttachmentDocumentViewer = value; OnPropertyChanged(nameof(AbsolutePathToAttachmentDocumentViewer)); }
        }

        public FileType FileTypeOfAttachmentDocumentViewer
        {
            get { return _fileTypeOfAttachmentDocumentViewer; }
            set { _fileTypeOfAttachmentDocumentViewer = value; OnPropertyChanged(nameof(FileTypeOfAttachmentDocumentViewer)); }
        }

        public string PathToDocumentCacheDocumentViewer
        {
            get { return _pathToDocumentCacheDocumentViewer; }
            set { _pathToDocumentCacheDocumentViewer = value; OnPropertyChanged(nameof(PathToDocumentCacheDocumentViewer)); }
        }

        /// <summary>
        /// CancelDocumentViewer and DocumentViewerIsBusy are plain flags; nothing in their setters
        /// ties one to the other.
        /// </summary>
        public bool CancelDocumentViewer
        {
            get { return _cancelDocumentViewer; }
            set { _cancelDocumentViewer = value; OnPropertyChanged(nameof(CancelDocumentViewer)); }
        }

        public bool DocumentViewerIsBusy
        {
            get { return _documentViewerIsBusy; }
            set { _documentViewerIsBusy = value; OnPropertyChanged(nameof(DocumentViewerIsBusy)); }
        }

        public bool IsDocumentViewerEnabled
        {
            get { return _isDocumentViewerEnabled; }
            set { _isDocumentViewerEnabled = value; OnPropertyChanged(nameof(IsDocumentViewerEnabled)); }
        }

        public bool IsDocumentViewerCommentPartEnabled
        {
            get { return _isDocumentViewerCommentPartEnabled; }
            set { _isDocumentViewerCommentPartEnabled = value; OnPropertyChanged(nameof(IsDocumentViewerCommentPartEnabled)); }
        }

        public bool DocumentHasGotNewComments
        {
            get { return _documentHasGotNewComments; }
            set { _documentHasGotNewComments = value; OnPropertyChanged(nameof(DocumentHasGotNewComments)); }
        }

        /// <summary>
        /// A plain Dictionary raises no collection notifications, so changes made to it in place
        /// reach the view only when a new dictionary is assigned here.
        /// </summary>
        public Dictionary<string, object> DocumentVersions
        {
            get { return _documentVersions; }
            set { _documentVersions = value; OnPropertyChanged(nameof(DocumentVersions)); }
        }

        /// <summary>
        /// A flag whose only effect here is the change notification; setting it to the value it
        /// already holds still notifies.
        /// </summary>
        public bool RefreshDocumentVersions
        {
            get { return _refreshDocumentVersions; }
            set { _refreshDocumentVersions = value; OnPropertyChanged(nameof(RefreshDocumentVersions)); }
        }

        /// <summary>
        /// ShowVersionLabel and ShowVersionComboBox are independent; setting one does not clear the
        /// other.
        /// </summary>
        public bool ShowVersionLabel
        {
            get { return _showVersionLabel; }
            set { _showVersionLabel = value; OnPropertyChanged(nameof(ShowVersionLabel)); }
        }

        public bool ShowVersionComboBox
        {
            get { return _showVersionComboBox; }
            set { _showVersionComboBox = value; OnPropertyChanged(nameof(ShowVersionComboBox)); }
        }

        public string CachePath
        {
            get { return _cachePath; }
            set { _cachePath = value; OnPropertyChanged(nameof(CachePath)); }
        }

        public string DownloadPath
        {
            get { return _downloadPath; }
            set { _downloadPath = value; OnPropertyChanged(nameof(DownloadPath)); }
        }

        /// <summary>
        /// FindTextBox and the filter properties below only store and notify; no search or
        /// filtering runs from these setters.
        /// </summary>
        public string FindTextBox
        {
            get { return _findTextBox; }
            set { _findTextBox = value; OnPropertyChanged(nameof(FindTextBox)); }
        }

        public EnumEnumerationMember ResponsibleDocumentFilter
        {
            get { return _responsibleDocumentFilter; }
            set { _responsibleDocumentFilter = value; OnPropertyChanged(nameof(ResponsibleDocumentFilter)); }
        }

        public EnumEnumerationMember LastUpdatedByFilter
        {
            get { return _lastUpdatedByFilter; }
            set { _lastUpdatedByFilter = value; OnPropertyChanged(nameof(LastUpdatedByFilter)); }
        }

        public NumberCommonKeyType? NumberCommonKeyTypeFilter
        {
            get { return _numberCommonKeyTypeFilter; }
            set { _numberCommonKeyTypeFilter = value; OnPropertyChanged(nameof(NumberCommonKeyTypeFilter)); }
        }

        public bool DocumentIsArchivedFilter
        {
            get { return _documentIsArchivedFilter; }
            set { _documentIsArchivedFilter = value; OnPropertyChanged(nameof(DocumentIsArchivedFilter)); }
        }

        public bool IsDocumentOpenedDirectly
        {
            get { return _isDocumentOpenedDirectly; }
            set { _isDocumentOpenedDirectly = value; OnPropertyChanged(nameof(IsDocumentOpenedDirectly)); }
        }

        /// <summary>
        /// The button and state flags from here to IsAddAttachmentButtonEnabled start false, the
        /// default for bool fields.
        /// </summary>
        public bool IsEditDocumentationButtonEnabled
        {
            get { return _isEditDocumentationButtonEnabled; }
            set { _isEditDocumentationButtonEnabled = value; OnPropertyChanged(nameof(IsEditDocumentationButtonEnabled)); }
        }

        public bool IsAddDocumentationButtonActive
        {
            get { return _isAddDocumentationButtonActive; }
            set { _isAddDocumentationButtonActive = value; OnPropertyChanged(nameof(IsAddDocumentationButtonActive)); }
        }

        public bool IsReorderingStructureOfTheDocument
        {
            get { return _isReorderingStructureOfTheDocument; }
            set { _isReorderingStructureOfTheDocument = value; OnPropertyChanged(nameof(IsReorderingStructureOfTheDocument)); }
        }

        public bool IsDeletingDocument
        {
            get { return _isDeletingDocument; }
            set { _isDeletingDocument = value; OnPropertyChanged(nameof(IsDeletingDocument)); }
        }

        public bool IsDocumentItemClicked
        {
            get { return _isDocumentItemClicked; }
            set { _isDocumentItemClicked = value; OnPropertyChanged(nameof(IsDocumentItemClicked)); }
        }

        public bool IsFilterButtonEnabled
        {
            get { return _isFilterButtonEnabled; }
            set { _isFilterButtonEnabled = value; OnPropertyChanged(nameof(IsFilterButtonEnabled)); }
        }

        public bool IsHiderOrShowBinderEnabled
        {
            get { return _isHiderOrShowBinderEnabled; }
            set { _isHiderOrShowBinderEnabled = value; OnPropertyChanged(nameof(IsHiderOrShowBinderEnabled)); }
        }

        public bool IsMyBindersButtonActive
        {
            get { return _isMyBindersButtonActive; }
            set { _isMyBindersButtonActive = value; OnPropertyChanged(nameof(IsMyBindersButtonActive)); }
        }

        public bool IsSwitchAddingOrderAscOrDescEnabled
        {
            get { return _isSwitchAddingOrderAscOrDescEnabled; }
            set { _isSwitchAddingOrderAscOrDescEnabled = value; OnPropertyChanged(nameof(IsSwitchAddingOrderAscOrDescEnabled)); }
        }

        public bool IsAddAttachmentButtonEnabled
        {
            get { return _isAddAttachmentButtonEnabled; }
            set { _isAddAttachmentButtonEnabled = value; OnPropertyChanged(nameof(IsAddAttachmentButtonEnabled)); }
        }

        /// <summary>
        /// Add, Remove or Clear on the current collection notifies the view through the collection
        /// itself; only replacing the whole collection goes through this setter.
        /// </summary>
        public ObservableCollection<Models.User> OwnerModels
        {
            get { return _ownerModels; }
            set { _ownerModels = value; OnPropertyChanged(nameof(OwnerModels)); }
        }

        public ObservableCollection<Models.User> PublicMembersModels
        {
            get { return _publicMembersModels; }
            set { _publicMembersModels = value; OnPropertyChanged(nameof(PublicMembersModels)); }
        }

        public ObservableCollection<Models.User> PublicEditorsModels
        {
            get { return _publicEditorsModels; }
            set { _publicEditorsModels = value; OnPropertyChanged(nameof(PublicEditorsModels)); }
        }

        public ObservableCollection<Models.User> PrivateMembersModels
        {
            get { return _privateMembersModels; }
            set { _privateMembersModels = value; OnPropertyChanged(nameof(PrivateMembersModels)); }
        }

        public ObservableCollection<Models.User> PrivateEditorsModels
        {
            get { return _privateEditorsModels; }
            set { _privateEditorsModels = value; OnPropertyChanged(nameof(PrivateEditorsModels)); }
        }

        /// <summary>
        /// AttachmentModels is a separate collection from AtachmentModelsOfCurrentDocument; adding
        /// to one does not add to the other.
        /// </summary>
        public ObservableCollection<AttachmentModel> AttachmentModels
        {
            get { return _attachmentModels; }
            set { _attachmentModels = value; OnPropertyChanged(nameof(AttachmentModels)); }
        }

        /// <summary>
        /// Spelled with one t, like its field, so a binding must use this exact name.
        /// </summary>
        public ObservableCollection<AttachmentModel> AtachmentModelsOfCurrentDocument
        {
            get { return _atachmentModelsOfCurrentDocument; }
            set { _atachmentModelsOfCurrentDocument = value; OnPropertyChanged(nameof(AtachmentModelsOfCurrentDocument)); }
        }

        /// <summary>
        /// DocumentHasGoComments reads this collection's Count. Replacing or clearing the
        /// collection changes that result, but only this property's own change is raised here.
        /// </summary>
        public ObservableCollection<DocumentComment> DocumentComments
        {
            get { return _documentComments; }
            set { _documentComments = value; OnPropertyChanged(nameof(DocumentComments)); }
        }

        /// <summary>
        /// Reading any command property before its Lazy field is assigned throws
        /// NullReferenceException, because Value is read on a null field.
        /// </summary>
        public ICommand AddAttachmentCommand
        {
            get { return _addAttachmentCommand.Value; }
        }

        public ICommand AddNewDocumentCommand
        {
            get { return _addNewDocumentCommand.Value; }
        }

        public ICommand AddNewDocumentCommentCommand
        {
            get { return _addNewDocumentCommentCommand.Value; }
        }

        public ICommand AddNewNewsCommand
        {
            get { return _addNewNewsCommand.Value; }
        }

        public ICommand AddOrRemoveUserFromBinderCommand
        {
            get { return _addOrRemoveUserFromBinderCommand.Value; }
        }

        public ICommand AddUserToEditorsCommand
        {
            get { return _addUserToEditorsCommand.Value; }
        }

        public ICommand AnswerDocumentCommentCommand
        {
            get { return _answerDocumentCommentCommand.Value; }
        }

        public ICommand CancelAttachmentCommand
        {
            get { return _cancelAttachmentCommand.Value; }
        }

        public ICommand CancelDocumentCommand
        {
            get { return _cancelDocumentCommand.Value; }
        }

        public ICommand ChangeFocusButtonCommand
        {
            get { return _changeFocusButtonCommand.Value; }
        }

        public ICommand ControlPasteFileExplorerPathCommand
        {
            get { return _controlPasteFileExplorerPathCommand.Value; }
        }

        public ICommand CopyAllDocumentCommand
        {
            get { return _copyAllDocumentCommand.Value; }
        }

        public ICommand CopyDocumentCommand
        {
            get { return _copyDocumentCommand.Value; }
        }

        public ICommand CopyLinkOfDocumentCommand
        {
            get { return _copyLinkOfDocumentCommand.Value; }
        }

        public ICommand DeleteAttachmentCommand
        {
            get { return _deleteAttachmentCommand.Value; }
        }

        public ICommand DeleteDocumentCommentCommand
        {
            get { return _deleteDocumentCommentCommand.Value; }
        }

        public ICommand DeleteDocumentItemCommand
        {
            get { return _deleteDocumentItemCommand.Value; }
        }

        public ICommand DocumentHistoryCommand
        {
            get { return _documentHistoryCommand.Value; }
        }

        public ICommand DownDocumentItemCommand
        {
            get { return _downDocumentItemCommand.Value; }
        }

        public ICommand DownloadDocumentCommand
        {
            get { return _downloadDocumentCommand.Value; }
        }

        public ICommand EditAttachmentCommand
        {
            get { return _editAttachmentCommand.Value; }
        }

        public ICommand EditDocumentCommand
        {
            get { return _editDocumentCommand.Value; }
        }

        public ICommand FilterCommand
        {
            get { return _filterCommand.Value; }
        }

        public ICommand FindDocumentsCommand
        {
            get { return _findDocumentsCommand.Value; }
        }

        public ICommand GoToBindersCommand
        {
            get { return _goToBindersCommand.Value; }
        }

        public ICommand HideOrShowBinderCommand
        {
            get { return _hideOrShowBinderCommand.Value; }
        }

        public ICommand ImportFolderStructureCommand
        {
            get { return _importFolderStructureCommand.Value; }
        }

        public ICommand LockUnlockDocumentCommand
        {
            get { return _lockUnlockDocumentCommand.Value; }
        }

        public ICommand OpenBinderInNewWindowCommand
        {
            get { return _openBinderInNewWindowCommand.Value; }
        }

        public ICommand OpenDirectDocumentCommand
        {
            get { return _openDirectDocumentCommand.Value; }
        }

        public ICommand OpenDocumentDirectCommand
        {
            get { return _openDocumentDirectCommand.Value; }
        }

        public ICommand RefreshBinderCommand
        {
            get { return _refreshBinderCommand.Value; }
        }

        public ICommand RefreshDocumentCommand
        {
            get { return _refreshDocumentCommand.Value; }
        }

        public ICommand RefreshDocumentCommentsCommand
        {
            get { return _refreshDocumentCommentsCommand.Value; }
        }

        public ICommand SaveAttachmentCommand
        {
            get { return _saveAttachmentCommand.Value; }
        }

        public ICommand SaveDocumentCommand
        {
            get { return _saveDocumentCommand.Value; }
        }

        public ICommand SaveDocumentDirectCommand
        {
            get { return _saveDocumentDirectCommand.Value; }
        }

        public ICommand SelectAttachmentFileExplorerPathCommand
        {
            get { return _selectAttachmentFileExplorerPathCommand.Value; }
        }

        public ICommand SelectAttachmentPathCommand
        {
            get { return _selectAttachmentPathCommand.Value; }
        }

        public ICommand SelectedAttachmentOfCurrentDocumentChangedCommand
        {
            get { return _selectedAttachmentOfCurrentDocumentChangedCommand.Value; }
        }

        public ICommand SelectedTreeViewItemClickedCommand
        {
            get { return _selectedTreeViewItemClickedCommand.Value; }
        }

        public ICommand SelectedTreeViewItemClickedPreviewCommand
        {
            get { return _selectedTreeViewItemClickedPreviewCommand.Value; }
        }

        public ICommand ShowAdditionalMenuInBinderCommand
        {
            get { return _showAdditionalMenuInBinderCommand.Value; }
        }

        public ICommand SwitchAddingOrderAscOrDescCommand
        {
            get { return _switchAddingOrderAscOrDescCommand.Value; }
        }

        public ICommand UpDocumentItemCommand
        {
            get { return _upDocumentItemCommand.Value; }
        }

        public ICommand UploadDocumentCommand
        {
            get { return _uploadDocumentCommand.Value; }
        }

        public ICommand UserFollowsOrUnfollowsBinderCommand
        {
            get { return _userFollowsOrUnfollowsBinderCommand.Value; }
        }

        public ICommand VersionComboBoxChangedCommand
        {
            get { return _versionComboBoxChangedCommand.Value; }
        }

        /// <summary>
        /// The comment the user is writing; an answer puts the quoted author in front of it.
        /// </summary>
        public string CommentText
        {
            get { return commentText; }
            // commentText lacks the underscore the other backing fields use; assigning null or an
            // empty string still raises the notification.
            set { commentText = value; OnPropertyChanged(nameof(CommentText)); }
        }
    }
}
