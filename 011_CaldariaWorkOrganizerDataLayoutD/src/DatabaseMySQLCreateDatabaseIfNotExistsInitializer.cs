/*
 * Seeds a MySQL database with default rows through Entity Framework and runs versioned SQL
 * migration scripts when the initializer starts. On an existing database, InitializeDatabase adds
 * the admin user, calls Seed and then Migrate, and only then hands over to the
 * CreateDatabaseIfNotExists base, which creates and seeds a missing database. Seed goes through
 * AddDefaults. Each of its steps checks a table's row count, adds rows only when that table is
 * empty, saves, and swallows any exception so the following steps still run. Migrate picks .sql
 * files from migrations/up/ or migrations/down/ by the version in their names, executes them, and
 * records each one in Configuration.xml so it does not run twice. The static USER_SETTINGS_XML
 * field is shared state between the two user steps.
 */
using MySql.Data.EntityFramework;
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.IO;
using System.Linq;

namespace Caldaria.WorkOrganizer.DataLayout.DatabaseMySQL
{
    /// <summary>
    /// Implements the interface explicitly so callers going through IDatabaseInitializer get the
    /// extra seeding and migration on databases that already exist, not only on new ones.
    /// </summary>
    internal sealed class DatabaseMySQLCreateDatabaseIfNotExistsInitializer : CreateDatabaseIfNotExists<DatabaseMySQLContext>, IDatabaseInitializer<DatabaseMySQLContext>
    {
        /// <summary>
        /// Versions compared by Migrate. The Version() defaults (0.0) hold only until the
        /// constructor replaces them.
        /// </summary>
        private readonly System.Version _applicationVersion = new System.Version();
        private readonly System.Version _databaseVersion = new System.Version();
        /// <summary>
        /// Relative path, so the XML file that Migrate reads and rewrites is resolved against the
        /// process working directory.
        /// </summary>
        private const string APPLICATION_CONFIGURATION_PATH = "Configuration.xml";
        public DatabaseMySQLCreateDatabaseIfNotExistsInitializer(DbModelBuilder modelBuilder, System.Version applicationVersion, System.Version databaseVersion) : base()
        {
            _applicationVersion = applicationVersion;
            _databaseVersion = databaseVersion;
        }

        void IDatabaseInitializer<DatabaseMySQLContext>.InitializeDatabase(DatabaseMySQLContext context)
        {
            // Only an existing database is seeded and migrated here. A missing one is left to the
            // base call, so this method applies no migration scripts to a freshly created
            // database.
            if (context.Database.Exists())
            {
                // Adding the admin first makes the user count 1 when Seed reaches AddUsers. The
                // second AddAdminUser call inside AddDefaults then finds a user and adds nothing.
                AddAdminUser(context);
                Seed(context);
                // Runs after the default rows are saved. A failing script throws out of this
                // method, and base.InitializeDatabase is then not reached.
                Migrate(context, _applicationVersion, _databaseVersion);
            }

            // For CreateDatabaseIfNotExists, this creates the database and calls Seed when it did
            // not exist.
            base.InitializeDatabase(context);
        }
        protected override void Seed(DatabaseMySQLContext context)
        {
            // Each Add step saves on its own, so the default rows are already in the database
            // before base.Seed runs.
            AddDefaults(context);

            base.Seed(context);
        }

        /// <summary>
        /// The default rows do not depend on the database: the SQLite initializer adds them too.
        /// </summary>
        internal static void AddDefaults(DatabaseContext context)
        {
            // Order matters: AddAdminUser has to run before AddUsers, which acts only when exactly
            // one user exists.
            AddPermissions(context);
            AddSettings(context);
            AddAdminUser(context);
            AddUsers(context);
            AddDefaultTeam(context);
            AddDefaultWorkTimeTemplate(context);
        }

        private static void AddPermissions(DatabaseContext context)
        {
            // Any exception, for example from a table that cannot be queried, is swallowed so
            // AddDefaults continues with the next step.
            try
            {

                IList<Permission> permissions = new List<Permission>();
                Permission permission = GetPermission();

                // A single row holds the settings for every role. It is added only to an empty
                // table, so later runs keep the stored row.
                if (context.Permissions.Count() == 0)
                {
                    // Only the JSON is copied into a fresh entity; its other properties keep their
                    // defaults.
                    permissions.Add(new Permission() { PermissionSettingsJSON = permission.PermissionSettingsJSON });

                    context.Permissions.AddRange(permissions);
                }

                // Saves even when nothing was added, which also commits any other changes the
                // context is tracking.
                context.SaveChanges();


            }
            catch
            {
                // no action for this version
            }
        }

