/*
 * Holds the settings for opening the main and chat databases: two file paths, an initializer
 * choice, an Entity Framework connection string and three System.Version values. Each property is
 * a plain get/set over its own field with no checks, so any value, including null, is kept as
 * given. The two constructors start from different defaults, so the one a caller uses decides the
 * values of members it never sets.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;

namespace Caldaria.WorkOrganizer.CommonLayout.Models
{
    public class DatabaseConfiguration : IDatabaseConfiguration
    {
        /// <summary>
        /// Field initializers give relative default paths and CreateDatabaseIfNotExists; only the
        /// parameterless constructor keeps these, because the other constructor overwrites all
        /// three.
        /// </summary>
        private string _pathToDatabase = "Database\\CaldariaDatabase.db";
        private DatabaseInitializer _databaseInitializer = DatabaseInitializer.CreateDatabaseIfNotExists;
        private System.Version _applicationVersion;
        private System.Version _databaseVersion;
        private System.Version _chatDatabaseVersion;
        private string _pathToChatDatabase = "ChatDatabase\\CaldariaDatabase.db";
        private string _databaseConnectionStringEntityFramework;

        public DatabaseConfiguration()
        {
            _applicationVersion = new System.Version(0, 0, 0, 0);
            _databaseVersion = new System.Version(0, 0, 0, 0);
            _chatDatabaseVersion = new System.Version(0, 0, 0, 0);
        }

        /// <summary>
        /// Optional arguments replace the field defaults: omitting them gives a null
        /// ChatDatabaseVersion, an empty PathToChatDatabase instead of the default chat path, and
        /// an empty connection string.
        /// </summary>
        public DatabaseConfiguration(string pathToDatabase, DatabaseInitializer databaseInitializer,
            System.Version applicationVersion, System.Version databaseVersion,
            System.Version chatDatabaseVersion = null, string pathToChatDatabase = "", string databaseConnectionStringEntityFramework = "")
        {
            PathToDatabase = pathToDatabase;
            PathToChatDatabase = pathToChatDatabase;
            DatabaseInitializer = databaseInitializer;
            ApplicationVersion = applicationVersion;
            DatabaseVersion = databaseVersion;
            ChatDatabaseVersion = chatDatabaseVersion;
            _databaseConnectionStringEntityFramework = databaseConnectionStringEntityFramework;
        }

        #region Properties from IDatabaseConfiguration
        public string PathToDatabase
        {
            get { return _pathToDatabase; }
            set { _pathToDatabase = value; }
        }

        public string PathToChatDatabase
        {
            get { return _pathToChatDatabase; }
            set { _pathToChatDatabase = value; }
        }

        public DatabaseInitializer DatabaseInitializer
        {
            get { return _databaseInitializer; }
            set { _databaseInitializer = value; }
        }

        public System.Version ApplicationVersion
        {
            get { return _applicationVersion; }
            set { _applicationVersion = value; }
        }

        public System.Version DatabaseVersion
        {
            get { return _databaseVersion; }
            set { _databaseVersion = value; }
        }

        public System.Version ChatDatabaseVersion
        {
            get { return _chatDatabaseVersion; }
            set { _chatDatabaseVersion = value; }
        }

        public string DatabaseConnectionStringEntityFramework
        {
            get { return _databaseConnectionStringEntityFramework; }
            set { _databaseConnectionStringEntityFramework = value; }
        }
        #endregion Properties from IDatabaseConfiguration
    }
}
