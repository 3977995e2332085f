/*
 * Backs the licence panel, where the user confirms a question dialog to generate an encrypted
 * fingerprint, copies it to the clipboard, and enters a licence key that a new ManageLicence tries
 * to unlock against the database. After a successful unlock the view model raises change
 * notifications for its computed licence texts and rebuilds the installed-products list from the
 * flag bits of the current licence. The licence manager in _manageLicence is replaced on every key
 * attempt, so all later property reads go through the most recently entered key. The last question
 * and information dialog view models are kept in fields so that a second dialog of the same kind
 * is not opened while one is still active. InstalledProduct is the row type of that list.
 */
using GalaSoft.MvvmLight.Command;
using MvvmDialogs;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Licence;
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Enums;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Question;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.NonModal.Informations;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelSystem
{
    internal class LicenceVM : BaseMvvmViewModel, ILicenceVM
    {
        /// <summary>
        /// Shown in the view; holds either a generated fingerprint or the translated retry message
        /// when generation returned nothing.
        /// </summary>
        private string _encryptedFingerPrint;

        private readonly Lazy<ICommand> _generateFingerPrintCommand;

        private readonly Lazy<ICommand> _copyFingerPrintCommand;

        private readonly Lazy<ICommand> _addNewLicenceKeyCommand;

        /// <summary>
        /// Last question dialog shown, kept so GenerateFingerPrintCommandExecute can refuse to open
        /// another while it is active.
        /// </summary>
        private QuestionDialogViewModel _questionDialogViewModel;

        private bool _isGenerateFingerPrintButtonEnabled;

        private string _encryptedLicenceKeyFromCustomer;

        private bool _isLicenceKeyUnlocked;

        private readonly ObservableCollection<InstalledProduct> _installedProducts;

        private readonly IDialogService _dialogService;

        /// <summary>
        /// Not readonly because AddNewLicenceKeyCommandExecute swaps in a ManageLicence built from
        /// the entered key.
        /// </summary>
        private IManageLicence _manageLicence;

        private readonly IManageConfiguration _manageConfiguration; 

        private readonly IManageDatabase _manageDatabase;

        /// <summary>
        /// Last information dialog shown; while it is active, further notifications are dropped
        /// rather than stacked.
        /// </summary>
        private InformationDialogViewModel _informationDialogViewModel = null;

        public LicenceVM(IApplicationAgent applicationAgent,IManageObservableObject manageObservableObject, IDialogService dialogService, IManageLicence manageLicence,IManageConfiguration manageConfiguration, IManageDatabase manageDatabase) : base(applicationAgent, manageObservableObject)
        {
            _manageDatabase = manageDatabase;
            _manageConfiguration = manageConfiguration;
            _dialogService = dialogService;
            _manageLicence = manageLicence;

            EncryptedFingerPrint = string.Empty;

            // Each command is built only when its property is first read, through Lazy.
            _generateFingerPrintCommand = new Lazy<ICommand>(() => new RelayCommand(GenerateFingerPrintCommandExecute, CannShowGenerateFingerPrntDialog()));

            _copyFingerPrintCommand = new Lazy<ICommand>(() => new RelayCommand(CopyFingerPrintCommandExecute, true));

            _addNewLicenceKeyCommand = new Lazy<ICommand>(() => new RelayCommand(AddNewLicenceKeyCommandExecute, true));

            IsGenerateFingerPrintButtonEnabled = true;

            _installedProducts = new ObservableCollection<InstalledProduct>();

            IsLicenceKeyUnlocked = false;
        }

        /// <summary>
        /// An empty key and a key that fails to unlock both end with IsLicenceKeyUnlocked false and
        /// an information dialog; only a successful unlock refreshes the panel.
        /// </summary>
        private void AddNewLicenceKeyCommandExecute()
        {
            if (!string.IsNullOrEmpty(EncryptedLicenceKeyFromCustomer))
            {
                // From here on every licence property reads the state of this new instance, even
                // after a failed unlock.
                _manageLicence = new ManageLicence(_manageDatabase, EncryptedLicenceKeyFromCustomer);
                var unlocked = _manageLicence.UnlockLicenceKey();

                if (unlocked)
                {
                    IsLicenceKeyUnlocked = true;
                    Refresh();
                    // The returned text is discarded; the call matters for its side effect of
                    // disabling the generate button when a fingerprint is produced.
                    GetEncryptedFingerPrint();
                }
                else
                {
                    IsLicenceKeyUnlocked = false;
                    var headerText = string.Format(LanguageTranslator.Instance["Licence.LicenceIsNotConform"]);
                    var notification = string.Empty;

                    // The invalid-key check wins over the fingerprint check; if neither flag
                    // explains the failure, the dialog shows only the header with an empty
                    // notification.
                    if (!_manageLicence.IsLicenceKeyValid)
                    {
                        notification = string.Format(LanguageTranslator.Instance["Licence.LicenceIsNotConform"]);
                    }
                    else if (!_manageLicence.FingerPrintIsEqualWithDatabase)
                    {
                        notification = string.Format(LanguageTranslator.Instance["Licence.LicenceIsNotConformTheFingerPrintIsDifferent"]);
                    }

                    ShowNonModalDialogInformation((viewModel) => _dialogService.ShowCustom<InformationDialog>(this, viewModel), headerText, notification, DialogImageType.Information);

                    return;
                }

                return;
            }
            else
            {
                IsLicenceKeyUnlocked = false;
                var headerText = string.Format(LanguageTranslator.Instance["Licence.LicenceIsNotConform"]);
                var notification = string.Format(LanguageTranslator.Instance["Licence.LicenceIsNotConform"]);

                ShowNonModalDialogInformation((viewModel) => _dialogService.ShowCustom<InformationDialog>(this, viewModel), headerText, notification, DialogImageType.Information);
            }
        }

        private void ShowNonModalDialogInformation(Action<InformationDialogViewModel> show, string headerText, string notification, DialogImageType dialogImageType)
        {
            // If the previous information dialog is still open, nothing is shown and its view
            // model is kept.
            if (CannShowNonModalInformationDialog())
            {
                _informationDialogViewModel = new InformationDialogViewModel(headerText, notification, dialogImageType);
                show.Invoke(_informationDialogViewModel);
            }
        }

        private bool CannShowNonModalInformationDialog()
        {
            if (_informationDialogViewModel == null)
            {
                return true;
            }

            return !_informationDialogViewModel.IsDialogActive;
        }

        /// <summary>
        /// Rebuilds the list from scratch, so calling it repeatedly from Refresh and ViewLoaded
        /// never duplicates rows.
        /// </summary>
        private void InitializeInstalledProducts()
        {
            InstalledProducts.Clear();

            int iterator = 1;
            // CurrentLicence is converted to the flags enum so each member can be tested with
            // HasFlag.
            var licenceType = (LicenceType)Enum.ToObject(typeof(LicenceType), _manageLicence.CurrentLicence);

            // Enum.GetValues returns members in ascending value order, which sets the numbering:
            // with bits 1 and 4 set, the rows become "(1) " for the member of value 1 and "(2) "
            // for the member of value 4.
            foreach (var enumValue in Enum.GetValues(typeof(LicenceType)))
            {
                var type = (LicenceType)Enum.ToObject(typeof(LicenceType), enumValue);
                
                // Members without a Description attribute are never listed, even when their bits
                // are set.
                if (typeof(LicenceType).GetField(type.ToString()).GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false).FirstOrDefault() is DescriptionAttribute attribute)
                {
                    // HasFlag is true for a member of value zero whatever the licence, and for a
                    // combined member only when all of its bits are set.
                    if (licenceType.HasFlag(type))
                    {
                        InstalledProducts.Add(new InstalledProduct($"({iterator++}) ", GetDescription(type)));
                    }
                }
            }
        }

        /// <summary>
        /// The description text is used as a translation key; without the attribute the raw enum
        /// name is returned untranslated.
        /// </summary>
        private string GetDescription(object enumValue)
        {
            if (typeof(LicenceType).GetField(enumValue.ToString()).GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false).FirstOrDefault() is DescriptionAttribute attribute)
            {
                return Translate(attribute.Description); 
            }
            else
            {
                return enumValue.ToString();
            }
        }

        public bool LicenceExpiresInFewDays => _manageLicence.LicenceExpiresInFewDays();

        public bool IsLicenceExpired => _manageLicence.LicenceIsExpired();

        private string Translate(string description)
        {
            return LanguageTranslator.Instance[description];
        }

        /// <summary>
        /// Click handler for a Hyperlink in the view; the cast throws if the sender is any other
        /// element.
        /// </summary>
        public void ShowHyperLink(object sender, RoutedEventArgs e)
        {
            var s = (Hyperlink)sender;
            var url = s.NavigateUri.ToString();
            Process.Start(new ProcessStartInfo(url));

            // Marks the routed event handled so it does not bubble further after the browser is
            // started.
            e.Handled = true;
        }

        /// <summary>
        /// Builds a new Uri on every read from the configured company address.
        /// </summary>
        public Uri UrlNewLicenceKey => new Uri(_manageConfiguration.CompanyUri);
        
        private void CopyFingerPrintCommandExecute()
        {
            // Copies whatever the field holds, including the retry message if generation failed.
            Clipboard.SetText(EncryptedFingerPrint);
        }

        public string LicenceIsExpired => string.Format(LanguageTranslator.Instance["Licence.LicenceIsExpired"]);

        /// <summary>
        /// The date is formatted with its default ToString, so it follows the current culture.
        /// </summary>
        public string EndDateOFLicence => string.Format(LanguageTranslator.Instance["Licence.EndDateOfLicence"], _manageLicence.LicenceFinishDate.ToString());

        public string LicenceWillEndInXDays => string.Format(LanguageTranslator.Instance["Licence.LicenceWillEndInXDays"], _manageLicence.LeaftDaysToFinishLicence);

        public string XusersCanUseTheApplication => string.Format(LanguageTranslator.Instance["Licence.XusersCanUseTheApplication"], _manageLicence.UsersAllowedToUseCount.ToString());

        /// <summary>
        /// True when no question dialog has been shown yet or the last one has closed.
        /// </summary>
        private bool CannShowGenerateFingerPrntDialog()
        {
            if(_questionDialogViewModel == null)
            {
                return true; 
            }
             
            return !_questionDialogViewModel.IsDialogActive;
        }

        private void GenerateFingerPrintCommandExecute()
        {
            // Guards against opening a second question dialog while the first is still active.
            if (!CannShowGenerateFingerPrntDialog())
            {
                return;
            }

            // The dialog service needs IModalDialogViewModel, so the object passed by
            // ShowModalDialog is cast back here.
            ShowModalDialog(viewModel => _dialogService.ShowCustomDialog<QuestionDialog>(this, (IModalDialogViewModel)viewModel));
        }

        private void ShowModalDialog(Func<object, bool?> showDialog)
        {
            // The dialog asks the user to confirm, because a newly generated fingerprint will not
            // match a licence key that was bought but not yet unlocked.
            _questionDialogViewModel = new QuestionDialogViewModel(Caldaria.WorkOrganizer.UserInterface.Common.Localization.LanguageTranslator.Instance["Licence.QuestionDialog.FingerPrint"], Caldaria.WorkOrganizer.UserInterface.Common.Localization.LanguageTranslator.Instance["Licence.QuestionDialog.HaveYouBoughtANewLicenceKeyAndNotUnlockedYetDontCreateANewFingerPrintItWillNOtMAtchWitheTheLicenceKey.DoYouWantTOGEnerateTheFingerPrint"]);
            
            // A null result, such as the dialog closing without an answer, counts as no and leaves
            // the fingerprint unchanged.
            if (showDialog(_questionDialogViewModel) ?? false)
            {
                EncryptedFingerPrint = GetEncryptedFingerPrint();
            }  
        }

        private string GetEncryptedFingerPrint()
        {
            string encryptedFingerPrint = null;

            encryptedFingerPrint = _manageLicence.GetEncryptedFingerPrintToGeneratewNeLicenceKey();

            // On failure the button stays enabled so the user can try again; on success it is
            // disabled so no second fingerprint is generated.
            if (!string.IsNullOrEmpty(encryptedFingerPrint))
            {
                IsGenerateFingerPrintButtonEnabled = false;
                return encryptedFingerPrint;
            }

            return Caldaria.WorkOrganizer.UserInterface.Common.Localization.LanguageTranslator.Instance["Licence.FingerPrint.TryAgainFingerPrintCouldNOtBeCreated"];
        }

        public string EncryptedLicenceKeyFromCustomer
        {
            get => _encryptedLicenceKeyFromCustomer;
            set
            {            
                // Equal values return early so bindings get no redundant PropertyChanged.
                if (_encryptedLicenceKeyFromCustomer == value)
                {
                    return;
                }

                _encryptedLicenceKeyFromCustomer = value;
                OnPropertyChanged(nameof(EncryptedLicenceKeyFromCustomer));
            }
        }

        public string EncryptedFingerPrint
        {
            get => _encryptedFingerPrint;
            private set
            {
                if (_encryptedFingerPrint == value)
                {
                    return;
                }

                _encryptedFingerPrint = value;
                OnPropertyChanged(nameof(EncryptedFingerPrint));
            }
        }

        public bool IsLicenceKeyUnlocked
        {
            get => _isLicenceKeyUnlocked;
            private set
            {
                if (_isLicenceKeyUnlocked == value)
                {
                    return;
                }
                _isLicenceKeyUnlocked = value;
                OnPropertyChanged(nameof(IsLicenceKeyUnlocked));
            }
        }

        /// <summary>
        /// GenerateFingerPrintCommand, CopyFingerPrintCommand and AddNewLicenceKeyCommand all hand
        /// out one shared instance per view model, created by the Lazy field on first access.
        /// </summary>
        public ICommand GenerateFingerPrintCommand => _generateFingerPrintCommand.Value;

        public ICommand CopyFingerPrintCommand => _copyFingerPrintCommand.Value;

        public ICommand AddNewLicenceKeyCommand => _addNewLicenceKeyCommand.Value;

        public ObservableCollection<InstalledProduct> InstalledProducts => _installedProducts;

        /// <summary>
        /// Public setter, but inside this class it is changed only in the constructor and by
        /// GetEncryptedFingerPrint.
        /// </summary>
        public bool IsGenerateFingerPrintButtonEnabled
        {
            get => _isGenerateFingerPrintButtonEnabled;
            set
            {
                if (_isGenerateFingerPrintButtonEnabled == value)
                {
                    return;
                }

                _isGenerateFingerPrintButtonEnabled = value;
                OnPropertyChanged(nameof(IsGenerateFingerPrintButtonEnabled));
            }
        }

        /// <summary>
        /// The licence texts and flags are computed on each read with no backing fields, so they
        /// reach the view only through these explicit notifications; refreshType is ignored.
        /// </summary>
        protected override void Refresh(RefreshType? refreshType = null)
        {
            OnPropertyChanged(nameof(EndDateOFLicence));
            OnPropertyChanged(nameof(LicenceIsExpired));
            OnPropertyChanged(nameof(LicenceWillEndInXDays));
            OnPropertyChanged(nameof(XusersCanUseTheApplication));
            OnPropertyChanged(nameof(IsLicenceExpired));
            OnPropertyChanged(nameof(LicenceExpiresInFewDays));
            InitializeInstalledProducts();
        }

        /// <summary>
        /// Only the product list is rebuilt on load; the computed texts are read by the bindings at
        /// that point.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {
            InitializeInstalledProducts();
        }

        protected override void ViewUnloaded(object obj)
        {

        }

        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.NavigationPanelSystemLicence;
        }

        internal override string ReturnViewTitle()
        {
            return LanguageTranslator.Instance["Licence.ViewTitle.NaviagtionPanelSystemLicence"];
        }
    }

    /// <summary>
    /// Row of the installed-products list; Number already carries its formatting, such as "(1) ".
    /// </summary>
    internal class InstalledProduct
    {
        public InstalledProduct(string number, string productName)
        {
            Number = number;
            ProductName = productName;
        }

        public string Number { get; set; }

        public string ProductName { get; set; }
    }
}
