/*
 * Registers Processs with an Autofac container so that each request for IProcess resolves to a new
 * Processs instance.
 */
using Autofac;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;

namespace Caldaria.WorkOrganizer.DataLayout.Process
{
    public static class Installer
    {
        /// <summary>
        /// Register this Dependency Injection
        /// </summary>
        public static void Register(ContainerBuilder containerBuilder)
        {
            containerBuilder.RegisterType<Processs>().As<IProcess>();
        }
    }
}
