/*
 * Backs a settings panel where the user picks folders for the email archive, cache and downloads,
 * chooses a portrait picture, and builds a visiting-card Word document that carries a vCard QR
 * code. The constructor creates lazy relay commands and loads the current user synchronously.
 * ViewLoaded then fills the three folder text boxes from that user's saved settings, or from the
 * Personal folder when a setting is empty. A picture is only accepted if it decodes and fits
 * within 800 by 369 pixels. SaveCommandExecute combines the download folder, the accepted picture
 * and VcardContactModel into image files and a document, then opens the document, and it logs any
 * failure instead of throwing it.
 */
using System;
using System.IO;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Autofac;
using GalaSoft.MvvmLight.Command;
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.WindowsAPICodePack.Shell;
using MvvmDialogs;
using QRCoder;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Process.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization.Email;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail;
using Caldaria.WorkOrganizer.UserInterface.Models;
using User = Caldaria.WorkOrganizer.CommonLayout.Database.Models.User;
using Environment = System.Environment;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelEmail
{
    /// <summary>
    /// Property setters raise OnPropertyChanged from the base view model so bound controls refresh,
    /// and most of them skip the notification when the new value equals the old one.
    /// </summary>
    internal class EmailVisitscardsSettingsVM : BaseMvvmViewModel, IEmailVisitscardsSettingsVM
    {
        #region Private fields

        private readonly IApplicationAgent _applicationAgent;
        /// <summary>
        /// Each Lazy&lt;ICommand&gt; builds its RelayCommand on the first read of the matching
        /// public property, and every later read returns that same instance.
        /// </summary>
        private readonly Lazy<ICommand> _saveCommand;
        private string _binderPathTextBox;
        private string _pathToEmailArchivTextBox;
        private User _currentLoggedUser;
        private string _downloadPathTextBox;
        private string _cachePathTextBox;
        private readonly Lazy<ICommand> _selectPathToEmailArchivCommand;
        private readonly Lazy<ICommand> _selectDownloadPathCommand;
        private readonly IManageConfiguration _manageConfiguration;
        private readonly IManageDatabase _manageDatabase;
        private readonly ILog _log;
        private readonly IManageProcess _manageProcess;


        private readonly Lazy<ICommand> _selectCachePathCommand;
        private string _userPicturePathTextBox;
        private string _userImagePath;
        /// <summary>
        /// Holds the contact fields that SaveCommandExecute turns into the QR payload; the whole
        /// object is replaced through the property rather than edited field by field here.
        /// </summary>
        private VcardContactModel _vcardContactModel;
        private string _qrCodeImagePath;
        private readonly Lazy<ICommand> _selectUserPicturePathCommand;

        #endregion

        #region Commands

        private readonly Lazy<ICommand> _resultPathCommand;

        #endregion

        #region Constructors

        public EmailVisitscardsSettingsVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, IManageDatabase managaDatabase, IManageConfiguration manageConfiguration, ILog log, IManageDatabase manageDatabase, IManageProcess manageProcess)
            : base(applicationAgent, manageObservableObject)
        {
            _log = log;
            _manageProcess = manageProcess;
            _manageDatabase = manageDatabase;
            _applicationAgent = applicationAgent;
            _manageConfiguration = manageConfiguration;
            

            _selectPathToEmailArchivCommand = new Lazy<ICommand>(() => new RelayCommand(SelectArchivPathCommandExecute));
            _selectCachePathCommand = new Lazy<ICommand>(() => new RelayCommand(SelectCachePathCommandExecute));
            _selectDownloadPathCommand = new Lazy<ICommand>(() => new RelayCommand(SelectDownloadPathCommandExecute));
            // The second argument is MvvmLight's keepTargetAlive flag, which makes the command
            // hold a strong reference to this view model's method.
            _saveCommand = new Lazy<ICommand>(() => new RelayCommand(SaveCommandExecute, true));

            IApplicationConfiguration applicationConfiguration = _manageConfiguration.GetConfiguration();

            // Blocking on .Result means the constructor does not return until the user is loaded,
            // and ViewLoaded depends on this because it reads CurrentLoggedUser.GetUserSettings().
            CurrentLoggedUser = _manageDatabase.GetUserAsync((int)_applicationAgent.CurrentUserID, false).Result;
            _selectUserPicturePathCommand = new Lazy<ICommand>(() =>
                new RelayCommand(SelectUserPictureCommandExecute, () => true));

            _resultPathCommand = new Lazy<ICommand>(() => new RelayCommand(SelectResultPathCommandExecute, () => true));
            // A fresh model has no field values, so the ?? string.Empty guards in
            // SaveCommandExecute turn every unfilled field into an empty string in the vCard.
            VcardContactModel = new VcardContactModel();
        }

        #endregion

        public ICommand ResultPathCommand => _resultPathCommand.Value;

        /// <summary>
        /// This setter notifies on every assignment, even when the same instance is assigned again.
        /// </summary>
        public VcardContactModel VcardContactModel
        {
            get => _vcardContactModel;
            set
            {
                _vcardContactModel = value;
                OnPropertyChanged(nameof(VcardContactModel));
            }
        }

        /// <summary>
        /// Set only after ValidateUserPictureSize accepts a file, so a rejected pick leaves the
        /// previously accepted image here even though the text box is cleared.
        /// </summary>
        public string UserImagePath
        {
            get { return _userImagePath; }
            set
            {
                if (_userImagePath == value)
                    return;

                _userImagePath = value;
                OnPropertyChanged(nameof(UserImagePath));
            }
        }


        /// <summary>
        /// After a save this points at the first PNG written, not at the copy that the document
        /// embeds.
        /// </summary>
        public string QrCodeImagePath
        {
            get { return _qrCodeImagePath; }
            set
            {
                if (_qrCodeImagePath == value)
                    return;

                _qrCodeImagePath = value;
                OnPropertyChanged(nameof(QrCodeImagePath));
            }
        }

        public string UserPicturePathTextBox
        {
            get => _userPicturePathTextBox;
            set
            {
                if (_userPicturePathTextBox == value)
                    return;

                _userPicturePathTextBox = value;
                OnPropertyChanged(nameof(UserPicturePathTextBox));
            }
        }

        public ICommand SelectUserPicturePathCommand => _selectUserPicturePathCommand.Value;

        public string CachePathTextBox
        {
            get => _cachePathTextBox;
            set
            {
                if (_cachePathTextBox == value)
                    return;

                _cachePathTextBox = value;
                OnPropertyChanged(nameof(CachePathTextBox));
            }
        }

        public string DownloadPathTextBox
        {
            get => _downloadPathTextBox;
            set
            {
                if (_downloadPathTextBox == value)
                    return;

                _downloadPathTextBox = value;
                OnPropertyChanged(nameof(DownloadPathTextBox));
            }
        }

        public string PathToEmailArchivTextBox
        {
            get => _pathToEmailArchivTextBox;
            set
            {
                if (_pathToEmailArchivTextBox == value)
                    return;

                _pathToEmailArchivTextBox = value;
                OnPropertyChanged(nameof(PathToEmailArchivTextBox));
            }
        }

        /// <summary>
        /// Like VcardContactModel, this setter raises the change notification without comparing
        /// values.
        /// </summary>
        public User CurrentLoggedUser
        {
            get => _currentLoggedUser;
            set
            {
                _currentLoggedUser = value;
                OnPropertyChanged(nameof(CurrentLoggedUser));
            }
        }

        public ICommand SelectPathToEmailArchivCommand => _selectPathToEmailArchivCommand.Value;
        public ICommand SelectCachePathCommand => _selectCachePathCommand.Value;
        public ICommand SelectDownloadPathCommand => _selectDownloadPathCommand.Value;
        public ICommand SaveCommand => _saveCommand.Value;

        

        #region Select functions

        /// <summary>
        /// Opens a file picker limited to JPEG and PNG files, and passes the chosen path on only if
        /// ValidateUserPictureSize returns true.
        /// </summary>
        private void SelectUserPictureCommandExecute()
        {
            // User path image user picture
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();

            // Set filter for file extension and default file extension 
            dialog.DefaultExt = ".png";
            dialog.Filter =
                "All supported graphics|*.jpg;*.jpeg;*.png|JPEG (*.jpg;*.jpeg)|*.jpg;*.jpeg|Portable Network Graphic (*.png)|*.png";

            //Default directory
            dialog.InitialDirectory = Path.GetDirectoryName(Path.Combine(_applicationAgent.CurrentExecutingDirectory)) ?? string.Empty;

            //Display OpenFileDialog by calling ShowDialog method 
            bool? result = dialog.ShowDialog();

            //Get the selected file name and display in a TextBox 
            if (result == true)
            {
                //Check validate
                bool validateUserPictureSize = ValidateUserPictureSize(dialog.FileName);

                //Fill user picture path
                if (validateUserPictureSize)
                {
                    // Both properties change together on success. On failure the validator has
                    // already cleared the text box and logged the reason.
                    UserPicturePathTextBox = dialog.FileName;
                    UserImagePath = UserPicturePathTextBox ?? string.Empty;
                }
            }
        }


        /// <summary>
        /// Returns true only when the file exists, decodes as a bitmap, and is at most 369 pixels
        /// high and 800 wide. For example, 800x369 passes, but 801x369 or 800x370 fails. Every
        /// failing branch clears UserPicturePathTextBox and writes an error to the log.
        /// </summary>
        private bool ValidateUserPictureSize(string absolutePathToUserPicture)
        {
            if(File.Exists(absolutePathToUserPicture))
            { 
                var image = new BitmapImage();
                image.BeginInit();
                image.UriSource = new Uri(absolutePathToUserPicture ?? string.Empty);
                try
                {
                    // EndInit is where WPF actually reads and decodes the file, so a missing codec
                    // or a corrupt image throws here rather than at BeginInit.
                    image.EndInit();
                }
                catch (Exception exception)
                {
                    // A file that is not a decodable image is refused like a too large one.
                    UserPicturePathTextBox = string.Empty;
                    _log.Error($"{exception.Message}", true);
                    return false;
                }
                // Both limits are inclusive: a dimension equal to its limit is accepted, and one
                // pixel more in either dimension rejects the image.
                if (image.PixelHeight > 369 || image.PixelWidth > 800)
                {
                    UserPicturePathTextBox = string.Empty;
                    _log.Error(string.Format(LanguageTranslator.Instance["Email.Notofication.VisitcardsHeightMustBeSmallerEqualThan369pxAnWidthSmallerEqualThan800pxBestResult369x800"], 777, 777, 777, 777), true); 
                }
                else
                {
                    return true;
                }
            }
            else
            {
                UserPicturePathTextBox = string.Empty;
                _log.Error($"{LanguageTranslator.Instance["Email.Notofication.PathToVisitcardsIsEmptyOrNotExist"]}", true);
            }
            return false;
        }
        /// <summary>
        /// Starts the folder picker at the current text box value and overwrites it only on Ok, so
        /// cancelling keeps the old folder. The cache and download pickers below follow the same
        /// pattern.
        /// </summary>
        private void SelectArchivPathCommandExecute()
        {
            CommonOpenFileDialog dialog = new CommonOpenFileDialog();
            dialog.InitialDirectory = PathToEmailArchivTextBox;
            dialog.IsFolderPicker = true;
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                PathToEmailArchivTextBox = dialog.FileName;
            }
        }

        private void SelectCachePathCommandExecute()
        {
            CommonOpenFileDialog dialog = new CommonOpenFileDialog();
            dialog.InitialDirectory = CachePathTextBox;
            dialog.IsFolderPicker = true;
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                CachePathTextBox = dialog.FileName;
            }
        }

        private void SelectDownloadPathCommandExecute()
        {
            CommonOpenFileDialog dialog = new CommonOpenFileDialog();
            dialog.InitialDirectory = DownloadPathTextBox;
            dialog.IsFolderPicker = true;
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                DownloadPathTextBox = dialog.FileName;
            }
        }

        /// <summary>
        /// The wait cursor is set before the try block and is always reset in finally, even when a
        /// step throws.
        /// </summary>
        private void SaveCommandExecute()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                //Absolute path to the result document
                string documentPath = Path.Combine(DownloadPathTextBox, "FabrikamVisitcards111.docx");
                // Path.Combine throws on a null element, so if no picture was ever accepted this
                // line fails, and the catch reports that the card could not be created.
                string userPicturePath = Path.Combine(UserPicturePathTextBox);

                // The contact is encoded as a vCard 3.0 payload. Each model field is guarded with
                // ?? string.Empty, and the two positions given null are left to QRCoder's
                // defaults.
                PayloadGenerator.ContactData contactData = new PayloadGenerator.ContactData(
                    PayloadGenerator.ContactData.ContactOutputType.VCard3,
                    VcardContactModel.FirstName ?? string.Empty,
                    VcardContactModel.LastName ?? string.Empty,
                    null,
                    VcardContactModel.PhoneMobile ?? string.Empty,
                    VcardContactModel.PhoneMobile ?? string.Empty,
                    VcardContactModel.PhoneOffice ?? string.Empty,
                    VcardContactModel.Email ?? string.Empty,
                    null,
                    VcardContactModel.Website ?? string.Empty);

                //Create QR code image
                string payload = contactData.ToString();
                QRCodeGenerator qrGenerator = new QRCodeGenerator();
                // Error-correction level Q lets a reader recover roughly a quarter of damaged
                // codewords, which keeps the code readable when printed small.
                QRCodeData qrCodeData = qrGenerator.CreateQrCode(payload, QRCodeGenerator.ECCLevel.Q);
                QRCode qrCode = new QRCode(qrCodeData);
                // The argument is the number of pixels drawn per QR module, so a 33-module code
                // becomes a 660x660 bitmap.
                System.Drawing.Bitmap qrCodeBitmap = qrCode.GetGraphic(20);
                // The GDI+ bitmap is converted to a WPF BitmapImage because
                // SaveClipboardImageToFile encodes through WPF's PngBitmapEncoder.
                BitmapImage qrCodeImage = BitmapToImageSource(qrCodeBitmap);

                // Each save names the PNG with a new GUID, so repeated saves add files instead of
                // overwriting earlier QR images. The copy made next also gets its own GUID name.
                string qrCodeFilePath = Path.Combine(DownloadPathTextBox, Guid.NewGuid().ToString() + ".png");
                SaveClipboardImageToFile(qrCodeImage, qrCodeFilePath);

                string qrCodeCopyPath = Path.Combine(DownloadPathTextBox, Guid.NewGuid().ToString() + ".png");
                File.Copy(qrCodeFilePath, qrCodeCopyPath, true);

                //Copy user picture beside the document
                string userPictureCopyPath = Path.Combine(DownloadPathTextBox, Path.GetFileName(UserPicturePathTextBox));
                // File.Copy throws when the source and target are the same file, so the copy is
                // skipped when the picture already sits in the download folder. Full paths are
                // compared case-insensitively, so C:\Cards\me.png and c:\cards\ME.PNG count as the
                // same file.
                if (!string.Equals(Path.GetFullPath(userPicturePath), Path.GetFullPath(userPictureCopyPath), StringComparison.OrdinalIgnoreCase))
                    File.Copy(userPicturePath, userPictureCopyPath, true);

                // The document is created first, and CreateTable then adds the table using the QR
                // copy and the picture copy, both of which already exist in the download folder by
                // this point.
                VisitcardsHelper.CreateWordprocessingDocument(documentPath);
                VisitcardsHelper.CreateTable(documentPath, qrCodeCopyPath, userPictureCopyPath);

                QrCodeImagePath = qrCodeFilePath;
                // The document is opened only after every earlier step has succeeded, because any
                // exception jumps straight to the catch.
                _manageProcess.ProcessStart(documentPath);
            }
            catch (Exception exception)
            {
                // A failure at any step stops the remaining steps, and files written before it
                // stay in the download folder.
                _log.Error(LanguageEmailTranslator.Instance["Email.TheVisitCardCanNotBeCreated"] + Environment.NewLine + exception.Message, true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Lets the user pick any file, starting in the download folder, and opens it through
        /// IManageProcess; a null folder becomes an empty string so the dialog uses its own
        /// default.
        /// </summary>
        private void SelectResultPathCommandExecute()
        {
            try
            {
                Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
                dialog.InitialDirectory = DownloadPathTextBox ?? string.Empty;
                if (dialog.ShowDialog() == true)
                {
                    //Absolute path to output
                    _manageProcess.ProcessStart($"{dialog.FileName}");
                }
            }
            catch (Exception exception)
            {
                _log.Error($"{exception.Message}", true);
            }
        }

        /// <summary>
        /// Converts a GDI+ bitmap into a WPF image by writing it as BMP into memory and decoding it
        /// back.
        /// </summary>
        private BitmapImage BitmapToImageSource(System.Drawing.Bitmap bitmap)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                bitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Bmp);
                // The stream is rewound because Save leaves the position at the end, and decoding
                // from there would find no data.
                memory.Position = 0L;

                BitmapImage bitmapimage = new BitmapImage();
                bitmapimage.BeginInit();
                bitmapimage.StreamSource = memory;
                // OnLoad makes EndInit read all the pixels immediately, so the image stays usable
                // after the using block disposes the stream.
                bitmapimage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapimage.EndInit();

                return bitmapimage;
            }
        }

        /// <summary>
        /// FileMode.Create replaces any file already at filePath. The image is written as a
        /// single-frame PNG.
        /// </summary>
        public static void SaveClipboardImageToFile(BitmapSource image, string filePath)
        {
            using (var fileStream = new FileStream(filePath, FileMode.Create))
            {
                BitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(image));
                encoder.Save(fileStream);
            }
        }

        #endregion
        #region Override functions

        /// <summary>
        /// Nothing on this panel is reloaded on refresh, so the method is intentionally empty.
        /// </summary>
        protected override void Refresh(RefreshType? refreshType = null)
        {
        }
        /// <summary>
        /// Fills the three folder text boxes from the logged-in user's settings, using the Personal
        /// folder for any setting that is null or empty. If CurrentLoggedUser is null, the
        /// resulting exception is caught and logged.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {
            try
            {
                string? emailCachePath = null;
                string? emailArchivPath = null;
                string? emailDownloadPath = null;

                var userConfig = CurrentLoggedUser.GetUserSettings();

                emailArchivPath = userConfig.EmailArchivPath;
                emailDownloadPath = userConfig.EmailDownloadPath;
                emailCachePath = userConfig.EmailCachePath;

                #region Archiv

                // The three regions apply the same fallback independently, so an empty archive
                // path does not affect the cache or download paths.
                if (!string.IsNullOrEmpty(emailArchivPath))
                    PathToEmailArchivTextBox = emailArchivPath;
                else
                    PathToEmailArchivTextBox = Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString();
                #endregion

                #region Cache

                if (!string.IsNullOrEmpty(emailCachePath))
                    CachePathTextBox = emailCachePath;
                else
                    CachePathTextBox = Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString();
                #endregion

                #region Download path

                if (!string.IsNullOrEmpty(emailDownloadPath))
                    DownloadPathTextBox = emailDownloadPath;
                else
                    DownloadPathTextBox = Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString();

                #endregion

                Mouse.OverrideCursor = null;
            }
            catch (Exception exception)
            {
                _log.Error($"EmailVisitscardsSettingsVM.ViewLoaded 100520232217154 {exception.Message}", true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        protected override void ViewUnloaded(object obj)
        {
        }

        /// <summary>
        /// Tells the base view model that this view is shown as an information panel.
        /// </summary>
        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.InformationPanel;
        }

        /// <summary>
        /// The title text comes from the email translator, so it follows the user's interface
        /// language.
        /// </summary>
        internal override string ReturnViewTitle()
        {
            return LanguageEmailTranslator.Instance["Email.ViewTitle.EmailGeneralSettings"];
        }
        #endregion
    }
}
