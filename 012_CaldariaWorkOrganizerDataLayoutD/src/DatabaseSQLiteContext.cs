/*
 * Sets up an Entity Framework context over a SQLite database file, reusing the shared database
 * context model and exposing it as a database client. The constructor builds the connection from
 * the configured path and stores the chosen initializer and versions. OnModelCreating later uses
 * those stored values to shape the model, pick a SQLite.CodeFirst initializer and register it. The
 * initializer value therefore decides two things: whether the constructor clears EF's initializer,
 * and which initializer the model step registers.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Data.SQLite;
using SQLite.CodeFirst;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;

namespace Caldaria.WorkOrganizer.DataLayout.DatabaseSQLite
{
    [DbConfigurationType(typeof(DatabaseSQLiteConfiguration))]
    // ReSharper disable once ClassNeverInstantiated.Global
    internal partial class DatabaseSQLiteContext : 
        DatabaseMySQL.DatabaseContext,
        IDatabaseClient
    {
        /// <summary>
        /// Read once from the configuration. The constructor and OnModelCreating both branch on it,
        /// so it must be set before the model is first built.
        /// </summary>
        private readonly DatabaseInitializer _databaseInitializer;
        /// <summary>
        /// Passed, with the application version, only to the create-if-missing initializer; the
        /// drop-create initializer receives neither.
        /// </summary>
        private readonly Version _databaseVersion;
        private readonly IDatabaseConfiguration _databaseConfiguration;

        /// <summary>
        /// Foreign key enforcement is turned off on this connection, so SQLite does not check
        /// references between rows.
        /// </summary>
        public DatabaseSQLiteContext(
            IDatabaseConfiguration databaseConfiguration)
            : base(
                new SQLiteConnection
                {
                    ConnectionString = new SQLiteConnectionStringBuilder
                    {
                        DataSource = databaseConfiguration.PathToDatabase,
                        ForeignKeys = false
                    }.ConnectionString
                }, 
                true)
        {
            _databaseConfiguration = databaseConfiguration;
            _databaseInitializer = _databaseConfiguration.DatabaseInitializer;
            _applicationVersion = _databaseConfiguration.ApplicationVersion;
            _databaseVersion = _databaseConfiguration.DatabaseVersion;

            // A null initializer stops EF from creating or changing the database file. This is set
            // in the constructor, and OnModelCreating registers no initializer for this value.
            if (DatabaseInitializer.None == _databaseInitializer)
                System.Data.Entity.Database.SetInitializer<DatabaseSQLiteContext>(null);
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Relationships are configured on the same model builder that the chosen initializer
            // receives below.
            ConfigureRelationships(modelBuilder);

            SqliteInitializerBase<DatabaseSQLiteContext> sqLiteInitializer;

            // Any value other than DropCreateDatabaseAlways, including
            // None, builds the create-if-missing initializer here.
            switch (_databaseInitializer)
            {
                case DatabaseInitializer.CreateDatabaseIfNotExists:
                    sqLiteInitializer = new DatabaseSQLiteCreateDatabaseIfNotExistsInitializer(
                        modelBuilder,
                        _applicationVersion,
                        _databaseVersion);
                    break;
                case DatabaseInitializer.DropCreateDatabaseAlways:
                    sqLiteInitializer = new DatabaseSQLiteDropCreateDatabaseAlwaysInitializer(
                        modelBuilder);
                    break;
                default:
                    sqLiteInitializer = new DatabaseSQLiteCreateDatabaseIfNotExistsInitializer(
                        modelBuilder,
                        _applicationVersion,
                        _databaseVersion);
                    break;
            }

            // Table names stay equal to the entity class names instead of being pluralized.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();

            // With None, the initializer built above is discarded, and the null registration made
            // in the constructor stays in effect.
            if (DatabaseInitializer.None != _databaseInitializer)
                System.Data.Entity.Database.SetInitializer(sqLiteInitializer);
            base.OnModelCreating(modelBuilder);
        }
    }
}
