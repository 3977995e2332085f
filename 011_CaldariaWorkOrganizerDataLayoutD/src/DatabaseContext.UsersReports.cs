using MySql.Data.EntityFramework;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database;
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
namespace Caldaria.WorkOrganizer.DataLayout.DatabaseMySQL
{
    /// <summary>
    /// Stellt eine Datenbankinstanz bereit, die mit einer Datenbank kommunizieren kann.
    /// </summary>
    /// <seealso cref="DbContext" />
    /// <seealso cref="IDatabaseClient" />
    internal partial class DatabaseContext : DbContext
    {
        #region Public-Members

        #region User

        /// <summary>
        /// Fügt dem PresenceTimeBooking ein datum und eine aktive uhrzeit hinzu, was bedeutet, dass der Client geöffnet ist.
        /// Es wird noch geprüft ob ein neuer Eintag erstellt werden soll oder die letzt aktive uhrzeit aktualisiert werden soll.
        /// </summary>
        /// <param name="userID">The user identifier.</param>
        /// <param name="dateTimeToday">Datum an dem man das PresenceTimeBooking vergleicht und ggf. ändern will und dau passend hinzugefügt oder akutalsiert.</param>
        /// <returns></returns>
        public async Task<bool> AddOrUpdatePresenceTimeBookingCurrentDateToday(long userID, DateTime dateTimeToday)
        {
            try
            {
                // The lookup and the insert run under the same lock, so two calls inside this
                // context cannot both see no booking for the day and add two rows for one user and
                // date.
                lock (_locker)
                {
                    //Check if user was already present today.
                    var presenceTime =
                        PresenceTimeBookings.FirstOrDefault(ptb => ptb.DateToday.CompareTo(dateTimeToday.Date) == 0 && ptb.UserId == userID);
                    if (presenceTime != null)
                    {
                        // A booking found for today whose first active time lies on another date
                        // keeps the old start. So the first active time restarts at now and
                        // presence is evaluated again for the booking date.
                        if(presenceTime.FirstActiveDateTime.Date.CompareTo(dateTimeToday.Date) != 0)
                        {
                            presenceTime.FirstActiveDateTime = DateTime.Now;
                            // The booking date is used here, not the passed date, which has the
                            // same date part.
                            presenceTime.WasPresent = WasUserPresent(presenceTime.DateToday, userID);
                        }
                        presenceTime.LastActiveDateTime = DateTime.Now;
                        // The counter goes up by one per call, so it counts minutes only when the
                        // caller calls once a minute. For example, a client that calls every
                        // minute from 08:00 to 08:30 leaves 31 here, since the first call creates
                        // the booking with 1.
                        presenceTime.ActiveTimeInMinutes++;
                    }

                    // If the user was not yet present today add a new PresenceTimeBooking.
                    else
                    {
                        // The first and last active times both take the current clock, while the
                        // booking date comes from the passed value.
                        var newPresenceTimeBooking = new PresenceTimeBooking()
                        {
                            FirstActiveDateTime = DateTime.Now,
                            LastActiveDateTime = DateTime.Now,
                            DateToday = dateTimeToday.Date,
                            WasPresent = WasUserPresent(dateTimeToday.Date, userID),
                            ActiveTimeInMinutes = 1,
                            UserId = userID,
                            IsFreeDay = IsFreeDay(dateTimeToday.Date, userID)
                        };
                        // A free day is either a holiday or a weekday with zero planned work time.
                        // In both cases presence starts as false, and the type is set to FreeDay
                        // instead of Neutral.
                        if(newPresenceTimeBooking.IsFreeDay)
                        {
                            newPresenceTimeBooking.PresenceType = PresenceType.FreeDay;
                        }
                        else
                        {
                            newPresenceTimeBooking.PresenceType = PresenceType.Neutral;
                        }
                        PresenceTimeBookings.Add(newPresenceTimeBooking);
                    }
                }
                // Changes are written after the lock is released. Any exception, whether from the
                // query, the helpers or the save, ends in false rather than reaching the caller.
                SaveChanges();
                return true;
            }
            catch (Exception)
            {
                // All failures are reported only as false. The exception itself is discarded.
                return false;
            }
        }

