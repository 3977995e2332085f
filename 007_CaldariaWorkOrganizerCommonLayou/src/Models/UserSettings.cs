/*
 * Holds one user's preferences as a single object that XmlSerializer writes to and reads from XML
 * under the UserSettings root. It covers folder paths, measurement units, UI toggles,
 * last-selected IDs, and browser, chat and calendar options. Most members are plain properties
 * over private fields, and attributes fix each XML element name, so stored files keep matching
 * even where a property name differs from its element. Lists that are awkward in XML travel
 * through string properties that hold them as JSON. Several filter lists are stored as encrypted
 * JSON text and are reached only through generic Get/Set method pairs, so a caller must use the
 * same element type for both calls.
 */
using Newtonsoft.Json;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using UserUnits = Caldaria.WorkOrganizer.CommonLayout.Database.Enums.UserUnits;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Caldaria.WorkOrganizer.CommonLayout.Models
{
    [XmlRoot("UserSettings", Namespace = "http://www.cpandl.com", IsNullable = true)]
    public class UserSettings : IUserSettings
    {
        #region Private Fields

        private string _favoriteColor;
        private string _userLanguage;
        private UserUnits.CurrentUnits _currentUnit;
        private UserUnits.FlowUnits _flowUnit;
        private UserUnits.PowerUnits _powerUnit;
        private UserUnits.PressureUnits _pressureUnit;
        private UserUnits.TemperatureUnits _temperatureUnit;
        private UserUnits.TimeUnits _timeUnit;
        private UserUnits.VoltageUnits _voltageUnit;
        private Enums.SkinType? _userSkinType;
        private CountryType? _country;
        /// <summary>
        /// Shared by two public properties, BinderCachePath and ProjectCachePath, so writing either
        /// one changes what both return.
        /// </summary>
        private string _projectCachePath;
        /// <summary>
        /// Shared by BinderDownloadPath and ProjectDownloadPath in the same way as the cache path
        /// field above.
        /// </summary>
        private string _projectDownloadPath;
        private long _projectLastSelectedProjectID;
        private long _binderLastSelectedBinderID;
        private string _emailArchivPath;
        private string _emailDownloadPath;
        private string _emailCachePath;
        private bool _isButtonEmailBCCActive;
        private bool _isButtonEmailCCActive;
        private long _selectLastActiveUserEmailAccountID;
        private bool _isEmailAttachmentAreaActive;
        private bool _isButtonMeetingEmailsActive;
        private bool _isButtonMeetingLocationActive;
        private bool _isMeetingAttachmentAreaActive;
        private string _calendarCachePath;
        private string _calendarDownloadPath;
        private bool _isMeetingDecisionTypeFilterHistory;
        private bool _isMeetingDecisionTypeFilterDeclined;
        private int _lastStartHourShiftInCalendar;
        private string _lastSelectedTargetPath;
        private string _lastSelectedSourcePath;
        private string _applicationCachePath;
        private string _applicationDownloadPath;
        private bool _isHiderOrShowBinderEnabled;
        private bool _applicationEyeSaverIsOn;
        /// <summary>
        /// Starts at zero, so a new object, or an XML file without this element, gives a
        /// zero-minute interval until a value is assigned.
        /// </summary>
        private int _applicationEyeSaverDealInMinutes = 0;
        private string _browserSearchWebsite;
        private string _browserHomeWebsite;
        private string _browserTranslateWebsite;
        private string _browserLastWebsite;
        private string _userChatEmoji;
        private ChatBackgrounColorType _userChatBackgrounColorType;
        /// <summary>
        /// The constructor replaces this null with an empty list. Languages has no setter, so that
        /// one instance stays for the object's whole life.
        /// </summary>
        private List<CountryType> _languages = null;
        private string _userChatLinkOne;
        private string _userChatLinkTwo;
        private string _chatDownloadPath;
        private string _chatCachePath;
        /// <summary>
        /// Created once here and never replaced. The ScriptNameWithScriptValue setter relies on
        /// this, because it clears and refills this list instead of assigning a new one.
        /// </summary>
        private List<KeyValueElement> _ScriptNameWithScriptValueProxy = new List<KeyValueElement>();
        private bool _applicationAutostartIsOn;
        private long _lastSelectedDatabasePathID;
        private string _lastSelectedDatabasePathName;
        #endregion

        /// <summary>
        /// Only the language list and the two commander path lists get empty instances here. The
        /// browser website lists and the pinned item lists stay null until they are assigned or
        /// filled from their string properties.
        /// </summary>
        public UserSettings()
        {
            _languages = new List<CountryType>();
            CommanderSelectedPathsList = new List<string>();
            CommanderRightSelectedPathsList = new List<string>();
        }

        #region Public Properties

        /// <summary>
        /// This property is get-only. On reading, XmlSerializer adds each Language item to the list
        /// the constructor made, so that list must exist before deserialization starts.
        /// </summary>
        [XmlArray("Languages")]
        [XmlArrayItem(ElementName = "Language")]
        public List<CountryType> Languages {
            get { return _languages; }
        }
        [XmlElement(IsNullable = true, ElementName = "Country")]
        public CountryType? Country
        {
            get { return _country; }
            set { _country = value; }
        }
        [XmlElement(IsNullable = true, ElementName = "FavoriteColor")]
        public string FavoriteColor
        {
            get { return _favoriteColor; }
            set { _favoriteColor = value; }
        }
        /// <summary>
        /// Reads and writes the same field as ProjectCachePath, and both are written to XML as
        /// separate elements. On reading, whichever of the two elements is read later sets the
        /// value both return. For example, BinderCachePath "A" followed by ProjectCachePath "B"
        /// leaves both returning "B".
        /// </summary>
        [XmlElement(IsNullable = true, ElementName = "BinderCachePath")]
        public string BinderCachePath
        {
            get { return _projectCachePath; }
            set { _projectCachePath = value; }
        }
        /// <summary>
        /// Shares its field with ProjectDownloadPath. The later element read from XML wins for
        /// both, the same way as with the cache path pair.
        /// </summary>
        [XmlElement(IsNullable = true, ElementName = "BinderDownloadPath")]
        public string BinderDownloadPath
        {
            get { return _projectDownloadPath; }
            set { _projectDownloadPath = value; }
        }
        [XmlElement(IsNullable = true, ElementName = "EmailArchivPath")]
        public string EmailArchivPath
        {
            get { return _emailArchivPath; }
            set { _emailArchivPath = value; }
        }
        [XmlElement(IsNullable = true, ElementName = "EmailCachePath")]
        public string EmailCachePath
        {
            get { return _emailCachePath; }
            set { _emailCachePath = value; }
        }
        [XmlElement(IsNullable = true, ElementName = "EmailDownloadPath")]
        public string EmailDownloadPath
        {
            get { return _emailDownloadPath; }
            set { _emailDownloadPath = value; }
        }
        [XmlElement(IsNullable = true, ElementName = "CalendarCachePath")]
        public string CalendarCachePath
        {
            get { return _calendarCachePath; }
            set { _calendarCachePath = value; }
        }
        [XmlElement(IsNullable = true, ElementName = "CalendarDownloadPath")]
        public string CalendarDownloadPath
        {
            get { return _calendarDownloadPath; }
            set { _calendarDownloadPath = value; }
        }
        [XmlElement(IsNullable = true, ElementName = "BrowserSearchWebsite")]
        public string BrowserSearchWebsite
        {
            get { return _browserSearchWebsite; }
            set { _browserSearchWebsite = value; }
        }
        [XmlElement(IsNullable = true, ElementName = "UserChatLinkOne")]
        public string UserChatLinkOne
        {
            get { return _userChatLinkOne; }
            set { _userChatLinkOne = value; }
        }
        [XmlElement(IsNullable = true, ElementName = "UserChatLinkTwo")]
        public string UserChatLinkTwo
        {
            get { return _userChatLinkTwo; }
            set { _userChatLinkTwo = value; }
        }
        [XmlElement(IsNullable = true, ElementName = "BrowserHomeWebsite")]
        public string BrowserHomeWebsite
        {
            get { return _browserHomeWebsite; }
            set { _browserHomeWebsite = value; }
        }
        [XmlElement(IsNullable = true, ElementName = "BrowserTranslateWebsite")]
        public string BrowserTranslateWebsite
        {
            get { return _browserTranslateWebsite; }
            set { _browserTranslateWebsite = value; }
        }
        [XmlElement(IsNullable = true, ElementName = "BrowserLastWebsite")]
        public string BrowserLastWebsite
        {
            get { return _browserLastWebsite; }
            set { _browserLastWebsite = value; }
        }
        [XmlElement(IsNullable = true, ElementName = "UserChatEmoji")]
        public string UserChatEmoji
        {
            get { return _userChatEmoji; }
            set { _userChatEmoji = value; }
        }
        /// <summary>
        /// Declared as a non-nullable enum, so a missing element leaves the enum's default value
        /// rather than null.
        /// </summary>
        [XmlElement(IsNullable = false, ElementName = "UserChatBackgrounColorType")]
        public ChatBackgrounColorType UserChatBackgrounColorType
        {
            get { return _userChatBackgrounColorType; }
            set { _userChatBackgrounColorType = value; }
        }
        /// <summary>
        /// Same field as BinderCachePath. Clearing one of them clears the other too.
        /// </summary>
        [XmlElement(IsNullable = true, ElementName = "ProjectCachePath")]
        public string ProjectCachePath
        {
            get { return _projectCachePath; }
            set { _projectCachePath = value; }
        }
        /// <summary>
        /// Same field as BinderDownloadPath. Assigning here also changes what BinderDownloadPath
        /// returns.
        /// </summary>
        [XmlElement(IsNullable = true, ElementName = "ProjectDownloadPath")]
        public string ProjectDownloadPath
        {
            get { return _projectDownloadPath; }
            set { _projectDownloadPath = value; }
        }      
        [XmlElement(IsNullable = true, ElementName = "ApplicationCachePath")]
        public string ApplicationCachePath
        {
            get { return _applicationCachePath; }
            set { _applicationCachePath = value; }
        }
        [XmlElement(IsNullable = true, ElementName = "ApplicationDownloadPath")]
        public string ApplicationDownloadPath
        {
            get { return _applicationDownloadPath; }
            set { _applicationDownloadPath = value; }
        }
        [XmlElement(IsNullable = true, ElementName = "ChatCachePath")]
        public string ChatCachePath
        {
            get { return _chatCachePath; }
            set { _chatCachePath = value; }
        }
        [XmlElement(IsNullable = true, ElementName = "ChatDownloadPath")]
        public string ChatDownloadPath
        {
            get { return _chatDownloadPath; }
            set { _chatDownloadPath = value; }
        }
        [XmlElement(IsNullable = false, ElementName = "ApplicationEyeSaverIsOn")]
        public bool ApplicationEyeSaverIsOn
        {
            get { return _applicationEyeSaverIsOn; }
            set { _applicationEyeSaverIsOn = value; }
        }
        [XmlElement(IsNullable = false, ElementName = "ApplicationAutostartIsOn")]
        public bool ApplicationAutostartIsOn
        {
            get { return _applicationAutostartIsOn; }
            set { _applicationAutostartIsOn = value; }
        }
        /// <summary>
        /// Plain integer with no range check here. Any value, including zero or a negative one, is
        /// stored and written as given.
        /// </summary>
        [XmlElement(IsNullable = false, ElementName = "ApplicationEyeSaverDealInMinutes")]
        public int ApplicationEyeSaverDealInMinutes
        {
            get { return _applicationEyeSaverDealInMinutes; }
            set { _applicationEyeSaverDealInMinutes = value; }
        }
        [XmlElement(IsNullable = false, ElementName = "IsButtonEmailBCCActive")]
        public bool IsButtonEmailBCCActive 
        {
            get { return _isButtonEmailBCCActive; }
            set { _isButtonEmailBCCActive = value; } 
        }
        [XmlElement(IsNullable = false, ElementName = "IsButtonMeetingLocationActive")]
        public bool IsButtonMeetingLocationActive
        {
            get { return _isButtonMeetingLocationActive; }
            set { _isButtonMeetingLocationActive = value; }
        }
        [XmlElement(IsNullable = false, ElementName = "IsEmailAttachmentAreaActive")]
        public bool IsEmailAttachmentAreaActive
        {
            get { return _isEmailAttachmentAreaActive; }
            set { _isEmailAttachmentAreaActive = value; }
        }
        [XmlElement(IsNullable = false, ElementName = "IsMeetingAttachmentAreaActive")]
        public bool IsMeetingAttachmentAreaActive
        {
            get { return _isMeetingAttachmentAreaActive; }
            set { _isMeetingAttachmentAreaActive = value; }
        }
        [XmlElement(IsNullable = false, ElementName = "IsButtonEmailCCActive")]
        public bool IsButtonEmailCCActive 
        {
            get { return _isButtonEmailCCActive; }
            set { _isButtonEmailCCActive = value; } 
        }
        /// <summary>
        /// The XML element name differs from the property name. Existing files use that element
        /// name, so changing either string breaks the link between stored data and this property.
        /// </summary>
        [XmlElement(IsNullable = false, ElementName = "IsButtonMeetingGastsActive")]
        public bool IsButtonMeetingEmailsActive
        {
            get { return _isButtonMeetingEmailsActive; }
            set { _isButtonMeetingEmailsActive = value; }
        }
        [XmlElement(IsNullable = false, ElementName = "LastStartHourShiftInCalendar")]
        public int LastStartHourShiftInCalendar
        {
            get { return _lastStartHourShiftInCalendar; }
            set { _lastStartHourShiftInCalendar = value; }
        }        
        [XmlElement(IsNullable = false, ElementName = "IsMeetingDecisionTypeFilterHistory")]
        public bool IsMeetingDecisionTypeFilterHistory 
        {
            get { return _isMeetingDecisionTypeFilterHistory; }
            set { _isMeetingDecisionTypeFilterHistory = value; }
        }
        [XmlElement(IsNullable = false, ElementName = "IsMeetingDecisionTypeFilterDeclined")]
        public bool IsMeetingDecisionTypeFilterDeclined 
        {
            get { return _isMeetingDecisionTypeFilterDeclined; }
            set { _isMeetingDecisionTypeFilterDeclined = value; }
        }
        /// <summary>
        /// Get-only list that XmlSerializer fills item by item when reading. It is the only stored
        /// form of the script name and value pairs.
        /// </summary>
        [XmlArray(ElementName = "ScriptNameWithScriptValueElements")]
        [XmlArrayItem(ElementName = "ScriptNameWithScriptValueElement")]
        public List<KeyValueElement> ScriptNameWithScriptValueProxy
        {
            get { return _ScriptNameWithScriptValueProxy; }
        }

        /// <summary>
        /// Marked XmlIgnore, so the dictionary is never written to XML directly. Its data lives
        /// only in ScriptNameWithScriptValueProxy.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, string> ScriptNameWithScriptValue
        {
            // Builds a new dictionary on every call, so adding to the returned dictionary does not
            // change the stored list. Duplicate keys in the list make ToDictionary throw. For
            // example, elements ("a","1") and ("a","2") read from a file cause an exception here.
            get
            {
                //this is your "getter"
                return ScriptNameWithScriptValueProxy?.ToDictionary(x => x.Key, x => x.Value);
            }
            // Assigning a dictionary converts each pair to a KeyValueElement and puts them in
            // the proxy list. Entries already in the list are removed first.
            set
            {
                //this is your "setter"
                var wrapper = value?.Select(x => new KeyValueElement() { Key = x.Key, Value = x.Value }).ToList();
                // The new elements are already copied into wrapper before this clear runs, so the
                // incoming pairs are not affected by emptying the list.
                ScriptNameWithScriptValueProxy.Clear();
                // A null dictionary leaves the list empty, so assigning null removes all script
                // entries.
                if (wrapper != null)
                {
                    ScriptNameWithScriptValueProxy.AddRange(wrapper);
                }
            }
        }     
        [XmlElement(IsNullable = true, ElementName = "UserLanguage")]
        public string UserLanguage
        {
            get { return _userLanguage; }
            set { _userLanguage = value; }
        }
        [XmlElement(IsNullable = false, ElementName = "CurrentUnit")]
        public UserUnits.CurrentUnits CurrentUnit
        {
            get { return this._currentUnit; }
            set { this._currentUnit = value; }
        }
        [XmlElement(IsNullable = false, ElementName = "FlowUnit")]
        public UserUnits.FlowUnits FlowUnit
        {
            get { return this._flowUnit; }
            set { this._flowUnit = value; }
        }
        [XmlElement(IsNullable = false, ElementName = "PowerUnit")]
        public UserUnits.PowerUnits PowerUnit
        {
            get { return this._powerUnit; }
            set { this._powerUnit = value; }
        }
        [XmlElement(IsNullable = false, ElementName = "PressureUnit")]
        public UserUnits.PressureUnits PressureUnit
        {
            get { return this._pressureUnit; }
            set { this._pressureUnit = value; }
        }
        [XmlElement(IsNullable = false, ElementName = "TemperatureUnit")]
        public UserUnits.TemperatureUnits TemperatureUnit
        {
            get { return this._temperatureUnit; }
            set { this._temperatureUnit = value; }
        }
        [XmlElement(IsNullable = false, ElementName = "TimeUnit")]
        public UserUnits.TimeUnits TimeUnit
        {
            get { return this._timeUnit; }
            set { this._timeUnit = value; }
        }
        [XmlElement(IsNullable = false, ElementName = "VoltageUnit")]
        public UserUnits.VoltageUnits VoltageUnit
        {
            get { return this._voltageUnit; }
            set { this._voltageUnit = value; }
        }        
        [XmlElement(IsNullable = true, ElementName = "UserSkinType")]
        public Enums.SkinType? UserSkinType
        {
            get { return this._userSkinType; }
            set { this._userSkinType = value; }
        }
        [XmlElement(IsNullable = false, ElementName = "ProjectLastSelectedProjectID")]
        public long ProjectLastSelectedProjectID
        {
            get { return this._projectLastSelectedProjectID; } 
            set { this._projectLastSelectedProjectID = value; }
        }
        [XmlElement(IsNullable = false, ElementName = "BinderLastSelectedBinderID")]
        public long BinderLastSelectedBinderID
        {
            get { return this._binderLastSelectedBinderID; }
            set { this._binderLastSelectedBinderID = value; }
        }
        /// <summary>
        /// The element names are spelled "LastSelceted…", and the property names match that
        /// spelling. Both have to stay as they are for existing files to load.
        /// </summary>
        [XmlElement(IsNullable = false, ElementName = "LastSelcetedDatabasePathID")]
        public long LastSelcetedDatabasePathID
        {
            get { return this._lastSelectedDatabasePathID; }
            set { this._lastSelectedDatabasePathID = value; }
        }
        /// <summary>
        /// With IsNullable false, a null name is left out of the XML instead of being written as
        /// nil, so it reads back as null anyway.
        /// </summary>
        [XmlElement(IsNullable = false, ElementName = "LastSelcetedDatabasePathName")]
        public string LastSelcetedDatabasePathName
        {
            get { return this._lastSelectedDatabasePathName; }
            set { this._lastSelectedDatabasePathName = value; }
        }
        [XmlElement(IsNullable = false, ElementName = "IsHiderOrShowBinderEnabled")]
        public bool IsHiderOrShowBinderEnabled
        {
            get { return this._isHiderOrShowBinderEnabled; }
            set { this._isHiderOrShowBinderEnabled = value; }
        }
        /// <summary>
        /// The property and element keep the "Selectred" spelling, while the backing field is
        /// spelled normally. Only the element name matters for stored files.
        /// </summary>
        [XmlElement(IsNullable = false, ElementName = "LastSelectredSourcePath")]
        public string LastSelectredSourcePath
        {
            get { return _lastSelectedSourcePath; }
            set { _lastSelectedSourcePath = value; }
        }
        /// <summary>
        /// Non-nullable string element: a null path is omitted from the XML and stays null after
        /// reading.
        /// </summary>
        [XmlElement(IsNullable = false, ElementName = "LastSelectredTArgetPath")]
        public string LastSelectredTArgetPath
        {
            get { return _lastSelectedTargetPath; }
            set { _lastSelectedTargetPath = value; }
        }
        [XmlElement(IsNullable = false, ElementName = "SelectLastActiveUserEmailAccountID")]
        public long SelectLastActiveUserEmailAccountID
        {
            get { return this._selectLastActiveUserEmailAccountID; }
            set { this._selectLastActiveUserEmailAccountID = value; }
        }
        /// <summary>
        /// Holds encrypted text of a JSON list rather than readable JSON. It should be changed only
        /// through SetWorkspaceFiltersSettings, or its contents will not decrypt.
        /// </summary>
        [XmlElement(IsNullable = true, ElementName = "WorkspaceFiltersSettingsJSON")]
        public string WorkspaceFiltersSettingsJSON { get; set; }
        /// <summary>
        /// Returns null when nothing is stored, either a null or an empty string, rather than an
        /// empty list. Otherwise it decrypts the stored text with the same integer array used by
        /// the setter and parses the result as a list of T.
        /// </summary>
        public List<T> GetWorkspaceFiltersSettings<T>()
        {
            if (string.IsNullOrEmpty(WorkspaceFiltersSettingsJSON))
            {
                return null;
            }
            else
            {
                int[] key = new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 };
                // The decrypted text is expected to be the JSON written by
                // SetWorkspaceFiltersSettings. Decrypting with a different key array, or text from
                // another source, will not give that JSON.
                string input = StringOperationHelper.DecryptWithDefaultPublicKey(this.WorkspaceFiltersSettingsJSON, key);
                // T must match the element type used when the list was saved. Reading with a
                // different type depends on how the JSON maps onto that type.
                List<T> result = StringOperationHelper.DeserializeFromJSONString<List<T>>(input);
                return result;
            }
        }
        /// <summary>
        /// Serializes the whole list as indented JSON, encrypts it with the fixed integer array,
        /// and replaces the stored string. Any earlier content is overwritten, not merged.
        /// </summary>
        public bool SetWorkspaceFiltersSettings<T>(List<T> workspaceFiltersSettings)
        {
            int[] key = new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 };
            this.WorkspaceFiltersSettingsJSON = StringOperationHelper.EncryptWithDefaultPublicKey(StringOperationHelper.SerializeToJSONString<List<T>>(workspaceFiltersSettings, Formatting.Indented), key);
            // Always returns true. Callers cannot use the result to detect a failure, because any
            // exception from serializing or encrypting escapes before this line.
            return true;
        }
        /// <summary>
        /// Has no XML attribute of its own. Its contents are also written as JSON text through
        /// CommanderSelectedPathsListString.
        /// </summary>
        public List<string> CommanderSelectedPathsList { get; set; }
        [XmlElement(IsNullable = true, ElementName = "CommanderSelectedPathsListString")]
        public string CommanderSelectedPathsListString
        {
            // Produces indented JSON of the current list on every read, so the XML always reflects
            // the list as it is when the object is written.
            get
            {
                return StringOperationHelper.SerializeToJSONString<List<string>>(CommanderSelectedPathsList, Formatting.Indented);
            }
            set
            {
                // Replaces the list object instead of filling the existing one. Code that kept a
                // reference to the old list will not see values loaded from XML.
                CommanderSelectedPathsList = StringOperationHelper.DeserializeFromJSONString<List<string>>(value);
            }
        }
        /// <summary>
        /// Starts null because the constructor does not create it. It receives a list only by
        /// direct assignment or through LastSelectedBrowserWebsitesListString.
        /// </summary>
        public List<string> LastSelectedBrowserWebsitesList { get; set; }
        [XmlElement(IsNullable = true, ElementName = "LastSelectedBrowserWebsitesListString")]
        public string LastSelectedBrowserWebsitesListString
        {
            get
            {
                // Serializes whatever list is currently assigned, which is null on a fresh object.
                return StringOperationHelper.SerializeToJSONString<List<string>>(LastSelectedBrowserWebsitesList, Formatting.Indented);
            }
            set
            {
                // Replaces the browser website list with the list parsed from the JSON text.
                LastSelectedBrowserWebsitesList = StringOperationHelper.DeserializeFromJSONString<List<string>>(value);
            }
        }
        /// <summary>
        /// Starts null, like the other browser list, and is filled either directly or from its JSON
        /// string property.
        /// </summary>
        public List<string> LastSelectedBrowserWebsitesRssFeedList { get; set; }
        [XmlElement(IsNullable = true, ElementName = "LastSelectedBrowserWebsitesRssFeedListString")]
        public string LastSelectedBrowserWebsitesRssFeedListString
        {
            get
            {
                return StringOperationHelper.SerializeToJSONString<List<string>>(LastSelectedBrowserWebsitesRssFeedList, Formatting.Indented);
            }
            set
            {
                // Assigns a newly parsed list, so earlier entries are dropped rather than kept
                // alongside the new ones.
                LastSelectedBrowserWebsitesRssFeedList = StringOperationHelper.DeserializeFromJSONString<List<string>>(value);
            }
        }
        /// <summary>
        /// Gets an empty list from the constructor. It pairs with
        /// CommanderRightSelectedPathsListString, which carries it in XML as JSON text.
        /// </summary>
        public List<string> CommanderRightSelectedPathsList { get; set; }
        [XmlElement(IsNullable = true, ElementName = "CommanderRightSelectedPathsListString")]
        public string CommanderRightSelectedPathsListString
        {
            get
            {
                return StringOperationHelper.SerializeToJSONString<List<string>>(CommanderRightSelectedPathsList, Formatting.Indented);
            }
            set
            {
                // Loading from XML swaps in a new list object, replacing the empty one the
                // constructor made.
                CommanderRightSelectedPathsList = StringOperationHelper.DeserializeFromJSONString<List<string>>(value);
            }
        }
        /// <summary>
        /// Starts null. It is carried in XML only as JSON text through PinnedApplicationsString, so
        /// PinnedApplication has to be a type the JSON helper can serialize.
        /// </summary>
        public List<PinnedApplication> PinnedApplicationsList { get; set; }
        [XmlElement(IsNullable = true, ElementName = "PinnedApplicationsString")]
        public string PinnedApplicationsString
        {
            get
            {
                // Serializes the current list, which may be null.
                return StringOperationHelper.SerializeToJSONString<List<PinnedApplication>>(PinnedApplicationsList, Formatting.Indented);
            }
            set
            {
                // Parses JSON back into PinnedApplication objects and replaces the list.
                PinnedApplicationsList = StringOperationHelper.DeserializeFromJSONString<List<PinnedApplication>>(value);
            }
        }
        /// <summary>
        /// Starts null and moves to and from XML as JSON through PinnedBrowserWebsiteString.
        /// </summary>
        public List<PinnedBrowserWebsite> PinnedBrowserWebsiteList { get; set; }
        [XmlElement(IsNullable = true, ElementName = "PinnedBrowserWebsiteString")]
        public string PinnedBrowserWebsiteString
        {
            get
            {
                return StringOperationHelper.SerializeToJSONString<List<PinnedBrowserWebsite>>(PinnedBrowserWebsiteList, Formatting.Indented);
            }
            set
            {
                // Each assignment builds a fresh list from the JSON text.
                PinnedBrowserWebsiteList = StringOperationHelper.DeserializeFromJSONString<List<PinnedBrowserWebsite>>(value);
            }
        }
        /// <summary>
        /// Starts null. Its JSON form in PinnedAddedToFavoritesChatUsersString is what the XML
        /// element stores.
        /// </summary>
        public List<PinnedChatUser> PinnedAddedToFavoritesChatUsers { get; set; }
        [XmlElement(IsNullable = true, ElementName = "PinnedAddedToFavoritesChatUsersString")]
        public string PinnedAddedToFavoritesChatUsersString
        {
            get
            {
                return StringOperationHelper.SerializeToJSONString<List<PinnedChatUser>>(PinnedAddedToFavoritesChatUsers, Formatting.Indented);
            }
            set
            {
                // Replaces the favorites list with whatever the JSON text holds.
                PinnedAddedToFavoritesChatUsers = StringOperationHelper.DeserializeFromJSONString<List<PinnedChatUser>>(value);
            }
        }
        /// <summary>
        /// Encrypted JSON list text. It follows the same scheme and the same key array as
        /// WorkspaceFiltersSettingsJSON.
        /// </summary>
        [XmlElement(IsNullable = true, ElementName = "EmailFiltersSettingsJSON")]
        public string EmailFiltersSettingsJSON { get; set; }
        /// <summary>
        /// Returns null when no text is stored. Otherwise it decrypts and parses a list of T, which
        /// must be the type used by SetEmailFiltersSettings.
        /// </summary>
        public List<T> GetEmailFiltersSettings<T>()
        {
            if (string.IsNullOrEmpty(EmailFiltersSettingsJSON))
            {
                return null;
            }
            else
            {
                int[] key = new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 };
                string input = StringOperationHelper.DecryptWithDefaultPublicKey(this.EmailFiltersSettingsJSON, key);
                List<T> result = StringOperationHelper.DeserializeFromJSONString<List<T>>(input);
                return result;
            }
        }
        /// <summary>
        /// Overwrites the stored text with the encrypted indented JSON of the given list. It always
        /// returns true.
        /// </summary>
        public bool SetEmailFiltersSettings<T>(List<T> emailFiltersSettings)
        {
            int[] key = new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 };
            this.EmailFiltersSettingsJSON = StringOperationHelper.EncryptWithDefaultPublicKey(StringOperationHelper.SerializeToJSONString<List<T>>(emailFiltersSettings, Formatting.Indented), key);
            return true;
        }
        /// <summary>
        /// Encrypted JSON list text for menu app settings, handled by the method pair below.
        /// </summary>
        [XmlElement(IsNullable = true, ElementName = "MenuAppsSettingsJSON")]
        public string MenuAppsSettingsJSON { get; set; }
        /// <summary>
        /// Null when empty. Otherwise it decrypts with the shared key array and parses a list of T.
        /// </summary>
        public List<T> GetMenuAppsSettings<T>()
        {
            if (string.IsNullOrEmpty(MenuAppsSettingsJSON))
            {
                return null;
            }
            else
            {
                int[] key = new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 };
                string input  = StringOperationHelper.DecryptWithDefaultPublicKey(this.MenuAppsSettingsJSON, key);
                List<T> result = StringOperationHelper.DeserializeFromJSONString<List<T>>(input);
                return result;
            }
        }
        /// <summary>
        /// Encrypts the JSON of the list and replaces any earlier value. The result is always true.
        /// </summary>
        public bool SetMenuAppsSettings<T>(List<T> menuAppsSettings)
        {
            int[] key = new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 };
            this.MenuAppsSettingsJSON = StringOperationHelper.EncryptWithDefaultPublicKey(StringOperationHelper.SerializeToJSONString<List<T>>(menuAppsSettings, Formatting.Indented), key);
            return true;
        }
        /// <summary>
        /// Encrypted JSON list text read and written only by the feed newspaper method pair.
        /// </summary>
        [XmlElement(IsNullable = true, ElementName = "FeedNewspaperSettingsJSON")]
        public string FeedNewspaperSettingsJSON { get; set; }
        /// <summary>
        /// Returns null for a missing or empty string. Otherwise it returns the decrypted, parsed
        /// list.
        /// </summary>
        public List<T> GetFeedNewspaperSettings<T>()
        {
            if (string.IsNullOrEmpty(FeedNewspaperSettingsJSON))
            {
                return null;
            }
            else
            {
                int[] key = new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 };
                string input  = StringOperationHelper.DecryptWithDefaultPublicKey(this.FeedNewspaperSettingsJSON, key);
                List<T> result = StringOperationHelper.DeserializeFromJSONString<List<T>>(input);
                return result;
            }
        }
        /// <summary>
        /// Serializes, encrypts and stores the list, replacing the old text. It returns true.
        /// </summary>
        public bool SetFeedNewspaperSettings<T>(List<T> feedNewspaperSettings)
        {
            int[] key = new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 };
            this.FeedNewspaperSettingsJSON = StringOperationHelper.EncryptWithDefaultPublicKey(StringOperationHelper.SerializeToJSONString<List<T>>(feedNewspaperSettings, Formatting.Indented), key);
            return true;
        }
        /// <summary>
        /// Encrypted JSON list text for incoming email rules. It is separate from
        /// EmailFiltersSettingsJSON, so each one has to be read with its own getter.
        /// </summary>
        [XmlElement(IsNullable = true, ElementName = "EmailFilterIncomingRulesSettingsJSON")]
        public string EmailFilterIncomingRulesSettingsJSON { get; set; }
        /// <summary>
        /// Null when nothing is stored. Otherwise it decrypts and parses a list of T, which must be
        /// the type used by the matching setter.
        /// </summary>
        public List<T> GetEmailFilterIncomingRulesSettings<T>()
        {
            if (string.IsNullOrEmpty(EmailFilterIncomingRulesSettingsJSON))
            {
                return null;
            }
            else
            {
                int[] key = new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 };
                string input = StringOperationHelper.DecryptWithDefaultPublicKey(this.EmailFilterIncomingRulesSettingsJSON, key);
                List<T> result = StringOperationHelper.DeserializeFromJSONString<List<T>>(input);
                return result;
            }
        }
        /// <summary>
        /// Replaces the stored rules text with the encrypted JSON of the given list. It always
        /// returns true.
        /// </summary>
        public bool SetEmailFilterIncomingRulesSettings<T>(List<T> emailRulesFiltersSettings)
        {
            int[] key = new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 };
            this.EmailFilterIncomingRulesSettingsJSON = StringOperationHelper.EncryptWithDefaultPublicKey(StringOperationHelper.SerializeToJSONString<List<T>>(emailRulesFiltersSettings, Formatting.Indented), key);
            return true;
        }
        /// <summary>
        /// Encrypted JSON list text of the persons selected in the calendar filter.
        /// </summary>
        [XmlElement(IsNullable = true, ElementName = "CalendarFilterSelectedPersonsJSON")]
        public string CalendarFilterSelectedPersonsJSON { get; set; }
        /// <summary>
        /// Returns null when empty. Otherwise it uses the same decrypt-then-parse steps as the
        /// other filter getters.
        /// </summary>
        public List<T> GetCalendarFilterSelectedPersonsSettings<T>()
        {
            if (string.IsNullOrEmpty(CalendarFilterSelectedPersonsJSON))
            {
                return null;
            }
            else
            {
                int[] key = new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 };
                string input = StringOperationHelper.DecryptWithDefaultPublicKey(this.CalendarFilterSelectedPersonsJSON, key);
                List<T> result = StringOperationHelper.DeserializeFromJSONString<List<T>>(input);
                return result;
            }
        }
        /// <summary>
        /// Encrypts the indented JSON of the list and stores it, overwriting earlier selections.
        /// </summary>
        public bool SetCalendarFilterSelectedPersonsSettings<T>(List<T> calendarFilterSelectedPersonsSettings)
        {
            int[] key = new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 };
            this.CalendarFilterSelectedPersonsJSON = StringOperationHelper.EncryptWithDefaultPublicKey(StringOperationHelper.SerializeToJSONString<List<T>>(calendarFilterSelectedPersonsSettings, Formatting.Indented), key);
            return true;
        }
        /// <summary>
        /// Encrypted JSON list text for support filters, used only by the pair of methods below.
        /// </summary>
        [XmlElement(IsNullable = true, ElementName = "SupportFiltersSettingsJSON")]
        public string SupportFiltersSettingsJSON { get; set; }
        /// <summary>
        /// Null on an empty string. Otherwise it returns a list of T parsed from the decrypted
        /// text.
        /// </summary>
        public List<T> GetSupportFiltersSettings<T>()
        {
            if (string.IsNullOrEmpty(SupportFiltersSettingsJSON))
            {
                return null;
            }
            else
            {
                int[] key = new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 };
                string input  = StringOperationHelper.DecryptWithDefaultPublicKey(this.SupportFiltersSettingsJSON, key);
                List<T> result = StringOperationHelper.DeserializeFromJSONString<List<T>>(input);
                return result;
            }
        }
        /// <summary>
        /// Stores the encrypted JSON of the list in place of any earlier value. It returns true.
        /// </summary>
        public bool SetSupportFiltersSettings<T>(List<T> supportFiltersSettings)
        {
            int[] key = new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 };
            this.SupportFiltersSettingsJSON = StringOperationHelper.EncryptWithDefaultPublicKey(StringOperationHelper.SerializeToJSONString<List<T>>(supportFiltersSettings, Formatting.Indented), key);
            return true;
        }
        /// <summary>
        /// Separate from WorkspaceFiltersSettingsJSON even though it follows the same scheme. Each
        /// string has to be read with its own getter.
        /// </summary>
        [XmlElement(IsNullable = true, ElementName = "MyWorkspaceFiltersSettingsJSON")]
        public string MyWorkspaceFiltersSettingsJSON { get; set; }
        /// <summary>
        /// Null when empty. Otherwise it decrypts with the shared array and parses a list of T.
        /// </summary>
        public List<T> GetMyWorkspaceFiltersSettings<T>()
        {
            if (string.IsNullOrEmpty(MyWorkspaceFiltersSettingsJSON))
            {
                return null;
            }
            else
            {
                int[] key = new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 };
                string input = StringOperationHelper.DecryptWithDefaultPublicKey(this.MyWorkspaceFiltersSettingsJSON, key);
                List<T> result = StringOperationHelper.DeserializeFromJSONString<List<T>>(input);
                return result;
            }
        }
        /// <summary>
        /// Overwrites the stored text with the encrypted indented JSON of the list. It always
        /// returns true.
        /// </summary>
        public bool SetMyWorkspaceFiltersSettings<T>(List<T> myWorkspaceFiltersSettings)
        {
            int[] key = new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 };
            this.MyWorkspaceFiltersSettingsJSON = StringOperationHelper.EncryptWithDefaultPublicKey(StringOperationHelper.SerializeToJSONString<List<T>>(myWorkspaceFiltersSettings, Formatting.Indented), key);
            return true;
        }
        /// <summary>
        /// Encrypted JSON list text for planning filters, handled by the last method pair in the
        /// class.
        /// </summary>
        [XmlElement(IsNullable = true, ElementName = "MyPlanningFiltersSettingsJSON")]
        public string MyPlanningFiltersSettingsJSON { get; set; }
        /// <summary>
        /// Returns null for an empty value. Otherwise it returns the decrypted, parsed list of T.
        /// </summary>
        public List<T> GetMyPlanningFiltersSettings<T>()
        {
            if (string.IsNullOrEmpty(MyPlanningFiltersSettingsJSON))
            {
                return null;
            }
            else
            {
                int[] key = new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 };
                string input  = StringOperationHelper.DecryptWithDefaultPublicKey(this.MyPlanningFiltersSettingsJSON, key);
                List<T> result = StringOperationHelper.DeserializeFromJSONString<List<T>>(input);
                return result;
            }
        }
        /// <summary>
        /// Serializes, encrypts and stores the list, replacing the previous text, and returns true.
        /// </summary>
        public bool SetMyPlanningFiltersSettings<T>(List<T> myPlanningFiltersSettings)
        {
            int[] key = new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 };
            this.MyPlanningFiltersSettingsJSON = StringOperationHelper.EncryptWithDefaultPublicKey(StringOperationHelper.SerializeToJSONString<List<T>>(myPlanningFiltersSettings, Formatting.Indented), key);
            return true;
        }
        #endregion

        /// <summary>
        /// A key and value pair shaped for XML, which lets ScriptNameWithScriptValueProxy carry
        /// dictionary entries as elements.
        /// </summary>
        [Serializable]
        public class KeyValueElement
        {
            /// <summary>
            /// With IsNullable false, a null key or value is left out of the XML and reads back as
            /// null. A null key would then make the dictionary getter throw.
            /// </summary>
            [XmlElement(IsNullable = false, ElementName = "Key")]
            public string Key { get; set; }
            [XmlElement(IsNullable = false, ElementName = "Value")]
            public string Value { get; set; }


        }
    }
}
