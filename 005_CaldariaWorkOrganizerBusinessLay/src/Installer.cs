using Autofac;
using Caldaria.WorkOrganizer.BusinessLayout.ChatDatabase;
using Caldaria.WorkOrganizer.BusinessLayout.ChatDatabase.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Database;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Email;
using Caldaria.WorkOrganizer.BusinessLayout.Email.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Licence;
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Log;
using Caldaria.WorkOrganizer.BusinessLayout.Log.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Permissions;
using Caldaria.WorkOrganizer.BusinessLayout.Permissions.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Process;
using Caldaria.WorkOrganizer.BusinessLayout.Process.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;

namespace Caldaria.WorkOrganizer.BusinessLayout
{
    /// <summary>
    /// Registers the managers of the business layer with Autofac. The clients they work through
    /// (the IDatabaseClient... contracts, IConfiguration, ILog4net, IProcess and the two
    /// synchronization clients) come from the data layers' Installers.
    /// </summary>
    public static class Installer
    {
        public static void Register(ContainerBuilder containerBuilder)
        {
            containerBuilder.RegisterType<ManageConfiguration>().As<IManageConfiguration>();
            containerBuilder.RegisterType<ManageSkinsConfiguration>().As<IManageSkinsConfiguration>();
            // The Func<IDatabaseConfiguration, ...> factories that both database managers take
            // are made by Autofac from the data layers' client registrations. One manager, and so
            // one open database context, per scope serves all three database interfaces.
            containerBuilder.RegisterType<ManageDatabase>()
                            .As<IManageDatabase>()
                            .As<IManageDatabaseAlarmContext>()
                            .As<IManageDatabaseMeetingContext>()
                            .InstancePerLifetimeScope();
            containerBuilder.RegisterType<ManageChatDatabase>().As<IManageChatDatabase>().InstancePerLifetimeScope();
            containerBuilder.RegisterType<ManagePermissions>().As<IManagePermissions>();
            // Autofac uses the constructor that reads the licence key from the database settings.
            containerBuilder.RegisterType<ManageLicence>().As<IManageLicence>().InstancePerLifetimeScope();
            containerBuilder.RegisterType<ManageLog>().As<IManageLog>();
            containerBuilder.RegisterType<ManageProcess>().As<IManageProcess>();
            // The e-mail client keeps the configuration set on it, and the observer registries
            // keep their subscribers, so each is shared per scope.
            containerBuilder.RegisterType<ManageEmailClient>().As<IManageEmailClient>().InstancePerLifetimeScope();
            containerBuilder.RegisterType<ManageObservableObject>().As<IManageObservableObject>().InstancePerLifetimeScope();
            containerBuilder.RegisterType<ManageSimpleSynchronization>().As<IManageSimpleSynchronization>();
            containerBuilder.RegisterType<ManageSynchronizationData>()
                            .As<IManageSynchronizationData>()
                            .As<IManageDataSynchronizationObservable>()
                            .InstancePerLifetimeScope();
        }
    }
}
