namespace Caldaria.WorkOrganizer.DataLayout.ChatDatabaseSQLite
{
    #region Microsoft

    using System.Data.Entity;
    using System.Data.Entity.SqlServer;
    using System.Data.SQLite;
    using System.Data.SQLite.EF6;

    #endregion Microsoft

    /// <summary>
    /// The <see cref="ChatDatabaseSQLiteConfiguration"/> class. This class cannot be inherited.
    /// </summary>
    internal sealed class ChatDatabaseSQLiteConfiguration : DbConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChatDatabaseSQLiteConfiguration"/> class. The initialization is done here because EntityFramework works that way.
        /// </summary>
        public ChatDatabaseSQLiteConfiguration()
        {
            // Registers the SQL Server provider services under the "System.Data.SqlClient"
            // invariant name alongside the SQLite registrations below.
            SetProviderServices(providerInvariantName: "System.Data.SqlClient", provider: SqlProviderServices.Instance);
            // The ADO.NET factory for plain SQLite connections; the EF6 factory comes next under
            // its own invariant name.
            SetProviderFactory(providerInvariantName: "System.Data.SQLite", providerFactory: SQLiteFactory.Instance);
            SetProviderFactory(providerInvariantName: "System.Data.SQLite.EF6", providerFactory: SQLiteProviderFactory.Instance);
            // The EF provider services are taken from the EF6 factory but registered under the
            // "System.Data.SQLite" name, the same name used for the plain factory above.
            SetProviderServices(providerInvariantName: "System.Data.SQLite", provider: (System.Data.Entity.Core.Common.DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(System.Data.Entity.Core.Common.DbProviderServices)));
            SetProviderFactoryResolver(providerFactoryResolver: new Caldaria.WorkOrganizer.DataLayout.DatabaseSQLite.SQLiteProviderFactoryResolver());
        }
    }
}
