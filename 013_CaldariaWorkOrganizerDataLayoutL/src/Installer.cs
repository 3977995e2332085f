using Autofac;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;

namespace Caldaria.WorkOrganizer.DataLayout.Log4net
{
    public static class Installer
    {
        public static void Register(ContainerBuilder containerBuilder)
        {
            // Default per-dependency lifetime means each resolve reruns the constructor and
            // configures log4net again for its database path.
            containerBuilder.RegisterType<Log4net>().As<ILog4net>();
        }
    }
}
