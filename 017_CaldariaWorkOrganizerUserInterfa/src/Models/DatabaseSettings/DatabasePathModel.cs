/*
 * Holds one database configuration entry: the connection type, an Entity Framework connection
 * string, and paths to the database, the chat database and several folders, plus name, state and
 * selection fields. Every setter except IsItemSelected's returns early on an unchanged value and
 * otherwise announces the property. Changing the connection type also announces the two
 * complementary SQLite flags, which are derived on each read, and ShortName is a truncated form of
 * Name computed on read.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common;
using System;
using System.Windows;
using System.Xml.Serialization;

namespace Caldaria.WorkOrganizer.UserInterface.Models.DatabaseSettings
{
    public class DatabasePathModel : BaseViewModel
    {

        private string _name;
        private string _webUrl;
        private bool _isPublic;
        private DateTime _updatedDate;
        private string _createdUser;
        private bool? _isItemSelected;

        private string _pathToDatabase;
        private string _pathToChatDatabase;
        private string _pathToEmailFolder;
        private string _pathToBinderFolder;
        private string _pathToProjectFolder;
        private string _pathToCalendarFolder;
        private string _pathToApplicationFolder;

        /// <summary>
        /// Backs SelecteDatabaseConnectionType; until assigned it holds the enum's zero value.
        /// </summary>
        private DatabaseConnectionType _selecteDatabaseConnectionType;
        private string _connectionStringEntityFramework;
        private bool _isInactive;

        public DatabasePathModel()
        {

        }

        /// <summary>
        /// This plain auto-property is set without notification.
        /// </summary>
        public long ID { get; set; }

        public DatabaseConnectionType SelecteDatabaseConnectionType
        {
            get { return _selecteDatabaseConnectionType; }
            set
            {
                // Returning early here also skips the SQLite flag notifications, which matches
                // their values because those flags change only when the type does.
                if (value == _selecteDatabaseConnectionType)
                    return;

                _selecteDatabaseConnectionType = value;
                OnPropertyChanged(nameof(SelecteDatabaseConnectionType));
                // Both flags depend only on the connection type and have no setters, so they are
                // announced here; exactly one of them is true at any time.
                OnPropertyChanged(nameof(IsSqlLiteEnabled));
                OnPropertyChanged(nameof(IsSqlLiteNotEnabled));
            }
        }

        public bool IsSqlLiteEnabled
        {
            get
            {
                // True only for DatabaseConnectionType.SQLite; every other type makes it false.
                return SelecteDatabaseConnectionType == DatabaseConnectionType.SQLite;
            }
        }

        public bool IsSqlLiteNotEnabled
        {
            get
            {
                // Always the opposite of IsSqlLiteEnabled.
                return SelecteDatabaseConnectionType != DatabaseConnectionType.SQLite;
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (value == _name)
                    return;

                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public bool IsInactive
        {
            get { return _isInactive; }
            set
            {
                // Only a real change of the inactive flag is announced.
                if (value == _isInactive)
                    return;

                _isInactive = value;
                OnPropertyChanged(nameof(IsInactive));
            }
        }

        /// <summary>
        /// The connection string is stored as given; this model neither parses nor validates it.
        /// </summary>
        public string ConnectionStringEntityFramework
        {
            get { return _connectionStringEntityFramework; }
            set
            {
                if (value == _connectionStringEntityFramework)
                    return;

                _connectionStringEntityFramework = value;
                OnPropertyChanged(nameof(ConnectionStringEntityFramework));
            }
        }

        public string ShortName
        {
            get
            {
                // Null becomes empty. Names over 93 chars are cut to 90 plus "... ", so 100 chars
                // gives 94.
                string result= Name ?? "";
                if (result.Length > 93)
                {
                    result = result.Substring(0, 90) + "... ";
                }
                return result;
            }
        }

        public string PathToDatabase
        {
            get { return _pathToDatabase; }
            set
            {
                // Each path setter stores the text as given, with no existence or format check,
                // and announces only its own property.
                if (value == _pathToDatabase)
                    return;

                _pathToDatabase = value;
                OnPropertyChanged(nameof(PathToDatabase));
            }
        }

        public string PathToChatDatabase
        {
            get { return _pathToChatDatabase; }
            set
            {
                if (value == _pathToChatDatabase)
                    return;

                _pathToChatDatabase = value;
                OnPropertyChanged(nameof(PathToChatDatabase));
            }
        }

        public string PathToEmailFolder
        {
            get { return _pathToEmailFolder; }
            set
            {
                if (value == _pathToEmailFolder)
                    return;

                _pathToEmailFolder = value;
                OnPropertyChanged(nameof(PathToEmailFolder));
            }
        }

        public string PathToBinderFolder
        {
            get { return _pathToBinderFolder; }
            set
            {
                if (value == _pathToBinderFolder)
                    return;

                _pathToBinderFolder = value;
                OnPropertyChanged(nameof(PathToBinderFolder));
            }
        }

        public string PathToProjectFolder
        {
            get { return _pathToProjectFolder; }
            set
            {
                if (value == _pathToProjectFolder)
                    return;

                _pathToProjectFolder = value;
                OnPropertyChanged(nameof(PathToProjectFolder));
            }
        }

        public string PathToCalendarFolder
        {
            get { return _pathToCalendarFolder; }
            set
            {
                if (value == _pathToCalendarFolder)
                    return;

                _pathToCalendarFolder = value;
                OnPropertyChanged(nameof(PathToCalendarFolder));
            }
        }

        public string PathToApplicationFolder
        {
            get { return _pathToApplicationFolder; }
            set
            {
                if (value == _pathToApplicationFolder)
                    return;

                _pathToApplicationFolder = value;
                OnPropertyChanged(nameof(PathToApplicationFolder));
            }
        }



        public bool? IsItemSelected
        {
            get { return _isItemSelected; }
            set
            {
                // Unlike the other setters here, there is no equality guard, so every assignment
                // is announced, including null.
                _isItemSelected = value;
                OnPropertyChanged(nameof(IsItemSelected));
            }
        }

        public bool IsPublic
        {
            get { return _isPublic; }
            set
            {
                if (value == _isPublic)
                    return;

                _isPublic = value;
                OnPropertyChanged(nameof(IsPublic));
            }
        }

        public DateTime UpdatedDate
        {
            get { return _updatedDate; }
            set
            {
                // DateTime equality guard, so an identical timestamp raises nothing.
                if (value == _updatedDate)
                    return;

                _updatedDate = value;
                OnPropertyChanged(nameof(UpdatedDate));
            }
        }

        public string CreatedUser
        {
            get { return _createdUser; }
            set
            {
                if (value == _createdUser)
                    return;

                _createdUser = value;
                OnPropertyChanged(nameof(CreatedUser));
            }
        }


        /// <summary>
        /// With internal set, only code in the same assembly can assign this.
        /// </summary>
        public int Index { get; internal set; }

    }
}
