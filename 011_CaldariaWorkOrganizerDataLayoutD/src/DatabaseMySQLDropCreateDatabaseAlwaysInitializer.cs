/*
 * Recreates the MySQL database from scratch on each initialization through the
 * DropCreateDatabaseAlways base, then seeds five users in Seed. AddUsers is static and takes the
 * shared DatabaseContext type, so it can be called with another context too. It only stages the
 * rows, and they are written when the context is saved.
 */
using MySql.Data.EntityFramework;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using System.Data.Entity;
using System.Collections.Generic;

namespace Caldaria.WorkOrganizer.DataLayout.DatabaseMySQL
{
  internal sealed class DatabaseMySQLDropCreateDatabaseAlwaysInitializer : DropCreateDatabaseAlways<DatabaseMySQLContext>, IDatabaseInitializer<DatabaseMySQLContext>
  {
    /// <summary>
    /// The settings text is given unchanged to every user seeded here; nothing in this class
    /// replaces it.
    /// </summary>
    static string USER_SETTINGS_XML = "<?xml version=\"1.0\" encoding=\"utf-8\"?><q1:UserSettings xmlns:q1=\"http://www.cpandl.com\"><q1:FavoriteColor>BlueMotion</q1:FavoriteColor><q1:UserLanguage>en-US</q1:UserLanguage><q1:CurrentUnit>Ampere</q1:CurrentUnit><q1:FlowUnit>Sccm</q1:FlowUnit><q1:PowerUnit>Watt</q1:PowerUnit><q1:PressureUnit>Torr</q1:PressureUnit><q1:TemperatureUnit>DegreeKelvin</q1:TemperatureUnit><q1:TimeUnit>Seconds</q1:TimeUnit><q1:VoltageUnit>Volt</q1:VoltageUnit></q1:UserSettings>";

    public DatabaseMySQLDropCreateDatabaseAlwaysInitializer(DbModelBuilder modelBuilder)
    {
    }

    void IDatabaseInitializer<DatabaseMySQLContext>.InitializeDatabase(DatabaseMySQLContext context)
    {
      base.InitializeDatabase(context);
    }

    protected override void Seed(DatabaseMySQLContext context)
    {
      AddUsers(context);

      base.Seed(context);
    }

    /// <summary>
    /// The users do not depend on the database: the SQLite initializer adds them too.
    /// </summary>
    internal static void AddUsers(DatabaseContext context)
    {
      IList<User> initialUsers = new List<User>();

      // Each password equals its login. Only Login, Password, Role and settings are set, so names,
      // dates and work-time template keep their defaults.
      initialUsers.Add(new User() { Login = "administrator", Password = "administrator", Role = UserRole.Administrator, UserSettingsXML = USER_SETTINGS_XML });
      initialUsers.Add(new User() { Login = "operator", Password = "operator", Role = UserRole.Simple, UserSettingsXML = USER_SETTINGS_XML });
      initialUsers.Add(new User() { Login = "service", Password = "service", Role = UserRole.Service, UserSettingsXML = USER_SETTINGS_XML });
      initialUsers.Add(new User() { Login = "engineer", Password = "engineer", Role = UserRole.Advanced, UserSettingsXML = USER_SETTINGS_XML });
      initialUsers.Add(new User() { Login = "professional", Password = "professional", Role = UserRole.Proffesional, UserSettingsXML = USER_SETTINGS_XML });

      // There is no SaveChanges and no existence check here. Calling this on a table that already
      // holds these logins stages them again.
      context.Users.AddRange(initialUsers);
    }
  }
}
