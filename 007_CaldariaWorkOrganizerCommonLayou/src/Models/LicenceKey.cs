using Caldaria.WorkOrganizer.CommonLayout.Interfaces;

namespace Caldaria.WorkOrganizer.CommonLayout.Models
{
    /// <summary>
    /// Class for Checking of the Pirate Usage
    /// It will be used to compare from computer, licence using and Database Usage
    /// </summary>
    public class LicenceKey : ILicenceKey
    {
        /// <summary>
        /// All values start at 0 or an empty string.
        /// </summary>
        private long _licenceFinishDateTicks = 0;
        private long _usersAllowedToUseCount = 0;
        private long _licenceType = 0;
        private long _currenUserCountInDatabase = 0;
        /// <summary>
        /// This class also carries a team count, which FingerPrint does not.
        /// </summary>
        private long _currentTeamCountInDatabase = 0;
        private long _fingerPrintOfDatabase = 0;
        private string _licenceGrantedForCompany = "";

        /// <summary>
        /// Used for Licence Checking
        /// Compare Finger Print in Database with Checksum Calulated from Computer Specific Data and Finger Print in Database
        /// Compare UserCountInDatabase with UserCountInDatabase - If not same, something wrong
        /// </summary>
        /// <param name="licenceFinishDateTicks">How long the software can be used</param>
        /// <param name="usersAllowedToUseCount">How many Users are allowed to use the software</param>
        /// <param name="licenceType">What type has the licence (Sales Status)</param>
        /// <param name="currenUserCountInDatabase">How many user are saved in Database</param>
        /// <param name="fingerPrintOfDatabase">Finger print which is saved in license</param>
        public LicenceKey(long licenceFinishDateTicks, long usersAllowedToUseCount, long licenceType, 
            long currenUserCountInDatabase, long currentTeamCountInDatabase, long fingerPrintOfDatabase, string licenceGrantedForCompany)
        {
            // Values are copied in as given, with no range checks; counts and ticks may be zero or
            // negative. There is no parameterless constructor, so XmlSerializer cannot create this
            // type.
            LicenceFinishDateTicks = licenceFinishDateTicks;
            UsersAllowedToUseCount = usersAllowedToUseCount;
            LicenceType = licenceType;
            CurrenUserCountInDatabase = currenUserCountInDatabase;
            CurrentTeamCountInDatabase = currentTeamCountInDatabase;
            FingerPrintOfDatabase = fingerPrintOfDatabase;
            LicenceGrantedForCompany = licenceGrantedForCompany;
        }

        /// <summary>
        /// How long the software can be used
        /// </summary>
        public long LicenceFinishDateTicks
        {
            get { return _licenceFinishDateTicks; }
            set { _licenceFinishDateTicks = value; }
        }

        /// <summary>
        /// How many Users are allowed to use the software
        /// </summary>
        public long UsersAllowedToUseCount
        {
            get { return _usersAllowedToUseCount; }
            set { _usersAllowedToUseCount = value; }
        }

        /// <summary>
        /// What type has the licence (Sales Status)
        /// </summary>
        public long LicenceType
        {
            get { return _licenceType; }
            set { _licenceType = value; }
        }

        /// <summary>
        /// How many user are saved in Database
        /// </summary>
        public long CurrenUserCountInDatabase
        {
            get { return _currenUserCountInDatabase; }
            set { _currenUserCountInDatabase = value; }
        }

        /// <summary>
        /// How many team are saved in Database
        /// </summary>
        public long CurrentTeamCountInDatabase
        {
            get { return _currentTeamCountInDatabase; }
            set { _currentTeamCountInDatabase = value; }
        }

        /// <summary>
        /// Fingerprint which is using in license
        /// </summary>
        public long FingerPrintOfDatabase
        {
            get { return _fingerPrintOfDatabase; }
            set { _fingerPrintOfDatabase = value; }
        }

        public string LicenceGrantedForCompany { get => _licenceGrantedForCompany; set => _licenceGrantedForCompany = value; }
    }
}
