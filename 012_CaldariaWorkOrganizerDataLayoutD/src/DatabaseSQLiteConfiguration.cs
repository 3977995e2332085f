/*
 * Tells Entity Framework 6, through code-based configuration, which provider factories and
 * services to use, so contexts can work with both SQL Server and SQLite connections.
 */
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;

using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.SqlServer;
using System.Data.SQLite;
using System.Data.SQLite.EF6;

namespace Caldaria.WorkOrganizer.DataLayout.DatabaseSQLite
{
    public sealed class DatabaseSQLiteConfiguration : DbConfiguration
    {
        public DatabaseSQLiteConfiguration()
        {
            this.SetProviderServices(
                "System.Data.SqlClient",
                SqlProviderServices.Instance);
            this.SetProviderFactory(
                "System.Data.SQLite",
                SQLiteFactory.Instance);
            // The EF6 factory is registered under its own invariant name, separate from the plain
            // SQLite factory above.
            this.SetProviderFactory(
                "System.Data.SQLite.EF6",
                SQLiteProviderFactory.Instance);
            // SQLite provider services come from the EF6 factory's GetService and are keyed by the
            // plain SQLite invariant name.
            this.SetProviderServices(
                "System.Data.SQLite",
                (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices)));
            // Lets EF map an existing connection back to its provider factory.
            this.SetProviderFactoryResolver(new SQLiteProviderFactoryResolver());
        }
    }
}