        /// <summary>
        /// Builds a role-to-permission map over every value of both enums. Administrator and
        /// Service get true for every permission, while Proffesional, Advanced and Simple get true
        /// only for CanReadData. A role matched by none of these branches receives an empty inner
        /// map.
        /// </summary>
        private static Permission GetPermission()
        {
            Permission permission = new Permission();
            Dictionary<UserRole, Dictionary<UserPermission, bool>> permissionDictionary = new Dictionary<UserRole, Dictionary<UserPermission, bool>>();

            foreach (UserRole rolesType in Enum.GetValues(typeof(UserRole)))
            {
                Dictionary<UserPermission, bool> userPermissionDictionary = new Dictionary<UserPermission, bool>();

                foreach (UserPermission userPermissionType in Enum.GetValues(typeof(UserPermission)))
                {
                    if (rolesType == UserRole.Administrator)
                    {
                        userPermissionDictionary.Add(userPermissionType, true);
                    }
                    else if (rolesType == UserRole.Service)
                    {
                        userPermissionDictionary.Add(userPermissionType, true);
                    }
                    else if (rolesType == UserRole.Proffesional)
                    {
                        if (userPermissionType == UserPermission.CanReadData)
                        {
                            userPermissionDictionary.Add(userPermissionType, true);
                        }
                        else
                        {
                            userPermissionDictionary.Add(userPermissionType, false);
                        }
                    }
                    else if (rolesType == UserRole.Advanced)
                    {
                        if (userPermissionType == UserPermission.CanReadData)
                        {
                            userPermissionDictionary.Add(userPermissionType, true);
                        }
                        else
                        {
                            userPermissionDictionary.Add(userPermissionType, false);
                        }
                    }
                    else if (rolesType == UserRole.Simple)
                    {
                        if (userPermissionType == UserPermission.CanReadData)
                        {
                            userPermissionDictionary.Add(userPermissionType, true);
                        }
                        else
                        {
                            userPermissionDictionary.Add(userPermissionType, false);
                        }
                    }
                }

                permissionDictionary.Add(rolesType, userPermissionDictionary);
            }
            // Hands the nested map to the entity, whose PermissionSettingsJSON is what
            // AddPermissions copies into the stored row.
            permission.SetPermissionSettings(permissionDictionary);

            return permission;

        }

        /// <summary>
        /// Same pattern as AddPermissions: one Settings row, added only when the table is empty,
        /// with errors swallowed.
        /// </summary>
        private static void AddSettings(DatabaseContext context)
        {
            try
            {
                IList<Setting> settings = new List<Setting>();
                Setting customSetting = GetSetting();


                if (context.Settings.Count() == 0)
                {
                    settings.Add(new Setting() { SettingsJSON = customSetting.SettingsJSON });

                    context.Settings.AddRange(settings);
                }
                context.SaveChanges();
            }
            catch
            {
                // no action for this version
            }
        }

        private static Setting GetSetting()
        {

            Setting setting = new Setting();
            Dictionary<SettingType, string> settingsDictionary = new Dictionary<SettingType, string>();

            // The default settings hold one entry, GetSourceIP, stored with an empty string value.
            settingsDictionary.Add(SettingType.GetSourceIP, "");
            setting.SetSettings(settingsDictionary);
            return setting;
        }

        private static void AddAdminUser(DatabaseContext context)
        {
            try
            {
                IList<User> initialUsers = new List<User>();

                // Overwrites the shared static field, so the users added here and by AddUsers
                // carry the serialized settings instead of the field's initial text.
                USER_SETTINGS_XML = GetInitialUserSettings();

                // Acts only on an empty Users table. The password value is stored exactly as
                // written in the literal.
                if (context.Users.Count() == 0)
                {
                    // Birthday and creation dates take the local time at seeding, and each user
                    // gets its own new WorkTimeUserTemaplate.
                    initialUsers.Add(new User() { Login = "admin", Password = "hPFrXH1ylwt7zn5K92Pyry==", Role = UserRole.Administrator, UserSettingsXML = USER_SETTINGS_XML, BirthadayDate = DateTime.Now, CreatedDate = DateTime.Now, Gender = GenderType.NoAnswear, WorkTimeTemplate = new WorkTimeUserTemaplate(), FirstName = "admin", LastName = "admin" });
                    context.Users.AddRange(initialUsers);
                }
                context.SaveChanges();
            }
            catch
            {
                // no action for this version
            }
        }

