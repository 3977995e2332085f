/*
 * Registers SimpleSynchronizationClient with Autofac so that each resolve of
 * ISimpleSynchronizationClient yields a new instance.
 */
using Autofac;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;

namespace Caldaria.WorkOrganizer.DataLayout.SimpleSynchonizationClient
{
	public static class Installer
	{
		public static void Register(ContainerBuilder containerBuilder)
		{
			containerBuilder.RegisterType<SimpleSynchronizationClient>().As<ISimpleSynchronizationClient>();
		}
	}
}
