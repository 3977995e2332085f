using System;
using System.Data.SQLite;
using System.IO;
using Autofac;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.DataLayout
{
    public class Log4netTests
    {
        [Fact]
        public void MessageReachesTheLogsTableOfTheDatabase()
        {
            var database = Path.Combine(Path.GetTempPath(), "caldaria-log-" + Guid.NewGuid().ToString("N") + ".db");
            // Stands for the database that the database layer creates with its Logs table.
            using (var connection = new SQLiteConnection("Data Source=" + database))
            {
                connection.Open();
                new SQLiteCommand("CREATE TABLE Logs (ID INTEGER PRIMARY KEY AUTOINCREMENT, Date datetime, Level nvarchar, Logger nvarchar, Message nvarchar, Exception nvarchar(2002), Thread nvarchar(256), Username nvarchar, Type nvarchar)", connection).ExecuteNonQuery();
            }

            var containerBuilder = new ContainerBuilder();
            WorkOrganizer.DataLayout.Log4net.Installer.Register(containerBuilder);
            var log = containerBuilder.Build().Resolve<Func<string, ILog4net>>()(database);
            log.Error("the disc is full", new IOException("no space left"));

            using (var connection = new SQLiteConnection("Data Source=" + database))
            {
                connection.Open();
                using (var reader = new SQLiteCommand("SELECT Level, Message, Exception FROM Logs", connection).ExecuteReader())
                {
                    Assert.True(reader.Read());
                    Assert.Equal("ERROR", reader.GetString(0));
                    Assert.Equal("the disc is full", reader.GetString(1));
                    Assert.Contains("no space left", reader.GetString(2));
                }
            }
            SQLiteConnection.ClearAllPools();
            File.Delete(database);
        }
    }
}