        /// <summary>
        /// Runs only when exactly one user exists, i.e. right after AddAdminUser on a fresh table.
        /// With zero or two or more users nothing is added. Logins already stored are skipped, so
        /// the table keeps one "admin" login.
        /// </summary>
        private static void AddUsers(DatabaseContext context)
        {
            try
            {
                IList<User> initialUsers = new List<User>();

                USER_SETTINGS_XML = GetInitialUserSettings();

                // Example: after AddAdminUser has saved "admin", the count is 1. Six candidates
                // are built, "admin" is filtered out, and five users are added, leaving six in the
                // table.
                if (context.Users.Count() == 1)
                {
                    initialUsers.Add(new User() { Login = "admin", Password = "hPFrXH1ylwt7zn5K92Pyry==", Role = UserRole.Administrator, UserSettingsXML = USER_SETTINGS_XML, BirthadayDate = DateTime.Now, CreatedDate = DateTime.Now, Gender = GenderType.NoAnswear, WorkTimeTemplate = new WorkTimeUserTemaplate(), FirstName = "admin", LastName = "admin" });
                    initialUsers.Add(new User() { Login = "administrator", Password = "Lq1anabE+GzUXNmPcXisMU==", Role = UserRole.Administrator, UserSettingsXML = USER_SETTINGS_XML, BirthadayDate = DateTime.Now, CreatedDate = DateTime.Now, Gender = GenderType.NoAnswear, WorkTimeTemplate = new WorkTimeUserTemaplate(), FirstName = "admin", LastName = "admin" });
                    initialUsers.Add(new User() { Login = "operator", Password = "MvgxCCNoMVa8nl+eTd09tO==", Role = UserRole.Simple, UserSettingsXML = USER_SETTINGS_XML, BirthadayDate = DateTime.Now, CreatedDate = DateTime.Now, Gender = GenderType.NoAnswear, WorkTimeTemplate = new WorkTimeUserTemaplate(), FirstName = "operator", LastName = "operator" });
                    initialUsers.Add(new User() { Login = "service", Password = "0MAVZXd256nqh368n7vJKd==", Role = UserRole.Service, UserSettingsXML = USER_SETTINGS_XML, BirthadayDate = DateTime.Now, CreatedDate = DateTime.Now, Gender = GenderType.NoAnswear, WorkTimeTemplate = new WorkTimeUserTemaplate(), FirstName = "service", LastName = "service" });
                    initialUsers.Add(new User() { Login = "engineer", Password = "qajKlY9uSFAD/B7MLXI4Ew==", Role = UserRole.Advanced, UserSettingsXML = USER_SETTINGS_XML, BirthadayDate = DateTime.Now, CreatedDate = DateTime.Now, Gender = GenderType.NoAnswear, WorkTimeTemplate = new WorkTimeUserTemaplate(), FirstName = "engineer", LastName = "engineer" });
                    initialUsers.Add(new User() { Login = "human", Password = "gTTCcPCRxgeriEGeaDpT5g==", Role = UserRole.Service, UserSettingsXML = USER_SETTINGS_XML, BirthadayDate = DateTime.Now, CreatedDate = DateTime.Now, Gender = GenderType.NoAnswear, WorkTimeTemplate = new WorkTimeUserTemaplate(), FirstName = "human", LastName = "human" });
                    // The Where runs while AddRange enumerates it. Each Any issues its own
                    // database query, which sees only saved rows and not the ones staged in this
                    // call.
                    context.Users.AddRange(initialUsers.Where(user => !context.Users.Any(existing => existing.Login == user.Login)));
                }
                context.SaveChanges();
            }
            catch
            {
                // no action for this version
            }
        }

        /// <summary>
        /// Mutable shared value. AddAdminUser and AddUsers replace it with the output of
        /// GetInitialUserSettings before they use it.
        /// </summary>
        static string USER_SETTINGS_XML = "<?xml version=\"1.0\" encoding=\"utf-8\"?><q1:UserSettings xmlns:q1=\"http://www.cpandl.com\"><q1:FavoriteColor>BlueMotion</q1:FavoriteColor><q1:UserLanguage>en-US</q1:UserLanguage><q1:CurrentUnit>Ampere</q1:CurrentUnit><q1:FlowUnit>Sccm</q1:FlowUnit><q1:PowerUnit>Watt</q1:PowerUnit><q1:PressureUnit>Torr</q1:PressureUnit><q1:TemperatureUnit>DegreeKelvin</q1:TemperatureUnit><q1:TimeUnit>Seconds</q1:TimeUnit><q1:VoltageUnit>Volt</q1:VoltageUnit></q1:UserSettings>";

