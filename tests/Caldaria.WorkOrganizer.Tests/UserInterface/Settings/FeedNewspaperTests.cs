/*
 * Stores a feed in a user's settings, checks that the stored JSON hides its address while reading
 * it back gives the address again, then serves an RSS document from a local HttpListener and runs
 * the feed view's refresh against it. A free loopback port is found first, so the stored address
 * and the listener agree. The listener answers a single request, and the test waits for it before
 * checking the news.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.Tests.BusinessLayout;
using Caldaria.WorkOrganizer.UserInterface.Models.NewspaperFeed;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Settings
{
    [Collection(WorkingDirectoryCollection.Name)]
    public class FeedNewspaperTests : IDisposable
    {
        /// <summary>
        /// The feed lists the item with the earlier publication date first, so newest-first
        /// ordering has to reverse it.
        /// </summary>
        private const string Rss = @"<?xml version=""1.0"" encoding=""utf-8""?>
<rss version=""2.0""><channel><title>Local news</title><link>http://127.0.0.1/</link><description>Test feed</description>
<item><title>Older</title><link>http://127.0.0.1/older</link><description>first</description><pubDate>Mon, 01 Mar 2027 08:00:00 GMT</pubDate></item>
<item><title>Newer</title><link>http://127.0.0.1/newer</link><description>second</description><pubDate>Tue, 02 Mar 2027 08:00:00 GMT</pubDate></item>
</channel></rss>";

        private readonly SettingsScreens _screens = new SettingsScreens();

        public void Dispose() => _screens.Dispose();

        [Fact]
        public void AFeedIsKeptEncryptedInTheUserSettingsAndItsNewsAreReadNewestFirst()
        {
            // Port 0 makes the system pick a free loopback port; the listener is stopped at once
            // so HttpListener can take that port.
            var portFinder = new TcpListener(IPAddress.Loopback, 0);
            portFinder.Start();
            int port = ((IPEndPoint)portFinder.LocalEndpoint).Port;
            portFinder.Stop();
            string address = $"http://127.0.0.1:{port}/news.rss";

            // AddSaveFeedNewspaperCommandExecute of FeedNewspaperVM keeps the user's feeds in the user
            // settings through UpdateUser.
            long userId = _screens.AddUser("reader");
            User user = _screens.ManageDatabase.GetUser(userId);
            UserSettings settings = user.GetUserSettings();
            // The feed is kept in the user settings the way the feed view saves it, with at most
            // five news.
            settings.SetFeedNewspaperSettings(new List<FeedNewspaper> { new FeedNewspaper { Name = "Local", PathToRssFeed = address, MaxCountOfNews = 5 } });
            user.SetUserSettings(settings);
            Assert.True(_screens.ManageDatabase.UpdateUser(user));

            using (var client = _screens.NewClient())
            {
                UserSettings stored = client.GetUserAsync(userId, true).Result.GetUserSettings();
                // The stored JSON doesn't contain the address as plain text, yet reading the
                // settings back gives the address again.
                Assert.DoesNotContain(address, stored.FeedNewspaperSettingsJSON);
                Assert.Equal(address, stored.GetFeedNewspaperSettings<FeedNewspaper>().Single().PathToRssFeed);
            }

            using (var server = new HttpListener())
            {
                server.Prefixes.Add($"http://127.0.0.1:{port}/");
                server.Start();
                // GetContext blocks until the first request, so the task answers exactly one
                // request with the RSS text and then closes the response.
                Task serving = Task.Run(() =>
                {
                    HttpListenerContext context = server.GetContext();
                    byte[] body = Encoding.UTF8.GetBytes(Rss);
                    context.Response.ContentType = "application/rss+xml";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                });

                // RefreshCommand reads the stored feeds and the news of each, newest first.
                _screens.ApplicationAgent.Answer("get_CurrentUserID", arguments => (long?)userId);
                // The dialog service and the event manager are passed as constructor arguments
                // alongside those the screens supply.
                object feedNewspaper = _screens.Create("InformationPanels.InformationPanelApplication.FeedNewspaperVM",
                    new TestDouble<MvvmDialogs.IDialogService>().Object, new TestDouble<IManageEventManager>().Object);
                // The refresh method is run directly by name instead of through its command.
                SettingsScreens.Run(feedNewspaper, "OnRefreshCommandExecute");
                // Waiting for the served request makes sure the feed was fetched before the news
                // are read.
                serving.Wait();

                var news = SettingsScreens.Get<ObservableCollection<FeedNewspaperModel>>(feedNewspaper, "ListWithFeedNewspaperModels");
                Assert.Equal(new[] { "Newer", "Older" }, news.Select(item => item.Title));
                Assert.Equal("http://127.0.0.1/newer", news.First().Link);
                // Name comes from the stored feed setting, not from the channel's title in the
                // RSS.
                Assert.Equal("Local", news.First().Name);
            }
        }
    }
}
