// Stand-in for MySql.Data.EntityFramework.MySqlEFConfiguration (package MySql.Data.EntityFramework, not served here).
// A plain stand-in: it registers no MySQL provider services, as no served package generates MySQL SQL for EF6.
namespace MySql.Data.EntityFramework
{
    using System.Data.Entity;

    /// <summary>
    /// The Entity Framework configuration that MySQL contexts name in their DbConfigurationType attribute.
    /// </summary>
    public class MySqlEFConfiguration : DbConfiguration
    {
    }
}
