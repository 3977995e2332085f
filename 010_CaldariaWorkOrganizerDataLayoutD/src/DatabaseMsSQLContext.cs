/*
 * Builds an Entity Framework 6 context for SQL Server on top of the shared DatabaseContext and
 * implements the SQL Server, general and chat database client contracts. Both constructors copy
 * the initializer choice and version numbers from the injected configuration. When that choice is
 * None, they disable database initialization for this context type at once. On model building,
 * relationships are configured first, the initializer strategy is then picked from the stored
 * choice, and table naming is adjusted before the base model configuration runs.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Data.Entity.SqlServer;

namespace Caldaria.WorkOrganizer.DataLayout.DatabaseMsSQL
{
    /// <summary>
    ///     The database context for the database.
    /// </summary>
    [DbConfigurationType(typeof(MicrosoftSqlDbConfiguration))]
    internal partial class DatabaseMsSQLContext : DatabaseMySQL.DatabaseContext, BusinessLayout.Contracts.IDatabaseClientMsSQL, BusinessLayout.Contracts.IDatabaseClient, BusinessLayout.Contracts.IChatDatabaseClient
    {
        #region Fields

        /// <summary>
        /// The initializer choice read once from configuration; OnModelCreating switches on it to
        /// pick the strategy.
        /// </summary>
        private readonly DatabaseInitializer _databaseInitializer;
        /// <summary>
        /// Handed only to the create-if-not-exists initializer, together with the application
        /// version.
        /// </summary>
        private readonly Version _databaseVersion;

        private readonly IDatabaseConfiguration _databaseConfiguration;

        #endregion Fields

        #region Constructors

        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="databaseConfiguration">The database configuration service.</param>
        public DatabaseMsSQLContext(IDatabaseConfiguration databaseConfiguration)
            : base(nameOrConnectionString: "MsSQLCaldariaWorkOrganizerDatabaseDB")
        {
            _databaseConfiguration = databaseConfiguration;
            _databaseInitializer = _databaseConfiguration.DatabaseInitializer;
            _applicationVersion = _databaseConfiguration.ApplicationVersion;
            _databaseVersion = _databaseConfiguration.DatabaseVersion;

            // Replaces the connection string taken from the named entry with the decrypted one
            // from configuration; if decryption yields null, the connection string becomes empty
            // rather than null.
            Database.Connection.ConnectionString = StringOperationHelper.DecryptString(databaseConfiguration.DatabaseConnectionStringEntityFramework) ?? "";

            if (DatabaseInitializer.None == _databaseInitializer)
            {
                // A null strategy stops Entity Framework from running its default
                // create-if-not-exists behaviour for this context type, so nothing touches the
                // schema.
                Database.SetInitializer<DatabaseMsSQLContext>(strategy: null);
            }
        }

        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="databaseConfiguration">The database configuration service.</param>
        /// <param name="existingConnection">The database connection.</param>
        /// <param name="contextOwnsConnection">Says that the context owns the connection.</param>
        public DatabaseMsSQLContext(IDatabaseConfiguration databaseConfiguration, DbConnection existingConnection, bool contextOwnsConnection)
            : base(existingConnection, contextOwnsConnection)
        {
            // This constructor keeps the supplied connection's string as it is; with
            // contextOwnsConnection true, disposing the context also disposes that connection.
            _databaseConfiguration = databaseConfiguration;
            _databaseInitializer = _databaseConfiguration.DatabaseInitializer;
            _applicationVersion = _databaseConfiguration.ApplicationVersion;
            _databaseVersion = _databaseConfiguration.DatabaseVersion;

            if (DatabaseInitializer.None == _databaseInitializer)
            {
                Database.SetInitializer<DatabaseMsSQLContext>(strategy: null);
            }
        }
        #endregion Constructors

        #region Protected

        /// <summary>
        ///     Creates the database structure, database initializer & dummy data.
        /// </summary>
        /// <param name="modelBuilder">The model builder.</param>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Relationships are configured before the initializer is chosen, so the modelBuilder
            // passed to each initializer already carries them.
            ConfigureRelationships(modelBuilder);

            switch (_databaseInitializer)
            {
                case DatabaseInitializer.CreateDatabaseIfNotExists:
                    Database.SetInitializer(strategy: new DatabaseMsSQLCreateDatabaseIfNotExistsInitializer(modelBuilder, _applicationVersion, _databaseVersion));
                    break;
                case DatabaseInitializer.DropCreateDatabaseAlways:
                    // The drop-and-create initializer creates the database when the context is
                    // first initialized.
                    Database.SetInitializer(strategy: new DatabaseMsSQLDropCreateDatabaseAlwaysInitializer(modelBuilder));
                    break;
                case DatabaseInitializer.None:
                    Database.SetInitializer<DatabaseMsSQLContext>(strategy: null);
                    break;
                default:
                    // Unlisted initializer values behave like CreateIfNotExists, whose initializer
                    // creates the database if it is missing.
                    Database.SetInitializer(strategy: new DatabaseMsSQLCreateDatabaseIfNotExistsInitializer(modelBuilder, _applicationVersion, _databaseVersion));
                    break;
            }

            // Without pluralization, table names follow the entity class names as written; for
            // example, an entity class Task maps to a table named Task, not Tasks.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();

            base.OnModelCreating(modelBuilder);
        }
        #endregion Protected
    }
}
