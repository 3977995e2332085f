/*
 * Backs a non-modal about dialog whose view invokes three lazily built commands. The constructor
 * stores the header, information text, image type and numeric licence value, and builds the
 * company caption. ViewLoadedCommand walks the LicenceType members against the stored licence and
 * marks the dialog active, while ViewUnloadedCommand or OkCommand clear that mark. The active flag
 * is static, so every instance of this class reads and writes the same value.
 */
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Enums;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Enums;
using MvvmDialogs;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LicenceType = Caldaria.WorkOrganizer.BusinessLayout.Licence.Enums.LicenceType;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.NonModal.AboutCustomInfo
{
    internal class AboutCustomInfoDialogViewModel : BaseViewModel, IAboutCustomInfoDialogViewModel
    {
        private readonly Lazy<ICommand> _okCommand;        
        private readonly string _headerText;
        private readonly string _informationText;
        private readonly DialogImageType _dialogImageType;
        private bool? _dialogResult;        
        private readonly Lazy<ICommand> _viewLoadedCommand;
        private readonly Lazy<ICommand> _viewUnloadedCommand;
        /// <summary>
        /// Static, so it is shared by all instances: loading or closing any one of these dialogs
        /// changes IsDialogActive for every other. It starts true before any view loads.
        /// </summary>
        private static bool _isDialogActive = true;

        private string _installedProductsForCompany;
        private long _licenceType = 0;

        /// <summary>
        /// Only licenceType is required. For licenceGrantedForCompany "X" the caption becomes
        /// "Products installed for company /X/".
        /// </summary>
        public AboutCustomInfoDialogViewModel(long licenceType, string headerText = "Header Text", string informationText = "Information Text", string licenceGrantedForCompany = "Example Company", DialogImageType dialogImageType = DialogImageType.Information)
        {
            _licenceType = licenceType;
            // Each command is created on the first read of its property, and its can-execute check
            // always returns true.
            _okCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OkCommandExecute, () => true));
            _headerText = headerText;
            _informationText = informationText;
            _dialogImageType = dialogImageType;
            _viewLoadedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ViewLoadedCommandExecute, () => true));
            _viewUnloadedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ViewUnloadedCommandExecute, () => true));
            InstalledProductsForCompany = "Products installed for company /" + licenceGrantedForCompany + "/";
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
            // Enum.ToObject accepts any number, so a combined or undefined value still converts
            // without throwing.
            var licenceType = (LicenceType)Enum.ToObject(typeof(LicenceType), _licenceType);

            // Unboxing each value to long requires LicenceType to have long as its underlying
            // type; otherwise this loop throws InvalidCastException.
            foreach (long enumValue in Enum.GetValues(typeof(LicenceType)))
            {
                var localLicenceType = (LicenceType)Enum.ToObject(typeof(LicenceType), enumValue);

                var description =
                typeof(LicenceType).GetField(localLicenceType.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault() as DescriptionAttribute;

                if (description != null)
                {
                    // HasFlag is true when every bit of the member is set in the stored licence,
                    // so a member whose value is zero always matches.
                    if (licenceType.HasFlag(localLicenceType))
                    {                        
                    }
                }
            }
        }

        private string GetDescription(object enumValue)
        {
            var description =
                typeof(LicenceType).GetField(enumValue.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault() as DescriptionAttribute;
            // Uses the translated Description text when the member has one, otherwise the member's
            // name as written by ToString.
            return description != null ? Translate(description.Description) : enumValue.ToString();
        }

        private string Translate(string description)
        {
            return LanguageTranslator.Instance[description];
        }

        private void ViewLoadedCommandExecute(object currentWindow)
        {            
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

        public ImageSource Icon
        {
            // Builds a new 1x1 Bgra32 bitmap on each read. The stride of 4 is one pixel times four
            // bytes, and the zeroed buffer gives a fully transparent pixel.
            get { return BitmapSource.Create(1, 1, 0, 0, PixelFormats.Bgra32, null, new byte[4], 4); }
        }

        public bool? DialogResult
        {
            get { return _dialogResult; }
            // Only OkCommandExecute writes this, and no PropertyChanged is raised, so bindings do
            // not see the change.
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

        /// <summary>
        /// The command parameter is expected to be the dialog's window. For any other parameter the
        /// result is still set to true, but nothing closes and the active flag stays as it was.
        /// </summary>
        private void OkCommandExecute(object currentWindow)
        {
            DialogResult = true;

            var window = currentWindow as Window;

            if (window != null)
            {
                window.Close();
                _isDialogActive = false;
            }
        }
    }
}
