/*
 * Drives a non-modal about dialog that lists the licensed products. The constructor stores the
 * texts, image type and numeric licence value. When the view raises ViewLoadedCommand, the
 * matching LicenceType members are appended to InstalledProducts as numbered, translated rows. Two
 * help commands launch fixed addresses through the shell, and OkCommand sets the result and closes
 * the window. The unload and OK paths clear a static active flag that all instances share.
 */
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Enums;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Enums;
using MvvmDialogs;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LicenceType = Caldaria.WorkOrganizer.BusinessLayout.Licence.Enums.LicenceType;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.NonModal.AboutInfo
{
    internal class AboutInfoDialogViewModel : BaseViewModel, IAboutInfoDialogViewModel
    {
        private readonly Lazy<ICommand> _okCommand;        
        private readonly string _headerText;
        private readonly string _informationText;
        private readonly DialogImageType _dialogImageType;
        private bool? _dialogResult;        
        private readonly ObservableCollection<InstalledProduct> _installedProducts;
        private readonly Lazy<ICommand> _viewLoadedCommand;
        private readonly Lazy<ICommand> _viewUnloadedCommand;
        /// <summary>
        /// Static, so all instances share one value. It is true at start, set on load and cleared
        /// on unload or OK.
        /// </summary>
        private static bool _isDialogActive = true;
        private readonly Lazy<ICommand> _helpInfoDialogOneCommand;
        private readonly Lazy<ICommand> _helpInfoDialogTwoCommand;

        private string _installedProductsForCompany;
        private long _licenceType = 0;

        /// <summary>
        /// For licenceGrantedForCompany "X" the caption reads "Products installed for company
        /// /X/:". The products collection starts empty and fills only when the view loads.
        /// </summary>
        public AboutInfoDialogViewModel(long licenceType, string headerText = "Header Text", string informationText = "Information Text", string licenceGrantedForCompany = "Example Company", DialogImageType dialogImageType = DialogImageType.Information)
        {
            _licenceType = licenceType;
            _okCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OkCommandExecute, () => true));
            _headerText = headerText;
            _informationText = informationText;
            _dialogImageType = dialogImageType;
            _viewLoadedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ViewLoadedCommandExecute, () => true));
            _viewUnloadedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ViewUnloadedCommandExecute, () => true));            
            this._installedProducts = new ObservableCollection<InstalledProduct>();                        
            InstalledProductsForCompany = "Products installed for company /" + licenceGrantedForCompany + "/:";
            // The Lazy wrappers delay building each command until its property is first read, and
            // can-execute always returns true.
            this._helpInfoDialogOneCommand = new Lazy<ICommand>(() => new RelayParameterCommand(HelpInfoDialogOneCommandExecute, () => true));
            this._helpInfoDialogTwoCommand = new Lazy<ICommand>(() => new RelayParameterCommand(HelpInfoDialogTwoCommandExecute, () => true));
        }

        private void HelpInfoDialogTwoCommandExecute(object obj)
        {
            try
            {
                // Process.Start hands the string to the shell. Any exception, for example when no
                // handler is registered, is caught and dropped, so the click then does nothing
                // visible.
                Process.Start("www.vendor.example");
            }
            catch
            {
            }
        }

        private void HelpInfoDialogOneCommandExecute(object obj)
        {
            try
            {
                // Same pattern as the second help command with a different address; a failed
                // launch is ignored the same way.
                Process.Start("www.partner.example");
            }
            catch
            {
            }
        }

        public ICommand HelpInfoDialogOneCommand
        {
            get { return _helpInfoDialogOneCommand.Value; }
        }

        public ICommand HelpInfoDialogTwoCommand
        {
            get { return _helpInfoDialogTwoCommand.Value; }
        }

        public string InstalledProductsForCompany
        {
            get { return _installedProductsForCompany; }
            set
            {
                _installedProductsForCompany = value;
                OnPropertyChanged("InstalledProductsForCompany");
            }
        }

        private void ViewUnloadedCommandExecute(object obj)
        {
            _isDialogActive = false;
        }

        private void InitializeInstalledProducts()
        {
            // Numbering starts at 1 and advances only for members that are both described and
            // present in the licence.
            var productNumber = 1;
            var licenceType = (LicenceType)Enum.ToObject(typeof(LicenceType), _licenceType);

            // Enum.GetValues returns members ordered by their unsigned value, which sets the
            // display order. Unboxing to long needs a long underlying type.
            foreach (long enumValue in Enum.GetValues(typeof(LicenceType)))
            {
                var localLicenceType = (LicenceType)Enum.ToObject(typeof(LicenceType), enumValue);

                var description =
                typeof(LicenceType).GetField(localLicenceType.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault() as DescriptionAttribute;

                // Members without a DescriptionAttribute are never listed, even when their bits
                // are set.
                if (description != null)
                {
                    // HasFlag needs all bits of the member to be in the licence, so a zero-valued
                    // described member is always listed.
                    if (licenceType.HasFlag(localLicenceType))
                    {
                        // If the licence holds exactly two described members, the rows are "(1) "
                        // with the first description and "(2) " with the second, in enum value
                        // order. Rows are appended to whatever the collection already holds.
                        InstalledProducts.Add(new InstalledProduct(string.Format("({0}) ", productNumber++), GetDescription(localLicenceType)));
                    }
                }
            }
        }

        private string GetDescription(object enumValue)
        {
            var description =
                typeof(LicenceType).GetField(enumValue.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault() as DescriptionAttribute;
            // Falls back to the member name when no DescriptionAttribute is present; otherwise the
            // description is used as a key into LanguageTranslator.
            return description != null ? Translate(description.Description) : enumValue.ToString();
        }

        private string Translate(string description)
        {
            return LanguageTranslator.Instance[description];
        }

        private void ViewLoadedCommandExecute(object currentWindow)
        {            
            // The product list is built before the flag is set, and both happen on every Loaded
            // event.
            InitializeInstalledProducts();
            _isDialogActive = true;
        }

        public ObservableCollection<InstalledProduct> InstalledProducts
        {
            get { return _installedProducts; }
        }

        public string InformationText
        {
            get { return _informationText; }
        }

        public string HeaderText
        {
            get { return _headerText; }
        }

        public DialogImageType DialogImageType
        {
            get { return _dialogImageType; }
        }

        public bool IsDialogActive
        {
            get { return _isDialogActive; }
        }

        public ImageSource Icon
        {
            // Returns a fresh 1x1 transparent Bgra32 bitmap on each read: four zero bytes, with a
            // stride of one pixel times four bytes.
            get { return BitmapSource.Create(1, 1, 0, 0, PixelFormats.Bgra32, null, new byte[4], 4); }
        }

        public bool? DialogResult
        {
            get { return _dialogResult; }
            // This private setter is written only by OkCommandExecute and raises no
            // PropertyChanged.
            private set
            {
                if (value != _dialogResult)
                {
                    _dialogResult = value;
                }
            }
        }

        public ICommand OkCommand
        {
            get { return _okCommand.Value; }
        }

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
            DialogResult = true;

            var window = currentWindow as Window;

            // Only a Window parameter is closed and clears the active flag. Any other parameter
            // leaves the dialog open with the result already true.
            if (window != null)
            {
                window.Close();
                _isDialogActive = false;
            }
        }
    }

    /// <summary>
    /// One row of the installed product list. Number holds the formatted prefix such as "(1) " and
    /// ProductName holds the translated name. Its properties raise no change notifications.
    /// </summary>
    internal class InstalledProduct
    {
        public InstalledProduct(string number, string productName)
        {
            this.Number = number;
            this.ProductName = productName;
        }

        public string Number { get; set; }
        public string ProductName { get; set; }
    }
}
