/*
 * Starts a real program through the data layer's process service and checks that its redirected
 * standard output comes back as the result, trailing newline included.
 */
using System.Diagnostics;
using Autofac;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.DataLayout
{
    public class ProcessTests
    {
        [Fact]
        public void StartRunsTheConfiguredProgramAndReturnsItsOutput()
        {
            var containerBuilder = new ContainerBuilder();
            WorkOrganizer.DataLayout.Process.Installer.Register(containerBuilder);
            var process = containerBuilder.Build().Resolve<IProcess>();

            var output = process.Start(new ProcessConfiguration { FileName = "/bin/echo", Arguments = "caldaria", UseShellExecute = false, CreateNoWindow = true, RedirectStandardOutput = true, WindowStyle = ProcessWindowStyle.Hidden });

            // echo writes a line feed after its argument, so the expected text ends with one.
            Assert.Equal("caldaria\n", output);
        }
    }
}