        /// <summary>
        /// Wases user was present or not.If he was on a free day or ho has no even working , update his presence state.
        /// </summary>
        /// <param name="bookingDate">The bookking date.</param>
        /// <returns></returns>
        private bool WasUserPresent(DateTime bookingDate, long userID)
        {
            // The lock is re-entrant for the same thread, so taking it again inside the caller's
            // lock does not deadlock.
            lock (_locker)
            {
                // Presence is the exact opposite of IsFreeDay. Both check holidays and zero work
                // time for the same date and user.
                if (IsHoliday(bookingDate, userID) || IsNoWorkTime(bookingDate, userID))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Determines whether the specified booking date is free day.
        /// </summary>
        /// <param name="bookingDate">The booking date.</param>
        /// <param name="userID">The user identifier.</param>
        /// <returns>
        ///   <c>true</c> if the specified booking date is free day; otherwise, <c>false</c>.
        /// </returns>
        private bool IsFreeDay(DateTime bookingDate, long userID)
        {
            lock (_locker)
            {
                // Both conditions are checked against the same user. A holiday takes precedence
                // simply by being checked first.
                if (IsHoliday(bookingDate, userID) || IsNoWorkTime(bookingDate, userID))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Determines whether user has no work time.
        /// </summary>
        /// <param name="bookingDate">The booking date.</param>
        /// <param name="userID">The user identifier.</param>
        /// <returns>
        ///   <c>true</c> if [is no work time] [the specified booking date]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsNoWorkTime(DateTime bookingDate, long userID)
        {
            lock (_locker)
            {
                // The user lookup runs synchronously, blocking on the task while the lock is held.
                // A user that cannot be found counts as having work time, so the method returns
                // false.
                var user = GetUserAsync(userID).Result;
                if (user == null) return false;

                // Only a weekday whose planned work time is exactly zero counts as no work time.
                // Any other value, including a negative one, counts as a working day.
                switch (bookingDate.DayOfWeek)
                {
                    case DayOfWeek.Monday:
                        if (user.WorkTimeTemplate.MondayWorkTime == 0)
                        {
                            return true;
                        }
                        break;
                    case DayOfWeek.Tuesday:
                        if (user.WorkTimeTemplate.TuesdayWorkTime == 0)
                        {
                            return true;
                        }
                        break;
                    case DayOfWeek.Wednesday:
                        if (user?.WorkTimeTemplate?.WednesdayWorkTime == 0)
                        {
                            return true;
                        }
                        break;
                    case DayOfWeek.Thursday:
                        if (user.WorkTimeTemplate.ThursdayWorkTime == 0)
                        {
                            return true;
                        }
                        break;
                    case DayOfWeek.Friday:
                        if (user?.WorkTimeTemplate?.FridayWorkTime == 0)
                        {
                            return true;
                        }
                        break;
                    case DayOfWeek.Saturday:
                        if (user.WorkTimeTemplate.SaturdayWorkTime == 0)
                        {
                            return true;
                        }
                        break;
                    case DayOfWeek.Sunday:
                        if (user?.WorkTimeTemplate.SundayWorkTime == 0)
                        {
                            return true;
                        }
                        break;
                    default:
                        break;
                }

                return false;
            }
        }

        /// <summary>
        /// Determines whether [is holy day] [the specified booking date].
        /// </summary>
        /// <param name="bookingDate">The booking date.</param>
        /// <param name="userId">The user unique identifier.</param>
        /// <returns>
        ///   <c>true</c> if [is holy day] [the specified booking date]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsHoliday(DateTime bookingDate, long userId)
        {
            lock (_locker)
            {
                // The user's free day collection is read from this entity, so it reflects what is
                // loaded or lazily loaded for it.
                var user = Users.Where(x => x.ID == userId).FirstOrDefault();

                if (user != null && user.UserFreeDays != null && user.UserFreeDays.Count > 0)
                {
                    // A user with personal free days is checked only against those days, never
                    // against the general list. The result replaces the shared field, so the next
                    // call that uses the shared list sees this user's days until it is set again.
                    _freeDays = GetFreeDays(user.UserFreeDays);
                }
                else
                {
                    // The general free day list is fetched from the database only when the cached
                    // template exists but is empty. Otherwise the cached template is reused
                    // without a query.
                    if (_freeDaysTemplate?.Count == 0)
                    {
                        _freeDays = GetFreeDaysAsync().Result;
                        // The fetched list is kept as the template, so later calls for users
                        // without personal free days reuse it.
                        _freeDaysTemplate = _freeDays;
                    }
                    else
                    {
                        // The cached template is used as it is, with no database query.
                        _freeDays = _freeDaysTemplate;
                    }
                }

                // The free day entries are matched on the date part only, so an entry stored with
                // a time still counts for the whole day.
                var freeDay = _freeDays.Where(ptb => ptb.FreeDayDate.Date.CompareTo(bookingDate.Date) == 0).FirstOrDefault();
                if (freeDay != null)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets the free days from the users selected free day list.
        /// </summary>
        /// <param name="userFreeDays">The user free days.</param>
        /// <returns></returns>
        private IList<FreeDay> GetFreeDays(ICollection<UserFreeDay> userFreeDays)
        {
            // This builds new FreeDay objects from the user's entries, copying the description,
            // date and ID. They are not attached to the context, so nothing here adds FreeDay rows
            // on save.
            var list = new List<FreeDay>();
            foreach (var userFreeDay in userFreeDays)
            {
                var freeDay = new FreeDay()
                {
                    Description = userFreeDay.Description,
                    FreeDayDate = userFreeDay.FreeDayDate,
                    ID = userFreeDay.ID
                };
                list.Add(freeDay);
            }

            return list;
        }

        /// <summary>
        /// Adds a new user to the database.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <returns>
        /// true, if the function succeeds, else false.
        /// </returns>
        public bool AddUser(User user)
        {
            // There is no catch here, so a failed save throws. True is returned only after a
            // successful save.
            Users.Add(user);
            SaveChanges();
            return true;
        }

        /// <summary>
        /// Deletes the user.
        /// </summary>
        /// <param name="userId">The user unique identifier.</param>
        /// <returns></returns>
        public bool DeleteUser(long userId)
        {
            // The lookup blocks through Result. An unknown ID passes null to Remove, which throws
            // to the caller.
            var user = GetUserAsync(userId).Result;
            Users.Remove(user);
            SaveChanges();
            return true;
        }

        /// <summary>
        /// Updates the user asynchronous.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <returns></returns>
        public async Task<bool> UpdateUserAsync(User user)
        {
            try
            {
                var currentUser = Users
                    .FirstOrDefault(u => u.ID == user.ID);
                if (currentUser != null)
                {
                    Entry(currentUser).CurrentValues.SetValues(user);
                }
                else
                {
                    return false;
                }
                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Updates the user.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <returns></returns>
        public bool UpdateUser(User user)
        {
            try
            {
                var id = user.ID;
                var currentUser = Users
                    .FirstOrDefault(u => u.ID == user.ID);
                Entry(currentUser).CurrentValues.SetValues(user);
                currentUser.ID = id;
                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the user asynchronous.
        /// </summary>
        /// <param name="userId">The user unique identifier.</param>
        /// <param name="reload">Load from database if true, load from context if false. Default is false.</param>
        /// <returns></returns>
        public async Task<User> GetUserAsync(long? userId, bool reload = false)
        {
            // A null userId fails at the cast to long instead of returning null. Without reload,
            // the entity may come from what the context already tracks.
            var user = Users
                .FirstOrDefault(u => u.ID == (long)userId);

            if (reload)
            {
                // Reload on a user that was not found passes null to Entry, which throws. Reload
                // discards any unsaved changes on this entity.
                Entry(user).Reload();
            }

            return user;
        }

        /// <summary>
        /// Gets the user.
        /// </summary>
        /// <param name="userId">The user unique identifier.</param>
        /// <returns></returns>
        public User GetUser(long? userId)
        {
            // A null userId throws at the cast. A missing user returns null.
            var users = Users
                .FirstOrDefault(u => u.ID == (long)userId);

            return users;
        }

        /// <summary>
        /// Gets the users asynchronous.
        /// </summary>
        /// <param name="reload">Load from database if true, load from context if false. Default is false.</param>
        /// <returns></returns>
        public async Task<IList<User>> GetUsersAsync(bool reload = false)
        {
            var users = Users
                .ToList();
            if (reload)
            {
                // Every loaded user is reloaded separately, which means one database round trip
                // per user.
                foreach (var user in users)
                {
                    Entry(user).Reload();
                }
            }

            return users;
        }

        /// <summary>
        /// Gets the users.
        /// </summary>
        /// <returns></returns>
        public IList<User> GetUsers()
        {
            // All users are loaded into memory on every call.
            return Users
                .ToList();
        }

        /// <summary>
        /// Sets the user settings asynchronous.
        /// </summary>
        /// <param name="userId">The user unique identifier.</param>
        /// <param name="userSettings">The user settings.</param>
        /// <returns></returns>
        public bool SetUserSettings(long userId, UserSettings userSettings)
        {
            try
            {
                var user = Users
                    .FirstOrDefault(u => u.ID == userId);

                // A user that is not found is skipped silently, and the method still saves and
                // returns true. The settings are stored as an XML string in a single column.
                if (user != null)
                    user.UserSettingsXML = StringOperationHelper.SerializeToXmlString(userSettings, true);
                SaveChanges();
                return true;
            }
            catch (Exception)
            {
                // Save errors are swallowed and returned as false.
                return false;
            }
        }
        #endregion

        #region Permissions

        /// <summary>
        /// Gets the current database version.
        /// </summary>
        /// <value>
        /// The current database version.
        /// </value>
        public Version CurrentDatabaseVersion
        {
            get
            {
                // The version comes from the migration helper for the application version given to
                // this context. It is not a value stored on this context.
                return DatabaseMigration.GetCurrentDatabaseVersion(_applicationVersion);
            }
        }

        /// <summary>
        /// Gets the permissions.
        /// </summary>
        /// <returns></returns>
        public IList<Permission> GetPermissions()
        {
            // Every permission row is returned.
            return Permissions.ToList();
        }

        /// <summary>
        /// Set user permissions settings.
        /// </summary>
        /// <param name="permissionId">The permission identifier.</param>
        /// <param name="permissionSettings">The permission settings.</param>
        /// <returns>
        /// Return true when the operation was successfully or false when not.
        /// </returns>
        public bool SetPermission(long permissionId, Dictionary<UserRole, Dictionary<UserPermission, bool>> permissionSettings)
        {
            try
            {
                var currentPermission = Permissions
                    .FirstOrDefault(p => p.ID == permissionId);
                // An unknown permission ID leaves currentPermission null. The resulting exception
                // is caught below and reported as false.
                currentPermission.SetPermissionSettings(permissionSettings);
                SaveChanges();
                return true;
            }
            catch (Exception)
            {
                // The exception is discarded, and only false reaches the caller.
                return false;
            }
        }
        #endregion

        #region Settings

        /// <summary>
        /// Adds a new <see cref="Setting"/> to the database.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <returns></returns>
        public bool AddSetting(Setting setting)
        {
            // True is returned only when SaveChanges succeeds. Otherwise the exception propagates.
            Settings.Add(setting);
            SaveChanges();
            return true;
        }
        /// <summary>
        /// Gets a list of <see cref="Setting"/>s from the database.
        /// </summary>
        /// <returns></returns>
        public IList<Setting> GetSettings()
        {
            // Every setting row is read into memory.
            return Settings.ToList();
        }

        /// <summary>
        /// Set user settings.
        /// </summary>
        /// <param name="settingId">The setting identifier.</param>
        /// <param name="settings">The settings.</param>
        /// <returns></returns>
        public bool UpdateSetting(long settingId, Dictionary<SettingType, string> settings)
        {
            try
            {
                var currentSetting = Settings
                    .FirstOrDefault(p => p.ID == settingId);
                // An unknown setting ID throws here, and the exception turns into a false result
                // below.
                currentSetting.SetSettings(settings);
                SaveChanges();
                return true;
            }
            catch (Exception)
            {
                // Any failure, including a failed save, becomes false.
                return false;
            }
        }

        /// <summary>
        /// Updates the <see cref="Setting"/> in the database.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <returns></returns>
        public bool UpdateSetting(Setting setting)
        {
            try
            {
                var id = setting.ID;
                var currentSetting = Settings
                    .FirstOrDefault(u => u.ID == setting.ID);
                Entry(currentSetting).CurrentValues.SetValues(setting);
                currentSetting.ID = id;
                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion   

        #region Alarm
        /// <summary>
        /// Adds the <see cref="Alarm"/> asynchronous.
        /// </summary>
        /// <param name="alarm">The alarm.</param>
        /// <returns></returns>
        public async Task<long> AddAlarmAsync(Alarm alarm)
        {
            Alarms.Add(alarm);
            SaveChanges();
            // The ID is read after SaveChanges, because the database assigns it on insert.
            return alarm.ID;
        }

        /// <summary>
        /// Deletes the <see cref="Alarm"/>.
        /// </summary>
        /// <param name="alarmId">The alarm identifier.</param>
        /// <returns></returns>
        public bool DeleteAlarm(long alarmId)
        {
            var alarm = GetAlarm(alarmId);
            // If the alarm is not found, null is passed to Remove. That call throws, and nothing
            // here catches it.
            Alarms.Remove(alarm);
            SaveChanges();
            return true;
        }

        /// <summary>
        /// Gets the <see cref="Alarm"/>.
        /// </summary>
        /// <param name="alarmId">The alarm identifier.</param>
        /// <returns></returns>
        public Alarm GetAlarm(long? alarmId)
        {
            // A null alarmId fails at the cast, and an unknown ID returns null.
            return Alarms
                .FirstOrDefault(user => user.ID == (long)alarmId);
        }

        /// <summary>
        /// Gets the alarms asynchronous.
        /// </summary>
        /// <param name="reload">Load from database if true, load from context if false. Default is false.</param>
        /// <returns></returns>
        public async Task<IList<Alarm>> GetAlarmsAsync(bool reload = false)
        {
            // Without reload, entities already tracked by the context keep their in-memory values.
            var alarms = Alarms
                .ToList();
            if (reload)
            {
                // Each alarm is reloaded with its own query, and any unsaved changes to it are
                // discarded.
                foreach (var alarm in alarms)
                {
                    Entry(alarm).Reload();
                }
            }

            return alarms;
        }
        #endregion

        #region Team

        /// <summary>
        /// Adds the <see cref="Team"/>.
        /// </summary>
        /// <param name="team">The team.</param>
        /// <returns></returns>
        public long AddTeam(Team team)
        {
            Teams.Add(team);
            SaveChanges();
            // The ID is available here only because SaveChanges ran first and stored the generated
            // key.
            return team.ID;
        }

        /// <summary>
        /// Deletes the <see cref="Team"/>.
        /// </summary>
        /// <param name="teamId">The <see cref="Team"/> identifier.</param>
        /// <returns></returns>
        public bool DeleteTeam(long teamId)
        {
            // Remove receives null for an unknown team ID. The exception reaches the caller, since
            // there is no catch here.
            var team = GetTeam(teamId);
            Teams.Remove(team);
            SaveChanges();
            return true;
        }

        /// <summary>
        /// Gets the <see cref="Team"/>.
        /// </summary>
        /// <param name="teamId">The <see cref="Team"/> identifier.</param>
        /// <returns></returns>
        public Team GetTeam(long? teamId)
        {
            // A null teamId throws at the cast to long.
            return Teams
                .FirstOrDefault(u => u.ID == (long)teamId);
        }

        /// <summary>
        /// Gets the teams.
        /// </summary>
        /// <returns></returns>
        public IList<Team> GetTeams()
        {
            // Every team row is loaded. The list is empty when there are none.
            return Teams
                .ToList();
        }

        /// <summary>
        /// Updates the <see cref="Team"/>.
        /// </summary>
        /// <param name="team">The <see cref="Team"/>.</param>
        /// <returns></returns>
        public bool UpdateTeam(Team team)
        {
            try
            {
                var id = team.ID;
                var currentTeam = Teams
                    .FirstOrDefault(u => u.ID == team.ID);
                Entry(currentTeam).CurrentValues.SetValues(team);
                currentTeam.ID = id;
                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region Costtrager

        /// <summary>
        /// Adds the costtrager asynchronous.
        /// </summary>
        /// <param name="costtrager">The costtrager.</param>
        /// <returns></returns>
        public async Task<long> AddCosttragerAsync(Costtrager costtrager)
        {
            Costtragers.Add(costtrager);
            SaveChanges();
            // The generated key is filled in by SaveChanges, so the ID must be read after it.
            return costtrager.ID;
        }

        /// <summary>
        /// Deletes the costtrager asynchronous.
        /// </summary>
        /// <param name="costtragerId">The costtrager identifier.</param>
        /// <returns></returns>
        public async Task<bool> DeleteCosttragerAsync(long costtragerId)
        {
            // The lookup is awaited synchronously through Result. An unknown ID leads to
            // Remove(null), which throws to the caller.
            var costtrager = GetCosttragerAsync(costtragerId).Result;
            Costtragers.Remove(costtrager);
            SaveChanges();
            return true;
        }

        /// <summary>
        /// Gets the costtrager asynchronous.
        /// </summary>
        /// <param name="costtragerId">The costtrager identifier.</param>
        /// <returns></returns>
        public async Task<Costtrager> GetCosttragerAsync(long costtragerId)
        {
            // An unknown ID returns null rather than throwing.
            return Costtragers
                .FirstOrDefault(u => u.ID == costtragerId);
        }

        /// <summary>
        /// Gets the costtragers asynchronous.
        /// </summary>
        /// <returns></returns>
        public async Task<IList<Costtrager>> GetCosttragersAsync()
        {
            // The full table is loaded, and an empty table gives an empty list.
            var costtragers = Costtragers
                .ToList();

            return costtragers;
        }

        /// <summary>
        /// Updates the costtrager.
        /// </summary>
        /// <param name="costtrager">The costtrager.</param>
        /// <returns></returns>
        public async Task<bool> UpdateCosttragerAsync(Costtrager costtrager)
        {
            try
            {
                var currentCosttrager = Costtragers
                    .FirstOrDefault(u => u.ID == costtrager.ID);
                if (currentCosttrager != null)
                {
                    Entry(currentCosttrager).CurrentValues.SetValues(costtrager);
                }
                else
                {
                    return false;
                }
                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region MonthReport
        /// <summary>
        /// Adds the month report asynchronous.
        /// </summary>
        /// <param name="monthReport">The month report.</param>
        /// <returns></returns>
        public async Task<long> AddMonthReportAsync(MonthReport monthReport)
        {
            MonthReports.Add(monthReport);
            SaveChanges();
            // The returned ID is the one the database generated on insert during SaveChanges.
            return monthReport.ID;
        }

        /// <summary>
        /// Deletes the month report asynchronous.
        /// </summary>
        /// <param name="monthReportId">The month report identifier.</param>
        /// <returns></returns>
        public async Task<bool> DeleteMonthReportAsync(long monthReportId)
        {
            // Result blocks on the lookup. A report that is not found makes Remove throw, and this
            // method has no catch.
            var monthReport = GetMonthReportAsync(monthReportId).Result;
            MonthReports.Remove(monthReport);
            SaveChanges();
            return true;
        }

        /// <summary>
        /// Gets the month report asynchronous.
        /// </summary>
        /// <param name="monthReportId">The month report identifier.</param>
        /// <returns></returns>
        public async Task<MonthReport> GetMonthReportAsync(long monthReportId)
        {
            // A missing report gives null to the caller.
            return MonthReports
                .FirstOrDefault(u => u.ID == monthReportId);
        }

        /// <summary>
        /// Gets the month reports asynchronous.
        /// </summary>
        /// <returns></returns>
        public async Task<IList<MonthReport>> GetMonthReportsAsync()
        {
            // All month reports are read, without any filter by user or month.
            var monthReports = MonthReports
                .ToList();

            return monthReports;
        }

        /// <summary>
        /// Updates the month report.
        /// </summary>
        /// <param name="monthReport">The month report.</param>
        /// <returns></returns>
        public async Task<bool> UpdateMonthReportAsync(MonthReport monthReport)
        {
            try
            {
                var currentMonthReport = MonthReports
                    .FirstOrDefault(u => u.ID == monthReport.ID);
                if (currentMonthReport != null)
                {
                    Entry(currentMonthReport).CurrentValues.SetValues(monthReport);
                }
                else
                {
                    return false;
                }
                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region UserFreeDay
        /// <summary>
        /// Adds the user free day asynchronous.
        /// </summary>
        /// <param name="userFreeDay">The user free day.</param>
        /// <returns></returns>
        public async Task<long> AddUserFreeDayAsync(UserFreeDay userFreeDay)
        {
            UserFreeDays.Add(userFreeDay);
            SaveChanges();
            // The ID is read after the insert, because it is set only when SaveChanges stores the
            // row.
            return userFreeDay.ID;
        }

        /// <summary>
        /// Deletes the user free day asynchronous.
        /// </summary>
        /// <param name="userFreeDayId">The user free day identifier.</param>
        /// <returns></returns>
        public async Task<bool> DeleteUserFreeDayAsync(long userFreeDayId)
        {
            // An unknown free day ID gives null to Remove, and the exception is not caught here.
            var userFreeDay = GetUserFreeDayAsync(userFreeDayId).Result;
            UserFreeDays.Remove(userFreeDay);
            SaveChanges();
            return true;
        }

        /// <summary>
        /// Gets the user free day asynchronous.
        /// </summary>
        /// <param name="userFreeDayId">The user free day identifier.</param>
        /// <returns></returns>
        public async Task<UserFreeDay> GetUserFreeDayAsync(long userFreeDayId)
        {
            // Returns null when no free day has the given ID.
            return UserFreeDays
                .FirstOrDefault(u => u.ID == userFreeDayId);
        }

        /// <summary>
        /// Gets the user free days asynchronous.
        /// </summary>
        /// <returns></returns>
        public async Task<IList<UserFreeDay>> GetUserFreeDaysAsync()
        {
            // All users' free days are returned together, not filtered by user.
            var userFreeDays = UserFreeDays
                .ToList();

            return userFreeDays;
        }

        /// <summary>
        /// Updates the user free day.
        /// </summary>
        /// <param name="userFreeDay">The user free day.</param>
        /// <returns></returns>
        public async Task<bool> UpdateUserFreeDayAsync(UserFreeDay userFreeDay)
        {
            try
            {
                var currentUserFreeDay = UserFreeDays
                    .FirstOrDefault(u => u.ID == userFreeDay.ID);
                if (currentUserFreeDay != null)
                {
                    Entry(currentUserFreeDay).CurrentValues.SetValues(userFreeDay);
                }
                else
                {
                    return false;
                }
                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region YeadReport
        /// <summary>
        /// Adds the user year report asynchronous.
        /// </summary>
        /// <param name="yearReport">The year report.</param>
        /// <returns></returns>
        public async Task<long> AddUserYearReportAsync(YearReport yearReport)
        {
            YearReports.Add(yearReport);
            SaveChanges();
            // The key of the new report is known only after SaveChanges has written the row.
            return yearReport.ID;
        }

        /// <summary>
        /// Deletes the user year report day asynchronous.
        /// </summary>
        /// <param name="userYearReportId">The user year reportd.</param>
        /// <returns></returns>
        public async Task<bool> DeleteUserYearReportAsync(long userYearReportId)
        {
            // The lookup blocks through Result. Any exception from it or from Remove and
            // SaveChanges goes to the caller.
            var userYearReport = GetUserYearReportAsync(userYearReportId).Result;
            YearReports.Remove(userYearReport);
            SaveChanges();
            return true;
        }
        #endregion

        #endregion
    }
}
