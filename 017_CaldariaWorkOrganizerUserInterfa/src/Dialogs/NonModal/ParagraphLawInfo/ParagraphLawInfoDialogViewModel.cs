/*
 * Backs the paragraph-law information dialog. Header, information text and image type are fixed at
 * construction, and a company caption is built from the licensee name. When the view loads, the
 * loaded command walks every LicenceType member named in the licence flags and then marks the
 * dialog active. Unloading or OK marks it inactive, and OK also sets DialogResult to true and
 * closes the window passed in. The activity flag is static and shared by all instances of this
 * class.
 */
using MvvmDialogs;
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Enums;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Enums;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.NonModal.ParagraphLawInfo
{
    [ExcludeFromCodeCoverage]
    internal class ParagraphLawInfoDialogViewModel : BaseViewModel, IParagraphLawInfoDialogViewModel
    {
        private readonly Lazy<ICommand> _okCommand;
        private readonly string _headerText;
        private readonly string _informationText;
        private readonly DialogImageType _dialogImageType;
        /// <summary>
        /// Static: one value for all instances, starting true.
        /// </summary>
        private static bool _isDialogActive = true;
        private string _installedProductsForCompany;

        /// <summary>
        /// Treated as a LicenceType flag set in InitializeInstalledProducts.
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

        public ParagraphLawInfoDialogViewModel(long licenceType, string headerText = "Header Text", string informationText = "Information Text"
                                        , string licenceGrantedForCompany = "Caldaria/Brinerex", DialogImageType dialogImageType = DialogImageType.Information
            )
        {
            _licenceType = licenceType;

            // Commands are created lazily on first property read and always report CanExecute
            // true.
            _okCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OkCommandExecute, () => (true)));

            _headerText = headerText;
            _informationText = informationText;
            _dialogImageType = dialogImageType;

            _viewLoadedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ViewLoadedCommandExecute, () => (true)));
            _viewUnloadedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ViewUnloadedCommandExecute, () => (true)));

            // For the default licensee this gives "Products installed for company
            // /Caldaria/Brinerex/".
            InstalledProductsForCompany = "Products installed for company /" + licenceGrantedForCompany + "/";
        }
        private void ViewUnloadedCommandExecute(object obj)
        {
            _isDialogActive = false;
        }



        private void InitializeInstalledProducts()
        {
            // A combined value, such as two OR-ed members, makes HasFlag true for each of them.
            LicenceType selectedlicenceTypeFlags = (LicenceType)Enum.ToObject(typeof(LicenceType), _licenceType);
            // Each boxed enum value is unboxed into long, which requires LicenceType's underlying
            // type to be long.
            foreach (long currentLicenceTypeValue in Enum.GetValues(typeof(LicenceType)))
            {
                LicenceType licenceTypeFlag = (LicenceType)Enum.ToObject(typeof(LicenceType), currentLicenceTypeValue);
                // Only members carrying a DescriptionAttribute reach the flag test.
                if (typeof(LicenceType).GetField(licenceTypeFlag.ToString()).
                            GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault()
                            is DescriptionAttribute attribute)
                {
                    // A zero-valued member would pass HasFlag for any licence value.
                    if (selectedlicenceTypeFlags.HasFlag(licenceTypeFlag))
                    {
                    }
                }
            }
        }
        /// <summary>
        /// Yields the translated Description, or the member name when there is none. A value whose
        /// ToString is not a single member name makes GetField return null and the call throw.
        /// </summary>
        private string GetDescription(object enumValue) =>
            typeof(LicenceType)
            .GetField(enumValue.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false)
            .FirstOrDefault() is DescriptionAttribute attribute
            ? Translate(attribute.Description) : enumValue.ToString();

        /// <summary>
        /// Looks the key up in the shared LanguageTranslator instance.
        /// </summary>
        private string Translate(string description)
        {
            return LanguageTranslator.Instance[description];
        }

        private void ViewLoadedCommandExecute(object currentWindow)
        {
            // The scan runs before the flag is set; the window argument is not used.
            InitializeInstalledProducts();
            _isDialogActive = true;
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

        /// <summary>
        /// A new bitmap is built per read: one Bgra32 pixel is 4 bytes, so the buffer and stride
        /// are 4.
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
                // Writing the current value again does nothing.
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
            // DialogResult becomes true before the type test, so a non-Window argument leaves the
            // window open and the flag as it was.
            DialogResult = true;
            if (currentWindow is Window window)
            {
                window.Close();
                _isDialogActive = false;
            }
        }

    }

}
