using Autofac;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;

namespace Caldaria.WorkOrganizer.DataLayout.DatabaseSQLite
{
    /// <summary>
    /// Registers the database types with the Autofac container.
    /// </summary>
    public static class Installer
    {
        public static void Register(ContainerBuilder containerBuilder)
        {
            // Each resolve of IDatabaseClient gets a new context, since the default
            // instance-per-dependency lifetime applies.
            containerBuilder.RegisterType<DatabaseSQLiteContext>().As<IDatabaseClient>();
        }
    }
}
