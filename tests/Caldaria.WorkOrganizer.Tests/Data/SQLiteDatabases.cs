using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using Autofac;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.Data
{
    /// <summary>
    /// The program's main and chat SQLite databases in a temp folder, their clients made by the
    /// container the way App's container makes them.
    /// </summary>
    public sealed class SQLiteDatabases : IDisposable
    {
        private readonly IContainer _container;

        static SQLiteDatabases()
        {
            // Mono has no WPF, and EF looks at every type of CommonLayout, one of which holds a
            // WPF UserControl: an empty type of that name lets Mono load it. The application
            // agent's interface names a WPF Window as well.
            AssemblyBuilder presentationFramework = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("PresentationFramework"), AssemblyBuilderAccess.Run);
            ModuleBuilder presentationFrameworkModule = presentationFramework.DefineDynamicModule("PresentationFramework");
            presentationFrameworkModule.DefineType("System.Windows.Controls.UserControl", TypeAttributes.Public).CreateType();
            presentationFrameworkModule.DefineType("System.Windows.Window", TypeAttributes.Public).CreateType();
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) => new AssemblyName(e.Name).Name == "PresentationFramework" ? presentationFramework : null;
            // The e-mail filter that the calendar's meeting filter extends holds a brush of
            // PresentationCore.
            AssemblyBuilder presentationCore = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("PresentationCore"), AssemblyBuilderAccess.Run);
            presentationCore.DefineDynamicModule("PresentationCore").DefineType("System.Windows.Media.SolidColorBrush", TypeAttributes.Public).CreateType();
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) => new AssemblyName(e.Name).Name == "PresentationCore" ? presentationCore : null;
        }

        public SQLiteDatabases()
        {
            ContainerBuilder containerBuilder = new ContainerBuilder();
            WorkOrganizer.DataLayout.ChatDatabaseSQLite.Installer.Register(containerBuilder);
            WorkOrganizer.DataLayout.DatabaseMsSQL.Installer.Register(containerBuilder);
            WorkOrganizer.DataLayout.DatabaseMySQL.Installer.Register(containerBuilder);
            WorkOrganizer.DataLayout.DatabaseSQLite.Installer.Register(containerBuilder);
            _container = containerBuilder.Build();
            Configuration = new DatabaseConfiguration(Path.Combine(Folder, "Database", "CaldariaDatabase.db"), DatabaseInitializer.CreateDatabaseIfNotExists,
                new Version(1, 0, 0, 0), new Version(1, 0, 0, 0), new Version(1, 0, 0, 0), Path.Combine(Folder, "ChatDatabase", "CaldariaDatabase.db"));
        }

        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "caldaria-data-" + Guid.NewGuid().ToString("N"));

        public DatabaseConfiguration Configuration { get; }

        public IDatabaseClient NewClient() => _container.Resolve<Func<IDatabaseConfiguration, IDatabaseClient>>()(Configuration);

        /// <summary>
        /// Adds the user (by default one with the login as first name) and returns its new ID.
        /// </summary>
        public long AddUser(string login, User user = null)
        {
            using (IDatabaseClient client = NewClient())
            {
                user = user ?? new User { Login = login, FirstName = login };
                Assert.True(client.AddUser(user));
                return user.ID;
            }
        }

        public IChatDatabaseClient NewChatClient() => _container.Resolve<Func<IDatabaseConfiguration, IChatDatabaseClient>>()(Configuration);

        public void Dispose()
        {
            _container.Dispose();

            if (Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
            }
        }
    }
}
