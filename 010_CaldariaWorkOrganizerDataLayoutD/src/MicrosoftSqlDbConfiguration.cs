using System.Data.Entity;
using System.Data.Entity.SqlServer;

namespace Caldaria.WorkOrganizer.DataLayout.DatabaseMsSQL
{
    /// <summary>
    /// Entity Framework configuration of the SQL Server context: EF6's own SQL Server provider.
    /// </summary>
    public sealed class MicrosoftSqlDbConfiguration : DbConfiguration
    {
        public MicrosoftSqlDbConfiguration()
        {
            SetProviderServices(SqlProviderServices.ProviderInvariantName, SqlProviderServices.Instance);
        }
    }
}
