using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using CodeHollow.FeedReader;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Settings
{
    public class FeedNewspaperTests
    {
        private const string Rss = @"<?xml version=""1.0"" encoding=""utf-8""?>
<rss version=""2.0""><channel><title>Local news</title><link>http://127.0.0.1/</link><description>Test feed</description>
<item><title>Older</title><link>http://127.0.0.1/older</link><description>first</description><pubDate>Mon, 01 Mar 2027 08:00:00 GMT</pubDate></item>
<item><title>Newer</title><link>http://127.0.0.1/newer</link><description>second</description><pubDate>Tue, 02 Mar 2027 08:00:00 GMT</pubDate></item>
</channel></rss>";

        [Fact]
        public void TheFeedOfAnAddressIsReadNewestFirst()
        {
            // InitializeListWithEmailMessageModels of FeedNewspaperVM hands the stored address to
            // FeedReader.ReadAsync and takes the items newest first; here the address is a server
            // on 127.0.0.1 that this test starts.
            var portFinder = new TcpListener(IPAddress.Loopback, 0);
            portFinder.Start();
            int port = ((IPEndPoint)portFinder.LocalEndpoint).Port;
            portFinder.Stop();

            using (var server = new HttpListener())
            {
                server.Prefixes.Add($"http://127.0.0.1:{port}/");
                server.Start();
                Task serving = Task.Run(() =>
                {
                    HttpListenerContext context = server.GetContext();
                    byte[] body = Encoding.UTF8.GetBytes(Rss);
                    context.Response.ContentType = "application/rss+xml";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                });

                Feed feed = FeedReader.ReadAsync($"http://127.0.0.1:{port}/news.rss").Result;
                serving.Wait();

                Assert.Equal("Local news", feed.Title);
                Assert.Equal(new[] { "Newer", "Older" }, feed.Items.OrderByDescending(item => item.PublishingDate).Select(item => item.Title));
                Assert.Equal("http://127.0.0.1/newer", feed.Items.OrderByDescending(item => item.PublishingDate).First().Link);
            }
        }
    }
}
