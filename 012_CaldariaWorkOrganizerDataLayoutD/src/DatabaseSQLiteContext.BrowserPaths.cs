using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;

using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Caldaria.WorkOrganizer.DataLayout.DatabaseSQLite
{
    internal partial class DatabaseSQLiteContext : DatabaseMySQL.DatabaseContext, IDatabaseClient
    {
        /// <summary>
        /// Static, so one lock object is shared by every instance of this context.
        /// </summary>
        private static object _locker = new object();

        /// <summary>
        /// Updates the password in the local database.
        /// </summary>
        /// <param name="password">PasswordKey item</param>
        /// <returns>Returns true if update was successfull.</returns>
        public async Task<bool> UpdatePasswordAsync(PasswordKey password)
        {
            // Any failure in the lookup or the save is reported as false, so the caller gets no
            // exception detail.
            try
            {
                var currentPassword = Passwords.FirstOrDefault(u => u.ID.Equals(password.ID));
                if (currentPassword != null)
                {
                    // SetValues copies scalar property values onto the tracked entity, and
                    // SaveChanges then writes only the columns that differ.
                    Entry(currentPassword).CurrentValues.SetValues(password);
                }
                else
                {
                    // An ID with no matching row is not inserted; it is reported as a failed
                    // update.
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
        /// Adds the browser website to the local database.
        /// </summary>
        /// <param name="browserWebsite">BrowserWebsite item.</param>
        /// <returns>ID of the item.</returns>
        public async Task<long> AddBrowserWebsiteAsync(BrowserWebsite browserWebsite)
        {
            // The ID is assigned by the database during SaveChanges, so it must be read after the
            // save, not before.
            BrowserWebsites.Add(browserWebsite);
            SaveChanges();

            return browserWebsite.ID;
        }

        /// <summary>
        /// Deletes the browser website from the local database.
        /// </summary>
        /// <param name="browserWebsiteId">ID of the browser website.</param>
        /// <returns>True if delete was successfull.</returns>
        public async Task<bool> DeleteBrowserWebsiteAsync(long browserWebsiteId)
        {
            // A missing ID makes the lookup return null, and Remove(null) throws, so the true
            // result is only reached when the row exists.
            BrowserWebsites.Remove(this.GetBrowserWebsiteAsync(browserWebsiteId).Result);
            SaveChanges();
            return true;
        }

        /// <summary>
        /// Get a browser website from local database.
        /// </summary>
        /// <param name="browserWebsiteId">ID of the browser website.</param>
        /// <param name="reload">If set, reloads the item from local database.</param>
        /// <returns>The browser website item.</returns>
        public async Task<BrowserWebsite> GetBrowserWebsiteAsync(long browserWebsiteId, bool reload = false)
        {
            // FirstOrDefault returns the instance already tracked by this context if there is one,
            // which may hold stale or unsaved values unless reload is set.
            var browserWebsite = BrowserWebsites.FirstOrDefault(u => u.ID.Equals(browserWebsiteId));

            if (reload)
            {
                // Reload on a null entry throws, so reload only works for an ID that exists; it
                // also discards unsaved edits to this item.
                this.Entry(browserWebsite).Reload();
            }

            return browserWebsite;
        }

        /// <summary>
        /// Gets all the browser websites from the database.
        /// </summary>
        /// <param name="reload">Reloads all elements.</param>
        /// <returns>Returns task with a list of BrowserWebsite items.</returns>
        public async Task<IList<BrowserWebsite>> GetBrowserWebsitesAsync(bool reload = false)
        {
            // The list is materialised before the reload loop, so the loop never runs while the
            // query is still open.
            var browserWebsites = BrowserWebsites.ToList();

            // This also saves any pending changes from other sets in the context, not just browser
            // websites.
            this.SaveChanges();

            if (reload)
            {
                foreach (var BrowserWebsite in browserWebsites)
                {
                    // Reload overwrites local unsaved edits with the stored values, one query per
                    // item.
                    this.Entry(BrowserWebsite).Reload();
                }
            }

            return browserWebsites;
        }

        /// <summary>
        /// Updates a browser website in local database.
        /// </summary>
        /// <param name="browserWebsite">BrowserWebsite item.</param>
        /// <returns>Returns true if update was successfull.</returns>
        public async Task<bool> UpdateBrowserWebsiteAsync(BrowserWebsite browserWebsite)
        {
            try
            {
                // Same pattern as the password update: false covers both an unknown ID and a
                // failed save.
                var currentBrowserWebsite = BrowserWebsites.FirstOrDefault(u => u.ID.Equals(browserWebsite.ID));
                if (currentBrowserWebsite != null)
                {
                    Entry(currentBrowserWebsite).CurrentValues.SetValues(browserWebsite);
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
        /// Adds the databasePath to the local database.
        /// </summary>
        /// <param name="databasePath">DatabasePath item.</param>
        /// <returns>ID of the item.</returns>
        public async Task<long> AddDatabasePathAsync(DatabasePath databasePath)
        {
            DatabasePaths.Add(databasePath);
            SaveChanges();

            return databasePath.ID;
        }

        /// <summary>
        /// Deletes the databasePath from the local database.
        /// </summary>
        /// <param name="databasePathId">ID of the database path.</param>
        /// <returns>True if delete was successfull.</returns>
        public async Task<bool> DeleteDatabasePathAsync(long databasePathId)
        {
            // Like the browser website delete, an unknown ID throws instead of returning false.
            DatabasePaths.Remove(this.GetDatabasePathAsync(databasePathId).Result);
            SaveChanges();
            return true;
        }

        /// <summary>
        /// Get a database path from local database.
        /// </summary>
        /// <param name="databasePathId">ID of the database path.</param>
        /// <param name="reload">If set, reloads the item from local database.</param>
        /// <returns>The database path item.</returns>
        public async Task<DatabasePath> GetDatabasePathAsync(long databasePathId, bool reload = false)
        {
            var databasePath = DatabasePaths.FirstOrDefault(u => u.ID.Equals(databasePathId));

            if (reload)
            {
                // Reload on a null result throws when the ID does not exist.
                this.Entry(databasePath).Reload();
            }

            return databasePath;
        }

        /// <summary>
        /// Gets all the databasePaths from the database.
        /// </summary>
        /// <param name="reload">Reloads all elements.</param>
        /// <returns>Returns task with a list of DatabasePath items.</returns>
        public async Task<IList<DatabasePath>> GetDatabasePathsAsync(bool reload = false)
        {
            var databasePaths = DatabasePaths.ToList();

            // Pending changes on every tracked set are saved here as well.
            this.SaveChanges();

            if (reload)
            {
                foreach (var databasePath in databasePaths)
                {
                    this.Entry(databasePath).Reload();
                }
            }

            return databasePaths;
        }

        /// <summary>
        /// Updates a databasePath in local database.
        /// </summary>
        /// <param name="databasePath">DatabasePath item.</param>
        /// <returns>Returns true if update was successfull.</returns>
        public async Task<bool> UpdateDatabasePathAsync(DatabasePath databasePath)
        {
            try
            {
                // The incoming object is never attached; only its values are copied onto the
                // tracked row.
                var currentDatabasePath = DatabasePaths.FirstOrDefault(u => u.ID.Equals(databasePath.ID));
                if (currentDatabasePath != null)
                {
                    Entry(currentDatabasePath).CurrentValues.SetValues(databasePath);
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
        /// Saves all changes in ActiveContext to the database.
        /// </summary>
        /// <returns>Returns true if successfull.</returns>
        public async Task<bool> SaveDatabaseChangesAsync()
        {
            try
            {
                // Any tracked change across all sets is committed in one call, and an error leaves
                // those changes pending in the context.
                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
