namespace Caldaria.WorkOrganizer.CommonLayout.Models
{
    /// <summary>
    /// Class for Checking of the Pirate Usage
    /// It will be used to compare from computer, licence using and Database Usage
    /// </summary>
    public class FingerPrint
    {
        /// <summary>
        /// All values are stored exactly as given; nothing in this class compares or validates
        /// them.
        /// </summary>
        private long _fingerPrintOfDatabase;
        private long _currenUserCountInDatabase;
        private long _licenceFinishDateTicks;
        private long _licenceType;
        private long _usersAllowedToUseCount;
        private string _licenceGrantedForCompany;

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
        public FingerPrint(long licenceFinishDateTicks, long usersAllowedToUseCount, long licenceType, 
            long currenUserCountInDatabase, long fingerPrintOfDatabase, string licenceGrantedForCompany)
        {
            // Plain assignments in no required order. The class has no parameterless constructor,
            // so XmlSerializer cannot create it.
            LicenceFinishDateTicks = licenceFinishDateTicks;
            UsersAllowedToUseCount = usersAllowedToUseCount;
            LicenceType = licenceType;
            CurrenUserCountInDatabase = currenUserCountInDatabase;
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
        /// How many user are saved in Database
        /// </summary>
        public long CurrenUserCountInDatabase
        {
            get { return _currenUserCountInDatabase; }
            set { _currenUserCountInDatabase = value; }
        }

        /// <summary>
        /// Finger print which is saved in license
        /// </summary>
        public long FingerPrintOfDatabase
        {
            get { return _fingerPrintOfDatabase; }
            set { _fingerPrintOfDatabase = value; }
        }

        /// <summary>
        /// What type has the licence (Sales Status)
        /// </summary>
        public long LicenceType { get => _licenceType; set => _licenceType = value; }

        /// <summary>
        /// How many Users are allowed to use the software
        /// </summary>
        public long UsersAllowedToUseCount { get => _usersAllowedToUseCount; set => _usersAllowedToUseCount = value; }

        /// <summary>
        /// Unlike the other values, this one is not described in the constructor's parameter list.
        /// It is stored as given, and may be null.
        /// </summary>
        public string LicenceGrantedForCompany { get => _licenceGrantedForCompany; set => _licenceGrantedForCompany = value; }
    }
}
