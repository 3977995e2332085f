/*
 * Represents a person for display, with identity, contact and role properties, presence time
 * booking collections, and computed strings that shorten names to fixed lengths. Only a few
 * setters raise change notifications through OnPropertyChanged. The rest are plain
 * auto-properties, so bindings do not see them change. Setting Country also sets CountryGuiType to
 * the matching interface value. CountryAndLanguagesAreSet reads Country together with
 * LanguageButtons.
 */
using GalaSoft.MvvmLight;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Models.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Models.PresenceTiumeBooking;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.ButtonsDynamic;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.UserInterface.Models
{
    /// <summary>
    /// Description of the Person.
    /// </summary>
    public class User : BaseViewModel, IUser
    {
        // Instance fields
        private bool _isOutsideCompany;
        private bool _isExternalEmployee;
        private string _userMetaDataXmlJson;
        private CountryType? _country;
        private CountryGuiType? _countryGuiType;


        // Constructor
        public User()
        {
            // Every collection and the work time template are created up front, so bindings and
            // Add calls never meet null. PresenceTimeBookingYearModels holds the same month model
            // type as the month collection.
            this.PresenceTimeBookingModels = new ObservableCollection<PresenceTimeBookingModel>();
            this.PresenceTimeBookingMonthModels = new ObservableCollection<PresenceTimeBookingMonthModel>();
            this.PresenceTimeBookingYearModels = new ObservableCollection<PresenceTimeBookingMonthModel>();

            this.PresenceTimeBookingMonthReportModels = new ObservableCollection<PresenceTimeBookingMonthReportModel>();

            this.LanguageButtons = new ObservableCollection<ViewModels.ButtonsDynamic.LanguageButtonVM>();

            this.WorkTimeTemplate = new WorkTimeUserTemaplate();
        }
        public string Name { get; set; }
        public int Index { get; set; }
        public long ID { get; set; }
        public string Id { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string UserMetaDataXmlJson 
        { 
            get { return _userMetaDataXmlJson; }
            set 
            {
                // Notifies only when the text differs, so assigning the same string again raises
                // nothing.
                if (value != _userMetaDataXmlJson)
                {
                    _userMetaDataXmlJson = value;
                    OnPropertyChanged(nameof(UserMetaDataXmlJson));
                }
            } 
        }
        public string LastName { get; set; }

        public string FirstNameShortName
        {
            get
            {
                // FirstName must be non-null, since its Length is read without a check. A name
                // over 93 characters keeps the first 90 plus "...", 93 in total, so a
                // 100-character name becomes 93. Lengths 90 to 93 are cut to 90 with no marker, so
                // 92 becomes 90. Shorter names pass unchanged.
                var name = FirstName;

                if (FirstName.Length > 93)
                {
                    name = FirstName.Substring(0, 90) + "...";
                }
                else
                {
                    if (FirstName.Length >= 90)
                    {
                        name = FirstName.Substring(0, 90);
                    }
                }

                return name;
            }
        }

        public string LastNameShortName
        {
            get
            {
                // A null LastName is returned as null. A name over 163 characters keeps the first
                // 160 plus "...". Exactly 163 is cut to 160 with no marker. Lengths up to 162 pass
                // unchanged.
                var name = LastName;

                if (LastName != null && LastName.Length > 163)
                {
                    name = LastName.Substring(0, 160) + "...";
                }
                else
                {
                    if (LastName != null && LastName.Length >= 163)
                    {
                        name = LastName.Substring(0, 160);
                    }
                }

                return name;
            }
        }

        public string FirstAndLastNameShortName
        {
            get
            {
                // Null parts concatenate as empty strings, so a null LastName yields the first
                // name plus a trailing space. Over 33 characters keeps the first 30 plus " ...",
                // giving 34. For example, a 4-character first name and a 30-character last name
                // make 35 characters, shown as 34. Exactly 33 is cut to 30 with no marker.
                var name = FirstName + " " + LastName;

                if (name.Length > 33)
                {
                    name = name.Substring(0, 30) + " ...";
                }
                else
                {
                    if (name.Length >= 33)
                    {
                        name = name.Substring(0, 30);
                    }
                }

                return name;
            }
        }


        public string LastAndFirstNameShortName
        {
            get
            {
                // Same limits and markers as FirstAndLastNameShortName, with the last name placed
                // first.
                var name = LastName + " " + FirstName;

                if (name.Length > 33)
                {
                    name = name.Substring(0, 30) + " ...";
                }
                else
                {
                    if (name.Length >= 33)
                    {
                        name = name.Substring(0, 30);
                    }
                }

                return name;
            }
        }

        public string Represent { get; set; }

        public string ToolTipText
        {
            get
            {
                // The mobile and office numbers are joined with no separator between them. The
                // Represent text follows on a new line after the "Represent:" label. Null parts
                // appear as empty text.
                return this.FirstName + " " + this.LastName + " " + this.Email + " " + this.PhoneNumberMobile + this.PhoneNumberOffice + Environment.NewLine
                                                                                                       + "Represent:" + Represent;
            }
        }

        public string Email { get; set; }
        public string PhoneNumberOffice { get; set; }
        public string PhoneNumberMobile { get; set; }

        public string Room { get; set; }

        public string RoleInTeam { get; set; }
        public string ScienceTitle { get; set; }
        public bool IsFirstAid { get; set; }
        public bool IsFireSecurity { get; set; }
        public bool IsLawResponsible { get; set; }

        public ObservableCollection<LanguageButtonVM> LanguageButtons { get; set; }

        public bool IsOutsideCompany
        {
            get { return _isOutsideCompany; }
            // Unlike the other notifying setters, this one raises a notification on every
            // assignment, even when the value is unchanged.
            set { _isOutsideCompany = value; OnPropertyChanged(nameof(IsOutsideCompany)); }
        }

        public bool IsDataSecurityResponsible { get; set; }
        public bool IsWorkSecurityResponsible { get; set; }
        public bool IsManualRepairResponsible { get; set; }
        public bool IsITfirstContact { get; set; }
        public bool IsBookkeepingResponsible { get; set; }
        public bool IsSecretariatResponsible { get; set; }
        public bool IsSicknessResponsible { get; set; }
        public bool IsInactive { get; set; }

        public bool IsExternalEmployee
        {
            get { return _isExternalEmployee; }
            set { if (value != _isExternalEmployee) { _isExternalEmployee = value; OnPropertyChanged(nameof(IsExternalEmployee)); } }
        }
        public double VacationDaysCountInLastYear { get; set; }
        public double VacationDaysCountInCurrentYear { get; set; }
        public double CountOfSicknessWithoutAcknowledgment { get; set; }
        public string UserNumber { get; set; }
        public string CollectiveAgreement { get; set; }
        public double UsedOvertime { get; set; }

        public WorkTimeUserTemaplate WorkTimeTemplate { get; set; }

        public GenderType Gender { get; set; }
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }
        public string PathToImage { get; set; }
        public DateTime BirthadayDate { get; set; }

        public bool InformaAboutMyBirthday { get; set; }
        public bool IsMember { get; set; }

        public string Role { get; set; }
        public UserRole UserRole { get; set; }
        public UserSettings UserSettings { get; set; }
        public bool IsScienceTitleAvailable { get; set; }

        public bool IsTeamLeader { get; set; }

        public bool IsTeamDeputy { get; set; }
        public bool IsDescriptionAvailable { get; set; }
        public bool IsAddressAvailable { get; set; }
        public string BirthdayDateText { get; set; }
        public string Address { get; set; }

        public bool IsGenderAvailable { get; set; }
        public string GenderText { get; set; }

       
        public ObservableCollection<PresenceTimeBookingModel> PresenceTimeBookingModels{ get; set;}

        public ObservableCollection<PresenceTimeBookingMonthModel> PresenceTimeBookingMonthModels { get; set; }

        public ObservableCollection<PresenceTimeBookingMonthModel> PresenceTimeBookingYearModels { get; set; }

        public ObservableCollection<PresenceTimeBookingMonthReportModel> PresenceTimeBookingMonthReportModels { get; set; }

        public double WidthBookingTime { get; set; }

        /// <summary>
        /// Both use the database Team type and can only be assigned from inside this assembly.
        /// </summary>
        public ICollection<Caldaria.WorkOrganizer.CommonLayout.Database.Models.Team> Teams { get; internal set; }
        public Caldaria.WorkOrganizer.CommonLayout.Database.Models.Team PrimaryTeam { get; internal set; }

        public CountryType? Country
        {
            get { return _country; }
            set 
            {
                // Each listed CountryType maps to the CountryGuiType of the same name. Null, and
                // any value without a branch, leave CountryGuiType as it was. The mapping runs
                // before the equality check. As a result, CountryGuiType is set again and notifies
                // even when Country does not change, and its subscribers still see the old
                // Country.
                if (value == CountryType.China)
                {
                    CountryGuiType = Common.Enums.CountryGuiType.China;
                }
                else if (value == CountryType.Default)
                {
                    CountryGuiType = Common.Enums.CountryGuiType.Default;
                }
                else if (value == CountryType.France)
                {
                    CountryGuiType = Common.Enums.CountryGuiType.France;
                }
                else if (value == CountryType.Germany)
                {
                    CountryGuiType = Common.Enums.CountryGuiType.Germany;
                }
                else if (value == CountryType.Mexico)
                {
                    CountryGuiType = Common.Enums.CountryGuiType.Mexico;
                }
                else if (value == CountryType.India)
                {
                    CountryGuiType = Common.Enums.CountryGuiType.India;
                }
                else if (value == CountryType.Ukraine)
                {
                    CountryGuiType = Common.Enums.CountryGuiType.Ukraine;
                }
                else if (value == CountryType.Israel)
                {
                    CountryGuiType = Common.Enums.CountryGuiType.Israel;
                }
                else if (value == CountryType.Italy)
                {
                    CountryGuiType = Common.Enums.CountryGuiType.Italy;
                }
                else if (value == CountryType.Korea)
                {
                    CountryGuiType = Common.Enums.CountryGuiType.Korea;
                }
                else if (value == CountryType.Vietnam)
                {
                    CountryGuiType = Common.Enums.CountryGuiType.Vietnam;
                }
                else if (value == CountryType.Turkey)
                {
                    CountryGuiType = Common.Enums.CountryGuiType.Turkey;
                }
                else if (value == CountryType.Nigeria)
                {
                    CountryGuiType = Common.Enums.CountryGuiType.Nigeria;
                }
                else if (value == CountryType.Somalia)
                {
                    CountryGuiType = Common.Enums.CountryGuiType.Somalia;
                }
                else if (value == CountryType.Japan)
                {
                    CountryGuiType = Common.Enums.CountryGuiType.Japan;
                }
                else if (value == CountryType.Indonesia)
                {
                    CountryGuiType = Common.Enums.CountryGuiType.Indonesia;
                }
                else if (value == CountryType.Egypt)
                {
                    CountryGuiType = Common.Enums.CountryGuiType.Egypt;
                }
                else if (value == CountryType.Poland)
                {
                    CountryGuiType = Common.Enums.CountryGuiType.Poland;
                }
                else if (value == CountryType.Russia)
                {
                    CountryGuiType = Common.Enums.CountryGuiType.Russia;
                }
                else if (value == CountryType.Spain)
                {
                    CountryGuiType = Common.Enums.CountryGuiType.Spain;
                }
                else if (value == CountryType.UnitedKingdom)
                {
                    CountryGuiType = Common.Enums.CountryGuiType.UnitedKingdom;
                }
                else if (value == CountryType.Portugal)
                {
                    CountryGuiType = Common.Enums.CountryGuiType.Portugal;
                }

                // Country notifies only on a real change. CountryAndLanguagesAreSet gets no
                // notification from here.
                if (value != _country)
                {
                    _country = value;
                    OnPropertyChanged(nameof(Country));
                }
            } 
        }

        public CountryGuiType? CountryGuiType 
        {
            get { return _countryGuiType; }
            set 
            {
                // There is no equality check, so each assignment raises a notification, including
                // assignments made by the Country setter.
                _countryGuiType = value;
                OnPropertyChanged(nameof(CountryGuiType));
            } 
        }

        public string PrimaryTeamName
        {
            get
            {
                // Null when no primary team is assigned. It is computed on each read and raises no
                // change notification.
                return PrimaryTeam?.Name;
            }
        }

        public bool CountryAndLanguagesAreSet
        {
            get
            {
                // True only when a country is chosen and at least one language button exists. A
                // null or empty LanguageButtons gives false.
                return Country.HasValue && LanguageButtons != null && LanguageButtons.Count > 0;
            }
        }
    }
}
