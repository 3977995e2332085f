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
            Container = containerBuilder.Build();
            MainWindow = new MainWindow();
            MainWindow.Show();
        }
    }
}
