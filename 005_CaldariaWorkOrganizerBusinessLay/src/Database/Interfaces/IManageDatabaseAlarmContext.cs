/*
 * Declares alarm data access: adding an alarm returns a long id, alarms are deleted, fetched by id
 * or listed, and users are fetched by id.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces
{
    public interface IManageDatabaseAlarmContext
    {
        bool ReloadContext();
        Task<long> AddAlarmAsync(Alarm alarm);
        bool DeleteAlarm(long alarmId);
        /// <summary>
        /// Unlike DeleteAlarm, the id here is nullable.
        /// </summary>
        Alarm GetAlarm(long? alarmId);
        Task<IList<Alarm>> GetAlarmsAsync(bool reload = false);
        Task<User> GetUserAsync(long userId, bool reload = false);
        User GetUser(long userId);
    }
}
