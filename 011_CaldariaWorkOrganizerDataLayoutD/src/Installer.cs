/*
 * Registers DatabaseMySQLContext with Autofac as IDatabaseClientMySQL, giving a new instance per
 * resolution by default.
 */
using Autofac;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;

namespace Caldaria.WorkOrganizer.DataLayout.DatabaseMySQL
{
  public static class Installer
  {
    public static void Register(ContainerBuilder containerBuilder)
    {
      containerBuilder.RegisterType<DatabaseMySQLContext>().As<IDatabaseClientMySQL>();
    }
  }
}
