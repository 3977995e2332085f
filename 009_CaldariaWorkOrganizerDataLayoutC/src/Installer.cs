/*
 * Registers the XML configuration reader and writer with Autofac for the application and skins
 * configuration types, so resolving IConfiguration of either type yields a Configuration of that
 * type.
 */
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Autofac;

namespace Caldaria.WorkOrganizer.DataLayout.Configuration 
{

    public static class Installer
    {
        public static void Register(ContainerBuilder containerBuilder)
        {
            containerBuilder.RegisterType<Configuration<ApplicationConfiguration>>().As<IConfiguration<ApplicationConfiguration>>();
            containerBuilder.RegisterType<Configuration<SkinsConfiguration>>().As<IConfiguration<SkinsConfiguration>>();
        }
    }
}
