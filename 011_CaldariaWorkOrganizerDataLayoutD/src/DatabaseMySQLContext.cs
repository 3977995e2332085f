/*
 * Sets up an Entity Framework 6 context for MySQL. The constructors copy the initializer choice
 * and the versions from the supplied configuration. Building the model registers the matching
 * database initializer and turns off plural table names. A setting of None switches initialization
 * off both at construction and at model building. Foreign key checks are switched on and off
 * through a MySQL session variable.
 */
using System.Data.Entity;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.IO;
using MySql.Data.EntityFramework;

namespace Caldaria.WorkOrganizer.DataLayout.DatabaseMySQL
{
    [DbConfigurationType(typeof(MySqlEFConfiguration))]
    internal partial class DatabaseMySQLContext : DatabaseContext, IDatabaseClientMySQL, IDatabaseClient, IChatDatabaseClient
    {
        /// <summary>
        /// Holds the initializer strategy that OnModelCreating reads to decide which initializer to
        /// register.
        /// </summary>
        private readonly DatabaseInitializer _databaseInitializer;
        private readonly Version _databaseVersion;
        private readonly IDatabaseConfiguration _databaseConfiguration;

        public DatabaseMySQLContext(IDatabaseConfiguration databaseConfiguration)
            : base("MySQLCaldariaWorkOrganizerDatabaseDB")
        {
            _databaseConfiguration = databaseConfiguration;
            _databaseInitializer = _databaseConfiguration.DatabaseInitializer;
            _applicationVersion = _databaseConfiguration.ApplicationVersion;
            _databaseVersion = _databaseConfiguration.DatabaseVersion;
            // The decrypted string replaces the one found under the named connection entry. If
            // decryption yields null, the connection string becomes empty rather than null.
            Database.Connection.ConnectionString = StringOperationHelper.DecryptString(databaseConfiguration.DatabaseConnectionStringEntityFramework) ?? "";
            // Clearing the initializer here, before the model is built, stops EF from running its
            // default initializer for this context type.
            if (DatabaseInitializer.None == _databaseInitializer)
            {
                Database.SetInitializer<DatabaseMySQLContext>(null);
            }
        }

        /// <summary>
        /// Wraps a connection supplied by the caller, so no connection string is decrypted or set
        /// on this path.
        /// </summary>
        public DatabaseMySQLContext(IDatabaseConfiguration databaseConfiguration, DbConnection existingConnection,
            bool contextOwnsConnection)
            : base(existingConnection, contextOwnsConnection)
        {
            _databaseConfiguration = databaseConfiguration;
            _databaseInitializer = _databaseConfiguration.DatabaseInitializer;
            _applicationVersion = _databaseConfiguration.ApplicationVersion;
            _databaseVersion = _databaseConfiguration.DatabaseVersion;
            if (DatabaseInitializer.None == _databaseInitializer)
            {
                Database.SetInitializer<DatabaseMySQLContext>(null);
            }
        }

        /// <summary>
        /// Each initializer registered here receives the model builder, and the
        /// create-if-not-exists one also gets the application and database versions.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            ConfigureRelationships(modelBuilder);
            switch (_databaseInitializer)
            {
                case DatabaseInitializer.CreateDatabaseIfNotExists:
                    Database.SetInitializer(new DatabaseMySQLCreateDatabaseIfNotExistsInitializer(modelBuilder,
                        _applicationVersion, _databaseVersion));
                    break;
                case DatabaseInitializer.DropCreateDatabaseAlways:
                    // The drop-create initializer creates the database when the context is first
                    // initialized.
                    Database.SetInitializer(new DatabaseMySQLDropCreateDatabaseAlwaysInitializer(modelBuilder));
                    break;
                case DatabaseInitializer.None:
                    Database.SetInitializer<DatabaseMySQLContext>(null);
                    break;
                default:
                    {
                        // For any other value, the create-if-not-exists initializer is registered
                        // and creates the database if it is missing.
                        Database.SetInitializer(new DatabaseMySQLCreateDatabaseIfNotExistsInitializer(modelBuilder,
                            _applicationVersion, _databaseVersion));
                        break;
                    }
            }
            // With pluralization removed, table names match the entity class names.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
            base.OnModelCreating(modelBuilder);
        }

        protected override void SetForeignKeyChecks(bool enabled)
        {
            // FOREIGN_KEY_CHECKS is a MySQL session variable, so the setting applies only to
            // statements on this context's connection.
            ExecuteSqlQuery(enabled ? "SET FOREIGN_KEY_CHECKS=1;" : "SET FOREIGN_KEY_CHECKS=0;");
        }
    }
}
