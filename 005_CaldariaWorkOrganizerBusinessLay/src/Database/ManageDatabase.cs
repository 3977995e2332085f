/*
 * Routes the business layer's database requests to one IDatabaseClient, chosen at construction
 * from the configured connection type: SQLite, MySQL or MsSQL. Each type has its own injected
 * factory, and all three build from one DatabaseConfiguration. Nearly every member forwards its
 * arguments to that client and returns its result unchanged. The members that add logic encrypt
 * the password before Login, stamp CreatedDate on new users, rebuild the client when GetSettings
 * asks for a new context, and turn plugin user and team descriptions into model objects, with a
 * licence user limit and id lookups through the same client. The client field is the only mutable
 * shared state: GetSettings can replace it, later calls use the replacement, and disposing this
 * object disposes whichever client is current.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.Common;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;

namespace Caldaria.WorkOrganizer.BusinessLayout.Database
{
    /// <summary>
    /// One object serves five interfaces, so callers holding any of these views reach the same
    /// client and see its replacement by GetSettings. BaseClass declares the
    /// DisposeUnmanagedResources hook that is overridden further down.
    /// </summary>
    internal class ManageDatabase : BaseClass, IManageDatabase, IManageSimpleDatabase, IManageDatabaseAlarmContext, IManageDatabaseMeetingContext
    {
        /// <summary>
        /// Left writable because GetSettings(true) swaps in a new client. Every forwarding member
        /// reads this field at the moment it is called, so after a swap all of them work on the new
        /// client.
        /// </summary>
        private IDatabaseClient _databaseClient;
        /// <summary>
        /// Stored only when the configured type is SQLite and null otherwise. GetSettings invokes
        /// it only under the same SQLite check.
        /// </summary>
        private readonly Func<CommonLayout.Interfaces.IDatabaseConfiguration, IDatabaseClient> _databaseSQLiteFactory;
        /// <summary>
        /// Stored only for the MySQL type; GetSettings uses it under the same MySQL check.
        /// </summary>
        private readonly Func<CommonLayout.Interfaces.IDatabaseConfiguration, IDatabaseClientMySQL> _databaseMySQLFactory;
        /// <summary>
        /// Stored only for the MsSQL type; GetSettings uses it under the same MsSQL check.
        /// </summary>
        private readonly Func<CommonLayout.Interfaces.IDatabaseConfiguration, IDatabaseClientMsSQL> _databaseMsSQLFactory;
        /// <summary>
        /// GetSettings reads DatabaseConnectionType again from this object rather than from a
        /// stored copy, so a rebuild picks its factory by the type this object reports at that
        /// moment.
        /// </summary>
        private readonly Configuration.Interfaces.IManageConfiguration _manageConfiguration;
        /// <summary>
        /// Built once in the constructor and passed to the factory again whenever GetSettings
        /// rebuilds the client, so the new client gets the same path, initializer, versions and
        /// connection string as the first one.
        /// </summary>
        private readonly CommonLayout.Interfaces.IDatabaseConfiguration _databaseConfiguration;

        /// <summary>
        /// All three factories arrive, but only the one matching DatabaseConnectionType is stored
        /// and invoked. The other two are dropped without ever being called.
        /// </summary>
        public ManageDatabase(Func<CommonLayout.Interfaces.IDatabaseConfiguration, IDatabaseClient> databaseSQLiteFactory, Configuration.Interfaces.IManageConfiguration manageConfiguration, Func<CommonLayout.Interfaces.IDatabaseConfiguration, IDatabaseClientMySQL> databaseMySQLFactory, Func<CommonLayout.Interfaces.IDatabaseConfiguration, IDatabaseClientMsSQL> databaseMsSQLFactory)
        {
            // Stored first because each branch below reads the path, initializer, versions or
            // connection string from it.
            _manageConfiguration = manageConfiguration;
            // These are three separate checks rather than else-if. The type holds one value, so at
            // most one branch runs. For a value outside these three, neither a configuration nor a
            // client is created.
            if (manageConfiguration.DatabaseConnectionType == DatabaseConnectionType.SQLite)
            {
                _databaseSQLiteFactory = databaseSQLiteFactory;
                // The stored database path goes through DecryptPathToDatabase with this int array
                // before use; Login and AddUser(IPluginUser) pass the same array to Encrypt. The
                // last argument, which carries the Entity Framework connection string in the MySQL
                // and MsSQL branches, is left as an empty string here. The fifth argument is null
                // in all three branches.
                _databaseConfiguration = new DatabaseConfiguration(StringOperationHelper.DecryptPathToDatabase(_manageConfiguration.PathToDatabase,new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 }),
                    _manageConfiguration.DatabaseInitializer, _manageConfiguration.ApplicationVersion,
                    _manageConfiguration.DatabaseVersion, null, "",
                    "");
             
                // The client is created only after the configuration exists, because the factory
                // takes the configuration as its only input.
                _databaseClient = _databaseSQLiteFactory.Invoke(_databaseConfiguration);
            }
            if (manageConfiguration.DatabaseConnectionType == DatabaseConnectionType.MySQL)
            {
                // Only the MySQL factory is kept, so a later rebuild in GetSettings goes through
                // this same factory.
                _databaseMySQLFactory = databaseMySQLFactory;

                // The first argument is a fixed label rather than a file path. For the server
                // types, the connection comes from DatabaseConnectionStringEntityFramework in the
                // last position.
                _databaseConfiguration = new DatabaseConfiguration("MySql no path top database ", _manageConfiguration.DatabaseInitializer, _manageConfiguration.ApplicationVersion,
                    _manageConfiguration.DatabaseVersion, null, "",
                    _manageConfiguration.DatabaseConnectionStringEntityFramework);
                // An IDatabaseClientMySQL is stored in the IDatabaseClient field, so the rest of
                // the class uses only members reachable through IDatabaseClient.
                _databaseClient = _databaseMySQLFactory.Invoke(_databaseConfiguration);

            }
            if (manageConfiguration.DatabaseConnectionType == DatabaseConnectionType.MsSQL)
            {
                // Only the MsSQL factory is kept for later rebuilds in GetSettings.
                _databaseMsSQLFactory = databaseMsSQLFactory;

                // Same layout as the MySQL branch; only the label and the factory used below
                // differ.
                _databaseConfiguration = new DatabaseConfiguration("MsSql no path top database ", _manageConfiguration.DatabaseInitializer, _manageConfiguration.ApplicationVersion,
                    _manageConfiguration.DatabaseVersion, null, "",
                    _manageConfiguration.DatabaseConnectionStringEntityFramework);
                _databaseClient = _databaseMsSQLFactory.Invoke(_databaseConfiguration);

            }
        }

        /// <summary>
        /// Any exception from Reload, of whatever type, is caught and reported as false. True means
        /// Reload returned normally. The exception is neither logged nor rethrown here, so callers
        /// learn nothing beyond the flag.
        /// </summary>
        public bool ReloadContext()
        {
            try
            {
                _databaseClient.Reload();
            }
            catch 
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Synchronous pass-through. The list of strings comes straight from the client, which
        /// decides how the id and the name are combined in each entry.
        /// </summary>
        public IList<string> GetAllUsersIdWithName()
        {
            return _databaseClient.GetAllUsersIdWithName();
        }

        public User GetUser(long userId)
        {
            // Blocks the calling thread on .Result with reload fixed to false, so it returns what
            // the client serves without forcing a refresh. A fault in the task surfaces as an
            // AggregateException. GetVacationConfirmators and GetTeamMembers call this once per
            // id.
            return _databaseClient.GetUserAsync(userId, false).Result;
        }
        public Task<User> GetUserAsync(long userId, bool reload = false)
        {
            // The Wait below blocks until the client task finishes, so the task handed back is
            // already complete. A faulted task throws an AggregateException inside this call, not
            // when the caller later awaits the returned task.
            var userTask = _databaseClient.GetUserAsync(userId,reload);
            userTask.Wait();
            return userTask;
            
        }

    
        /// <summary>
        /// Blocks on .Result with reload false. AddUser(IPluginUser) calls this to count existing
        /// users against the licence limit, so every plugin user added loads the whole user list
        /// first.
        /// </summary>
        public IList<User> GetUsers()
        {
            return _databaseClient.GetUsersAsync(false).Result;
        }
        /// <summary>
        /// This method is not marked async, so the client's task is returned as is. An exception
        /// the client call throws synchronously propagates from here directly instead of being
        /// stored in the task, unlike the async wrappers further down.
        /// </summary>
        public Task<IList<User>> GetUsersAsync(bool reload = false)
        {
            return _databaseClient.GetUsersAsync(reload);
        }


        /// <summary>
        /// Read from the current client on each access. After GetSettings(true), it reports the
        /// version seen by the rebuilt client.
        /// </summary>
        public Version CurrentDatabaseVersion => _databaseClient.CurrentDatabaseVersion;
        /// <summary>
        /// The query text reaches the client unchanged. CaldariaDatabaseReader near the end
        /// forwards to this same client method under another name.
        /// </summary>
        public IList<Dictionary<string, object>> SQLiteDataReader(string sqlQuery)
        {
            return _databaseClient.SQLiteDataReader(sqlQuery);
        }

       

        /// <summary>
        /// Base cleanup runs first, then the current client is disposed. Clients that GetSettings
        /// replaced earlier were disposed at the moment of replacement, so only the current one is
        /// left for this step.
        /// </summary>
        protected override void DisposeUnmanagedResources()
        {
          
            base.DisposeUnmanagedResources();
            _databaseClient.Dispose();
        }

        /// <summary>
        /// Forwards the user id and settings object together. The bool is the client's answer;
        /// neither argument is checked here.
        /// </summary>
        public bool SetUserSettings(long userId, UserSettings userSettings)
        {
            return _databaseClient.SetUserSettings(userId, userSettings);
        }

        /// <summary>
        /// Login and password are both trimmed, and the key is the trimmed login joined with
        /// PRIVATE_KEY_FOR_PASSWORD, using the same int array as the constructor. For login " user1
        /// " and password "pw ", the client receives "user1" and the encryption of "pw" under
        /// "user1" plus that constant. The result is the client's nullable long. A null login or
        /// password throws NullReferenceException at Trim before the client is reached.
        /// </summary>
        public long? Login(string login, string password)
        {
            // The password is stored encrypted with the login, as ManageUsersVM and ChangePasswordVM write it.
            return _databaseClient.Login(login.Trim(), StringOperationHelper.Encrypt(password.Trim(), login.Trim() + StringOperationHelper.PRIVATE_KEY_FOR_PASSWORD, new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 }));
        }

       
        /// <summary>
        /// CreatedDate is overwritten on the caller's own object with local DateTime.Now before the
        /// client sees it, so any date the caller set is lost. AddUser(IPluginUser) ends in this
        /// overload and gets the same stamp.
        /// </summary>
        public bool AddUser(User user)
        {
            user.CreatedDate = DateTime.Now;
            return _databaseClient.AddUser(user);
        }

        /// <summary>
        /// The bool is the client's result. No related records are looked up or changed from this
        /// side before the id is forwarded.
        /// </summary>
        public bool DeleteUser(long userId)
        {
            return _databaseClient.DeleteUser(userId);
        }

        /// <summary>
        /// The whole User object is forwarded as given. CreatedDate is not touched on update,
        /// unlike AddUser.
        /// </summary>
        public bool UpdateUser(User user)
        {
            return _databaseClient.UpdateUser(user);
        }

        /// <summary>
        /// Synchronous read of all permission records straight from the client.
        /// </summary>
        public IList<Permission> GetPermissions()
        {
            return _databaseClient.GetPermissions();
        }

        /// <summary>
        /// The nested dictionary maps each role to its per-permission flags and is handed over as
        /// the caller built it. How roles or permissions absent from the map are treated is decided
        /// by the client.
        /// </summary>
        public bool SetPermission(long permissionId, Dictionary<UserRole, Dictionary<UserPermission, bool>> permissionSettings)
        {
            return _databaseClient.SetPermission(permissionId,permissionSettings);
        }

        /// <summary>
        /// Pass-through add of one Setting; the bool is the client's result.
        /// </summary>
        public bool AddSetting(Setting setting)
        {
            return _databaseClient.AddSetting(setting);
        }

        /// <summary>
        /// With newDbContext false, this only reads settings from the current client. With true, it
        /// first disposes the current client, builds a new one through the factory for the
        /// configured type and the stored configuration, and reads from that. The new client then
        /// serves every later call on this object, not only this read.
        /// </summary>
        public IList<Setting> GetSettings(bool newDbContext = false)
        {
            if (newDbContext)
            {
                if (_manageConfiguration.DatabaseConnectionType == DatabaseConnectionType.SQLite)
                {
                    // Null-conditional, so a missing client is skipped. The old client is closed
                    // before its replacement is built, so the two are never open at once from
                    // here.
                    _databaseClient?.Dispose();
                    _databaseClient = _databaseSQLiteFactory.Invoke(_databaseConfiguration);
                }

                // Same swap for MySQL. The MySQL factory field is set only when the constructor
                // ran this same branch.
                if (_manageConfiguration.DatabaseConnectionType == DatabaseConnectionType.MySQL)
                {
                    _databaseClient?.Dispose();
                    _databaseClient = _databaseMySQLFactory.Invoke(_databaseConfiguration);
                }

                // Same swap for MsSQL, using the factory stored under the matching constructor
                // branch.
                if (_manageConfiguration.DatabaseConnectionType == DatabaseConnectionType.MsSQL)
                {
                    _databaseClient?.Dispose();
                    _databaseClient = _databaseMsSQLFactory.Invoke(_databaseConfiguration);
                }

                // Both branches end in the same GetSettings call; the only difference is which
                // client answers it.
                return _databaseClient.GetSettings();
            }
            else
                return _databaseClient.GetSettings();
           
        }

        /// <summary>
        /// Takes a setting id with a map of SettingType to string values. The overload below takes
        /// a whole Setting instead; both only forward.
        /// </summary>
        public bool UpdateSetting(long settingId, Dictionary<SettingType, string> settings)
        {
           return _databaseClient.UpdateSetting(settingId,settings);
        }

        public bool UpdateSetting(Setting setting)
        {
            return _databaseClient.UpdateSetting(setting);
        }

        /// <summary>
        /// Alarm members: the add returns the client's long and the delete its bool. GetAlarm
        /// accepts a nullable id and forwards null unchanged. There is no update member for alarms
        /// here.
        /// </summary>
        public async Task<long> AddAlarmAsync(Alarm alarm)
        {
            return await _databaseClient.AddAlarmAsync(alarm);
        }

        public bool DeleteAlarm(long alarmId)
        {
            return _databaseClient.DeleteAlarm(alarmId);
        }

        public Alarm GetAlarm(long? alarmId)
        {
            return _databaseClient.GetAlarm(alarmId);
        }

       

        /// <summary>
        /// Like GetUsersAsync, this returns the client's task directly without async, so a
        /// synchronous throw from the client is not captured into the task.
        /// </summary>
        public Task<IList<Alarm>> GetAlarmsAsync(bool reload = false)
        {
            return _databaseClient.GetAlarmsAsync(reload);
        }

        /// <summary>
        /// Team members are synchronous. This overload returns the client's long, while the
        /// AddTeam(IPluginTeam) overload near the end calls this one and discards that value.
        /// </summary>
        public long AddTeam(CommonLayout.Database.Models.Team team)
        {
           return _databaseClient.AddTeam(team);
        }

        public bool DeleteTeam(long teamId)
        {
            return _databaseClient.DeleteTeam(teamId);
        }

        /// <summary>
        /// The nullable id is forwarded unchanged. GetChildren calls this with plain long values
        /// from the plugin list, which convert implicitly.
        /// </summary>
        public Team GetTeam(long? teamId)
        {
            return _databaseClient.GetTeam(teamId);
        }

        public IList<Team> GetTeams()
        {
            return _databaseClient.GetTeams();
        }

        public bool UpdateTeam(Team team)
        {
            return _databaseClient.UpdateTeam(team);
        }

        /// <summary>
        /// The date is forwarded as given and no time part is stripped here, so callers must pass
        /// the form the client matches on, together with the user id.
        /// </summary>
        public async Task<PresenceTimeBooking> GetPresenceTimeBookingAsync(DateTime dateWithoutTime, long userID)
        {
            return await _databaseClient.GetPresenceTimeBookingAsync(dateWithoutTime,userID);
        }

        /// <summary>
        /// Range read for one user between two dates. How the bounds are treated is left to the
        /// client.
        /// </summary>
        public async Task<IList<PresenceTimeBooking>> GetPresenceTimeBookingsAsync(DateTime fromDateWithoutTime, DateTime toDateWithoutTime, long userID)
        {
            return await _databaseClient.GetPresenceTimeBookingsAsync(fromDateWithoutTime, toDateWithoutTime, userID);
        }

        /// <summary>
        /// Forwards to the client's UpdatePresenceTimeBooking, whose name lacks the Async suffix,
        /// passing the user id alongside the booking.
        /// </summary>
        public async Task<bool> UpdatePresenceTimeBookingAsync(PresenceTimeBooking presenceTimeBooking, long userID)
        {
            return await _databaseClient.UpdatePresenceTimeBooking(presenceTimeBooking,userID);
        }

        /// <summary>
        /// The current day comes from the caller's dateTimeToday, not from the clock, so the caller
        /// decides which day counts as today for the add-or-update.
        /// </summary>
        public async Task<bool> AddOrUpdatePresenceTimeBookingCurrentDateToday(long userID, DateTime dateTimeToday)
        {
            return await _databaseClient.AddOrUpdatePresenceTimeBookingCurrentDateToday(userID,dateTimeToday);
        }

        /// <summary>
        /// Builds a booking from separate values: user, day, presence flag, PresenceType and active
        /// minutes, for example 480 for eight hours. The next overload takes a ready
        /// PresenceTimeBooking. Both return the client's long.
        /// </summary>
        public async Task<long> AddPresenceTimeBooking(long userID, DateTime dateTimeToday, bool wasPresent, PresenceType presenceType, long activeTimeInMinutes)
        {
            return await _databaseClient.AddPresenceTimeBooking(userID, dateTimeToday, wasPresent, presenceType, activeTimeInMinutes);
        }
        public async Task<long> AddPresenceTimeBooking(PresenceTimeBooking presenceTimeBooking)
        {
            return await _databaseClient.AddPresenceTimeBooking(presenceTimeBooking);
        }

        /// <summary>
        /// Shares its name with the date-and-user lookup above. Overload resolution picks this one
        /// when a single long is passed.
        /// </summary>
        public async Task<PresenceTimeBooking> GetPresenceTimeBookingAsync(long presenceTimeBookingID)
        {
            return await _databaseClient.GetPresenceTimeBookingAsync(presenceTimeBookingID);
        }

        /// <summary>
        /// The parameterless overload asks for all free days. The int overload below passes a year
        /// number for the client to filter by.
        /// </summary>
        public async Task<IList<FreeDay>> GetFreeDaysAsync()
        {
            return await _databaseClient.GetFreeDaysAsync();
        }
        public async Task<IList<FreeDay>> GetFreeDaysAsync(int year)
        {
            return await _databaseClient.GetFreeDaysAsync(year);
        }
        /// <summary>
        /// Free day add, update, read and delete each take a FreeDay or its id and return the
        /// client's value.
        /// </summary>
        public async Task<long> AddFreeDayAsync(FreeDay freeDay)
        {
            return await _databaseClient.AddFreeDayAsync(freeDay);
        }

        public async Task<bool> UpdateFreeDayAsync(FreeDay freeDay)
        {
            return await _databaseClient.UpdateFreeDayAsync(freeDay);
        }

        public async Task<FreeDay> GetFreeDayAsync(long freeDayID)
        {
            return await _databaseClient.GetFreeDayAsync(freeDayID);
        }

        public async Task<bool> DeleteFreeDayAsync(long freeDayID)
        {
            return await _databaseClient.DeleteFreeDayAsync(freeDayID);
        }

        /// <summary>
        /// Work time templates offer only an add plus a read and an update of the default template.
        /// No delete or list member exists here.
        /// </summary>
        public async Task<long> AddWorkTimeTemplateAsync(WorkTimeTemplate workTimeTemplate)
        {
            return await _databaseClient.AddWorkTimeTemplateAsync(workTimeTemplate);
        }

        public async Task<WorkTimeTemplate> GetDefaultWorkTimeTemplateAsync()
        {
            return await _databaseClient.GetDefaultWorkTimeTemplateAsync();
        }

        public async Task<bool> UpdateDefaultWorkTimeTemplateAsync(CommonLayout.Database.Models.WorkTimeTemplate workTimeTemplate)
        {
            return await _databaseClient.UpdateDefaultWorkTimeTemplateAsync(workTimeTemplate);
        }

        /// <summary>
        /// Presence work time bookings have add, get, delete and update by id, but no list read.
        /// </summary>
        public async Task<long> AddPresenceWorkTimeBookingAsync(PresenceWorkTimeBooking presenceWorkTimeBooking)
        {
            return await _databaseClient.AddPresenceWorkTimeBookingAsync(presenceWorkTimeBooking);
        
        }

        public async Task<PresenceWorkTimeBooking> GetPresenceWorkTimeBookingAsync(long presenceWorkTimeBookingID)
        {
            return await _databaseClient.GetPresenceWorkTimeBookingAsync(presenceWorkTimeBookingID);
        }

        public async Task<bool> DeletePresenceWorkTimeBookingAsync(long presenceWorkTimeBookingID)
        {
            return await _databaseClient.DeletePresenceWorkTimeBookingAsync(presenceWorkTimeBookingID);
        }

        public async Task<bool> UpdatePresenceWorkTimeBookingAsync(PresenceWorkTimeBooking presenceWorkTimeBooking)
        {
            return await _databaseClient.UpdatePresenceWorkTimeBookingAsync(presenceWorkTimeBooking);
        }

        /// <summary>
        /// Costtrager members take no reload flag, so callers cannot ask for a refresh through
        /// them.
        /// </summary>
        public async Task<long> AddCosttragerAsync(Costtrager costtrager)
        {
            return await _databaseClient.AddCosttragerAsync(costtrager);
        }

        public async Task<bool> DeleteCosttragerAsync(long costtragerId)
        {
            return await _databaseClient.DeleteCosttragerAsync(costtragerId);
        }

        public async Task<Costtrager> GetCosttragerAsync(long costtragerId)
        {
            return await _databaseClient.GetCosttragerAsync(costtragerId);
        }

        public async Task<IList<Costtrager>> GetCosttragersAsync()
        {
            return await _databaseClient.GetCosttragersAsync();
        }

        public async Task<bool> UpdateCosttragerAsync(Costtrager costtrager)
        {
            return await _databaseClient.UpdateCosttragerAsync(costtrager);
        }

        /// <summary>
        /// Month reports follow the five-call shape without reload flags: the add yields a long,
        /// delete and update a bool, plus a single and a list read.
        /// </summary>
        public async Task<long> AddMonthReportAsync(MonthReport monthReport)
        {
            return await _databaseClient.AddMonthReportAsync(monthReport);
        }

        public async Task<bool> DeleteMonthReportAsync(long monthReportId)
        {
            return await _databaseClient.DeleteMonthReportAsync(monthReportId);
        }

        public async Task<MonthReport> GetMonthReportAsync(long monthReportId)
        {
            return await _databaseClient.GetMonthReportAsync(monthReportId);
        }

        public async Task<IList<MonthReport>> GetMonthReportsAsync()
        {
            return await _databaseClient.GetMonthReportsAsync();
        }

        public async Task<bool> UpdateMonthReportAsync(MonthReport monthReport)
        {
            return await _databaseClient.UpdateMonthReportAsync(monthReport);
        }

        /// <summary>
        /// User free days are a model separate from the FreeDay members above and likewise carry no
        /// reload flag.
        /// </summary>
        public async Task<long> AddUserFreeDayAsync(UserFreeDay userFreeDay)
        {
            return await _databaseClient.AddUserFreeDayAsync(userFreeDay);
        }

        public async Task<bool> DeleteUserFreeDayAsync(long userFreeDayId)
        {
            return await _databaseClient.DeleteUserFreeDayAsync(userFreeDayId);
        }

        public async Task<UserFreeDay> GetUserFreeDayAsync(long userFreeDayId)
        {
            return await _databaseClient.GetUserFreeDayAsync(userFreeDayId);
        }

        public async Task<IList<UserFreeDay>> GetUserFreeDaysAsync()
        {
            return await _databaseClient.GetUserFreeDaysAsync();
        }

        public async Task<bool> UpdateUserFreeDayAsync(UserFreeDay userFreeDay)
        {
            return await _databaseClient.UpdateUserFreeDayAsync(userFreeDay);
        }

        /// <summary>
        /// Member names say UserYearReport while the model type is YearReport. The forwarding keeps
        /// the client's names.
        /// </summary>
        public async Task<long> AddUserYearReportAsync(YearReport yearReport)
        {
            return await _databaseClient.AddUserYearReportAsync(yearReport);
        }

        public async Task<bool> DeleteUserYearReportAsync(long userYearReportId)
        {
            return await _databaseClient.DeleteUserYearReportAsync(userYearReportId);
        }

        public async Task<YearReport> GetUserYearReportAsync(long userYearReportId)
        {
            return await _databaseClient.GetUserYearReportAsync(userYearReportId);
        }

        public async Task<IList<YearReport>> GetUserYearReportsAsync()
        {
            return await _databaseClient.GetUserYearReportsAsync();
        }

        public async Task<bool> UpdateUserYearReportAsync(YearReport yearReport)
        {
            return await _databaseClient.UpdateUserYearReportAsync(yearReport);
        }

        /// <summary>
        /// For absence requests, only the list read takes reload; the single read by id does not.
        /// </summary>
        public async Task<long> AddAbsenceRequestAsync(AbsenceRequest absenceRequest)
        {
            return await _databaseClient.AddAbsenceRequestAsync(absenceRequest);
        }

        public async Task<bool> DeleteAbsenceRequestAsync(long absenceRequestId)
        {
            return await _databaseClient.DeleteAbsenceRequestAsync(absenceRequestId);
        }

        public async Task<AbsenceRequest> GetAbsenceRequestAsync(long absenceRequestId)
        {
            return await _databaseClient.GetAbsenceRequestAsync(absenceRequestId);
        }

        public async Task<IList<AbsenceRequest>> GetAbsenceRequestsAsync(bool reload = false)
        {
            return await _databaseClient.GetAbsenceRequestsAsync(reload);
        }

        public async Task<bool> UpdateAbsenceRequestAsync(AbsenceRequest absenceRequest)
        {
            return await _databaseClient.UpdateAbsenceRequestAsync(absenceRequest);
        }

        /// <summary>
        /// None of these five absence presence booking members pass a reload flag.
        /// </summary>
        public async Task<long> AddAbsencePresenceTimeBookingAsync(AbsencePresenceTimeBooking absencePresenceTimeBooking)
        {
            return await _databaseClient.AddAbsencePresenceTimeBookingAsync(absencePresenceTimeBooking);
        }

        public async Task<bool> DeleteAbsencePresenceTimeBookingAsync(long absencePresenceTimeBookingId)
        {
            return await _databaseClient.DeleteAbsencePresenceTimeBookingAsync(absencePresenceTimeBookingId);
        }

        public async Task<AbsencePresenceTimeBooking> GetAbsencePresenceTimeBookingAsync(long absencePresenceTimeBookingId)
        {
            return await _databaseClient.GetAbsencePresenceTimeBookingAsync(absencePresenceTimeBookingId);
        }

        public async Task<IList<AbsencePresenceTimeBooking>> GetAbsencePresenceTimeBookingsAsync()
        {
            return await _databaseClient.GetAbsencePresenceTimeBookingsAsync();
        }

        public async Task<bool> UpdateAbsencePresenceTimeBookingAsync(AbsencePresenceTimeBooking absencePresenceTimeBooking)
        {
            return await _databaseClient.UpdateAbsencePresenceTimeBookingAsync(absencePresenceTimeBooking);
        }

        /// <summary>
        /// For binders, the list read forwards reload and the single read by id has none.
        /// </summary>
        public async Task<long> AddBinderAsync(Binder binder)
        {
            return await _databaseClient.AddBinderAsync(binder);
        }

        public async Task<bool> DeleteBinderAsync(long binderId)
        {
            return await _databaseClient.DeleteBinderAsync(binderId);
        }

        public async Task<Binder> GetBinderAsync(long binderId)
        {
            return await _databaseClient.GetBinderAsync(binderId);
        }

        public async Task<IList<Binder>> GetBindersAsync(bool reload = false)
        {
            return await _databaseClient.GetBindersAsync(reload);
        }

        public async Task<bool> UpdateBinderAsync(Binder binder)
        {
            return await _databaseClient.UpdateBinderAsync(binder);
        }

        /// <summary>
        /// Binder requests mirror the binder members, with reload only on the list read.
        /// </summary>
        public async Task<long> AddBinderRequestAsync(BinderRequest binderRequest)
        {
            return await _databaseClient.AddBinderRequestAsync(binderRequest);
        }

        public async Task<bool> DeleteBinderRequestAsync(long binderRequestId)
        {
            return await _databaseClient.DeleteBinderRequestAsync( binderRequestId);
        }

        public async Task<BinderRequest> GetBinderRequestAsync(long binderRequestId)
        {
            return await _databaseClient.GetBinderRequestAsync(binderRequestId);
        }

        public async Task<IList<BinderRequest>> GetBinderRequestsAsync(bool reload = false)
        {
            return await _databaseClient.GetBinderRequestsAsync(reload);
        }

        public async Task<bool> UpdateBinderRequestAsync(BinderRequest binderRequest)
        {
            return await _databaseClient.UpdateBinderRequestAsync(binderRequest);
        }

        /// <summary>
        /// Documents take reload on both the single and the list read.
        /// </summary>
        public async Task<long> AddDocumentAsync(Document document)
        {
            return await _databaseClient.AddDocumentAsync(document);
        }

        public async Task<bool> DeleteDocumentAsync(long documentId)
        {
            return await _databaseClient.DeleteDocumentAsync(documentId);
        }

        public async Task<CommonLayout.Database.Models.Document> GetDocumentAsync(long documentId, bool reload = false)
        {
            return await _databaseClient.GetDocumentAsync(documentId,reload);
        }

        public async Task<IList<Document>> GetDocumentsAsync(bool reload = false)
        {
            return await _databaseClient.GetDocumentsAsync(reload);
        }

        public async Task<bool> UpdateDocumentAsync(Document document)
        {
            return await _databaseClient.UpdateDocumentAsync(document);
        }

        /// <summary>
        /// The Verssion members name their parameter document although it is the version model. The
        /// value is forwarded unchanged.
        /// </summary>
        public async Task<long> AddVersionAsync(CommonLayout.Database.Models.Verssion document)
        {
            return await _databaseClient.AddVersionAsync(document);
        }

        public async Task<bool> DeleteVersionAsync(long versionId)
        {
            return await _databaseClient.DeleteVersionAsync(versionId);
        }

        public async Task<CommonLayout.Database.Models.Verssion> GetVersionAsync(long versionId, bool reload = false)
        {
            return await _databaseClient.GetVersionAsync(versionId, reload);
        }

        public async Task<IList<CommonLayout.Database.Models.Verssion>> GetVersionsAsync(bool reload = false)
        {
            return await _databaseClient.GetVersionsAsync(reload);
        }

        public async Task<bool> UpdateVersionAsync(CommonLayout.Database.Models.Verssion document)
        {
            return await _databaseClient.UpdateVersionAsync(document);
        }

        /// <summary>
        /// General attachments. Task, email and meeting attachments have their own groups further
        /// down with separate model types.
        /// </summary>
        public async Task<long> AddAttachmentAsync(Attachment attachment)
        {
            return await _databaseClient.AddAttachmentAsync(attachment);
        }

        public async Task<bool> DeleteAttachmentAsync(long attachmentId)
        {
            return await _databaseClient.DeleteAttachmentAsync(attachmentId);
        }

        public async Task<Attachment> GetAttachmentAsync(long attachmentId, bool reload = false)
        {
            return await _databaseClient.GetAttachmentAsync(attachmentId, reload);
        }

        public async Task<IList<Attachment>> GetAttachmentsAsync(bool reload = false)
        {
            return await _databaseClient.GetAttachmentsAsync(reload);
        }

        public async Task<bool> UpdateAttachmentAsync(Attachment attachment)
        {
            return await _databaseClient.UpdateAttachmentAsync(attachment);
        }

        /// <summary>
        /// Document history entries use the same five-call shape, with reload on both reads.
        /// </summary>
        public async Task<long> AddDocumentHistoryAsync(DocumentHistory documentHistory)
        {
            return await _databaseClient.AddDocumentHistoryAsync(documentHistory);
        }

        public async Task<bool> DeleteDocumentHistoryAsync(long documentHistoryId)
        {
            return await _databaseClient.DeleteDocumentHistoryAsync(documentHistoryId );
        }

        public async Task<DocumentHistory> GetDocumentHistoryAsync(long documentHistoryId, bool reload = false)
        {
            return await _databaseClient.GetDocumentHistoryAsync(documentHistoryId, reload) ;
        }

        public async Task<IList<DocumentHistory>> GetDocumentHistoriesAsync(bool reload = false)
        {
            return await _databaseClient.GetDocumentHistoriesAsync(reload) ;
        }

        public async Task<bool> UpdateDocumentHistoryAsync(DocumentHistory documentHistory)
        {
            return await _databaseClient.UpdateDocumentHistoryAsync(documentHistory);
        }

        /// <summary>
        /// Document comments follow the same pattern as document histories.
        /// </summary>
        public async Task<long> AddDocumentCommentAsync(DocumentComment documentComment)
        {
            return await _databaseClient.AddDocumentCommentAsync(documentComment);
        }

        public async Task<bool> DeleteDocumentCommentAsync(long documentCommentId)
        {
            return await _databaseClient.DeleteDocumentCommentAsync(documentCommentId );
        }

        public async Task<DocumentComment> GetDocumentCommentAsync(long documentCommentId, bool reload = false)
        {
            return await _databaseClient.GetDocumentCommentAsync(documentCommentId, reload) ;
        }

        public async Task<IList<DocumentComment>> GetDocumentCommentsAsync(bool reload = false)
        {
            return await _databaseClient.GetDocumentCommentsAsync(reload);

        }

        public async Task<bool> UpdateDocumentCommentAsync(DocumentComment documentComment)
        {
            return await _databaseClient.UpdateDocumentCommentAsync(documentComment);
        }

        /// <summary>
        /// BinderNew is a model apart from Binder, with its own add, delete, read and update calls
        /// and reload on both reads.
        /// </summary>
        public async Task<long> AddBinderNewAsync(BinderNew binderNew)
        {
            return await _databaseClient.AddBinderNewAsync(binderNew);
        }

        public async Task<bool> DeleteBinderNewAsync(long binderNewId)
        {
            return await _databaseClient.DeleteBinderNewAsync(binderNewId);
        }

        public async Task<BinderNew> GetBinderNewAsync(long binderNewId, bool reload = false)
        {
            return await _databaseClient.GetBinderNewAsync(binderNewId, reload) ;
        }

        public async Task<IList<BinderNew>> GetBinderNewsAsync(bool reload = false)
        {
            return await   _databaseClient.GetBinderNewsAsync(reload) ;
        }

        public async Task<bool> UpdateBinderNewAsync(BinderNew binderNew)
        {
            return await _databaseClient.UpdateBinderNewAsync(binderNew);
        }


        /// <summary>
        /// Project members pass reload on both reads and otherwise only forward.
        /// </summary>
        public async Task<long> AddProjectAsync(Project project)
        {
            return await _databaseClient.AddProjectAsync(project);
        }

        public async Task<bool> DeleteProjectAsync(long projectId)
        {
            return await _databaseClient.DeleteProjectAsync(projectId) ;
        }

        public async Task<Project> GetProjectAsync(long projectId, bool reload = false)
        {
            return await _databaseClient.GetProjectAsync( projectId, reload);
        }

        public async Task<IList<Project>> GetProjectsAsync(bool reload = false)
        {
            return await _databaseClient.GetProjectsAsync(reload);
        }

        public async Task<bool> UpdateProjectAsync(Project project)
        {
            return await _databaseClient.UpdateProjectAsync( project);

        }

        /// <summary>
        /// For project requests, GetProjectRequestAsync has no reload flag; only the list read
        /// does.
        /// </summary>
        public async Task<long> AddProjectRequestAsync(ProjectRequest projectRequest)
        {
            return await _databaseClient.AddProjectRequestAsync(projectRequest);
        }

        public async Task<bool> DeleteProjectRequestAsync(long projectRequestId)
        {
            return await _databaseClient.DeleteProjectRequestAsync(projectRequestId);
        }

        public async Task<ProjectRequest> GetProjectRequestAsync(long projectRequestId)
        {
            return await _databaseClient.GetProjectRequestAsync(projectRequestId );
        }

        public async Task<IList<ProjectRequest>> GetProjectRequestsAsync(bool reload = false)
        {
            return await _databaseClient.GetProjectRequestsAsync( reload);
        }

        public async Task<bool> UpdateProjectRequestAsync(ProjectRequest projectRequest)
        {
            return await _databaseClient.UpdateProjectRequestAsync( projectRequest);
        }

        /// <summary>
        /// Support labels use the full five-call shape with reload on both reads.
        /// </summary>
        public async Task<long> AddSupportLabelAsync(SupportLabel supportLabel)
        {
            return await _databaseClient.AddSupportLabelAsync(supportLabel);
        }

        public async Task<bool> DeleteSupportLabelAsync(long supportLabelId)
        {
            return await _databaseClient.DeleteSupportLabelAsync(supportLabelId );
        }

        public async Task<SupportLabel> GetSupportLabelAsync(long supportLabelId, bool reload = false)
        {
            return await _databaseClient.GetSupportLabelAsync(supportLabelId, reload) ;
        }

        public async Task<IList<SupportLabel>> GetSupportLabelsAsync(bool reload = false)
        {
            return await _databaseClient.GetSupportLabelsAsync(reload) ;
        }

        public async Task<bool> UpdateSupportLabelAsync(SupportLabel supportLabel)
        {
            return await _databaseClient.UpdateSupportLabelAsync(supportLabel);
        }

        /// <summary>
        /// Task models are of type Taask. The members keep Task in their names and forward the
        /// Taask objects unchanged.
        /// </summary>
        public async Task<long> AddTaskAsync(CommonLayout.Database.Models.Taask task)
        {
            return await _databaseClient.AddTaskAsync(task);
        }

        public async Task<bool> DeleteTaskAsync(long taskId)
        {
            return await _databaseClient.DeleteTaskAsync(taskId) ;
        }

        public async Task<CommonLayout.Database.Models.Taask> GetTaskAsync(long taskId, bool reload = false)
        {
            return await _databaseClient.GetTaskAsync( taskId,  reload) ;
        }

        public async Task<IList<CommonLayout.Database.Models.Taask>> GetTasksAsync(bool reload = false)
        {
            return await _databaseClient.GetTasksAsync( reload);
        }

        public async Task<bool> UpdateTaskAsync(CommonLayout.Database.Models.Taask task)
        {
            return await _databaseClient.UpdateTaskAsync( task);
        }

        /// <summary>
        /// Method names say TaskAttachment while the model type is AttachmentTask.
        /// </summary>
        public async Task<long> AddTaskAttachmentAsync(AttachmentTask attachment)
        {
            return await _databaseClient.AddTaskAttachmentAsync( attachment);
        }

        public async Task<bool> DeleteTaskAttachmentAsync(long attachmentId)
        {
            return await _databaseClient.DeleteTaskAttachmentAsync(attachmentId );
        }

        public async Task<AttachmentTask> GetTaskAttachmentAsync(long attachmentId, bool reload = false)
        {
            return await _databaseClient.GetTaskAttachmentAsync(attachmentId, reload) ;
        }

        public async Task<IList<AttachmentTask>> GetTaskAttachmentsAsync(bool reload = false)
        {
            return await _databaseClient.GetTaskAttachmentsAsync(reload);
        }

        public async Task<bool> UpdateTaskAttachmentAsync(AttachmentTask attachment)
        {
            return await _databaseClient.UpdateTaskAttachmentAsync(attachment);
        }

        /// <summary>
        /// Parameter names differ between the delete (taskCommentId) and the single read
        /// (commentId). Each value is passed straight through.
        /// </summary>
        public async Task<long> AddTaskCommentAsync(TaskComment comment)
        {
            return await _databaseClient.AddTaskCommentAsync(comment);
        }

        public async Task<bool> DeleteTaskCommentAsync(long taskCommentId)
        {
            return await _databaseClient.DeleteTaskCommentAsync(taskCommentId) ;
        }

        public async Task<TaskComment> GetTaskCommentAsync(long commentId, bool reload = false)
        {
            return await _databaseClient.GetTaskCommentAsync(commentId, reload) ;
        }

        public async Task<IList<TaskComment>> GetTaskCommentsAsync(bool reload = false)
        {
            return await _databaseClient.GetTaskCommentsAsync( reload);
        }

        public async Task<bool> UpdateTaskCommentAsync(TaskComment comment)
        {
            return await _databaseClient.UpdateTaskCommentAsync( comment);
        }

        /// <summary>
        /// Task relations follow the same pattern, with reload on both reads.
        /// </summary>
        public async Task<long> AddTaskRelationAsync(TaskRelation taskRelation)
        {
            return await _databaseClient.AddTaskRelationAsync( taskRelation);
        }

        public async Task<bool> DeleteTaskRelationAsync(long taskRelationId)
        {
            return await _databaseClient.DeleteTaskRelationAsync(taskRelationId) ;
        }

        public async Task<TaskRelation> GetTaskRelationAsync(long taskRelationId, bool reload = false)
        {
            return await _databaseClient.GetTaskRelationAsync(taskRelationId, reload) ;
        }

        public async Task<IList<TaskRelation>> GetTaskRelationsAsync(bool reload = false)
        {
            return await _databaseClient.GetTaskRelationsAsync(reload) ;
        }

        public async Task<bool> UpdateTaskRelationAsync(TaskRelation taskRelation)
        {
            return await _databaseClient.UpdateTaskRelationAsync( taskRelation);
        }

        /// <summary>
        /// The parameter has the same name as the method. Inside the body, that identifier means
        /// the parameter, while the member access on _databaseClient still reaches the client
        /// method, so the criteria object is forwarded.
        /// </summary>
        public async Task<long> AddTaskAcceptanceCriteriaAsync(TaskAcceptanceCriteria AddTaskAcceptanceCriteriaAsync)
        {
            return await _databaseClient.AddTaskAcceptanceCriteriaAsync( AddTaskAcceptanceCriteriaAsync);
        }

        public async Task<bool> DeleteTaskAcceptanceCriteriaAsync(long taskAcceptanceCriteriaId)
        {
            return await _databaseClient.DeleteTaskAcceptanceCriteriaAsync(taskAcceptanceCriteriaId) ;
        }

        public async Task<TaskAcceptanceCriteria> GetTaskAcceptanceCriteriaAsync(long taskAcceptanceCriteriaId, bool reload = false)
        {
            return await _databaseClient.GetTaskAcceptanceCriteriaAsync(taskAcceptanceCriteriaId, reload) ;
        }

        public async Task<IList<TaskAcceptanceCriteria>> GetTaskAcceptanceCriteriasAsync(bool reload = false)
        {
            return await _databaseClient.GetTaskAcceptanceCriteriasAsync( reload);
        }

        public async Task<bool> UpdateTaskAcceptanceCriteriaAsync(TaskAcceptanceCriteria taskAcceptanceCriteria)
        {
            return await _databaseClient.UpdateTaskAcceptanceCriteriaAsync(taskAcceptanceCriteria);
        }

        /// <summary>
        /// Project versions are separate from the Verssion group above and use the ProjectVersion
        /// model.
        /// </summary>
        public async Task<long> AddProjectVersionAsync(ProjectVersion projectVersion)
        {
            return await _databaseClient.AddProjectVersionAsync(projectVersion);
        }

        public async Task<bool> DeleteProjectVersionAsync(long projectVersionId)
        {
            return await _databaseClient.DeleteProjectVersionAsync( projectVersionId) ;
        }

        public async Task<ProjectVersion> GetProjectVersionAsync(long projectVersionId, bool reload = false)
        {
            return await _databaseClient.GetProjectVersionAsync(projectVersionId, reload);
        }

        public async Task<IList<ProjectVersion>> GetProjectVersionsAsync(bool reload = false)
        {
            return await _databaseClient.GetProjectVersionsAsync(reload) ;
        }

        public async Task<bool> UpdateProjectVersionAsync(ProjectVersion projectVersion)
        {
            return await _databaseClient.UpdateProjectVersionAsync(projectVersion);
        }

        /// <summary>
        /// Project sprints use the five-call shape with reload on both reads.
        /// </summary>
        public async Task<long> AddProjectSprintAsync(ProjectSprint projectSprint)
        {
            return await _databaseClient.AddProjectSprintAsync(projectSprint);
        }

        public async Task<bool> DeleteProjectSprintAsync(long projectSprintId)
        {
            return await _databaseClient.DeleteProjectSprintAsync(projectSprintId);
        }

        public async Task<ProjectSprint> GetProjectSprintAsync(long projectSprintId, bool reload = false)
        {
            return await _databaseClient.GetProjectSprintAsync( projectSprintId,  reload) ;
        }

        public async Task<IList<ProjectSprint>> GetProjectSprintsAsync(bool reload = false)
        {
            return await _databaseClient.GetProjectSprintsAsync(reload) ;
        }

        public async Task<bool> UpdateProjectSprintAsync(ProjectSprint projectSprint)
        {
            return await _databaseClient.UpdateProjectSprintAsync(projectSprint);
        }

        /// <summary>
        /// The list reads here and for task history use the spelling Historys, matching the
        /// client's member names.
        /// </summary>
        public async Task<long> AddProjectHistoryAsync(ProjectHistory projectHistory)
        {
            return await _databaseClient.AddProjectHistoryAsync(projectHistory );
        }

        public async Task<bool> DeleteProjectHistoryAsync(long projectHistoryId)
        {
            return await _databaseClient.DeleteProjectHistoryAsync(projectHistoryId);
        }

        public async Task<ProjectHistory> GetProjectHistoryAsync(long projectHistoryId, bool reload = false)
        {
            return await _databaseClient.GetProjectHistoryAsync(projectHistoryId, reload);
        }

        public async Task<IList<ProjectHistory>> GetProjectHistorysAsync(bool reload = false)
        {
            return await _databaseClient.GetProjectHistorysAsync( reload);
        }

        public async Task<bool> UpdateProjectHistoryAsync(ProjectHistory projectHistory)
        {
            return await _databaseClient.UpdateProjectHistoryAsync( projectHistory);
        }

        /// <summary>
        /// Task history mirrors project history, including the Historys spelling on the list read.
        /// </summary>
        public async Task<long> AddTaskHistoryAsync(TaskHistory taskHistory)
        {
            return await _databaseClient.AddTaskHistoryAsync( taskHistory);
        }

        public async Task<bool> DeleteTaskHistoryAsync(long taskHistoryId)
        {
            return await _databaseClient.DeleteTaskHistoryAsync(taskHistoryId );
        }

        public async Task<TaskHistory> GetTaskHistoryAsync(long taskHistoryId, bool reload = false)
        {
            return await _databaseClient.GetTaskHistoryAsync(taskHistoryId, reload) ;
        }

        public async Task<IList<TaskHistory>> GetTaskHistorysAsync(bool reload = false)
        {
            return await _databaseClient.GetTaskHistorysAsync(reload) ;
        }

        public async Task<bool> UpdateTaskHistoryAsync(TaskHistory taskHistory)
        {
            return await _databaseClient.UpdateTaskHistoryAsync( taskHistory);
        }

        /// <summary>
        /// Project clicks forward to their own client calls with reload on both reads.
        /// </summary>
        public async Task<long> AddProjectClickAsync(ProjectClick projectClick)
        {
            return await _databaseClient.AddProjectClickAsync(projectClick);
        }

        public async Task<bool> DeleteProjectClickAsync(long projectClickId)
        {
            return await _databaseClient.DeleteProjectClickAsync(projectClickId) ;
        }

        public async Task<ProjectClick> GetProjectClickAsync(long projectClickId, bool reload = false)
        {
            return await _databaseClient.GetProjectClickAsync(projectClickId, reload) ;
        }

        public async Task<IList<ProjectClick>> GetProjectClicksAsync(bool reload = false)
        {
            return await _databaseClient.GetProjectClicksAsync(reload) ;
        }

        public async Task<bool> UpdateProjectClickAsync(ProjectClick projectClick)
        {
            return await _databaseClient.UpdateProjectClickAsync(projectClick);
        }

        /// <summary>
        /// Project reports are separate from the month and year reports above and have their own
        /// client calls.
        /// </summary>
        public async Task<long> AddProjectReportAsync(ProjectReport projectReport)
        {
            return await _databaseClient.AddProjectReportAsync(projectReport);
        }

        public async Task<bool> DeleteProjectReportAsync(long projectReportId)
        {
            return await _databaseClient.DeleteProjectReportAsync(projectReportId) ;
        }

        public async Task<ProjectReport> GetProjectReportAsync(long projectReportId, bool reload = false)
        {
            return await _databaseClient.GetProjectReportAsync(projectReportId, reload) ;
        }

        public async Task<IList<ProjectReport>> GetProjectReportsAsync(bool reload = false)
        {
            return await _databaseClient.GetProjectReportsAsync(reload) ;
        }

        public async Task<bool> UpdateProjectReportAsync(ProjectReport projectReport)
        {
            return await _databaseClient.UpdateProjectReportAsync(projectReport);
        }

        /// <summary>
        /// Opinion polls, opinions, answers and voted members form four separate groups, each
        /// forwarding to its own client calls.
        /// </summary>
        public async Task<long> AddOpinionPollAsync(OpinionPoll opinionPoll)
        {
            return await _databaseClient.AddOpinionPollAsync(opinionPoll);
        }

        public async Task<bool> DeleteOpinionPollAsync(long opinionPollId)
        {
            return await _databaseClient.DeleteOpinionPollAsync(opinionPollId) ;
        }

        public async Task<OpinionPoll> GetOpinionPollAsync(long opinionPollId, bool reload = false)
        {
            return await _databaseClient.GetOpinionPollAsync(opinionPollId, reload) ;
        }

        public async Task<IList<OpinionPoll>> GetOpinionPollsAsync(bool reload = false)
        {
            return await _databaseClient.GetOpinionPollsAsync(reload);
        }

        public async Task<bool> UpdateOpinionPollAsync(OpinionPoll opinionPoll)
        {
            return await _databaseClient.UpdateOpinionPollAsync(opinionPoll);
        }

        /// <summary>
        /// Calendar notes are spelled Calender here, while the permission group further down uses
        /// Calendar; each matches the client's member names.
        /// </summary>
        public async Task<long> AddCalenderNoteAsync(CalenderNote calenderNote)
        {
            return await _databaseClient.AddCalenderNoteAsync(calenderNote);
        }

        public async Task<bool> DeleteCalenderNoteAsync(long calenderNoteId)
        {
            return await _databaseClient.DeleteCalenderNoteAsync(calenderNoteId);
        }

        public async Task<CalenderNote> GetCalenderNoteAsync(long calenderNoteId, bool reload = false)
        {
            return await _databaseClient.GetCalenderNoteAsync(calenderNoteId, reload);
        }

        public async Task<IList<CalenderNote>> GetCalenderNotesAsync(bool reload = false)
        {
            return await _databaseClient.GetCalenderNotesAsync(reload);
        }

        public async Task<bool> UpdateCalenderNoteAsync(CalenderNote calenderNote)
        {
            return await _databaseClient.UpdateCalenderNoteAsync(calenderNote);
        }

    

        /// <summary>
        /// Opinion members follow the poll group and use the same shape.
        /// </summary>
        public async Task<long> AddOpinionAsync(Opinion opinion)
        {
            return await _databaseClient.AddOpinionAsync(opinion);
        }

        public async Task<bool> DeleteOpinionAsync(long opinionId)
        {
            return await _databaseClient.DeleteOpinionAsync(opinionId);
        }

        public async Task<Opinion> GetOpinionAsync(long opinionId, bool reload = false)
        {
            return await _databaseClient.GetOpinionAsync(opinionId, reload) ;
        }

        public async Task<IList<Opinion>> GetOpinionsAsync(bool reload = false)
        {
            return await _databaseClient.GetOpinionsAsync(reload) ;
        }

        public async Task<bool> UpdateOpinionAsync(Opinion opinion)
        {
            return await _databaseClient.UpdateOpinionAsync(opinion);
        }

        /// <summary>
        /// Opinion answers keep their own ids and client calls.
        /// </summary>
        public async Task<long> AddOpinionAnswerAsync(OpinionAnswer opinionAnswer)
        {
            return await _databaseClient.AddOpinionAnswerAsync(opinionAnswer) ;
        }

        public async Task<bool> DeleteOpinionAnswerAsync(long opinionAnswerId)
        {
            return await _databaseClient.DeleteOpinionAnswerAsync(opinionAnswerId) ;
        }

        public async Task<OpinionAnswer> GetOpinionAnswerAsync(long opinionAnswerId, bool reload = false)
        {
            return await _databaseClient.GetOpinionAnswerAsync( opinionAnswerId,  reload) ;
        }

        public async Task<IList<OpinionAnswer>> GetOpinionAnswersAsync(bool reload = false)
        {
            return await _databaseClient.GetOpinionAnswersAsync(reload) ;
        }

        public async Task<bool> UpdateOpinionAnswerAsync(OpinionAnswer opinionAnswer)
        {
            return await _databaseClient.UpdateOpinionAnswerAsync(opinionAnswer);
        }

        /// <summary>
        /// Voted members are recorded through their own add and update calls; this class performs
        /// no duplicate vote check.
        /// </summary>
        public async Task<long> AddOpinionVotedMemberAsync(OpinionVotedMember opinionVotedMember)
        {
            return await _databaseClient.AddOpinionVotedMemberAsync(opinionVotedMember);
        }

        public async Task<bool> DeleteOpinionVotedMemberAsync(long opinionVotedMemberId)
        {
            return await _databaseClient.DeleteOpinionVotedMemberAsync(opinionVotedMemberId) ;
        }

        public async Task<OpinionVotedMember> GetOpinionVotedMemberAsync(long opinionVotedMemberId, bool reload = false)
        {
            return await _databaseClient.GetOpinionVotedMemberAsync( opinionVotedMemberId,  reload) ;
        }

        public async Task<IList<OpinionVotedMember>> GetOpinionVotedMembersAsync(bool reload = false)
        {
            return await _databaseClient.GetOpinionVotedMembersAsync( reload) ;
        }

        public async Task<bool> UpdateOpinionVotedMemberAsync(OpinionVotedMember opinionVotedMember)
        {
            return await _databaseClient.UpdateOpinionVotedMemberAsync(opinionVotedMember);
        }

        /// <summary>
        /// Email data is split into accounts, folders, permissions, messages, attachments and
        /// signatures, each with its own five forwarding calls.
        /// </summary>
        public async Task<long> AddEmailAccountAsync(EmailAccount emailAccount)
        {
            return await _databaseClient.AddEmailAccountAsync(emailAccount);
        }

        public async Task<bool> DeleteEmailAccountAsync(long emailAccountId)
        {
            return await _databaseClient.DeleteEmailAccountAsync(emailAccountId) ;
        }

        public async Task<EmailAccount> GetEmailAccountAsync(long emailAccountId, bool reload = false)
        {
            return await _databaseClient.GetEmailAccountAsync(emailAccountId, reload) ;
        }

        public async Task<IList<EmailAccount>> GetEmailAccountsAsync(bool reload = false)
        {
            return await _databaseClient.GetEmailAccountsAsync(reload) ;
        }

        public async Task<bool> UpdateEmailAccountAsync(EmailAccount emailAccount)
        {
            return await _databaseClient.UpdateEmailAccountAsync(emailAccount);
        }

        /// <summary>
        /// Email folders are forwarded as objects or ids without any check against an account.
        /// </summary>
        public async Task<long> AddEmailFolderAsync(EmailFolder emailFolder)
        {
            return await _databaseClient.AddEmailFolderAsync( emailFolder);
        }

        public async Task<bool> DeleteEmailFolderAsync(long emailFolderId)
        {
            return await _databaseClient.DeleteEmailFolderAsync(emailFolderId) ;
        }

        public async Task<EmailFolder> GetEmailFolderAsync(long emailFolderId, bool reload = false)
        {
            return await _databaseClient.GetEmailFolderAsync(emailFolderId, reload) ;
        }

        public async Task<IList<EmailFolder>> GetEmailFoldersAsync(bool reload = false)
        {
            return await _databaseClient.GetEmailFoldersAsync( reload) ;
        }

        public async Task<bool> UpdateEmailFolderAsync(EmailFolder emailFolder)
        {
            return await _databaseClient.UpdateEmailFolderAsync( emailFolder);
        }

        /// <summary>
        /// Email account permissions are stored through the client only; no permission is enforced
        /// in this class.
        /// </summary>
        public async Task<long> AddEmailAccountPermissionAsync(EmailAccountPermission emailAccountPermission)
        {
            return await _databaseClient.AddEmailAccountPermissionAsync(emailAccountPermission);
        }

        public async Task<bool> DeleteEmailAccountPermissionAsync(long emailAccountPermissionId)
        {
            return await _databaseClient.DeleteEmailAccountPermissionAsync(emailAccountPermissionId);
        }

        public async Task<EmailAccountPermission> GetEmailAccountPermissionAsync(long emailAccountPermissionId, bool reload = false)
        {
            return await _databaseClient.GetEmailAccountPermissionAsync(emailAccountPermissionId, reload);
        }

        public async Task<IList<EmailAccountPermission>> GetEmailAccountPermissionsAsync(bool reload = false)
        {
            return await _databaseClient.GetEmailAccountPermissionsAsync(reload);
        }

        public async Task<bool> UpdateEmailAccountPermissionAsync(EmailAccountPermission emailAccountPermission)
        {
            return await _databaseClient.UpdateEmailAccountPermissionAsync(emailAccountPermission);
        }

        /// <summary>
        /// Email messages are forwarded as given, with reload on both reads.
        /// </summary>
        public async Task<long> AddEmailMessageAsync(EmailMessage emailMessage)
        {
            return await _databaseClient.AddEmailMessageAsync(emailMessage);
        }

        public async Task<bool> DeleteEmailMessageAsync(long emailMessageId)
        {
            return await _databaseClient.DeleteEmailMessageAsync(emailMessageId) ;
        }

        public async Task<EmailMessage> GetEmailMessageAsync(long emailMessageId, bool reload = false)
        {
            return await _databaseClient.GetEmailMessageAsync(emailMessageId, reload) ;
        }

        public async Task<IList<EmailMessage>> GetEmailMessagesAsync(bool reload = false)
        {
            return await _databaseClient.GetEmailMessagesAsync(reload) ;
        }

        public async Task<bool> UpdateEmailMessageAsync(EmailMessage emailMessage)
        {
            return await _databaseClient.UpdateEmailMessageAsync(emailMessage);
        }

        /// <summary>
        /// Email attachments use the AttachmentEmail model, distinct from the general Attachment
        /// group.
        /// </summary>
        public async Task<long> AddAttachmentEmailAsync(AttachmentEmail attachmentEmail)
        {
            return await _databaseClient.AddAttachmentEmailAsync(attachmentEmail);
        }

        public async Task<bool> DeleteAttachmentEmailAsync(long attachmentEmailId)
        {
            return await _databaseClient.DeleteAttachmentEmailAsync(attachmentEmailId) ;
        }

        public async Task<AttachmentEmail> GetAttachmentEmailAsync(long attachmentEmailId, bool reload = false)
        {
            return await _databaseClient.GetAttachmentEmailAsync(attachmentEmailId, reload) ;
        }

        public async Task<IList<AttachmentEmail>> GetAttachmentEmailsAsync(bool reload = false)
        {
            return await _databaseClient.GetAttachmentEmailsAsync(reload) ;
        }

        public async Task<bool> UpdateAttachmentEmailAsync(AttachmentEmail attachmentEmail)
        {
            return await _databaseClient.UpdateAttachmentEmailAsync( attachmentEmail);
        }

        /// <summary>
        /// Signatures per email account follow the same forwarding shape.
        /// </summary>
        public async Task<long> AddEmailAccountSignatureAsync(EmailAccountSignature emailAccountSignature)
        {
            return await _databaseClient.AddEmailAccountSignatureAsync( emailAccountSignature);
        }

        public async Task<bool> DeleteEmailAccountSignatureAsync(long emailAccountSignatureId)
        {
            return await _databaseClient.DeleteEmailAccountSignatureAsync(emailAccountSignatureId) ;
        }

        public async Task<EmailAccountSignature> GetEmailAccountSignatureAsync(long emailAccountSignatureId, bool reload = false)
        {
            return await _databaseClient.GetEmailAccountSignatureAsync(emailAccountSignatureId, reload) ;
        }

        public async Task<IList<EmailAccountSignature>> GetEmailAccountSignaturesAsync(bool reload = false)
        {
            return await _databaseClient.GetEmailAccountSignaturesAsync( reload) ;
        }

        public async Task<bool> UpdateEmailAccountSignatureAsync(EmailAccountSignature emailAccountSignature)
        {
            return await _databaseClient.UpdateEmailAccountSignatureAsync(emailAccountSignature);
        }

        /// <summary>
        /// Contacts have the usual five calls, plus NoTrackingForContact below.
        /// </summary>
        public async Task<long> AddContactAsync(Contact contact)
        {
            return await _databaseClient.AddContactAsync(contact);
        }

        public async Task<bool> DeleteContactAsync(long contactId)
        {
            return await _databaseClient.DeleteContactAsync(contactId) ;
        }

        public async Task<Contact> GetContactAsync(long contactId, bool reload = false)
        {
            return await _databaseClient.GetContactAsync(contactId, reload) ;
        }

        public async Task<IList<Contact>> GetContactsAsync(bool reload = false)
        {
            return await _databaseClient.GetContactsAsync(reload) ;
        }

        public async Task<bool> UpdateContactAsync(Contact contact)
        {
            return await _databaseClient.UpdateContactAsync(contact);
        }

        /// <summary>
        /// Forwards a contact id to the client's NoTrackingForContact and returns its bool. What
        /// that changes is decided inside the client.
        /// </summary>
        public async Task<bool> NoTrackingForContact(long contactID)
        {
            return await _databaseClient.NoTrackingForContact(contactID);
        }

        /// <summary>
        /// Meetings, meeting guests, calendar permissions, rooms and meeting attachments follow as
        /// separate groups.
        /// </summary>
        public async Task<long> AddMeetingAsync(Meeting meeting)
        {
            return await _databaseClient.AddMeetingAsync( meeting);
        }

        public async Task<bool> DeleteMeetingAsync(long meetingId)
        {
            return await _databaseClient.DeleteMeetingAsync(meetingId) ;
        }

        public async Task<Meeting> GetMeetingAsync(long meetingId, bool reload = false)
        {
            return await _databaseClient.GetMeetingAsync(meetingId, reload) ;
        }

        public async Task<IList<Meeting>> GetMeetingsAsync(bool reload = false)
        {
            return await _databaseClient.GetMeetingsAsync(reload) ;
        }

        public async Task<bool> UpdateMeetingAsync(Meeting meeting)
        {
            return await _databaseClient.UpdateMeetingAsync( meeting);
        }

        /// <summary>
        /// Meeting guests are their own records with their own ids.
        /// </summary>
        public async Task<long> AddMeetingGuestAsync(MeetingGuest meetingGuest)
        {
            return await _databaseClient.AddMeetingGuestAsync(meetingGuest);
        }

        public async Task<bool> DeleteMeetingGuestAsync(long meetingGuestId)
        {
            return await _databaseClient.DeleteMeetingGuestAsync( meetingGuestId);
        }

        public async Task<MeetingGuest> GetMeetingGuestAsync(long meetingGuestId, bool reload = false)
        {
            return await _databaseClient.GetMeetingGuestAsync(meetingGuestId, reload) ;
        }

        public async Task<IList<MeetingGuest>> GetMeetingGuestsAsync(bool reload = false)
        {
            return await _databaseClient.GetMeetingGuestsAsync(reload) ;
        }

        public async Task<bool> UpdateMeetingGuestAsync(MeetingGuest meetingGuest)
        {
            return await _databaseClient.UpdateMeetingGuestAsync( meetingGuest);
        }

        /// <summary>
        /// Calendar permissions are stored and read through the client; nothing here applies them.
        /// </summary>
        public async Task<long> AddCalendarPermissionAsync(CalendarPermission calendarPermission)
        {
            return await _databaseClient.AddCalendarPermissionAsync(calendarPermission);
        }

        public async Task<bool> DeleteCalendarPermissionAsync(long calendarPermissionId)
        {
            return await _databaseClient.DeleteCalendarPermissionAsync(calendarPermissionId) ;
        }

        public async Task<CalendarPermission> GetCalendarPermissionAsync(long calendarPermissionId, bool reload = false)
        {
            return await _databaseClient.GetCalendarPermissionAsync(calendarPermissionId, reload) ;
        }

        public async Task<IList<CalendarPermission>> GetCalendarPermissionsAsync(bool reload = false)
        {
            return await _databaseClient.GetCalendarPermissionsAsync( reload) ;
        }

        public async Task<bool> UpdateCalendarPermissionAsync(CalendarPermission calendarPermission)
        {
            return await _databaseClient.UpdateCalendarPermissionAsync( calendarPermission);
        }

        /// <summary>
        /// Rooms use the five-call shape with reload on both reads.
        /// </summary>
        public async Task<long> AddRoomAsync(Room room)
        {
            return await _databaseClient.AddRoomAsync(room);
        }

        public async Task<bool> DeleteRoomAsync(long roomId)
        {
            return await _databaseClient.DeleteRoomAsync(roomId) ;
        }

        public async Task<Room> GetRoomAsync(long roomId, bool reload = false)
        {
            return await _databaseClient.GetRoomAsync(roomId, reload) ;
        }

        public async Task<IList<Room>> GetRoomsAsync(bool reload = false)
        {
            return await _databaseClient.GetRoomsAsync(reload) ;
        }

        public async Task<bool> UpdateRoomAsync(Room room)
        {
            return await _databaseClient.UpdateRoomAsync(room);
        }

        /// <summary>
        /// Meeting attachments use the AttachmentMeeting model, distinct from task and email
        /// attachments.
        /// </summary>
        public async Task<long> AddAttachmentMeetingAsync(AttachmentMeeting attachmentMeeting)
        {
            return await _databaseClient.AddAttachmentMeetingAsync(attachmentMeeting);
        }

        public async Task<bool> DeleteAttachmentMeetingAsync(long attachmentMeetingId)
        {
            return await _databaseClient.DeleteAttachmentMeetingAsync(attachmentMeetingId) ;
        }

        public async Task<AttachmentMeeting> GetAttachmentMeetingAsync(long attachmentMeetingId, bool reload = false)
        {
            return await _databaseClient.GetAttachmentMeetingAsync(attachmentMeetingId, reload) ;
        }

        public async Task<IList<AttachmentMeeting>> GetAttachmentMeetingsAsync(bool reload = false)
        {
            return await _databaseClient.GetAttachmentMeetingsAsync(reload);
        }

        public async Task<bool> UpdateAttachmentMeetingAsync(AttachmentMeeting attachmentMeeting)
        {
            return await _databaseClient.UpdateAttachmentMeetingAsync(attachmentMeeting);
        }

        /// <summary>
        /// Application members work on the Applikation model type under method names spelled
        /// Application.
        /// </summary>
        public async Task<long> AddApplicationAsync(Applikation application)
        {
            return await _databaseClient.AddApplicationAsync(application);
        }

        public async Task<bool> DeleteApplicationAsync(long applicationId)
        {
            return await _databaseClient.DeleteApplicationAsync(applicationId) ;
        }

        public async Task<Applikation> GetApplicationAsync(long applicationId, bool reload = false)
        {
            return await _databaseClient.GetApplicationAsync(applicationId, reload);
        }

        public async Task<IList<Applikation>> GetApplicationsAsync(bool reload = false)
        {
            return await _databaseClient.GetApplicationsAsync(reload) ;
        }

        public async Task<bool> UpdateApplicationAsync(Applikation application)
        {
            return await _databaseClient.UpdateApplicationAsync( application);
        }

        /// <summary>
        /// Application requests have their own ids and client calls.
        /// </summary>
        public async Task<long> AddApplicationRequestAsync(ApplicationRequest applicationRequest)
        {
            return await _databaseClient.AddApplicationRequestAsync( applicationRequest);
        }

        public async Task<bool> DeleteApplicationRequestAsync(long applicationRequestId)
        {
            return await _databaseClient.DeleteApplicationRequestAsync(applicationRequestId) ;
        }

        /// <summary>
        /// The single read of an application request takes no reload flag; the list read does.
        /// </summary>
        public async Task<ApplicationRequest> GetApplicationRequestAsync(long applicationRequestId)
        {
            return await _databaseClient.GetApplicationRequestAsync(applicationRequestId) ;
        }

        public async Task<IList<ApplicationRequest>> GetApplicationRequestsAsync(bool reload = false)
        {
            return await _databaseClient.GetApplicationRequestsAsync(reload) ;
        }

        public async Task<bool> UpdateApplicationRequestAsync(ApplicationRequest applicationRequest)
        {
            return await _databaseClient.UpdateApplicationRequestAsync(applicationRequest);
        }

     

        /// <summary>
        /// The PasswordKey object is forwarded as given. Unlike Login and AddUser(IPluginUser),
        /// these members apply no encryption here.
        /// </summary>
        public async Task<long> AddPasswordAsync(PasswordKey password)
        {
            return await _databaseClient.AddPasswordAsync(password);
        }

        public async Task<bool> DeletePasswordAsync(long passwordId)
        {
            return await _databaseClient.DeletePasswordAsync(passwordId) ;
        }

        public async Task<PasswordKey> GetPasswordAsync(long passwordId, bool reload = false)
        {
            return await _databaseClient.GetPasswordAsync(passwordId, reload) ;
        }

        public async Task<IList<PasswordKey>> GetPasswordsAsync(bool reload = false)
        {
            return await _databaseClient.GetPasswordsAsync(reload) ;
        }

        public async Task<bool> UpdatePasswordAsync(PasswordKey password)
        {
            return await _databaseClient.UpdatePasswordAsync( password);
        }

        /// <summary>
        /// Browser websites are forwarded with reload on both reads.
        /// </summary>
        public async Task<long> AddBrowserWebsiteAsync(BrowserWebsite browserWebsite)
        {
            return await _databaseClient.AddBrowserWebsiteAsync(browserWebsite);
        }

        public async Task<bool> DeleteBrowserWebsiteAsync(long browserWebsiteId)
        {
            return await _databaseClient.DeleteBrowserWebsiteAsync(browserWebsiteId) ;
        }

        public async Task<BrowserWebsite> GetBrowserWebsiteAsync(long browserWebsiteId, bool reload = false)
        {
            return await _databaseClient.GetBrowserWebsiteAsync( browserWebsiteId,  reload) ;
        }

        public async Task<IList<BrowserWebsite>> GetBrowserWebsitesAsync(bool reload = false)
        {
            return await _databaseClient.GetBrowserWebsitesAsync( reload) ;
        }

        public async Task<bool> UpdateBrowserWebsiteAsync(BrowserWebsite browserWebsite)
        {
            return await _databaseClient.UpdateBrowserWebsiteAsync(browserWebsite);
        }

        /// <summary>
        /// DatabasePath records are stored through the client. They do not change
        /// _databaseConfiguration, which stays as the constructor built it.
        /// </summary>
        public async Task<long> AddDatabasePathAsync(DatabasePath databasePath)
        {
            return await _databaseClient.AddDatabasePathAsync( databasePath);
        }

        public async Task<bool> DeleteDatabasePathAsync(long databasePathId)
        {
            return await _databaseClient.DeleteDatabasePathAsync(databasePathId);
        }

        public async Task<DatabasePath> GetDatabasePathAsync(long databasePathId, bool reload = false)
        {
            return await _databaseClient.GetDatabasePathAsync(databasePathId, reload);
        }

        public async Task<IList<DatabasePath>> GetDatabasePathsAsync(bool reload = false)
        {
            return await _databaseClient.GetDatabasePathsAsync( reload) ;
        }

        public async Task<bool> UpdateDatabasePathAsync(DatabasePath databasePath)
        {
            return await _databaseClient.UpdateDatabasePathAsync( databasePath);
        }

        /// <summary>
        /// Forwards a save request to the client and returns its bool. Whether the other members
        /// above save on their own is up to the client.
        /// </summary>
        public async Task<bool> SaveDatabaseChangesAsync()
        {
            return await _databaseClient.SaveDatabaseChangesAsync();

        }

        /// <summary>
        /// A second name for SQLiteDataReader. The same query text goes to the same client method,
        /// whichever connection type is active.
        /// </summary>
        public IList<Dictionary<string, object>> CaldariaDatabaseReader(string sqlQuery)
        {
            return  _databaseClient.SQLiteDataReader(sqlQuery);
        }

        /// <summary>
        /// Settable limit used by AddUser(IPluginUser). It starts at 0, and no user count is below
        /// 0, so every plugin user is refused until a positive value is set.
        /// </summary>
        public long MaxCountOfAllowesLicenceUsers { get; set; }
        /// <summary>
        /// Read-only alias returning the same value as the settable limit above.
        /// </summary>
        public long MaxCountOfLicenceUsersAllowedToUseTheAppplication => MaxCountOfAllowesLicenceUsers;

        /// <summary>
        /// Any failure in this method, including the limit being reached, becomes false. True is
        /// returned once AddUser(User) returns without throwing.
        /// </summary>
        public bool AddUser(IPluginUser pluginUser)
        {
            try
            {
                // The count comes from GetUsers, which blocks and loads every user. With a limit
                // of 5, four stored users let the new one in, while five refuse it.
                if (GetUsers().Count < MaxCountOfAllowesLicenceUsers)
                {

                    // The password is the initial password when one is given, otherwise the login
                    // itself. It is encrypted under the key Login plus PRIVATE_KEY_FOR_PASSWORD,
                    // with the same int array as Login(). For login "user1" and no initial
                    // password, "user1" is stored encrypted, and Login("user1", "user1")
                    // reproduces it. Login() trims before encrypting, so the two keys match only
                    // for logins without outer spaces.
                    var user = new User
                        {
                            FirstName = pluginUser.FirstName,
                            LastName = pluginUser.LastName,
                            Login = pluginUser.Login,

                            Password = StringOperationHelper.Encrypt(
                                string.IsNullOrEmpty(pluginUser.InitialPassword)
                                    ? pluginUser.Login
                                    : pluginUser.InitialPassword,
                                pluginUser.Login + StringOperationHelper.PRIVATE_KEY_FOR_PASSWORD, new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 } ),

                            Role = GetRole(pluginUser.Role),
                            Email = pluginUser.Email,
                            PhoneNumberMobile = pluginUser.PhoneMobile,
                            PhoneNumberOffice = pluginUser.PhoneOfiice,
                            ScienceTitle = pluginUser.ScienceTitle,
                            RoleInTeam = pluginUser.RoleInTeam,
                            IsExternalEmployee = pluginUser.IsExternalEmployee,
                        
                        };
                    // Resolves to AddUser(User), which stamps CreatedDate. Its bool result is not
                    // checked, so the true below only means no exception was thrown.
                    AddUser(user);
                    return true;
                }
                // Reached when the limit is full. This method's own catch handles the exception,
                // so callers see false and the message text goes nowhere.
                throw new Exception($"Your licence allows to add maximal {MaxCountOfAllowesLicenceUsers} users.");

            }
            catch
            {
                // Every exception lands here, whatever its source: the user count, the encryption,
                // GetRole or the client.
                return false;
            }
        }

        /// <summary>
        /// Builds a Team from the plugin description and adds it. Any exception in the lookups or
        /// in the client turns into false.
        /// </summary>
        public bool AddTeam(IPluginTeam pluginTeam)
        {
            try
            {
                // IsEnabled and IsVirtual are fixed to true and false, and CreatedDate is set to
                // local now. Parent, leader and deputy ids are copied as given, without checking
                // they exist. Children, members and vacation confirmators are looked up id by id.
                var team = new Team
                {
                    Name = pluginTeam.TeamName,
                    CreatedDate = DateTime.Now,
                    Description = pluginTeam.Description,
                    DocumantationFolderPath = pluginTeam.DocumantationFolderPath,
                    IsEnabled = true,
                    IsVirtual = false,
                    ParentTeamId = pluginTeam.TeamParetnID,
                    Children = GetChildren(pluginTeam.TeamChildreenIDs),
                    TeamLeaderId = pluginTeam.TeamLeaderID,
                    TeamDeputyId = pluginTeam.TeamDeputyID,
                    Members = GetTeamMembers(pluginTeam.Members),
                    VacationConfirmators = GetVacationConfirmators(pluginTeam.SupervisorsIDs)
                };
                // Calls AddTeam(Team) because team is a Team. The long it returns is discarded, so
                // callers learn only success or failure.
                AddTeam(team);
                return true;

            }
            catch 
            {
                // A failed id lookup, a client error or any other exception ends here as false.
                return false;
            }
        }

        /// <summary>
        /// Returns an empty set for null or empty input. Each id costs one blocking GetUser call,
        /// and ids for which the client returns null are skipped: ids [3, 7] with no user 7 yield a
        /// set holding user 3. The HashSet drops entries equal to ones already added.
        /// </summary>
        private ICollection<User> GetVacationConfirmators(IList<long> supervisorsIDs)
        {
            var list = new HashSet<User>();
            if (supervisorsIDs != null && supervisorsIDs.Count > 0)
            {
                foreach (var id in supervisorsIDs)
                {
                    var user = GetUser(id);
                    if (user != null)
                        list.Add(user);
                }
            }
            return list;
        }
        /// <summary>
        /// Same lookup as GetVacationConfirmators, applied to member ids. The two are separate
        /// copies, so a change to one does not carry over to the other.
        /// </summary>
        private ICollection<User> GetTeamMembers(IList<long> members)
        {
            var list = new HashSet<User>();
            if (members != null && members.Count > 0)
            {
                foreach (var id in members)
                {
                    var user = GetUser(id);
                    if (user != null)
                        list.Add(user);
                }
            }
            return list;
        }

        /// <summary>
        /// Resolves child team ids through GetTeam, with each long converted to the nullable id
        /// GetTeam accepts. Missing teams are skipped, and null or empty input gives an empty set.
        /// The return type is HashSet&lt;Team&gt;, while the user helpers declare
        /// ICollection&lt;User&gt;.
        /// </summary>
        private HashSet<Team> GetChildren(IList<long> teamChildrenIDs)
        {
            var list = new HashSet<Team>();
            if (teamChildrenIDs != null && teamChildrenIDs.Count > 0)
            {
                foreach (var id in teamChildrenIDs)
                {
                    var team = GetTeam(id);
                    if (team != null)
                        list.Add(team);
                }
            }
            return list;
        }

        /// <summary>
        /// Compares the text against enum member names via nameof, exactly and case-sensitively.
        /// "Tutor" gives Tutor, while "tutor", null or any unknown name falls to default and yields
        /// MvcGuest, the same as the explicit MvcGuest case.
        /// </summary>
        private UserRole GetRole(string role)
        {
            switch (role)
            {
                case nameof(UserRole.Administrator):
                    return UserRole.Administrator;
                case nameof(UserRole.OrganisationsAdministrator):
                    return UserRole.OrganisationsAdministrator;
                case nameof(UserRole.Tutor):
                    return UserRole.Tutor;
                case nameof(UserRole.User):
                    return UserRole.User;
                case nameof(UserRole.MvcGuest):
                    return UserRole.MvcGuest;
                default:
                    return UserRole.MvcGuest;
            }
        }

    }
}
