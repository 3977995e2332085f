/*
 * Maps one user row to the Users table through data annotations. Scalar properties become columns,
 * [NotMapped] members stay out of the table, and the virtual collections link the user to teams,
 * time bookings, reports, binders, projects, contacts and other entities. The constructor fills
 * most of those collections with empty sets and seeds the date fields, so a fresh object can be
 * filled and saved at once. Four calendar lists are held in memory as typed lists and reach the
 * database through paired string columns. Settings are stored as an XML string that
 * GetUserSettings and SetUserSettings convert.
 */
using Newtonsoft.Json;
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    /// <summary>
    /// Inherits BaseModel, which supplies the DataTimeValue1, DataTimeValue2 and DataTimeValue3
    /// members that the constructor sets.
    /// </summary>
    [Table("Users")]
    public class User : BaseModel
    {
        /// <summary>
        /// Creates empty sets for most navigation collections so code can add to them without a
        /// null check. Several others are not created here and stay null until assigned, among them
        /// SicknessConfirmatorInTeams, YearReports, EmailAccounts and the two guest and
        /// localization address lists. This is why IsSicknessConfirmator tests for null.
        /// </summary>
        public User()
        {
            Teams = new HashSet<Team>();
            PresenceTimeBookings = new HashSet<PresenceTimeBooking>();
            MonthReports = new HashSet<MonthReport>();
            UserFreeDays = new HashSet<UserFreeDay>();
            AbsenceRequests = new HashSet<AbsenceRequest>();
            Alarms = new HashSet<Alarm>();
            OwnsBinders = new HashSet<Binder>();
            PublicMemberInBinders = new HashSet<Binder>();
            PrivateMemberInBinders = new HashSet<Binder>();
            MemberInApplications = new HashSet<Applikation>();
            MemberInPasswords = new HashSet<PasswordKey>();

            PublicEditorInBinders = new HashSet<Binder>();
            PrivateEditorInBinders = new HashSet<Binder>();
            BinderRequests = new HashSet<BinderRequest>();
            ApplicationRequests = new HashSet<ApplicationRequest>();
            Meetings = new HashSet<Meeting>();
            ProjectRequests = new HashSet<ProjectRequest>();
            Contacts = new HashSet<Contact>();
            OwnsContacts = new HashSet<Contact>();
            OwnsProjects = new HashSet<Project>();
            PrivateMemberInProjects = new HashSet<Project>();
            PublicMemberInProjects = new HashSet<Project>();
            PrivateEditorInProjects = new HashSet<Project>();
            PublicEditorInProjects = new HashSet<Project>();
            PrivateFollowerInProjects = new HashSet<Project>();
            PublicFollowerInProjects = new HashSet<Project>();
            WatcherInTasks = new HashSet<Taask>();
            CalendarPermissions = new HashSet<CalendarPermission>();
            // These two are Lists rather than sets because they are [NotMapped] values, not
            // navigation collections. Creating them here means their string columns have a list to
            // serialize from the start.
            CalendarEmailAutoCompleteList = new List<EmailAutocompleteAddress>();
            CalendarNotes = new List<CalendarNote>();
            BrowserWebsites = new HashSet<BrowserWebsite>();
            // All date fields start at the local current time, including the inherited
            // DataTimeValue ones. BirthadayDate therefore holds the construction time until a real
            // date is set.
            BirthadayDate = DateTime.Now;
            CreatedDate = DateTime.Now;
            DataTimeValue1 = DateTime.Now;
            DataTimeValue2 = DateTime.Now;
            DataTimeValue3 = DateTime.Now;
        }

        /// <summary>
        /// Identity means the database assigns the key on insert. A new User therefore holds 0 here
        /// until a value comes back from the database.
        /// </summary>
        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        [Column("Login")]
        public string Login { get; set; }

        [Column("PersonalNumber")]
        public string PersonalNumber { get; set; }

        [Column("FirstName")]
        public string FirstName { get; set; }

        [Column("LastName")]
        public string LastName { get; set; }

        [Column("UserNumber")]
        public string UserNumber { get; set; }

        [Column("CollectiveAgreement")]
        public string CollectiveAgreement { get; set; }

        [Column("Email")]
        public string Email { get; set; }

        [Column("UserMetadataXmlJson")]
        public string UserMetaDataXmlJson { get; set; }

        [Column("PhoneNumberOffice")]
        public string PhoneNumberOffice { get; set; }

        [Column("PhoneNumberMobile")]
        public string PhoneNumberMobile { get; set; }

        [Column("PathToImage")]
        public string PathToImage { get; set; }
        [Column("PathToAvatar")]
        public string PathToAvatar { get; set; }

        [Column("Room")]
        public string Room { get; set; }

        [Column("RoleInTeam")]
        public string RoleInTeam { get; set; }

        [Column("Description")]
        public string Description { get; set; }

        [Column("Represent")]
        public string Represent { get; set; }

        [Column("Address")]
        public string Address { get; set; }

        [Column("ScienceTitle")]
        public string ScienceTitle { get; set; }

        [Column("BirthadayDate")]
        public DateTime BirthadayDate { get; set; }

        [Column("InformaAboutMyBirthday")]
        public bool InformaAboutMyBirthday { get; set; }

        [Column("CreatedDate")]
        public DateTime CreatedDate { get; set; }

        [Column("Password")]
        public string Password { get; set; }

        [Column("Gender")]
        public GenderType Gender { get; set; }

        [Column("Role")]
        public UserRole Role { get; set; }

        /// <summary>
        /// This string is the only stored form of the settings. GetUserSettings turns it into a
        /// UserSettings object and SetUserSettings turns an object back into it.
        /// </summary>
        [Column("UserSettings")]
        public string UserSettingsXML { get; set; }
        [Column("IsFirstAid")]
        public bool IsFirstAid { get; set; }

        [Column("IsFireSecurity")]
        public bool IsFireSecurity { get; set; }

        [Column("IsOutsideCompany")]
        public bool IsOutsideCompany { get; set; }

        [Column("IsLawResponsible")]
        public bool IsLawResponsible { get; set; }

        [Column("IsDataSecurityResponsible")]
        public bool IsDataSecurityResponsible { get; set; }

        [Column("IsWorkSecurityResponsible")]
        public bool IsWorkSecurityResponsible { get; set; }

        [Column("IsManualRepairResponsible")]
        public bool IsManualRepairResponsible { get; set; }

        [Column("IsITfirstContact")]
        public bool IsITfirstContact { get; set; }

        [Column("IsBookkeepingResponsible")]
        public bool IsBookkeepingResponsible { get; set; }
        [Column("IsSecretariatResponsible")]
        public bool IsSecretariatResponsible { get; set; }

        [Column("IsSicknessResponsible")]
        public bool IsSicknessResponsible { get; set; }
        [Column("IsInactive")]
        public bool IsInactive { get; set; }

        [Column("PrimaryTeam")]
        public Team PrimaryTeam { get; set; }

        [Column("VacationDayCount")]
        public float VacationDayCount { get; set; }
        [Column("IsExternalEmployee")]
        public bool IsExternalEmployee { get; set; }
        [Column("VacationDaysCountInLastYear")]
        public double VacationDaysCountInLastYear { get; set; }

        [Column("VacationDaysCountInCurrentYear")]
        public double VacationDaysCountInCurrentYear { get; set; }

        [Column("CountOfSicknessWithoutAcknowledgment")]
        public double CountOfSicknessWithoutAcknowledgment { get; set; }
        public virtual ICollection<BrowserWebsite> BrowserWebsites { get; set; }

        /// <summary>
        /// In-memory list kept out of the table. CalendarEmailAutoCompleteListString below is the
        /// column that actually stores it.
        /// </summary>
        [NotMapped]
        public List<EmailAutocompleteAddress> CalendarEmailAutoCompleteList { get; set; }

        /// <summary>
        /// Mapped column backed by the list above. Each read serializes the current list with
        /// indented formatting, so edits made to the list are what gets stored. Each write
        /// deserializes the text into a new list and replaces the old one, so references held to
        /// the previous list no longer follow the column.
        /// </summary>
        [Column("EmailAutoCompleteListString")]
        public string CalendarEmailAutoCompleteListString
        {
            get
            {
                return CalendarEmailAutoCompleteList.SerializeToJSONString(Formatting.Indented);
            }
            set
            {
                CalendarEmailAutoCompleteList = value.DeserializeFromJSONString<List<EmailAutocompleteAddress>>();
            }
        }

        [NotMapped]
        public List<CalendarNote> CalendarNotes { get; set; }

        /// <summary>
        /// Same pattern for calendar notes. Every read rebuilds the column text from CalendarNotes,
        /// and every assignment swaps in a freshly deserialized list.
        /// </summary>
        [Column("CalendarNoteListString")]
        public string CalendarNoteListString
        {
            get
            {
                return CalendarNotes.SerializeToJSONString(Formatting.Indented);
            }
            set
            {
                CalendarNotes = value.DeserializeFromJSONString<List<CalendarNote>>();
            }
        }

        /// <summary>
        /// Guest addresses. Unlike the two lists above, this one is not created in the constructor,
        /// so it stays null until assigned directly or through EmailAutoCompleteListStringGuests.
        /// </summary>
        [NotMapped]
        public List<EmailAutocompleteAddress> CalendarEmailAutoCompleteListGuests { get; set; }

        /// <summary>
        /// Serializes CalendarEmailAutoCompleteListGuests on read and replaces it on write, in the
        /// same way as CalendarEmailAutoCompleteListString.
        /// </summary>
        [Column("EmailAutoCompleteListStringGuests")]
        public string EmailAutoCompleteListStringGuests
        {
            get
            {
                return CalendarEmailAutoCompleteListGuests.SerializeToJSONString(Formatting.Indented);
            }
            set
            {
                CalendarEmailAutoCompleteListGuests = value.DeserializeFromJSONString<List<EmailAutocompleteAddress>>();
            }
        }
        /// <summary>
        /// Localization addresses use the same list-plus-string pattern and also start null.
        /// </summary>
        [NotMapped]
        public List<EmailAutocompleteAddress> CalendarEmailAutoCompleteListLocalization { get; set; }

        /// <summary>
        /// Each read serializes CalendarEmailAutoCompleteListLocalization. Each write replaces that
        /// list with the deserialized text.
        /// </summary>
        [Column("EmailAutoCompleteListStringLocalization")]
        public string EmailAutoCompleteListStringLocalization
        {
            get
            {
                return CalendarEmailAutoCompleteListLocalization.SerializeToJSONString(Formatting.Indented);
            }
            set
            {
                CalendarEmailAutoCompleteListLocalization = value.DeserializeFromJSONString<List<EmailAutocompleteAddress>>();
            }
        }

        #region Methods

        /// <summary>
        /// Returns a default UserSettings when nothing is stored (a null or empty string) and
        /// otherwise deserializes the XML on every call. Changes to the returned object are not
        /// kept in UserSettingsXML until the object is passed to SetUserSettings.
        /// </summary>
        public UserSettings GetUserSettings()
        {
            if (String.IsNullOrEmpty(UserSettingsXML)) return new UserSettings();
            return UserSettingsXML.DeserializeFromXmlString<UserSettings>();
        }

        /// <summary>
        /// Navigation to the user's weekly work-time pattern. The WorkTimeUserTemaplate class also
        /// carries a User navigation.
        /// </summary>
        public virtual WorkTimeUserTemaplate WorkTimeTemplate { get; set; }

        /// <summary>
        /// Overwrites UserSettingsXML with the serialized settings. It returns true whenever it
        /// completes, so the result only signals that the assignment ran.
        /// </summary>
        public bool SetUserSettings(UserSettings userSettings)
        {
            UserSettingsXML = userSettings.SerializeToXmlString(true);
            return true;
        }

        /// <summary>
        /// Derived and not stored. True only when SicknessConfirmatorInTeams holds at least one
        /// team; a null collection and an empty one both give false.
        /// </summary>
        [NotMapped]
        public bool IsSicknessConfirmator
        {
            get
            {
                if (SicknessConfirmatorInTeams == null) return false;
                else return SicknessConfirmatorInTeams.Count > 0;
            }
        }
        /// <summary>
        /// Teams and the role collections below each relate the user to Team rows in a different
        /// role. Of these, only Teams is created in the constructor.
        /// </summary>
        public virtual ICollection<Team> Teams { get; set; }
        public virtual ICollection<Team> VacationConfirmatorInTeams { get; set; }

        public virtual ICollection<Team> SicknessConfirmatorInTeams { get; set; }
        public virtual ICollection<Team> TeamLeaderInTeams { get; set; }

        public virtual ICollection<Team> TeamDeputyInTeams { get; set; }

        public virtual ICollection<Team> DirectorInTeams { get; set; }

        public virtual ICollection<Team> ViceDirectorInTeams { get; set; }

        public virtual ICollection<PresenceTimeBooking> PresenceTimeBookings { get; set; }
        public virtual ICollection<MonthReport> MonthReports { get; set; }

        public virtual ICollection<UserFreeDay> UserFreeDays { get; set; }

        public virtual ICollection<YearReport> YearReports { get; set; }

        public virtual ICollection<AbsenceRequest> AbsenceRequests { get; set; }

        public virtual ICollection<Alarm> Alarms { get; set; }

        /// <summary>
        /// Binder links are split by role (owner, member, editor, follower) and by public or
        /// private. The two follower sets are the only binder sets the constructor does not create.
        /// </summary>
        public virtual ICollection<Binder> OwnsBinders { get; set; }

        public virtual ICollection<Binder> PrivateMemberInBinders { get; set; }

        public virtual ICollection<Applikation> MemberInApplications { get; set; }
        public virtual ICollection<PasswordKey> MemberInPasswords { get; set; }

        public virtual ICollection<Binder> PublicMemberInBinders { get; set; }

        public virtual ICollection<Binder> PrivateEditorInBinders { get; set; }

        public virtual ICollection<Binder> PublicEditorInBinders { get; set; }

        public virtual ICollection<Binder> PrivateFollowerInBinders { get; set; }

        public virtual ICollection<Binder> PublicFollowerInBinders { get; set; }

        public virtual ICollection<BinderRequest> BinderRequests { get; set; }

        public virtual ICollection<ApplicationRequest> ApplicationRequests { get; set; }

        public virtual ICollection<Meeting> Meetings { get; set; }

        public virtual ICollection<EmailAccount> EmailAccounts { get; set; }

        public virtual ICollection<ProjectRequest> ProjectRequests { get; set; }

        /// <summary>
        /// Neither document collection is created in the constructor, so both stay null until
        /// assigned.
        /// </summary>
        public virtual ICollection<Document> UpdaterInDocuments { get; set; }

        public virtual ICollection<Document> ResponsibleInDocuments { get; set; }

        public virtual ICollection<CalendarPermission> CalendarPermissions { get; set; }

        /// <summary>
        /// Project links follow the same split as binders, but all seven project sets are created
        /// in the constructor.
        /// </summary>
        public virtual ICollection<Project> OwnsProjects { get; set; }

        public virtual ICollection<Project> PrivateMemberInProjects { get; set; }

        public virtual ICollection<Project> PublicMemberInProjects { get; set; }

        public virtual ICollection<Project> PrivateEditorInProjects { get; set; }

        public virtual ICollection<Project> PublicEditorInProjects { get; set; }

        public virtual ICollection<Taask> WatcherInTasks { get; set; }

        public virtual ICollection<Project> PrivateFollowerInProjects { get; set; }

        public virtual ICollection<Project> PublicFollowerInProjects { get; set; }

        public virtual ICollection<Contact> Contacts { get; set; }

        public virtual ICollection<Contact> OwnsContacts { get; set; }

        #endregion
    }
}
