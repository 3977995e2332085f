using Autofac;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;

namespace Caldaria.WorkOrganizer.DataLayout.SynchronizationClient
{
    public static class Installer
    {
        public static void Register(ContainerBuilder containerBuilder)
        {
            // One instance per lifetime scope, but the timer, flag and counter are static, so
            // every instance in every scope shares them.
            containerBuilder.RegisterType<SynchronizationClient>()
                            .As<ISynchronizationClient>()
                            .InstancePerLifetimeScope();
        }
    }
}
