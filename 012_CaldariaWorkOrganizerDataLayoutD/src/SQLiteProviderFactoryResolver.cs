using System.Data.Common;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;

namespace Caldaria.WorkOrganizer.DataLayout.DatabaseSQLite
{
    /// <summary>
    /// Gives Entity Framework the provider factory of a connection. The netstandard build of
    /// <see cref="SQLiteConnection"/> names no factory of its own, so SQLite connections get
    /// <see cref="SQLiteFactory.Instance"/>; every other connection keeps its own.
    /// </summary>
    public sealed class SQLiteProviderFactoryResolver : IDbProviderFactoryResolver
    {
        public DbProviderFactory ResolveProviderFactory(DbConnection connection)
        {
            return connection is SQLiteConnection ? SQLiteFactory.Instance : DbProviderFactories.GetFactory(connection);
        }
    }
}
