/*
 * Contract for creating, reading and deleting alarms on top of INavigationAlarm. Adding a whole
 * Alarm is asynchronous, while the category helpers for user, IT, team and project alarms and the
 * two send-to-user overloads take an optional event type, the affected view and command view-model
 * types and a description, and return a bool synchronously.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.Common.Plugins;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Caldaria.WorkOrganizer.CommonLayout.Interfaces
{
    public interface IManageAlarm:INavigationAlarm
    {
        Task<bool> AddAlarm(Alarm alarm);

        bool DeleteAlarm(long alarmId);

        /// <summary>
        /// Takes a nullable ID, so callers may pass none.
        /// </summary>
        Alarm GetAlarm(long? alarmId);

        Task<IList<Alarm>> GetAlarmsAsync(bool reload = false);

        bool AddMessageFromTeamAlarm(string message);

        bool AddOrganisationOrItAlarm(string message);

        bool AddUserAlarm(AlarmEventType? alarmEventType, Type affectedViewType, Type affectedCommandViewModelType, string description);

        bool AddItAlarm(AlarmEventType? alarmEventType, Type affectedViewType, Type affectedCommandViewModelType, string description);

        bool AddTeamAlarm(AlarmEventType? alarmEventType, Type affectedViewType, Type affectedCommandViewModelType, string description);

        bool AddProjectAlarm(AlarmEventType? alarmEventType, Type affectedViewType, Type affectedCommandViewModelType, string description);

        bool SendAlarmToUser(User createdBy, User user, AlarmEventType? alarmEventType, Type affectedViewType, Type affectedCommandViewModelType, string description, AlarmType alarmType= AlarmType.UserAlarm);

        /// <summary>
        /// Differs from the overload above only by the Guid placed before alarmType; both default
        /// alarmType to UserAlarm, so a positional Guid argument selects this one.
        /// </summary>
        bool SendAlarmToUser(User createdBy, User user, AlarmEventType? alarmEventType, Type affectedViewType, Type affectedCommandViewModelType, string description, Guid GUID, AlarmType alarmType = AlarmType.UserAlarm);
    }
}
