using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using System.Threading.Tasks;

namespace Caldaria.WorkOrganizer.CommonLayout.Interfaces
{
    /// <summary>
    /// Log entries about an action on a record, written as info lines of the log.
    /// </summary>
    public static class LogExtensions
    {
        public static Task CreateAsync(this ILog log, long recordID, LogRecordType recordType, LogActionType actionType,
            string what, string details, User who)
        {
            return Task.Run(() => log.Info($"{recordType} {recordID} {actionType}: {what} {details} ({who?.Login})"));
        }
    }
}
