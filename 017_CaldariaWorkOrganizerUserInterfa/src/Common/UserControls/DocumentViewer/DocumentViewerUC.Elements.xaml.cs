/*
 * Builds the control's visual tree in code rather than from markup: one root grid holds an error
 * text, a no-content image, a progress ring, an XPS viewer, a WebView2 browser and areas for file
 * explorer, executable file, opinion polls, calendar notes, text files and a two-pane file
 * commander. InitializeComponent creates each element, stores named ones in the internal fields
 * the rest of the partial class uses, subscribes handlers defined elsewhere, nests everything
 * through AddChildren and finally sets the root grid as Content. The fields stay null until
 * InitializeComponent has run. List items get their buttons from CreateButtonTemplate.
 */
using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.DocumentViewer
{
  /// <summary>
  ///     The document viewer user control display the attachments and add collect data function.
  /// </summary>
  public partial class DocumentViewerUC
  {
    #region Elements

    // The elements that InitializeComponent creates; the other pieces reach them by these names.
    internal DocumentViewerUC DocumentViewerUCName;
    /// <summary>
    /// Its content is a stack of the poll's type selectors, question and answer inputs, the answers
    /// list and the save and cancel buttons.
    /// </summary>
    internal GroupBox AddDeleteOpinionGroupBox;
    internal Button AddNewAnswerButton;
    internal Button AddNewFolder;
    internal TextBox AddNewFolderNameTextBox;
    internal Button AddNewOpinionButton;
    internal Image AimSourceImage;
    internal ComboBox AnswerCountTypeComboBox;
    internal TextBox AnswerTextBox;
    internal ComboBox AnswerTypeComboBox;
    internal ListBox AnswersListBox;
    internal Button ButtonExportCSVfileButton;
    internal Button ButtonRefreshDocumentComments;
    internal Button ButtonResetOneOpinionButton;
    internal Grid CalendarNotesArea;
    internal ListBox CalendarNotesListBox;
    internal Border CalendarNoteSaveBorder;
    internal Label DateBetweenTextLabel;
    /// <summary>
    /// Declared as a plain TextBox, so its content is read and written through Text.
    /// </summary>
    internal TextBox DocumentCommentRichTextBox;
    internal ComboBox DriveSourceComboBox;
    internal ComboBox DriveTargetComboBox;
    internal Button EditAnswerButton;
    internal Button EditTextFileButton;
    /// <summary>
    /// A Border whose only child is EditTextFileButton.
    /// </summary>
    internal Border EditTextFileDockPanel;
    internal DockPanel EditViewDockPanel;
    internal Caldaria.WorkOrganizer.UserInterface.Common.UserControls.LimitedInput.LimitedInputHtmlUC EditViewHtmlArea;
    internal TextBlock ErrorMessage;
    internal TextBlock ErrorMessageFileCommander;
    internal Button ExecutableFileButton;
    internal DockPanel ExecuteFileArea;
    internal Button FileExplorerButton;
    internal Grid FileCommanderArea;
    internal DockPanel FileExplorerArea;
    internal Button FindButton;
    internal ListBox FindListBox;
    internal TextBox FindTextBox;
    internal Button GoToDesktopButton;
    internal GroupBox GroupBoxListDays;
    internal GroupBox GroupBoxTxtFilesNotes;
    /// <summary>
    /// Click is wired to LockUnlockOpinionPollButtonClick.
    /// </summary>
    internal Button LockUnlockOpinionPollButtonName;
    internal Button MoveFile;
    internal Image NoContentMessage;
    internal DockPanel NoteFensterDockPanel;
    internal Button OpenFolderButton;
    internal ListBox OpinionPollListBox;
    internal Grid OpinionPollArea;
    internal ComboBox OpinionPrivacyTypeComboBox;
    internal GroupBox OpinionsGroupBox;
    internal Button OrientationButton;
    internal TextBox PathExecutableFileTextBox;
    internal TextBox PathFileExplorerTextBox;
    internal Caldaria.WorkOrganizer.UserInterface.Common.UserControls.ProgressRing.ProressRingUC ProgressRing;
    internal TextBox QuestionTextBox;
    internal Button RefreshFolderSourceButton;
    internal Button RemoveFile;
    internal Button RenameFileOrFolder;
    internal TextBox RenameFileOrFolderTextBox;
    internal Button ReturnSourcePathButton;
    internal Button ReturnTargetPathButton;
    internal Button SaveTextFileButton;
    /// <summary>
    /// A Border whose only child is SaveTextFileButton.
    /// </summary>
    internal Border SaveTextFileDockPanel;
    internal ComboBox ShowResultOpinionAllOrOnlyCreator;
    internal DockPanel ShowViewDockPanel;
    internal RichTextBox ShowViewTextContent;
    internal ListBox SourceListBox;
    internal TextBox SourcePathTextBox;
    internal ListBox TargetListBox;
    internal TextBox TargetPathShowTextBox;
    internal TextBox TargetPathTextBox;
    internal Image TargetSourceImage;
    internal Grid TxtFileArea;
    internal DockPanel TxtFileDockPanel;
    internal Microsoft.Web.WebView2.Wpf.WebView2 WebViewer;
    /// <summary>
    /// Fully qualified because the enclosing namespace is also named DocumentViewer, which would
    /// otherwise hide the WPF type.
    /// </summary>
    internal System.Windows.Controls.DocumentViewer XpsDocumentViewer;

    #endregion

    /// <summary>
    ///     Builds the visual tree of the control and wires its events.
    /// </summary>
    private void InitializeComponent()
    {
      this.DocumentViewerUCName = this;
      this.DocumentViewerUCName.Loaded += this.DocumentViewerUCName_Loaded;
      this.DocumentViewerUCName.Unloaded += this.DocumentViewerUCName_Unloaded;

      var rootGrid = new Grid();

      this.ErrorMessage = new TextBlock();
      this.NoContentMessage = new Image();
      this.ProgressRing = new Caldaria.WorkOrganizer.UserInterface.Common.UserControls.ProgressRing.ProressRingUC();
      this.XpsDocumentViewer = new System.Windows.Controls.DocumentViewer();
      this.WebViewer = new Microsoft.Web.WebView2.Wpf.WebView2();

      // File explorer
      this.FileExplorerArea = new DockPanel();
      this.PathFileExplorerTextBox = new TextBox();
      this.FileExplorerButton = new Button();
      this.FileExplorerButton.Click += this.FileExplorerButton_Click;
      AddChildren(this.FileExplorerArea, this.PathFileExplorerTextBox, this.FileExplorerButton);

      // Executable file
      this.ExecuteFileArea = new DockPanel();
      this.PathExecutableFileTextBox = new TextBox();
      this.ExecutableFileButton = new Button();
      this.ExecutableFileButton.Click += this.ExecutableFileButton_Click;
      AddChildren(this.ExecuteFileArea, this.PathExecutableFileTextBox, this.ExecutableFileButton);

      // Opinion poll
      this.OpinionPollArea = new Grid();
      var opinionPollPanel = new StackPanel();
      this.AddNewOpinionButton = new Button();
      this.AddNewOpinionButton.Click += this.AddNewOpinionButton_Click;

      this.AddDeleteOpinionGroupBox = new GroupBox();
      var addDeleteOpinionPanel = new StackPanel();
      this.OpinionPrivacyTypeComboBox = new ComboBox();
      this.AnswerCountTypeComboBox = new ComboBox();
      this.ShowResultOpinionAllOrOnlyCreator = new ComboBox();
      this.QuestionTextBox = new TextBox();
      this.AnswerTextBox = new TextBox();
      this.AnswerTypeComboBox = new ComboBox();
      this.AddNewAnswerButton = new Button();
      this.AddNewAnswerButton.Click += this.AddNewAnswerButton_Click;
      this.EditAnswerButton = new Button();
      this.EditAnswerButton.Click += this.SaveEditAnswerButton_Click;
      this.AnswersListBox = new ListBox
      {
        ItemTemplate = CreateButtonTemplate(this.Button_Click_EditOpinion, this.Button_Click_DeleteOpinion)
      };
      var saveOpinionButton = new Button();
      saveOpinionButton.Click += this.Button_Click_SaveOpinion;
      var cancelOpinionButton = new Button();
      cancelOpinionButton.Click += this.CancelOpinion_Click;
      AddChildren(
        addDeleteOpinionPanel,
        this.OpinionPrivacyTypeComboBox,
        this.AnswerCountTypeComboBox,
        this.ShowResultOpinionAllOrOnlyCreator,
        this.QuestionTextBox,
        this.AnswerTextBox,
        this.AnswerTypeComboBox,
        this.AddNewAnswerButton,
        this.EditAnswerButton,
        this.AnswersListBox,
        saveOpinionButton,
        cancelOpinionButton);
      this.AddDeleteOpinionGroupBox.Content = addDeleteOpinionPanel;

      this.OpinionsGroupBox = new GroupBox();
      var opinionsPanel = new StackPanel();
      this.ButtonRefreshDocumentComments = new Button();
      this.ButtonRefreshDocumentComments.Click += this.Button_Click_RefreshOpinions;
      this.ButtonResetOneOpinionButton = new Button();
      this.ButtonResetOneOpinionButton.Click += this.Button_Click_ResetAllOpinions;
      this.ButtonExportCSVfileButton = new Button();
      this.ButtonExportCSVfileButton.Click += this.Button_Click_ExportAllOpinions;
      this.LockUnlockOpinionPollButtonName = new Button();
      this.LockUnlockOpinionPollButtonName.Click += this.LockUnlockOpinionPollButtonClick;
      this.OpinionPollListBox = new ListBox
      {
        ItemTemplate = CreateButtonTemplate(
          this.Button_Click_RefreshOneOpinion,
          this.Button_Click_ResetOneOpinion,
          this.Button_Click_EditOneOpinion,
          this.Button_Click_DeleteOneOpinion,
          this.Button_Click_SaveVoteOpinion)
      };
      AddChildren(
        opinionsPanel,
        this.ButtonRefreshDocumentComments,
        this.ButtonResetOneOpinionButton,
        this.ButtonExportCSVfileButton,
        this.LockUnlockOpinionPollButtonName,
        this.OpinionPollListBox);
      this.OpinionsGroupBox.Content = opinionsPanel;

      AddChildren(opinionPollPanel, this.AddNewOpinionButton, this.AddDeleteOpinionGroupBox, this.OpinionsGroupBox);
      this.OpinionPollArea.Children.Add(opinionPollPanel);

      // Calendar notes
      this.CalendarNotesArea = new Grid();
      var calendarNotesPanel = new StackPanel();
      var previousDateButton = new Button();
      previousDateButton.Click += this.PreviousMonthButton_Click;
      this.DateBetweenTextLabel = new Label();
      var nextDateButton = new Button();
      nextDateButton.Click += this.NextMonthButton_Click;
      this.CalendarNotesListBox = new ListBox();
      this.CalendarNotesListBox.SelectionChanged += this.CalendarNotesListBox_SelectionChanged;
      this.FindTextBox = new TextBox();
      this.FindButton = new Button();
      this.FindButton.Click += this.FindButton_Click;
      this.FindListBox = new ListBox();
      this.FindListBox.MouseLeftButtonUp += this.FindListBox_MouseLeftButtonUp;
      this.GroupBoxListDays = new GroupBox();
      this.NoteFensterDockPanel = new DockPanel();
      this.DocumentCommentRichTextBox = new TextBox();
      this.CalendarNoteSaveBorder = new Border();
      var saveCalendarNoteButton = new Button();
      saveCalendarNoteButton.Click += this.SaveCalendarNoteButton_Click;
      this.CalendarNoteSaveBorder.Child = saveCalendarNoteButton;
      AddChildren(this.NoteFensterDockPanel, this.DocumentCommentRichTextBox, this.CalendarNoteSaveBorder);
      this.GroupBoxListDays.Content = this.NoteFensterDockPanel;
      AddChildren(
        calendarNotesPanel,
        previousDateButton,
        this.DateBetweenTextLabel,
        nextDateButton,
        this.CalendarNotesListBox,
        this.FindTextBox,
        this.FindButton,
        this.FindListBox,
        this.GroupBoxListDays);
      this.CalendarNotesArea.Children.Add(calendarNotesPanel);

      // Text file
      this.TxtFileArea = new Grid();
      this.GroupBoxTxtFilesNotes = new GroupBox();
      this.TxtFileDockPanel = new DockPanel();
      this.ShowViewDockPanel = new DockPanel();
      this.ShowViewTextContent = new RichTextBox();
      this.ShowViewDockPanel.Children.Add(this.ShowViewTextContent);
      this.EditViewDockPanel = new DockPanel();
      this.EditViewHtmlArea = new Caldaria.WorkOrganizer.UserInterface.Common.UserControls.LimitedInput.LimitedInputHtmlUC();
      this.EditViewDockPanel.Children.Add(this.EditViewHtmlArea);
      this.SaveTextFileDockPanel = new Border();
      this.SaveTextFileButton = new Button();
      this.SaveTextFileButton.Click += this.SaveTextFileButton_Click;
      this.SaveTextFileDockPanel.Child = this.SaveTextFileButton;
      this.EditTextFileDockPanel = new Border();
      this.EditTextFileButton = new Button();
      this.EditTextFileButton.Click += this.EditTextFileButton_Click;
      this.EditTextFileDockPanel.Child = this.EditTextFileButton;
      AddChildren(
        this.TxtFileDockPanel,
        this.ShowViewDockPanel,
        this.EditViewDockPanel,
        this.SaveTextFileDockPanel,
        this.EditTextFileDockPanel);
      this.GroupBoxTxtFilesNotes.Content = this.TxtFileDockPanel;
      this.TxtFileArea.Children.Add(this.GroupBoxTxtFilesNotes);

      // File commander
      this.FileCommanderArea = new Grid();
      var fileCommanderPanel = new StackPanel();
      this.SourcePathTextBox = new TextBox();
      this.SourcePathTextBox.TextChanged += this.SourcePathTextBox_TextChanged;
      this.AimSourceImage = new Image();
      this.ReturnSourcePathButton = new Button();
      this.ReturnSourcePathButton.Click += this.ReturnSourcePathButton_Click;
      this.OpenFolderButton = new Button();
      this.OpenFolderButton.Click += this.OpenFolderButton_Click;
      this.RefreshFolderSourceButton = new Button();
      this.RefreshFolderSourceButton.Click += this.RefreshFolderSourceButton_Click;
      this.GoToDesktopButton = new Button();
      this.GoToDesktopButton.Click += this.GoToDesktopButton_Click;
      this.DriveSourceComboBox = new ComboBox();
      this.DriveSourceComboBox.SelectionChanged += this.DriveSourceComboBox_SelectionChanged;
      this.SourceListBox = new ListBox();
      this.SourceListBox.SelectionChanged += this.SourceListBox_SelectionChanged;
      this.SourceListBox.MouseDoubleClick += this.SourceListBox_MouseDoubleClick;
      this.SourceListBox.GotFocus += this.SourceListBox_GotFocus;
      this.TargetSourceImage = new Image();
      this.TargetPathTextBox = new TextBox();
      this.TargetPathTextBox.TextChanged += this.TargetPathTextBox_TextChanged;
      this.TargetPathShowTextBox = new TextBox();
      this.ReturnTargetPathButton = new Button();
      this.ReturnTargetPathButton.Click += this.ReturnTargetPathButton_Click;
      this.DriveTargetComboBox = new ComboBox();
      this.DriveTargetComboBox.SelectionChanged += this.DriveTargetComboBox_SelectionChanged;
      this.TargetListBox = new ListBox();
      this.TargetListBox.SelectionChanged += this.TargetListBox_SelectionChanged;
      this.TargetListBox.MouseDoubleClick += this.TargetListBox_MouseDoubleClick;
      this.TargetListBox.GotFocus += this.TargetListBox_GotFocus;
      this.OrientationButton = new Button();
      this.OrientationButton.Click += this.OrientationButton_Click;
      var copyFileButton = new Button();
      copyFileButton.Click += this.CopyFileButton_Click;
      this.MoveFile = new Button();
      this.MoveFile.Click += this.MoveFile_Click;
      this.RemoveFile = new Button();
      this.RemoveFile.Click += this.RemoveFile_Click;
      this.AddNewFolder = new Button();
      this.AddNewFolder.Click += this.AddNewFolder_Click;
      this.AddNewFolderNameTextBox = new TextBox();
      this.RenameFileOrFolder = new Button();
      this.RenameFileOrFolder.Click += this.RenameFileOrFolder_Click;
      this.RenameFileOrFolderTextBox = new TextBox();
      var pasteFromClipboardButton = new Button();
      pasteFromClipboardButton.Click += this.PasteFromClipboardButton_Click;
      var dropListView = new ListView { AllowDrop = true };
      dropListView.DragEnter += this.ListView_DragEnter;
      dropListView.Drop += this.ListView_Drop;
      this.ErrorMessageFileCommander = new TextBlock();
      AddChildren(
        fileCommanderPanel,
        this.SourcePathTextBox,
        this.AimSourceImage,
        this.ReturnSourcePathButton,
        this.OpenFolderButton,
        this.RefreshFolderSourceButton,
        this.GoToDesktopButton,
        this.DriveSourceComboBox,
        this.SourceListBox,
        this.TargetSourceImage,
        this.TargetPathTextBox,
        this.TargetPathShowTextBox,
        this.ReturnTargetPathButton,
        this.DriveTargetComboBox,
        this.TargetListBox,
        this.OrientationButton,
        copyFileButton,
        this.MoveFile,
        this.RemoveFile,
        this.AddNewFolder,
        this.AddNewFolderNameTextBox,
        this.RenameFileOrFolder,
        this.RenameFileOrFolderTextBox,
        pasteFromClipboardButton,
        dropListView,
        this.ErrorMessageFileCommander);
      this.FileCommanderArea.Children.Add(fileCommanderPanel);

      AddChildren(
        rootGrid,
        this.ErrorMessage,
        this.NoContentMessage,
        this.ProgressRing,
        this.XpsDocumentViewer,
        this.WebViewer,
        this.FileExplorerArea,
        this.ExecuteFileArea,
        this.OpinionPollArea,
        this.CalendarNotesArea,
        this.TxtFileArea,
        this.FileCommanderArea);

      this.Content = rootGrid;
    }

    /// <summary>
    ///     Adds the given elements to the panel.
    /// </summary>
    private static void AddChildren(Panel panel, params UIElement[] children)
    {
      // Children are appended in argument order, which is also their order inside the panel.
      foreach (var child in children)
      {
        // WPF throws if an element already has a parent, so each element may be passed to
        // AddChildren only once.
        panel.Children.Add(child);
      }
    }

    /// <summary>
    ///     Creates an item template that holds one button per click handler.
    /// </summary>
    private static DataTemplate CreateButtonTemplate(params RoutedEventHandler[] clickHandlers)
    {
      // The template root is a horizontal StackPanel, so the buttons sit side by side in each list
      // item.
      var panelFactory = new FrameworkElementFactory(typeof(StackPanel));
      panelFactory.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);

      // Produces one button per handler in argument order, giving each AnswersListBox item two
      // buttons and each OpinionPollListBox item five. With no handlers the panel stays empty.
      foreach (var clickHandler in clickHandlers)
      {
        var buttonFactory = new FrameworkElementFactory(typeof(Button));
        // The handler is attached to every button built from this factory, so the same button
        // position in all items shares one handler.
        buttonFactory.AddHandler(Button.ClickEvent, clickHandler);
        panelFactory.AppendChild(buttonFactory);
      }

      // WPF builds a fresh copy of VisualTree for each item the list displays.
      return new DataTemplate { VisualTree = panelFactory };
    }
  }
}
