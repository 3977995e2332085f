/*
 * Displays an attachment inside a WPF control and loads its content on a BackgroundWorker. Setting
 * AbsolutePath triggers a static callback. That callback turns FileTypeOfAttachment into a real or
 * pseudo file extension and checks it against the document cache path. It then either shows the
 * no-content message or starts the worker with an AttachmentParameter, showing a wait cursor and
 * progress ring. Setting CancelWorker asks the running worker to stop. Service properties resolve
 * from Container on every access, and opinion poll edit rights come from a semicolon-separated
 * list of user IDs.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MimeKit.Encodings;
using System.Windows.Input;
using Autofac;
using DocumentFormat.OpenXml.Packaging;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using Microsoft.WindowsAPICodePack.Shell;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Permissions.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Process.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.UserControls.ProgressRing;
using Caldaria.WorkOrganizer.UserInterface.Models.OpinionPoll;
using Application = System.Windows.Application;
using Cursors = System.Windows.Forms.Cursors;
using DataGrid = System.Windows.Controls.DataGrid;
using DockPanel = System.Windows.Controls.DockPanel;
using Key = System.Windows.Input.Key;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using MessageBox = System.Windows.MessageBox;
using Control = System.Windows.Controls.Control;
using CheckBox = System.Windows.Controls.CheckBox;
using ComboBox = System.Windows.Controls.ComboBox;
using Image = System.Windows.Controls.Image;
using ListBox = System.Windows.Controls.ListBox;
using ListBoxItem = System.Windows.Controls.ListBoxItem;
using TextBox = System.Windows.Controls.TextBox;
using System.Windows.Shapes;
using System.Windows.Xps.Packaging;
using QRCoder;
using GalaSoft.MvvmLight.Messaging;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.DocumentViewer
{
    /// <summary>
    /// Interaction logic for DocumentViewer.xaml
    /// </summary>
    public partial class DocumentViewerUC : UserControl
    {
        #region Fields

        /// <summary>
        /// Each instance has its own worker. The constructor creates it, AbortWorkerAndNewWorker
        /// replaces it, and the static property callbacks use the worker of the target control.
        /// </summary>
        private BackgroundWorker _backgroundWorker;
        /// <summary>
        /// All five fields are assigned in the static constructor below, and each registration
        /// attaches a changed callback. The AbsolutePath callback starts a load and the
        /// CancelWorker callback cancels one.
        /// </summary>
        public static readonly DependencyProperty PathToDocumentCacheProperty;
        public static readonly DependencyProperty FileTypeOfAttachmentProperty;
        public static readonly DependencyProperty IsBusyProperty;
        public static readonly DependencyProperty AbsolutePathProperty;
        public static readonly DependencyProperty CancelWorkerProperty;
        /// <summary>
        /// Set by the property-changed callbacks to the control whose property last changed. The
        /// static callbacks read the viewer through this field.
        /// </summary>
        private static DocumentViewerUC _documentViewerUC;
        private string _pathOpinionPoll = string.Empty;
        private string _pathToFolderCommander = "";
        private string _pathOpinionPollGuid = "";
        private string _pathCalendarNotes = "";
        private string _pathTxtFile = "";
        #region Calendar Notes

        private double _prefixInDays;
        private int _prefixInMonths;
        private string _dateBetweenText;
        private string _calendarDayDescriptionHtml;
        #endregion
        #endregion
        #region Constructor

        public DocumentViewerUC()
        {
            InitializeComponent();

            // The same reset runs before every load and before the no-content message is shown, so
            // a new control starts from that state too.
            ResetAllVisibleElements(this);

            _backgroundWorker = new BackgroundWorker();
            // Both flags are required. CancelAsync, called from OnCancelWorkerPropertyChanged and
            // AbortWorkerAndNewWorker, throws InvalidOperationException when
            // WorkerSupportsCancellation is false, and ReportProgress throws the same way without
            // WorkerReportsProgress.
            _backgroundWorker.WorkerReportsProgress = true;
            _backgroundWorker.WorkerSupportsCancellation = true;

            _backgroundWorker.DoWork += BackgroundWorker_DoWork;
            _backgroundWorker.ProgressChanged += BackgroundWorker_ProgressChanged;
            _backgroundWorker.RunWorkerCompleted += BackgroundWorker_RunWorkerCompleted;
        }

        #endregion
        /// <summary>
        /// This returns the WebViewer of this instance.
        /// </summary>
        public WebView2 WebViewerObject => WebViewer;

        #region OpinionPoll

        private FileObject[] dir;

        /// <summary>
        /// Registered inline with a null default, unlike the properties set up in the static
        /// constructor; changes go to OnTextPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(DocumentViewerUC), new PropertyMetadata(null, OnTextPropertyChanged));

        #endregion

        #region FielExplorer

        /// <summary>
        /// These flags are static, so every DocumentViewerUC instance shares one value of each.
        /// </summary>
        private static bool _sourceToTargetDirection = true;
        private static bool _isRemoveAddRename = false;

        #endregion
        #region interfaces

        /// <summary>
        /// Each service is resolved anew on every access. When Container has not been set, the
        /// null-conditional operator yields null instead of throwing, so callers must handle a null
        /// service.
        /// </summary>
        public IManageDatabase _manageDatabase =>
            Container?.Resolve<IManageDatabase>();

        public IManageProcess _manageProcess =>
            Container?.Resolve<IManageProcess>();

        public ILog _log =>
            Container?.Resolve<ILog>();

        public IManagePermissions _managePermissions =>
            Container?.Resolve<IManagePermissions>();

        public IApplicationAgent _applicationAgent => 
            Container?.Resolve<IApplicationAgent>();

        /// <summary>
        /// Must be assigned before any service property is used; until then each of them returns
        /// null and UserCanSeeEditOrAddButtons returns false.
        /// </summary>
        public IComponentContext Container { get; set; }

        /// <summary>
        /// Expected as user IDs separated by ';', with spaces around an entry allowed, for example
        /// "12; 7;30".
        /// </summary>
        public string UserAllowedToEditIDs { get; set; }

        /// <summary>
        /// Splits the list on ';' and compares each trimmed entry with the ID's string form. With
        /// "12; 7;30" and ID 7, the entry " 7" trims to "7" and matches, so the result is true. A
        /// null list gives false. A null ID turns into "", which matches only an empty entry such
        /// as the middle of "12;;30".
        /// </summary>
        public bool UserCanEditOpinionPoll(long? currentUserId)
        {
            var result = false;

            if (UserAllowedToEditIDs != null)
            {
                var splittedString = UserAllowedToEditIDs.Split(';');
      
                if (splittedString != null && splittedString.Length > 0)
                    return splittedString.Any(x => x.Trim() == currentUserId.ToString().Trim());
            }

            return result;
        }

        public bool UserCanSeeEditOrAddButtons
        {
            get
            {
                // Checks the user the application agent reports as current; when the agent cannot
                // be resolved nobody may edit.
                if (_applicationAgent != null) return UserCanEditOpinionPoll(_applicationAgent.CurrentUserID);
                return false;
            }
        }

        #endregion
        #region events

        #region public events

        private static bool _projectManagementNeednEventUpdate;
        private ObservableCollection<EnumEnumerationMember> _opinionPrivacyTypes;
        private ObservableCollection<EnumEnumerationMember> _showResultTypes;
        private ObservableCollection<EnumEnumerationMember> _answerCountTypes;
        private ObservableCollection<EnumEnumerationMember> _answerTypes;
        private ObservableCollection<AnswerModel> _answerModel;
        private ObservableCollection<OpinionModel> _opinionPollModels;

        #endregion public events

        #endregion events

        #region Dependency Properties

        public string PathToDocumentCache
        {
            get => (string)GetValue(PathToDocumentCacheProperty);
            set => SetValue(PathToDocumentCacheProperty, value);
        }

        public FileType FileTypeOfAttachment
        {
            get => (FileType)GetValue(FileTypeOfAttachmentProperty);
            set => SetValue(FileTypeOfAttachmentProperty, value);
        }

        private static void OnIsBusyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Any change of CancelWorker, to true or to false, requests cancellation because the new
        /// value is not read. CancelAsync only sets CancellationPending; the load stops only if the
        /// DoWork handler checks that flag.
        /// </summary>
        private static void OnCancelWorkerPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var worker = (d as DocumentViewerUC)?._backgroundWorker;
            if (worker != null && worker.IsBusy)
            {
                worker.CancelAsync();
            }
        }

        public bool CancelWorker
        {
            get => (bool)GetValue(CancelWorkerProperty);
            set => SetValue(CancelWorkerProperty, value);
        }

        static DocumentViewerUC()
        {
            // Defaults are null for both paths, FileType.NotSpecified for the type, and false for
            // IsBusy and CancelWorker.
            PathToDocumentCacheProperty = DependencyProperty.Register(
                "PathToDocumentCache", typeof(string), typeof(DocumentViewerUC), new PropertyMetadata(null, OnPathToDocumentCachePropertyChanged));

            FileTypeOfAttachmentProperty = DependencyProperty.Register(
                "FileTypeOfAttachment", typeof(FileType), typeof(DocumentViewerUC), new PropertyMetadata(FileType.NotSpecified, OnFileTypeOfAttachmentPropertyChanged));

            IsBusyProperty = DependencyProperty.Register(
                "IsBusy", typeof(bool), typeof(DocumentViewerUC), new PropertyMetadata(false, OnIsBusyPropertyChanged));

            AbsolutePathProperty = DependencyProperty.Register(
                "AbsolutePath", typeof(string), typeof(DocumentViewerUC), new PropertyMetadata(null, OnAbsolutePathPropertyChanged));

            CancelWorkerProperty = DependencyProperty.Register(
                "CancelWorker", typeof(bool), typeof(DocumentViewerUC), new PropertyMetadata(false, OnCancelWorkerPropertyChanged));
        }

        private static void OnPathToDocumentCachePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Only validates the new type against the current path and shows the no-content message on
        /// a mismatch; it never starts a load, which happens only when AbsolutePath changes.
        /// </summary>
        private static void OnFileTypeOfAttachmentPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            // Stores the target in the shared static field, so the last control whose property
            // changed is the one it refers to.
            _documentViewerUC = target as DocumentViewerUC;
            _documentViewerUC.ErrorMessage.Text = string.Empty;

            // GetExtension returns the extension with its dot, for example ".pdf", an empty string
            // when the name has none, and null for a null path.
            var fileExtension = System.IO.Path.GetExtension(_documentViewerUC.AbsolutePath);

            // Pseudo-extensions replace the real one so that Helper.GetFileType can recognise
            // these types, which have no extension of their own.
            if (_documentViewerUC.FileTypeOfAttachment == FileType.FileExplorer)
            {
                fileExtension = ".FileExplorer";
            }

            if (_documentViewerUC.FileTypeOfAttachment == FileType.LinkToFile)
            {
                fileExtension = ".OnlyPathToFileWithoutCopy";
            }

            // The message is shown when the type is NotSpecified, or when a non-empty extension
            // maps to a type other than FileTypeOfAttachment, or when no cache path is set. For
            // "report.pdf" with type FileExplorer, the lookup is done with ".FileExplorer" instead
            // of ".pdf".
            if (!((string.IsNullOrEmpty(fileExtension) ||
                   Helper.GetFileType(fileExtension, _documentViewerUC.AbsolutePath) == _documentViewerUC.FileTypeOfAttachment) &&
                  _documentViewerUC.FileTypeOfAttachment != FileType.NotSpecified) ||
                  string.IsNullOrEmpty(_documentViewerUC.PathToDocumentCache))
            {
                ResetAllVisibleElements(_documentViewerUC);
                _documentViewerUC.NoContentMessage.Visibility = Visibility.Visible;
                // The tooltip names the type through its enum description text.
                _documentViewerUC.NoContentMessage.ToolTip = "The document with the file type" +
                                                             Helper.GetDescriptionFromEnumValue(_documentViewerUC.FileTypeOfAttachment,
                                                                 typeof(FileType)) +
                                                             " is not supported by and can not can not be show in the DocumentViewer change the FileType to see a content.";
            }
        }



        private static void OnAbsolutePathPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            _documentViewerUC = target as DocumentViewerUC;

            _documentViewerUC.ErrorMessage.Text = string.Empty;

            var newAbsolutePath = (string)e.NewValue;

            // A path set while a load is running is dropped here and not queued, so it is not
            // loaded until AbsolutePath changes again.
            if (_documentViewerUC._backgroundWorker.IsBusy)
            {
                return;
            }

            var fileExtension = System.IO.Path.GetExtension(_documentViewerUC.AbsolutePath);

            // Special types get their pseudo-extension before the lookup; a plain file keeps its
            // real extension.
            if (_documentViewerUC.FileTypeOfAttachment == FileType.FileExplorer)
            {
                fileExtension = ".FileExplorer";
            }

            if (_documentViewerUC.FileTypeOfAttachment == FileType.CalendarNotes)
            {
                fileExtension = ".CalendarNotes";
            }

            if (_documentViewerUC.FileTypeOfAttachment == FileType.TxtFile)
            {
                fileExtension = ".TxtFile";
            }

            if (_documentViewerUC.FileTypeOfAttachment == FileType.OpinionPoll)
            {
                fileExtension = ".OpinionPoll";
            }

            if (_documentViewerUC.FileTypeOfAttachment == FileType.FolderCommander)
            {
                fileExtension = ".FolderCommander";
            }

            if (_documentViewerUC.FileTypeOfAttachment == FileType.LinkToFile)
            {
                fileExtension = ".OnlyPathToFileWithoutCopy";
            }


            // Same test as in the FileType callback, with one more condition: an empty new path
            // also shows the no-content message, so clearing AbsolutePath clears the view.
            if (!((string.IsNullOrEmpty(fileExtension) ||
                   Helper.GetFileType(fileExtension, _documentViewerUC.AbsolutePath) ==
                   _documentViewerUC.FileTypeOfAttachment) && _documentViewerUC.FileTypeOfAttachment != FileType.NotSpecified && !string.IsNullOrEmpty(newAbsolutePath))
                || string.IsNullOrEmpty(_documentViewerUC.PathToDocumentCache))
            {

                ResetAllVisibleElements(_documentViewerUC);
                _documentViewerUC.NoContentMessage.Visibility = Visibility.Visible;
                _documentViewerUC.NoContentMessage.ToolTip = "The document with the file type" +
                                                             Helper.GetDescriptionFromEnumValue(_documentViewerUC.FileTypeOfAttachment, typeof(FileType)) +
                                                             " is not supported by and can not can not be show in the DocumentViewer change the FileType to see a content.";

            }

            else
            {
                if (_documentViewerUC._backgroundWorker.IsBusy == false)
                {
                    // IsBusy, the wait cursor and the visible progress ring together mark a load
                    // in progress.
                    _documentViewerUC.IsBusy = true;

                    ResetAllVisibleElements(_documentViewerUC);
                    // Mouse.OverrideCursor applies to the whole application, not only to this
                    // control.
                    Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                    _documentViewerUC.ProgressRing.Visibility = Visibility.Visible;
                    // The shown XPS document is closed first, as this load may write its cache file.
                    _documentViewerUC._shownXpsDocument?.Close();
                    _documentViewerUC._shownXpsDocument = null;

                    // The values are copied into the parameter on the UI thread, because
                    // dependency properties can only be read on the thread that owns the control,
                    // not inside DoWork.
                    _documentViewerUC._backgroundWorker.RunWorkerAsync(new AttachmentParameter()
                    {
                        AbsolutePath = _documentViewerUC.AbsolutePath,
                        PathTodocumentCache = _documentViewerUC.PathToDocumentCache,
                        FileType = _documentViewerUC.FileTypeOfAttachment
                    });
                }
            }
        }

        /// <summary>
        /// Requests cancellation on the current worker and unhooks its handlers, so its progress
        /// and completion events no longer reach this control. It then builds a new worker wired
        /// the same way as in the constructor. Because the new worker is idle, the next
        /// AbsolutePath change passes the IsBusy check at once instead of waiting for the old load.
        /// </summary>
        private void AbortWorkerAndNewWorker()
        {
            _backgroundWorker.CancelAsync();
            _backgroundWorker.DoWork -= BackgroundWorker_DoWork;
            _backgroundWorker.ProgressChanged -= BackgroundWorker_ProgressChanged;
            _backgroundWorker.RunWorkerCompleted -= BackgroundWorker_RunWorkerCompleted;
            _backgroundWorker = null;
            GC.Collect();

            _backgroundWorker = new BackgroundWorker();
            _backgroundWorker.WorkerReportsProgress = true;
            _backgroundWorker.WorkerSupportsCancellation = true;
            _backgroundWorker.DoWork += BackgroundWorker_DoWork;
            _backgroundWorker.ProgressChanged += BackgroundWorker_ProgressChanged;
            _backgroundWorker.RunWorkerCompleted += BackgroundWorker_RunWorkerCompleted;
        }

        #endregion
        #region OpinionPoll

        #region OpinionsdPolArea

        #region OPINION POOL AREA

        #region PROPERTIES

        private bool SourceAreaActive = false;
        private bool TargetAreaActive = false;
        private bool OpinionIsEdited = false;
        private long IdOfEditedOpinion = 0;

        #endregion PRIVATE PROPERTIES

        #region PUBLIC PROPERTIES
        #endregion PUBLIC PROPERTIES

        #region MAIN

        /// <summary>
        /// Starts as the header row of a table whose columns are separated by ';', with a line
        /// break after the header.
        /// </summary>
        private string CSVwithOpinions = $"Question;Voted members{Environment.NewLine}";

        #endregion PRIVATE METHODS

        #endregion OPINION POOL AREA

        #endregion revealOpinionsPollArea

        #endregion
    }
}
