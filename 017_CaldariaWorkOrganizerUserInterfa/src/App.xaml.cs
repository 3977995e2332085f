using System.Windows;
using Autofac;
using Caldaria.WorkOrganizer.UserInterface.Views;

namespace Caldaria.WorkOrganizer.UserInterface
{
    /// <summary>
    /// The program's start: one container from every part's Installer, then the main window.
    /// </summary>
    public partial class App : Application
    {
        public IContainer Container { get; private set; }

        private void OnStartup(object sender, StartupEventArgs e)
        {
            ContainerBuilder containerBuilder = new ContainerBuilder();
            BusinessLayout.Installer.Register(containerBuilder);
            DataLayout.ChatDatabaseSQLite.Installer.Register(containerBuilder);
            DataLayout.Configuration.Installer.Register(containerBuilder);
            DataLayout.DatabaseMsSQL.Installer.Register(containerBuilder);
            DataLayout.DatabaseMySQL.Installer.Register(containerBuilder);
            DataLayout.DatabaseSQLite.Installer.Register(containerBuilder);
            DataLayout.Log4net.Installer.Register(containerBuilder);
            DataLayout.Process.Installer.Register(containerBuilder);
            DataLayout.SimpleSynchonizationClient.Installer.Register(containerBuilder);
            DataLayout.SynchronizationClient.Installer.Register(containerBuilder);
            Container = containerBuilder.Build();
            MainWindow = new MainWindow();
            MainWindow.Show();
        }
    }
}
