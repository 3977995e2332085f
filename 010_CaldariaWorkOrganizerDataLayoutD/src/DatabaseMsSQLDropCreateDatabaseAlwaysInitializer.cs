/*
 * Drops and recreates the SQL Server database on every initialization, then seeds five users, each
 * with its own login and role and the settings XML held in this class. InitializeDatabase only
 * delegates to the base class, which deletes the database, creates it, calls the overridden Seed
 * and saves.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Caldaria.WorkOrganizer.DataLayout.DatabaseMsSQL
{
    internal sealed class DatabaseMsSQLDropCreateDatabaseAlwaysInitializer : DropCreateDatabaseAlways<DatabaseMsSQLContext>, IDatabaseInitializer<DatabaseMsSQLContext>
    {
        #region Construction

        public DatabaseMsSQLDropCreateDatabaseAlwaysInitializer(DbModelBuilder modelBuilder) : base()
        {
        }

        #endregion  // Construction

        #region Methods

        void IDatabaseInitializer<DatabaseMsSQLContext>.InitializeDatabase(DatabaseMsSQLContext context)
        {
            base.InitializeDatabase(context);
        }

        /// <summary>
        /// Each user gets only a login, password, role and settings XML; all other User properties
        /// keep their defaults. There is no SaveChanges here because the base class saves after
        /// Seed returns.
        /// </summary>
        protected override void Seed(DatabaseMsSQLContext context)
        {
            IList<User> users = new List<User>();

            users.Add(new User() { Login = "administrator", Password = "administrator", Role = UserRole.Administrator, UserSettingsXML = USER_SETTINGS_XML });
            users.Add(new User() { Login = "operator", Password = "operator", Role = UserRole.Simple, UserSettingsXML = USER_SETTINGS_XML });
            users.Add(new User() { Login = "service", Password = "service", Role = UserRole.Service, UserSettingsXML = USER_SETTINGS_XML });
            users.Add(new User() { Login = "engineer", Password = "engineer", Role = UserRole.Advanced, UserSettingsXML = USER_SETTINGS_XML });
            users.Add(new User() { Login = "professional", Password = "professional", Role = UserRole.Proffesional, UserSettingsXML = USER_SETTINGS_XML });

            context.Users.AddRange(users);

            base.Seed(context);
        }

        /// <summary>
        /// Shared by all five seeded users; nothing in this class overwrites it.
        /// </summary>
        private static string USER_SETTINGS_XML = @"<?xml version=""1.0"" encoding=""utf-8""?><q1:UserSettings xmlns:q1=""http://www.cpandl.com""><q1:FavoriteColor>BlueMotion</q1:FavoriteColor><q1:UserLanguage>en-US</q1:UserLanguage><q1:CurrentUnit>Ampere</q1:CurrentUnit><q1:FlowUnit>Sccm</q1:FlowUnit><q1:PowerUnit>Watt</q1:PowerUnit><q1:PressureUnit>Torr</q1:PressureUnit><q1:TemperatureUnit>DegreeKelvin</q1:TemperatureUnit><q1:TimeUnit>Seconds</q1:TimeUnit><q1:VoltageUnit>Volt</q1:VoltageUnit></q1:UserSettings>";

        #endregion  // Methods
    }
}
