/*
 * Decodes a fingerprint string pasted into a text box and shows its fields, then builds an
 * encrypted licence key from that fingerprint and the licence values typed into the form. The
 * first button handler stores the decoded fingerprint in _fingerPrint. The second refuses to run
 * until that field is set, then reuses its FingerPrintOfDatabase value. Both directions pass the
 * same SecretCoding array to StringOperationHelper.
 */
using Caldaria.WorkOrganizer.BusinessLayout.Licence;
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Interfaces;
using Caldaria.WorkOrganizer.Common.Common.Types;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelSystem
{
    /// <summary>
    /// Interaction logic for GenerateLicenceKeyUC.xaml
    /// </summary>
    public partial class GenerateLicenceKeyUC : UserControl
    {
        // placeholder: set the real licence coding key here
        private static readonly int[] SecretCoding = { 0, 0, 0, 0, 0, 0 };

        /// <summary>
        /// Holds the result of the latest decode attempt, which is null after a failed one;
        /// Button_Click_1 reads it and refuses to generate a key while it is null.
        /// </summary>
        private FingerPrint _fingerPrint;
        private readonly IManageLicence _manageLicence;

        public GenerateLicenceKeyUC(IManageLicence manageLicence)
        {
            InitializeComponent();
            _manageLicence = manageLicence;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var x = TextBoxFingerPrint.Text;
            
            // A null return is treated as failed decryption, and the field is overwritten either
            // way, so a failed attempt also clears any fingerprint decoded earlier.
            _fingerPrint = StringOperationHelper.DecryptFingerPrint(x, SecretCoding);

            if(_fingerPrint == null)
            {
                LabelDecryptedFingerPrint.Content = "ERROR: could not decrypt finger print";
            }
            else
            {
                // The stored tick count goes through an explicit cast to DateTimeInvariant, whose
                // DateTime property gives the finish date shown below.
                DateTimeInvariant date = (DateTimeInvariant)_fingerPrint.LicenceFinishDateTicks;

                // Enum.ToObject turns the raw number into a LicenceType without checking that it
                // is a defined member, so an unknown value still displays, as its number.
                var installedProducts = (LicenceType)Enum.ToObject(typeof(LicenceType), _fingerPrint.LicenceType);

                // No newline is inserted between the installed products and the company name, so
                // those two appear on one line.
                this.LabelDecryptedFingerPrint.Content = "Count of customer's users in database:" + _fingerPrint.CurrenUserCountInDatabase + Environment.NewLine +
                                                "User allowed to use count:" + _fingerPrint.UsersAllowedToUseCount + Environment.NewLine +
                                                "Finish date of licence" + date.DateTime.ToString() + Environment.NewLine +
                                                "LicenceType" + _fingerPrint.LicenceType + Environment.NewLine +
                                                "FingerPrint of system" + _fingerPrint.FingerPrintOfDatabase + Environment.NewLine +
                                                "Installed Products:" + installedProducts + "Licence granted for company:" + _fingerPrint.LicenceGrantedForCompany;
            }
        }

        /// <summary>
        /// Overload taking the licence type as a LicenceType value; it casts the enum to long and
        /// otherwise matches the raw-long overload below.
        /// </summary>
        string GenerateLicencekeyForCustomer(long finishDateInDaysDays, long userAllowedToUseCount, LicenceType licenceType, long fingerPrint = 777, string licenceGrantedForCompany = "john doe/example company")
        {

            DateTime newDate = DateTime.Today;
            // Counts from today's midnight plus the requested days plus 13, so a request for 30
            // days gives a date 43 days ahead, kept below as DateTime ticks.
            newDate = newDate.AddDays(finishDateInDaysDays + 13);

            var finishDate = newDate.Ticks;
            long userCount = userAllowedToUseCount;
            long licenceTypeParam = (long)licenceType;

            // LicenceKey is built from the finish ticks, user count, licence type, two zero
            // values, the fingerprint and the company text, then encrypted with the fixed string
            // argument and SecretCoding.
            var encryptedLicecekey = StringOperationHelper.EncryptLicenceKey(new LicenceKey(finishDate, userCount, licenceTypeParam, 0, 0, fingerPrint, licenceGrantedForCompany), "333", SecretCoding);

            return encryptedLicecekey;
        }

        /// <summary>
        /// Overload chosen by Button_Click_1, because that handler parses the licence type from
        /// text as a long.
        /// </summary>
        string GenerateLicencekeyForCustomer(long finishDateInDaysDays, long userAllowedToUseCount, long licenceType, long fingerPrint = 777, string licenceGrantedForCompany = "john doe/example company")
        {

            DateTime newDate = DateTime.Today;
            newDate = newDate.AddDays(finishDateInDaysDays + 13);

            var finishDate = newDate.Ticks;
            long userCount = userAllowedToUseCount;
            long licenceTypeParam = licenceType;

            var encryptedLicecekey = StringOperationHelper.EncryptLicenceKey(new LicenceKey(finishDate, userCount, licenceTypeParam, 0, 0, fingerPrint, licenceGrantedForCompany), "333", SecretCoding);

            return encryptedLicecekey;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // A key needs the database fingerprint from a successful decode, so the handler stops
            // here with a message instead of reading a null field.
            if (_fingerPrint == null)
            {
                LabelInformation.Content = "ERROR: decrypt finger print first";
                return;
            }

            // long.Parse throws on empty, non-numeric or out-of-range text, and nothing in this
            // handler catches it.
            long licenceType = long.Parse(TextBoxLicenceType.Text);
            long finishDate = long.Parse(this.TextBoxFinishDate.Text);
            long userCount = long.Parse(TextBoxUserCount.Text);
            var licenceGrantedForCompany = this.TextBoxLicenceGrantedForCompany.Text;

            // The fingerprint passed is the decoded FingerPrintOfDatabase, not the parameter's
            // default, so the key carries the decoded system's value.
            var x = GenerateLicencekeyForCustomer(finishDate, userCount, licenceType, _fingerPrint.FingerPrintOfDatabase, licenceGrantedForCompany);
            LabelInformation.Content = "OK";


            // The key goes into a text box rather than a label, so it can be selected and copied.
            EncryptedLicenceKey.Text = x;
        }
    }
}
