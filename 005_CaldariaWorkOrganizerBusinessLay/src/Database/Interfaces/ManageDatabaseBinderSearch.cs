using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces
{
    /// <summary>
    /// The binders of one user by his part in them, each a comma-separated list of binder GUIDs.
    /// </summary>
    public class BindersIdsFromUsers_Result
    {
        public string Owned { get; set; }
        public string Public { get; set; }
        public string Private { get; set; }
    }

    /// <summary>
    /// A document found by the modified-documents search.
    /// </summary>
    public class ModifiedDocument_Result
    {
        public Guid BinderGUID { get; set; }
        public Guid DocumentGUID { get; set; }
        public string ResponsibleName { get; set; }
        public string LastUpdatedByName { get; set; }
    }

    /// <summary>
    /// One row of the modified-documents search: the date of the last change and the document.
    /// </summary>
    public class ModifiedSearchTestFilter_Result
    {
        public DateTime? LastUpdatedDate { get; set; }
        public ModifiedDocument_Result Value { get; set; }
    }

    /// <summary>
    /// The binder searches of the my-binders view, built on the IManageDatabase reads. Users are
    /// named by their login.
    /// </summary>
    public static class ManageDatabaseBinderSearch
    {
        public static async Task<Binder> GetBinderAsync(this IManageDatabase manageDatabase, Guid binderGuid)
        {
            return (await manageDatabase.GetBindersAsync()).FirstOrDefault(x => x.GUID == binderGuid);
        }

        public static async Task<BindersIdsFromUsers_Result> GetBindersIdsFromUser(this IManageDatabase manageDatabase, string login)
        {
            var user = (await manageDatabase.GetUsersAsync()).FirstOrDefault(x => x.Login == login);
            if (user == null)
                return null;

            return new BindersIdsFromUsers_Result
            {
                Owned = string.Join(",", user.OwnsBinders.Select(x => x.GUID)),
                Public = string.Join(",", user.PublicMemberInBinders.Select(x => x.GUID)),
                Private = string.Join(",", user.PrivateMemberInBinders.Select(x => x.GUID))
            };
        }

        /// <summary>
        /// The logins of the owners and members of the binder.
        /// </summary>
        public static async Task<IEnumerable<string>> GetUsersFromBinders(this IManageDatabase manageDatabase, Guid binderGuid)
        {
            var binder = await manageDatabase.GetBinderAsync(binderGuid);
            if (binder == null)
                return new List<string>();

            return binder.Owners.Union(binder.PublicMembers).Union(binder.PrivateMembers).Select(x => x.Login).Distinct().ToList();
        }

        /// <summary>
        /// The documents changed in the given month and year (MonthType.All, YearType.All: any),
        /// limited to the given binders and to changes by the given users (comma-separated; null:
        /// any), with the archived state ("True"/"False"), the responsible's ID and the number key
        /// given as text. The parameters the callers pass as null only and the membership flags take no
        /// part in the search.
        /// </summary>
        public static async Task<IList<ModifiedSearchTestFilter_Result>> GetModifiedSearchTestFilterResult(this IManageDatabase manageDatabase,
            MonthType month, YearType year, string isArchived, string binderGuids, string userLogins, string tags, string name,
            string responsible, string numberCommonKey, string text, string userHasPublicBinders, string userHasPrivateBinders)
        {
            var binders = binderGuids?.Split(',');
            var users = userLogins?.Split(',');

            return (await manageDatabase.GetDocumentsAsync())
                .Where(x => x.Binder != null
                    && (month == null || month.MonthNumber == 0 || x.LastUpdatedDate?.Month == month.MonthNumber)
                    && (year == null || year.Year == 0 || x.LastUpdatedDate?.Year == year.Year)
                    && (isArchived == null || x.IsArchived.ToString() == isArchived)
                    && (binders == null || binders.Contains(x.Binder.GUID.ToString()))
                    && (users == null || users.Contains(x.LastUpdatedBy?.Login))
                    && (responsible == null || x.Responsible?.ID.ToString() == responsible)
                    && (numberCommonKey == null || ((int?)x.NumberCommonKey)?.ToString() == numberCommonKey))
                .Select(x => new ModifiedSearchTestFilter_Result
                {
                    LastUpdatedDate = x.LastUpdatedDate,
                    Value = new ModifiedDocument_Result
                    {
                        BinderGUID = x.Binder.GUID,
                        DocumentGUID = x.GUID,
                        ResponsibleName = x.Responsible?.Login,
                        LastUpdatedByName = x.LastUpdatedBy?.Login
                    }
                }).ToList();
        }
    }
}