        private static string GetInitialUserSettings() 
        {

            var userSettings = new UserSettings();

            userSettings.FavoriteColor = "BlueMotion";
            userSettings.UserLanguage = "en-US";


            // Only FavoriteColor and UserLanguage are set; every other UserSettings property keeps
            // its default when the object is serialized to an XML string.
            return StringOperationHelper.SerializeToXmlString(userSettings, true);
        }


        private static void AddDefaultTeam(DatabaseContext context)
        {
            try
            {

                // When no team exists, adds one root team with no parent, marked as an enabled,
                // non-virtual department.
                if (context.Teams.Count() == 0)
                {
                    Team team = new Team();

                    team.Parent = null;
                    team.CreatedDate = DateTime.Now;
                    team.IsDepartment = true;
                    team.IsVirtual= false;
                    team.IsEnabled= true;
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
        /// Instance method that takes the MySQL context, unlike the static helpers. When the table
        /// is empty, it adds a root Document at level 0 and ordinal 0 with a new Binder.
        /// </summary>
        private void AddDefaultDocument(DatabaseMySQLContext context)
        {
            try
            {

                if (context.Documents.Count() == 0)
                {
                    //initial Document node.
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

        private static void AddDefaultWorkTimeTemplate(DatabaseContext context)
        {
            try
            {

                // When no template exists, adds one row. Monday to Friday get WorkTime 480 and
                // Pause 30, and Saturday and Sunday get 0, so the weekly WorkTime sum is 5 × 480 =
                // 2400.
                if (context.WorkTimeTemplates.Count() == 0)
                {
                    WorkTimeTemplate workTimeTemplate = new WorkTimeTemplate()
                    {
                        IsTemplate = true,
                        MondayWorkTime = 480,
                        MondayPause = 30,
                        TuesdayWorkTime = 480,
                        TuesdayPause = 30,
                        WednesdayWorkTime = 480,
                        WednesdayPause = 30,
                        ThursdayWorkTime = 480,
                        ThursdayPause = 30,
                        FridayWorkTime = 480,
                        FridayPause = 30,
                        SaturdayWorkTime = 0,
                        SaturdayPause = 0,
                        SundayWorkTime = 0,
                        SundayPause = 0
                    };

                    context.WorkTimeTemplates.Add(workTimeTemplate);
                }

                context.SaveChanges();

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Runs upgrade scripts when the application version is newer than the database version,
        /// and downgrade scripts when it is older. File names must start with a version before the
        /// first underscore, for example "1.2.0_add_table.sql" parses as 1.2.0. The SQLite
        /// initializer migrates its database through it as well. The application version is
        /// looked up only where a migration folder exists, so a start without one never needs it.
        /// </summary>
        internal static void Migrate(DbContext context, System.Version applicationVersion, System.Version databaseVersion)
        {
            //Migration
            System.Version currentApplicationVersion;
            ApplicationConfiguration applicationConfiguration;
            // Folder paths are relative to the working directory. Without migrations/up/, the
            // whole upgrade branch is skipped.
            if (Directory.Exists("migrations/up/"))
            {
                currentApplicationVersion = DatabaseMigration.GetCurrentDatabaseVersion(applicationVersion);
                // Upgrades run only when the looked-up version is strictly newer. With equal
                // versions, neither this branch nor the downgrade branch runs a script.
                if (currentApplicationVersion > databaseVersion)
                {
                    applicationConfiguration = StringOperationHelper.DeserializeFromXmlFile<ApplicationConfiguration>(APPLICATION_CONFIGURATION_PATH);
                    // Clearing the downgrade record lets downgrade scripts run again on a later
                    // downgrade.
                    applicationConfiguration.MigartionsDown.Clear();

                    // Files run in ascending order of the version in their names.
                    foreach (string migrationFile in Directory.GetFiles("migrations/up/", "*.sql").OrderBy(file => GetMigrationVersion(file)))
                    {
                        
                        System.Version migrationVersion;

                        // The part of the name before the first underscore has to parse.
                        // "1.1_b.sql" gives 1.1, while "1.1.sql" has no underscore, so the whole
                        // name fails to parse and the file is skipped.
                        if (!System.Version.TryParse(System.IO.Path.GetFileName(migrationFile).Split('_').First(), out migrationVersion))
                        {
                            continue;
                        }

                        // The window is databaseVersion < file version ≤ application version.
                        // Example: with database 1.0, application 1.2 and files 1.0_a, 1.1_b,
                        // 1.2_c, 1.3_d, 1.3_d is too new and 1.0_a is already applied, so 1.1_b
                        // and then 1.2_c run.
                        if (migrationVersion > currentApplicationVersion)
                        {
                            continue;
                        }
                        // System.Version ranks a version with fewer parts lower, so a file 1.2.0_x
                        // counts as newer than database version 1.2 and passes this check.
                        if (migrationVersion <= databaseVersion)
                        {
                            continue;
                        }
                        // Entries are the relative paths returned by GetFiles, such as
                        // "migrations/up/1.1_b.sql", so a renamed or moved file counts as new.
                        if(applicationConfiguration.MigartionsUp.Contains(migrationFile))
                        {
                            continue;
                        }
                        // The path is added before the script executes, but the file is written
                        // only after the script succeeds, so a failed script stays unrecorded on
                        // disk.
                        applicationConfiguration.MigartionsUp.Add(migrationFile);
                        var script = File.ReadAllText(migrationFile);
                        ExecuteSqlCommand(context, script, migrationFile);
                        // Saving after each script keeps the record current if a later script
                        // throws. CurrentDatabaseVersion is set to the application version on
                        // every save.
                        SaveApplicationConfiguration(currentApplicationVersion, applicationConfiguration);
                    }
                }
            }

            if (Directory.Exists("migrations/down/"))
            {
                currentApplicationVersion = DatabaseMigration.GetCurrentDatabaseVersion(applicationVersion);
                // Downgrade mirrors the upgrade branch, with the window application version ≤ file
                // version < databaseVersion, and applies files newest first.
                if (currentApplicationVersion < databaseVersion)
                {
                    applicationConfiguration = StringOperationHelper.DeserializeFromXmlFile<ApplicationConfiguration>(APPLICATION_CONFIGURATION_PATH);
                    // Clears the upgrade record so those upgrade scripts can run again after this
                    // downgrade.
                    applicationConfiguration.MigartionsUp.Clear();
                    foreach (string migrationFile in Directory.GetFiles("migrations/down/", "*.sql").OrderByDescending(file => GetMigrationVersion(file)))
                    {

                        System.Version migrationVersion;

                        if (!System.Version.TryParse(System.IO.Path.GetFileName(migrationFile).Split('_').First(), out migrationVersion))
                        {
                            continue;
                        }

                        // Example: with database 1.2, application 1.0 and files 1.0_x, 1.1_y,
                        // 1.2_z, the upper bound excludes 1.2_z, so 1.1_y runs and then 1.0_x.
                        if (migrationVersion < currentApplicationVersion)
                        {
                            continue;
                        }
                        if (migrationVersion >= databaseVersion)
                        {
                            continue;
                        }
                        if (applicationConfiguration.MigartionsDown.Contains(migrationFile))
                        {
                            continue;
                        }
                        applicationConfiguration.MigartionsDown.Add(migrationFile);
                        var script = File.ReadAllText(migrationFile);
                        ExecuteSqlCommand(context, script, migrationFile);
                        SaveApplicationConfiguration(currentApplicationVersion, applicationConfiguration);
                    }
                }
            }
        }

        private static System.Version GetMigrationVersion(string migrationFile)
        {
            System.Version migrationVersion;
            // Used only as a sort key. Names that do not parse map to 0.0 and sort first, and the
            // loop's own parse then skips them.
            return System.Version.TryParse(System.IO.Path.GetFileName(migrationFile).Split('_').First(), out migrationVersion) ? migrationVersion : new System.Version();
        }

        private static void SaveApplicationConfiguration(System.Version properDatabaseVersion, ApplicationConfiguration applicationConfiguration)
        {
            applicationConfiguration.CurrentDatabaseVersion = properDatabaseVersion.ToString();
            // Rewrites the whole Configuration.xml with the updated version string and both
            // migration lists.
            StringOperationHelper.SerializeToXmlFile<ApplicationConfiguration>(applicationConfiguration, APPLICATION_CONFIGURATION_PATH);
        }

        private static void ExecuteSqlCommand(DbContext context, string migrationScript, string migrationFile)
        {
            try
            {
                // Runs the whole file as one command.
                context.Database.ExecuteSqlCommand(migrationScript);
            }
            catch (Exception exception)
            {
                string error = "Migration for the /" + migrationFile + "/ could not be executed. Exception: /" + exception.Message + "/";
                // The new exception's message names the file and the original error. Migrate does
                // not catch it, so the remaining scripts are not run.
                throw new Exception(error);
            }
        }


    }
}
