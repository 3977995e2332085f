using System;
using System.IO;
using Autofac;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.Data
{
    public class SmokeTmp
    {
        [Fact]
        public void Smoke()
        {
            string folder = Path.Combine(Path.GetTempPath(), "caldaria-data-" + Guid.NewGuid().ToString("N"));
            var builder = new ContainerBuilder();
            WorkOrganizer.DataLayout.DatabaseSQLite.Installer.Register(builder);
            WorkOrganizer.DataLayout.ChatDatabaseSQLite.Installer.Register(builder);
            var container = builder.Build();
            var configuration = new DatabaseConfiguration(Path.Combine(folder, "main.db"), DatabaseInitializer.CreateDatabaseIfNotExists, new Version(1, 0), new Version(1, 0), new Version(1, 0), Path.Combine(folder, "chat.db"));
            using (var client = container.Resolve<Func<IDatabaseConfiguration, IDatabaseClient>>()(configuration))
            {
                var users = client.GetUsersAsync().Result;
                Console.WriteLine("users " + users.Count);
                Assert.True(client.AddUser(new User { Login = "x", Password = "y" }));
            }
            var chat = container.Resolve<Func<IDatabaseConfiguration, IChatDatabaseClient>>()(configuration);
            long id = chat.AddChatRoomAsync(new ChatRoom { Name = "r" }).Result;
            Assert.NotEqual(0, id);
        }
    }
}
