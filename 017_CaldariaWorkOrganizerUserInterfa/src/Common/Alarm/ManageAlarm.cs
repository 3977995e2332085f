/*
 * Creates and stores alarm records through the database service, stamping them with the current
 * user taken from the application agent. Each builder (AddItAlarm through AddUserAlarm, and
 * SendAlarmToUser) fills a new Alarm with recipients, creation time, text, affected view types,
 * alarm type and event type. It then hands the alarm to AddAlarm and blocks on the asynchronous
 * save with Wait, so callers stay synchronous. Builders differ in the AlarmType they set and in
 * how they treat a missing user or a failed save: some return false, some throw, some discard the
 * exception. The only shared state is a lock object that serialises SendAlarm calls.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Alarm
{
    internal class ManageAlarm : BaseClass, IManageAlarm, INavigationAlarm
    {
        /// <summary>
        /// Used by the two SendAlarm overloads only.
        /// </summary>
        private object _locker = new object();
        private readonly IManageDatabase _manageDatabase;
        private readonly IApplicationAgent _applicationAgent;

        public ManageAlarm(IManageDatabase manageDatabase, IApplicationAgent applicationAgent, 
            IManageDatabaseAlarmContext manageDatabaseAlarmContext)
        {
            _applicationAgent = applicationAgent;
            _manageDatabase = manageDatabase;
        }
        /// <summary>
        /// Converts the count returned by the store to a bool: 0 gives false, and any other value,
        /// such as 1, gives true. The builders below discard this result after Wait, so their own
        /// return value does not reflect it.
        /// </summary>
        public async Task<bool> AddAlarm(CommonLayout.Database.Models.Alarm alarm)
        => await _manageDatabase.AddAlarmAsync(alarm) == 0 ?false:true;

        public bool DeleteAlarm(long alarmId) 
        {
            return _manageDatabase.DeleteAlarm(alarmId);
        }

        public CommonLayout.Database.Models.Alarm GetAlarm(long? alarmId) 
        {
            return _manageDatabase.GetAlarm(alarmId);
        }
        public async Task<IList<CommonLayout.Database.Models.Alarm>> GetAlarmsAsync(bool reload = false) {
            return await _manageDatabase.GetAlarmsAsync(reload);
        }
        /// <summary>
        /// Requires CurrentUserID to have a value, otherwise Value throws out of the method.
        /// Returns false only when the current user is not found. Otherwise the user is added to
        /// the alarm's existing Users collection and true is returned once the save completes. A
        /// failing save surfaces from Wait as an AggregateException.
        /// </summary>
        public bool AddItAlarm(AlarmEventType? alarmEventType, Type affectedViewType, Type affectedCommandViewModelType, string description)
        {
            var createdBy = _manageDatabase.GetUser(_applicationAgent.CurrentUserID.Value);
            if (createdBy != null)
            {
                var alarm = new CommonLayout.Database.Models.Alarm();
                alarm.Users.Add(createdBy);
                alarm.CreatedDate = DateTime.Now;
                alarm.Description = description;

                alarm.AffectedViewType = affectedViewType;
                alarm.AffectedCommandViewModelType = affectedCommandViewModelType;
                alarm.AlarmType = AlarmType.ITAlarm;
                alarm.AlarmEventType = alarmEventType;
                AddAlarm(alarm).Wait();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same flow as AddItAlarm, but stores a plain team message with no view types and no event
        /// type, so the alarm carries only text, author and time.
        /// </summary>
        public bool AddMessageFromTeamAlarm(string message)
        {
            var createdBy = _manageDatabase.GetUser(_applicationAgent.CurrentUserID.Value);
            if (createdBy != null)
            {
                var alarm = new CommonLayout.Database.Models.Alarm();
                alarm.Users.Add(createdBy);
                alarm.CreatedDate = DateTime.Now;
                alarm.Description = message;

                alarm.AffectedViewType = null;
                alarm.AffectedCommandViewModelType = null;
                alarm.AlarmType = AlarmType.TeamAlarm;
                alarm.AlarmEventType = null;
                AddAlarm(alarm).Wait();
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Matches AddMessageFromTeamAlarm except that the alarm type is OrganisationOrIt.
        /// </summary>
        public bool AddOrganisationOrItAlarm(string message)
        {
            var createdBy = _manageDatabase.GetUser(_applicationAgent.CurrentUserID.Value);
            if (createdBy != null)
            {
                var alarm = new CommonLayout.Database.Models.Alarm();
                alarm.Users.Add(createdBy);
                alarm.CreatedDate = DateTime.Now;
                alarm.Description = message;

                alarm.AffectedViewType = null;
                alarm.AffectedCommandViewModelType = null;
                alarm.AlarmType = AlarmType.OrganisationOrIt;
                alarm.AlarmEventType = null;
                AddAlarm(alarm).Wait();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Unlike the user-checked builders, this replaces Users with a fresh list and catches
        /// every exception, including a missing CurrentUserID or a failed save. In those cases it
        /// returns false instead of throwing.
        /// </summary>
        public bool AddProjectAlarm(AlarmEventType? alarmEventType, Type affectedViewType, Type affectedCommandViewModelType, string description)
        {
            try {
                var alarm = new CommonLayout.Database.Models.Alarm();
                alarm.Users = GetUsersFromProject();
                alarm.CreatedDate = DateTime.Now;
                alarm.Description = description;

                alarm.AffectedViewType = affectedViewType;
                alarm.AffectedCommandViewModelType = affectedCommandViewModelType;
                alarm.AlarmType = AlarmType.ProjectAlarm;
                alarm.AlarmEventType = alarmEventType;
                AddAlarm(alarm).Wait();
                return true;
            } catch {
                return false; }
        }

        /// <summary>
        /// Builds a one-element list containing the current user as fetched from the database.
        /// </summary>
        private ICollection<User> GetUsersFromProject() {
            var createdBy = _manageDatabase.GetUser(_applicationAgent.CurrentUserID.Value);
            return new List<User>() { createdBy };
        }

        /// <summary>
        /// Same pattern as AddProjectAlarm, with type TeamAlarm and recipients from
        /// GetUsersFromTeam.
        /// </summary>
        public bool AddTeamAlarm(AlarmEventType? alarmEventType, Type affectedViewType, Type affectedCommandViewModelType, string description)
        {
            try
            {
                var alarm = new CommonLayout.Database.Models.Alarm();
                alarm.Users = GetUsersFromTeam();
                alarm.CreatedDate = DateTime.Now;
                alarm.Description = description;

                alarm.AffectedViewType = affectedViewType;
                alarm.AffectedCommandViewModelType = affectedCommandViewModelType;
                alarm.AlarmType = AlarmType.TeamAlarm;
                alarm.AlarmEventType = alarmEventType;
                AddAlarm(alarm).Wait();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Like GetUsersFromProject, this yields a single-entry list holding the current user.
        /// </summary>
        private ICollection<User> GetUsersFromTeam()
        {
            var createdBy = _manageDatabase.GetUser(_applicationAgent.CurrentUserID.Value);
            return new List<User>() { createdBy };
        }

        /// <summary>
        /// Behaves like AddItAlarm but tags the alarm UserAlarm. False means the current user was
        /// not found.
        /// </summary>
        public bool AddUserAlarm(AlarmEventType? alarmEventType, Type affectedViewType, Type affectedCommandViewModelType, string description)
        {
            var createdBy = _manageDatabase.GetUser(_applicationAgent.CurrentUserID.Value);
            if(createdBy != null) {
                var alarm = new CommonLayout.Database.Models.Alarm();
                alarm.Users.Add(createdBy);
                alarm.CreatedDate = DateTime.Now;
                alarm.Description = description;

                alarm.AffectedViewType = affectedViewType;
                alarm.AffectedCommandViewModelType = affectedCommandViewModelType;
                alarm.AlarmType = AlarmType.UserAlarm;
                alarm.AlarmEventType = alarmEventType;
                AddAlarm(alarm).Wait();
                return true;
            } else { return false; }
          
        }

        /// <summary>
        /// Forwards to the full overload with Guid.Empty as the alarm's GUID, keeping the caller's
        /// alarm type (default UserAlarm).
        /// </summary>
        public bool SendAlarmToUser(User createdBy, User user,   AlarmEventType? alarmEventType, Type affectedViewType, Type affectedCommandViewModelType, string description, AlarmType alarmType= AlarmType.UserAlarm)
        => SendAlarmToUser(createdBy, user, alarmEventType, affectedViewType, affectedCommandViewModelType, description, Guid.Empty, alarmType);
        

        /// <summary>
        /// The current user must exist for anything to be stored. The recipient, however, is the
        /// user argument and CreatedBy is the createdBy argument, and either may differ from the
        /// current user.
        /// </summary>
        public bool SendAlarmToUser(User createdBy, User user, AlarmEventType? alarmEventType, Type affectedViewType, Type affectedCommandViewModelType, string description, Guid guid, AlarmType alarmType = AlarmType.UserAlarm)
        {
            var createdByCurrent = _manageDatabase.GetUser(_applicationAgent.CurrentUserID.Value);
            if (createdByCurrent != null)
            {
                var alarm = new CommonLayout.Database.Models.Alarm();
                alarm.Users.Add(user);
                alarm.CreatedBy = createdBy;
                alarm.CreatedDate = DateTime.Now;
                // Appends the current user's name on a new line. For example, description "Report
                // due" becomes "Report due", a newline, then " created by: " followed by first
                // name, last name and a trailing space.
                alarm.Description = $"{description}{Environment.NewLine} created by: {createdByCurrent.FirstName} {createdByCurrent.LastName} ";
                alarm.AffectedViewType = affectedViewType;
                alarm.AffectedCommandViewModelType = affectedCommandViewModelType;
                alarm.AlarmType = alarmType;
                alarm.AlarmEventType = alarmEventType;
                alarm.GUID = guid;
                // Save failures are swallowed here, so a true result only says that the current
                // user was found.
                try
                {
                    AddAlarm(alarm).Wait();
                }
                catch (Exception)
                {
                }
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Sends a transient WriteText alarm with no target view. The lock lets only one SendAlarm
        /// call at a time run its lookups and save. Any exception, including a missing recipient or
        /// current user ID, is discarded, and nothing is reported to the caller.
        /// </summary>
        public void SendAlarm(long toUserID, string description)
        {
            lock (_locker)
            {
                try
                {
                    // Result blocks this thread, still inside the lock, until each lookup
                    // completes.
                    var user = _manageDatabase.GetUserAsync(toUserID, false).Result;
                    var createdBy = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;
                    SendAlarmToUser(createdBy, user, AlarmEventType.TemporaryAlarm, null, null, description, AlarmType.WriteText);
                }
                catch { }
            }
        }

        /// <summary>
        /// Variant whose alarm points at gotoView, which is passed both as the affected view type
        /// and as the affected command view-model type, with the default UserAlarm type.
        /// </summary>
        public void SendAlarm(long toUserID, string description, Type gotoView)
        {
            lock (_locker)
            {
                try
                {
                    var user = _manageDatabase.GetUserAsync(toUserID, false).Result;
                    var createdBy = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;
                    SendAlarmToUser(createdBy, user, AlarmEventType.TemporaryAlarm, gotoView, gotoView, description);
                }
                catch { }
            }
        } 
    }
}
