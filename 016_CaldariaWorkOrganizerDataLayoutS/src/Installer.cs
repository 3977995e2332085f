using Autofac;
using Autofac.Core;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;

namespace Caldaria.WorkOrganizer.DataLayout.SynchronizationClient
{
    public static class Installer
    {
        public static void Register(ContainerBuilder containerBuilder)
        {
            // One instance per lifetime scope, but the timer, flag and counter are static, so
            // every instance in every scope shares them. The client is handed the synchronization
            // settings of the application configuration.
            containerBuilder.RegisterType<SynchronizationClient>()
                            .As<ISynchronizationClient>()
                            .WithParameter(new ResolvedParameter((p, c) => p.ParameterType == typeof(ISynchronizationConfiguration), (p, c) => c.Resolve<IManageConfiguration>().SynchronizationConfiguration))
                            .InstancePerLifetimeScope();
        }
    }
}
