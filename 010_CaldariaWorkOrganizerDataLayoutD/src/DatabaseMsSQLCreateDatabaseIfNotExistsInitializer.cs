/*
 * Sets up the SQL Server database through Entity Framework: a missing database is created and
 * seeded, while an existing one gets any missing seed rows and then has SQL migration scripts
 * applied. InitializeDatabase sets the order. For an existing database it adds the admin user,
 * runs Seed and then Migrate before handing over to the base class; for a missing one only the
 * base class runs, creating the database and calling the overridden Seed. Each seeding step adds
 * defaults only when its table is empty (or, for the extra users, holds exactly one row), saves,
 * and swallows any exception. Migrate compares two versions, runs the up or down scripts between
 * them from disk, and records each script run in Configuration.xml.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.Linq;

namespace Caldaria.WorkOrganizer.DataLayout.DatabaseMsSQL
{
    /// <summary>
    /// Implementing IDatabaseInitializer explicitly lets this class run its own steps before the
    /// inherited InitializeDatabase, which it calls at the end.
    /// </summary>
    internal sealed class DatabaseMsSQLCreateDatabaseIfNotExistsInitializer : CreateDatabaseIfNotExists<DatabaseMsSQLContext>, IDatabaseInitializer<DatabaseMsSQLContext>
    {
        /// <summary>
        /// Resolved against the process's current directory; Migrate reads its migration record
        /// from this file and writes it back after each script.
        /// </summary>
        private const string APPLICATION_CONFIGURATION_PATH = "Configuration.xml";

        /// <summary>
        /// Both versions are replaced by the constructor arguments. Migrate uses _databaseVersion
        /// as the lower bound for up scripts and the upper bound for down scripts.
        /// </summary>
        private readonly Version _applicationVersion = new Version();
        private readonly Version _databaseVersion = new Version();

        #region Construction

        public DatabaseMsSQLCreateDatabaseIfNotExistsInitializer(DbModelBuilder modelBuilder, Version applicationVersion, Version databaseVersion) : base()
        {
            _applicationVersion = applicationVersion;
            _databaseVersion = databaseVersion;
        }

        #endregion  // Construction

        #region Methods

        void IDatabaseInitializer<DatabaseMsSQLContext>.InitializeDatabase(DatabaseMsSQLContext context)
        {
            // The admin user is added first so that the user-count checks inside Seed see one row
            // and AddUsers adds the extra logins; the AddAdminUser call inside Seed then finds
            // that row and adds nothing.
            if (context.Database.Exists())
            {
                AddAdminUser(context);
                Seed(context);
                // Migrate runs after seeding and has no try block, so a failing script ends
                // initialization here and the base call below does not run.
                Migrate(context);
            }

            // For a missing database the base class creates it, calls Seed and saves; for an
            // existing one it checks that the model still matches and throws if it does not.
            base.InitializeDatabase(context);
        }

        /// <summary>
        /// The order matters: AddAdminUser must run before AddUsers, which acts only when exactly
        /// one user exists. Because each step catches its own exceptions, a failure in one still
        /// lets the later steps run.
        /// </summary>
        protected override void Seed(DatabaseMsSQLContext context)
        {
            AddPermissions(context);
            AddSettings(context);
            AddAdminUser(context);
            AddUsers(context);
            AddDefaultTeam(context);
            AddDefaultWorkTimeTemplate(context);

            base.Seed(context);
        }

        /// <summary>
        /// Adds one row holding the role permission JSON only when the table is empty. SaveChanges
        /// runs either way, so it also saves any other pending changes on the context.
        /// </summary>
        private void AddPermissions(DatabaseMsSQLContext context)
        {
            try
            {
                IList<Permission> permissions = new List<Permission>();

                // Built before the emptiness check, so GetPermission runs even when nothing is
                // added.
                Permission initialPermission = GetPermission();

                if (context.Permissions.Count() == 0)
                {
                    permissions.Add(new Permission()
                    {
                        PermissionSettingsJSON = initialPermission.PermissionSettingsJSON
                    });

                    context.Permissions.AddRange(permissions);
                }

                context.SaveChanges();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds one map per UserRole value, covering every UserPermission value. Service and
        /// Administrator get true for all permissions; Proffesional, Advanced and Simple get true
        /// only for CanReadData. For example, a Simple user's map is CanReadData true and every
        /// other permission false. A role matched by none of the branches ends up with an empty
        /// map.
        /// </summary>
        private Permission GetPermission()
        {
            Permission permission = new Permission();
            
            Dictionary<UserRole, Dictionary<UserPermission, bool>> permissionSet = new Dictionary<UserRole, Dictionary<UserPermission, bool>>();

            foreach (UserRole role in Enum.GetValues(typeof(UserRole)))
            {
                Dictionary<UserPermission, bool> permissionSettings = new Dictionary<UserPermission, bool>();

                foreach (UserPermission permissionSetting in Enum.GetValues(typeof(UserPermission)))
                {
                    if (role == UserRole.Service)
                    {
                        permissionSettings.Add(permissionSetting, true);
                    }
                    else if (role == UserRole.Administrator)
                    {
                        permissionSettings.Add(permissionSetting, true);
                    }
                    else if (role == UserRole.Proffesional)
                    {
                        if (permissionSetting == UserPermission.CanReadData)
                        {
                            permissionSettings.Add(permissionSetting, true);
                        }
                        else
                        {
                            permissionSettings.Add(permissionSetting, false);
                        }
                    }
                    else if (role == UserRole.Advanced)
                    {
                        if (permissionSetting == UserPermission.CanReadData)
                        {
                            permissionSettings.Add(permissionSetting, true);
                        }
                        else
                        {
                            permissionSettings.Add(permissionSetting, false);
                        }
                    }
                    else if (role == UserRole.Simple)
                    {
                        if (permissionSetting == UserPermission.CanReadData)
                        {
                            permissionSettings.Add(permissionSetting, true);
                        }
                        else
                        {
                            permissionSettings.Add(permissionSetting, false);
                        }
                    }
                }

                permissionSet.Add(role, permissionSettings);
            }

            // The whole role map is handed to the Permission; AddPermissions then copies only its
            // PermissionSettingsJSON into the stored row.
            permission.SetPermissionSettings(permissionSet);

            return permission;
        }

        /// <summary>
        /// Same pattern as AddPermissions: one Setting row, copied from GetSetting, is added only
        /// to an empty table.
        /// </summary>
        private void AddSettings(DatabaseMsSQLContext context)
        {
            try
            {
                IList<Setting> settingsList = new List<Setting>();
                Setting initialSettings = GetSetting();

                if (context.Settings.Count() == 0)
                {
                    settingsList.Add(new Setting()
                    {
                        SettingsJSON = initialSettings.SettingsJSON
                    });

                    context.Settings.AddRange(settingsList);
                }

                context.SaveChanges();
            }
            catch
            {
            }
        }

        /// <summary>
        /// The map has exactly one key, SettingType.GetSourceIP; no other setting type is seeded.
        /// </summary>
        private Setting GetSetting()
        {
            Setting setting = new Setting();
            Dictionary<SettingType, string> settings = new Dictionary<SettingType, string>();

            // The source IP is seeded as an empty string, so readers of this setting need
            // to handle an empty value.
            settings.Add(SettingType.GetSourceIP, "");

            setting.SetSettings(settings);
            return setting;
        }

        /// <summary>
        /// Adds the single admin user only when the Users table is empty. On an existing database
        /// this runs twice, and the second call finds the row the first call saved.
        /// </summary>
        private void AddAdminUser(DatabaseMsSQLContext context)
        {
            try
            {
                IList<User> users = new List<User>();

                // Overwrites the shared USER_SETTINGS_XML field with freshly serialized settings,
                // so users built here and in AddUsers store that XML rather than the field's
                // literal.
                USER_SETTINGS_XML = GetInitialUserSettings();

                if (context.Users.Count() == 0)
                {
                    users.Add(new User()
                    {
                        Login = "admin",
                        Password = "hPFrXH1ylwt7zn5K92Pyry==",
                        Role = UserRole.Administrator,
                        UserSettingsXML = USER_SETTINGS_XML,
                        Gender = GenderType.NoAnswear,
                        BirthadayDate = DateTime.Now,
                        CreatedDate = DateTime.Now,
                        WorkTimeTemplate = new WorkTimeUserTemaplate(),
                        FirstName = "admin",
                        LastName = "admin"
                    });

                    context.Users.AddRange(users);
                }

                context.SaveChanges();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs only when the table holds exactly one user, as it does right after AddAdminUser;
        /// with zero or several users nothing is added.
        /// </summary>
        private static void AddUsers(DatabaseMsSQLContext context)
        {
            try
            {
                IList<User> users = new List<User>();

                USER_SETTINGS_XML = GetInitialUserSettings();

                // Only logins not already stored are added, so the admin added earlier stays the
                // one "admin" login.
                if (context.Users.Count() == 1)
                {
                    users.Add(new User() { Login = "admin", Password = "hPFrXH1ylwt7zn5K92Pyry==", Role = UserRole.Administrator, UserSettingsXML = USER_SETTINGS_XML, Gender = GenderType.NoAnswear, BirthadayDate = DateTime.Now, CreatedDate = DateTime.Now, WorkTimeTemplate = new WorkTimeUserTemaplate(), FirstName = "admin", LastName = "admin" });
                    users.Add(new User() { Login = "administrator", Password = "Lq1anabE+GzUXNmPcXisMU==", Role = UserRole.Administrator, BirthadayDate = DateTime.Now, CreatedDate = DateTime.Now, UserSettingsXML = USER_SETTINGS_XML, Gender = GenderType.NoAnswear, WorkTimeTemplate = new WorkTimeUserTemaplate(), FirstName = "admin", LastName = "admin" }); 
                    users.Add(new User() { Login = "operator", Password = "MvgxCCNoMVa8nl+eTd09tO==", Role = UserRole.Simple, UserSettingsXML = USER_SETTINGS_XML, BirthadayDate = DateTime.Now, CreatedDate = DateTime.Now, Gender = GenderType.NoAnswear, WorkTimeTemplate = new WorkTimeUserTemaplate(), FirstName = "operator", LastName = "operator" });
                    users.Add(new User() { Login = "service", Password = "0MAVZXd256nqh368n7vJKd==", Role = UserRole.Service, UserSettingsXML = USER_SETTINGS_XML, BirthadayDate = DateTime.Now, CreatedDate = DateTime.Now, Gender = GenderType.NoAnswear, WorkTimeTemplate = new WorkTimeUserTemaplate(), FirstName = "service", LastName = "service" }); 
                    users.Add(new User() { Login = "engineer", Password = "qajKlY9uSFAD/B7MLXI4Ew==", Role = UserRole.Advanced, UserSettingsXML = USER_SETTINGS_XML, BirthadayDate = DateTime.Now, CreatedDate = DateTime.Now, Gender = GenderType.NoAnswear, WorkTimeTemplate = new WorkTimeUserTemaplate(), FirstName = "engineer", LastName = "engineer" });
                    users.Add(new User() { Login = "human", Password = "gTTCcPCRxgeriEGeaDpT5g==", Role = UserRole.Service, UserSettingsXML = USER_SETTINGS_XML, BirthadayDate = DateTime.Now, CreatedDate = DateTime.Now, Gender = GenderType.NoAnswear, WorkTimeTemplate = new WorkTimeUserTemaplate(), FirstName = "human", LastName = "human" });
                    
                    // Each candidate's Any check is a separate database query. With only "admin"
                    // stored, the five other logins are added.
                    context.Users.AddRange(users.Where(user => !context.Users.Any(existing => existing.Login == user.Login)));
                } 
                
                context.SaveChanges();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only the color and language are set; every other UserSettings member keeps its default
        /// before serialization.
        /// </summary>
        private static string GetInitialUserSettings()
        {
            UserSettings settings = new UserSettings();

            settings.FavoriteColor = "BlueMotion";
            settings.UserLanguage = "en-US";

            return StringOperationHelper.SerializeToXmlString(settings, true);
        }

        /// <summary>
        /// Creates one root team (no parent), marked as an enabled, non-virtual department, only
        /// when Teams is empty.
        /// </summary>
        private void AddDefaultTeam(DatabaseMsSQLContext context)
        {
            try
            {
                if (context.Teams.Count() == 0)
                {
                    Team team = new Team();

                    team.Parent = null;
                    team.CreatedDate = DateTime.Now;
                    team.IsDepartment = true;
                    team.IsVirtual = false;
                    team.IsEnabled = true;
                    team.Name = "Comapny Main Board Department";

                    context.Teams.Add(team);
                }

                context.SaveChanges();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adds one root document at level 0 and ordinal 0, with a new Binder, only when Documents
        /// is empty.
        /// </summary>
        private void AddDefaultDocument(DatabaseMsSQLContext context)
        {
            try
            {
                if (context.Documents.Count() == 0)
                {
                    Document document = new Document();

                    document.Ordinal = 0;
                    document.Parent = null;
                    document.CreatedDate = DateTime.Now;
                    document.Level = 0;
                    document.IsVirtual = false;
                    document.IsEnabled = true;
                    document.IsArchived = false;
                    document.Name = "*";
                    document.Binder = new Binder();

                    context.Documents.Add(document);
                }

                context.SaveChanges();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Seeds one template flagged IsTemplate, only when WorkTimeTemplates is empty: Monday to
        /// Friday get a work time of 480 and a pause of 30, while Saturday and Sunday get zero.
        /// </summary>
        private void AddDefaultWorkTimeTemplate(DatabaseMsSQLContext context)
        {
            try
            {
                if (context.WorkTimeTemplates.Count() == 0)
                {
                    WorkTimeTemplate workTimeTemplate = new WorkTimeTemplate();

                    workTimeTemplate.IsTemplate = true;

                    workTimeTemplate.MondayWorkTime = 480;
                    workTimeTemplate.MondayPause = 30;

                    workTimeTemplate.TuesdayWorkTime = 480;
                    workTimeTemplate.TuesdayPause = 30;

                    workTimeTemplate.WednesdayWorkTime = 480;
                    workTimeTemplate.WednesdayPause = 30;

                    workTimeTemplate.ThursdayWorkTime = 480;
                    workTimeTemplate.ThursdayPause = 30;

                    workTimeTemplate.FridayWorkTime = 480;
                    workTimeTemplate.FridayPause = 30;

                    workTimeTemplate.SaturdayWorkTime = 0;
                    workTimeTemplate.SaturdayPause = 0;

                    workTimeTemplate.SundayWorkTime = 0;
                    workTimeTemplate.SundayPause = 0;

                    context.WorkTimeTemplates.Add(workTimeTemplate);
                }

                context.SaveChanges();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs at most one direction per call: up scripts when the computed version is above
        /// _databaseVersion, down scripts when it is below, and nothing when they are equal or the
        /// matching folder is missing. A script runs only when its name starts with a parseable
        /// version (before the first underscore) inside the range, and its path is not already
        /// listed in the configuration.
        /// </summary>
        private void Migrate(DbContext context)
        {
            // The target version is derived from the application version by DatabaseMigration; the
            // script folders below are relative to the current directory.
            Version dbVersion = DatabaseMigration.GetCurrentDatabaseVersion(this._applicationVersion);

            if (System.IO.Directory.Exists("migrations/up/"))
            {
                if (dbVersion > this._databaseVersion)
                {
                    ApplicationConfiguration applicationConfiguration = StringOperationHelper.DeserializeFromXmlFile<ApplicationConfiguration>(APPLICATION_CONFIGURATION_PATH);
                    // Clearing the opposite list lets down scripts that ran earlier run again
                    // after this upgrade.
                    applicationConfiguration.MigartionsDown.Clear();

                    // Scripts run in ascending order of the version in their names.
                    foreach (string migrationFile in System.IO.Directory.GetFiles("migrations/up/", "*.sql").OrderBy(file => GetMigrationVersion(file)))
                    {
                        // Version.TryParse needs at least major.minor, so a name like
                        // "3_init.sql", or one without a version prefix, is skipped. Example with
                        // _databaseVersion 1.0 and target 1.2: of 1.0_a, 1.1_b, 1.2_c and 1.3_d,
                        // only 1.1_b and 1.2_c run.
                        if (!Version.TryParse(System.IO.Path.GetFileName(migrationFile).Split('_').First(), out Version fileVersion))
                        {
                            continue;
                        }

                        if (fileVersion > dbVersion)
                        {
                            continue;
                        }

                        if (fileVersion <= this._databaseVersion)
                        {
                            continue;
                        }

                        if (applicationConfiguration.MigartionsUp.Contains(migrationFile))
                        {
                            continue;
                        }

                        // The path is recorded before the script runs, but the configuration is
                        // saved only after the script succeeds. A failing script therefore stays
                        // unrecorded, and its exception stops the remaining scripts.
                        applicationConfiguration.MigartionsUp.Add(migrationFile);

                        string cmd = System.IO.File.ReadAllText(migrationFile);
                        ExecuteSqlCommand(context, cmd, migrationFile);
                        SaveApplicationConfiguration(dbVersion, applicationConfiguration);
                    }
                }
            }

            if (System.IO.Directory.Exists("migrations/down/"))
            {
                if (dbVersion < this._databaseVersion)
                {
                    ApplicationConfiguration applicationConfiguration = StringOperationHelper.DeserializeFromXmlFile<ApplicationConfiguration>(APPLICATION_CONFIGURATION_PATH);
                    // Clearing the up list lets earlier upgrades run again once the database has
                    // been moved down.
                    applicationConfiguration.MigartionsUp.Clear();

                    // Down scripts run from the highest version to the lowest. Example with
                    // _databaseVersion 1.2 and target 1.0: of 1.0_x, 1.1_y and 1.2_z, 1.1_y runs
                    // and then 1.0_x, while 1.2_z is skipped because it is not below 1.2.
                    foreach (string migrationFile in System.IO.Directory.GetFiles("migrations/down/", "*.sql").OrderByDescending(file => GetMigrationVersion(file)))
                    {
                        if (!Version.TryParse(System.IO.Path.GetFileName(migrationFile).Split('_').First(), out Version fileVersion))
                        {
                            continue;
                        }

                        if (fileVersion < dbVersion)
                        {
                            continue;
                        }

                        if (fileVersion >= this._databaseVersion)
                        {
                            continue;
                        }

                        if (applicationConfiguration.MigartionsDown.Contains(migrationFile))
                        {
                            continue;
                        }

                        applicationConfiguration.MigartionsDown.Add(migrationFile);

                        string cmd = System.IO.File.ReadAllText(migrationFile);
                        ExecuteSqlCommand(context, cmd, migrationFile);
                        SaveApplicationConfiguration(dbVersion, applicationConfiguration);
                    }
                }
            }
        }

        /// <summary>
        /// Unparseable names sort as version 0.0, and the loops in Migrate skip them anyway.
        /// </summary>
        private static Version GetMigrationVersion(string migrationFile)
        {
            return Version.TryParse(System.IO.Path.GetFileName(migrationFile).Split('_').First(), out Version fileVersion) ? fileVersion : new Version();
        }

        /// <summary>
        /// Stores the target version after every script, even when more scripts follow, and
        /// rewrites the whole file each time.
        /// </summary>
        private static void SaveApplicationConfiguration(Version properDatabaseVersion, ApplicationConfiguration applicationConfiguration)
        {
            applicationConfiguration.CurrentDatabaseVersion = properDatabaseVersion.ToString();
            StringOperationHelper.SerializeToXmlFile<ApplicationConfiguration>(applicationConfiguration, APPLICATION_CONFIGURATION_PATH, false);
        }

        /// <summary>
        /// The whole file runs as one command. Any failure is rethrown as a plain Exception whose
        /// message names the script file, and Migrate does not catch it.
        /// </summary>
        private static void ExecuteSqlCommand(DbContext context, string migrationScript, string migrationFile)
        {
            try
            {
                context.Database.ExecuteSqlCommand(migrationScript);
            }
            catch (Exception exception)
            {
                string message = $"Migration for the /{migrationFile}/ could not be executed. Exception: /{exception.Message}/";
                throw new Exception(message);
            }
        }

        /// <summary>
        /// Overwritten by GetInitialUserSettings before either seeding method builds a user, so
        /// those users do not store this literal.
        /// </summary>
        private static string USER_SETTINGS_XML = @"<?xml version=""1.0"" encoding=""utf-8""?><q1:UserSettings xmlns:q1=""http://www.cpandl.com""><q1:FavoriteColor>BlueMotion</q1:FavoriteColor><q1:UserLanguage>en-US</q1:UserLanguage><q1:CurrentUnit>Ampere</q1:CurrentUnit><q1:FlowUnit>Sccm</q1:FlowUnit><q1:PowerUnit>Watt</q1:PowerUnit><q1:PressureUnit>Torr</q1:PressureUnit><q1:TemperatureUnit>DegreeKelvin</q1:TemperatureUnit><q1:TimeUnit>Seconds</q1:TimeUnit><q1:VoltageUnit>Volt</q1:VoltageUnit></q1:UserSettings>";

        #endregion  // Methods
    }
}
