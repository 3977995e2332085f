/*
 * Backs the advertisement dialog by exposing the header text and AdvertisementItem for binding,
 * and opens the item's link through IManageProcess when the view forwards a left mouse press. The
 * view's loaded command walks the LicenceType flags held in the licence value and then marks the
 * dialog active. The unloaded and OK commands mark it inactive, and OK also sets DialogResult and
 * closes the window passed as its parameter. The activity flag is static, so all instances of this
 * class read and write one value.
 */
using MvvmDialogs;
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.Process.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.NonModal.Advertisement
{
    [ExcludeFromCodeCoverage]
    internal class AdvertisementDialogViewModel : BaseViewModel, IAdvertisementDialogViewModel
    {
        private readonly Lazy<ICommand> _okCommand;
        private readonly string _headerText;
        private readonly AdvertisementItem _advertisementItem;
        /// <summary>
        /// Static, so it is shared by every instance of this class; it starts true before any view
        /// has loaded.
        /// </summary>
        private static bool _isDialogActive = true;
        private readonly IManageProcess _manageProcess;
        private string _installedProductsForCompany;

        /// <summary>
        /// Read as a LicenceType flag combination in InitializeInstalledProducts.
        /// </summary>
        private long _licenceType = 0L;
        public string InstalledProductsForCompany
        {
            get { return _installedProductsForCompany; }
            set
            {
                _installedProductsForCompany = value;
                OnPropertyChanged("InstalledProductsForCompany");
            }
        }

        public AdvertisementDialogViewModel(IManageProcess manageProcess, long licenceType
                                        , AdvertisementItem advertisementItem
                                        , string headerText = "Header Text"
                                        , string licenceGrantedForCompany = "Caldaria/Brinerex"
            )
        {
            _licenceType = licenceType;

            // Each command is built on first access of its property, and its CanExecute is always
            // true.
            _okCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OkCommandExecute, () => (true)));

            _headerText = headerText;
            _advertisementItem = advertisementItem;

            _viewLoadedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ViewLoadedCommandExecute, () => (true)));
            _viewUnloadedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ViewUnloadedCommandExecute, () => (true)));

            // With the default company this yields "Products installed for company
            // /Caldaria/Brinerex/".
            InstalledProductsForCompany = "Products installed for company /" + licenceGrantedForCompany + "/";
            _manageProcess=manageProcess;
        }
        private void ViewUnloadedCommandExecute(object obj)
        {
            _isDialogActive = false;
        }

        private void InitializeInstalledProducts()
        {
            // Converts the stored number into a flag set, so a value combining two members tests
            // true for both in HasFlag below.
            LicenceType selectedlicenceTypeFlags = (LicenceType)Enum.ToObject(typeof(LicenceType), _licenceType);
            // The long loop variable unboxes each enum value, which only works when LicenceType's
            // underlying type is long.
            foreach (long currentLicenceTypeValue in Enum.GetValues(typeof(LicenceType))
                            )
            {
                LicenceType licenceTypeFlag = (LicenceType)Enum.ToObject(typeof(LicenceType), currentLicenceTypeValue);
                // Members without a DescriptionAttribute are skipped. GetField looks up the single
                // member name that ToString returns for each declared value.
                if (typeof(LicenceType).GetField(licenceTypeFlag.ToString()).
                            GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault()
                            is DescriptionAttribute attribute)
                {
                    // A member whose value is zero always passes HasFlag.
                    if (selectedlicenceTypeFlags.HasFlag(licenceTypeFlag))
                    {
                    }
                }
            }
        }
        /// <summary>
        /// Returns the translated Description text, or the plain name when the member has none.
        /// enumValue must format to one declared member name; otherwise GetField returns null and
        /// the call throws.
        /// </summary>
        private string GetDescription(object enumValue) =>
            typeof(LicenceType)
            .GetField(enumValue.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false)
            .FirstOrDefault() is DescriptionAttribute attribute
            ? Translate(attribute.Description) : enumValue.ToString();

        private string Translate(string description)
        {
            return LanguageTranslator.Instance[description];
        }

        private void ViewLoadedCommandExecute(object currentWindow)
        {
            // The product scan runs before the flag is set; the window parameter is unused.
            InitializeInstalledProducts();
            _isDialogActive = true;
        }

        public AdvertisementItem AdvertisementItem
        {
            get { return _advertisementItem; }
        }

        public void PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Any exception from starting the process is swallowed, so the mouse handler never
            // throws into the view.
            try
            {
                // Proxy mode uses only UrlToProxy: with an empty proxy URL nothing opens, and the
                // client website is not tried.
                if (AdvertisementItem.ProxyEnabled)
                {
                    if(!string.IsNullOrEmpty(AdvertisementItem.UrlToProxy))
                        _manageProcess.ProcessStart(AdvertisementItem.UrlToProxy);
                }
                else
                {
                    if (!string.IsNullOrEmpty(AdvertisementItem.UrlToClientWebsite))
                        _manageProcess.ProcessStart(AdvertisementItem.UrlToClientWebsite);
                }
            }
            catch (Exception)
            {
                //ignore
            }
        }

        public string HeaderText
        {
            get { return _headerText; }
        }


        public bool IsDialogActive
        {
            get { return _isDialogActive; }
        }

        /// <summary>
        /// A new bitmap is built on each read. One Bgra32 pixel takes 4 bytes, hence the 4-byte
        /// buffer and stride 4.
        /// </summary>
        public ImageSource Icon
        {
            // Transparent 1x1 pixel image
            get { return BitmapSource.Create(1, 1, 0, 0, PixelFormats.Bgra32, palette: null, pixels: new byte[4], stride: 4); }
        }

        // This property is relayed from the view.
        // When OkCommand is executed the value is set.
        private bool? _dialogResult;
        public bool? DialogResult
        {
            get { return _dialogResult; }

            private set
            {
                // Writes of the current value are ignored.
                if (value == _dialogResult)
                    return;
                _dialogResult = value;
            }
        }


        public ICommand OkCommand
        {
            get { return _okCommand.Value; }
        }

        private readonly Lazy<ICommand> _viewLoadedCommand;
        private readonly Lazy<ICommand> _viewUnloadedCommand;

        public ICommand ViewLoadedCommand
        {
            get { return _viewLoadedCommand.Value; }
        }
        public ICommand ViewUnloadedCommand
        {
            get { return _viewUnloadedCommand.Value; }
        }

        private void OkCommandExecute(object currentWindow)
        {
            // DialogResult is set even when the parameter is not a Window; in that case the window
            // stays open and the activity flag is unchanged.
            DialogResult = true;
            if (currentWindow is Window window)
            {
                window.Close();
                _isDialogActive = false;
            }
        }

    }

}
