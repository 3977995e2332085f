/*
 * Tests that drive EmailVM against POP3 and SMTP servers of their own and check what those servers
 * received and what the database stored. Each test starts a Pop3Server and, where it sends, an
 * SmtpServer, both on ports the system picks, and points a new account at them through
 * EmailSettingsJobsTests. Email builds the view model and wires an editor whose document is the
 * test's HtmlDocument before loading it; loading starts the fetch in the background, and Mails
 * polls until enough mail is listed. The servers record every command line they read on a
 * background thread, and the tests assert on those lines and on the message captured from DATA.
 * NewMessage builds the MimeKit messages the POP3 server hands out.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.Tests.BusinessLayout;
using Caldaria.WorkOrganizer.Tests.UserInterface.Settings;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.UserControls.Editor;
using Caldaria.WorkOrganizer.UserInterface.Common.UserControls.Editor.Frontend;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelEmail;
using MimeKit;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Email
{
    /// <summary>
    /// Receiving, answering and sending mail through EmailVM as the UI container makes it,
    /// against a POP3 and an SMTP server on 127.0.0.1 that each test starts itself. EmailVM works
    /// on its view's named elements, and EmailUC builds them from its XAML, which Mono cannot
    /// load: the view model gets an EmailUC made without its XAML, its named elements stand-ins
    /// and its HTML editor one whose MSHTML document is the test's. The WebView2 that shows a
    /// mail's body cannot start here, so opening a mail ends with a NullReferenceException at its
    /// last line (the navigation of that WebView2), after the mail and its attachments are shown.
    /// </summary>
    [Collection(WorkingDirectoryCollection.Name)]
    public class EmailClientJobsTests : IDisposable
    {
        /// <summary>
        /// Made by the settings tests' helper, so accounts and users are set up the same way in
        /// both test classes.
        /// </summary>
        private readonly SettingsScreens _screens = EmailSettingsJobsTests.Screens();
        /// <summary>
        /// One document for the test: the text written into the editor and the signatures pasted
        /// into it all end up in its innerHTML.
        /// </summary>
        private readonly HtmlDocument _editorDocument = new HtmlDocument();

        public void Dispose() => _screens.Dispose();

        [Fact]
        public void NewMailIsReceivedWithTheStoredPasswordAndNotAgain()
        {
            // Two messages, one with an attachment; the POP3 server serves them in this order as
            // numbers 1 and 2.
            using (var pop3 = new Pop3Server(NewMessage("Older", "first", null), NewMessage("Report", "see attachment", "report.txt")))
            {
                long userId = _screens.AddUser("anna");
                // The account points at the test's POP3 port; 25 is just a placeholder SMTP port,
                // since this test sends nothing.
                EmailSettingsJobsTests.AddAccount(_screens, userId, pop3.Port, 25, "secret");
                object email = Email(userId);

                // Waits for both mails; their subjects are sorted because the fetch may list them
                // in any order.
                Assert.Equal(new[] { "Older", "Report" }, Mails(email, 2).Select(mail => mail.Subject).OrderBy(subject => subject));
                // The password saved with the account reaches the server in plain text in the PASS
                // command.
                Assert.Contains("PASS secret", pop3.Commands);
                SettingsScreens.Execute(email, "RefreshEmailsCommand");
                Assert.Equal(2, Mails(email, 2).Count);
                // Still only two RETR commands after the refresh, so no mail was downloaded again.
                Assert.Equal(2, pop3.Commands.Count(command => command.StartsWith("RETR")));
            }
        }

        [Fact]
        public void AWrongPop3PasswordIsReportedAndNoMailListed()
        {
            // With RejectPassword set, PASS gets -ERR, so the login fails.
            using (var pop3 = new Pop3Server(NewMessage("Any", "text", null)) { RejectPassword = true })
            {
                long userId = _screens.AddUser("anna");
                EmailSettingsJobsTests.AddAccount(_screens, userId, pop3.Port, 25, "wrong");

                // A count of 0 lets Mails return at once, with no waiting.
                Assert.Empty(Mails(Email(userId), 0));
                Assert.Contains(_screens.Logged, message => message.StartsWith("Error: Check internet connection"));
            }
        }

        [Fact]
        public void ANewMailIsSentWithTheFirstSignatureOfItsAccount()
        {
            // No mail to receive; the POP3 server is here only so the account has a working
            // receiving side.
            using (var pop3 = new Pop3Server())
            using (var smtp = new SmtpServer())
            {
                long userId = _screens.AddUser("anna");
                EmailSettingsJobsTests.AddAccount(_screens, userId, pop3.Port, smtp.Port, "secret");
                object signatures = EmailSettingsJobsTests.Create(_screens, "EmailSignatureSettingsVM", userId);
                SettingsScreens.Execute(signatures, "ViewLoadedCommand");
                SettingsScreens.ExecuteWithItsListView(signatures, "AddCommand");
                var signature = SettingsScreens.Get<EmailAccountSignatureModel>(signatures, "EmailAccountSignatureModel");
                signature.Name = "Short";
                signature.TextDescription = "Anna Berg" + Environment.NewLine + "Caldaria";
                // Marked as the account's first default signature, the one that
                // FirstSignatureCommand inserts.
                signature.EmailSignatureDefaultType = EmailSignatureDefaultType.IsFirstDefault;
                SettingsScreens.ExecuteWithItsListView(signatures, "SaveCommand");

                object email = Email(userId);
                SettingsScreens.Execute(email, "WriteNewEmailCommand");
                // WriteNewEmailCommand opens the draft in ResponseEmailProxyMessageModel; the
                // fields set below belong to it.
                var mail = SettingsScreens.Get<EmailMessageModel>(email, "ResponseEmailProxyMessageModel");
                mail.ToListString = "bob@example.org";
                mail.Subject = "Offer";
                // The editor's body, written straight into the test document that the send reads.
                _editorDocument.innerHTML = "<p>Hello Bob</p>";
                // Pastes the signature through the document's selection, which appends it to
                // innerHTML.
                SettingsScreens.Execute(email, "FirstSignatureCommand");
                SettingsScreens.Execute(email, "SendEmailCommand");

                Assert.Contains("RCPT TO:<bob@example.org>", smtp.Commands);
                // SmtpServer keeps the text between DATA and its closing dot; MimeKit parses it
                // back into a message.
                var sent = MimeMessage.Load(new MemoryStream(Encoding.UTF8.GetBytes(smtp.Data)));
                Assert.Equal("Offer", sent.Subject);
                // The signature follows the body after a <br>, and its newline is also sent as a
                // <br>.
                Assert.Contains("<p>Hello Bob</p><br>Anna Berg<br>Caldaria", sent.HtmlBody);
                Assert.Equal(MessageImportance.Normal, sent.Importance);
            }
        }

        [Fact]
        public void AReceivedMailIsForwardedWithItsAttachment()
        {
            using (var pop3 = new Pop3Server(NewMessage("Report", "see attachment", "report.txt")))
            using (var smtp = new SmtpServer())
            {
                long userId = _screens.AddUser("anna");
                EmailSettingsJobsTests.AddAccount(_screens, userId, pop3.Port, smtp.Port, "secret");
                object email = Email(userId);

                // Opening the mail fails at its last step, as the class summary explains, but the
                // mail is still selected, so the forward below works on it.
                Assert.Throws<NullReferenceException>(() => SettingsScreens.Execute(email, "SelectedEmailModelChangedCommand", Assert.Single(Mails(email, 1))));
                SettingsScreens.Execute(email, "ResponseEmailForwardCommand");
                // The sending account is chosen from the one account listed.
                SettingsScreens.Set(email, "SelectedFromEmailAccount", SettingsScreens.Get<List<EnumEnumerationMember>>(email, "UserEmailAccountsList").Single().Value);
                SettingsScreens.Get<EmailMessageModel>(email, "ResponseEmailProxyMessageModel").ToListString = "bob@example.org";
                // Low priority is expected to arrive as MIME Importance Low.
                SettingsScreens.Get<EmailMessageModel>(email, "ResponseEmailProxyMessageModel").EmailPriority = EmailPriority.Low;
                _editorDocument.innerHTML = "<p>Here it is</p>";
                SettingsScreens.Execute(email, "SendEmailCommand");

                Assert.Contains("RCPT TO:<bob@example.org>", smtp.Commands);
                var sent = MimeMessage.Load(new MemoryStream(Encoding.UTF8.GetBytes(smtp.Data)));
                Assert.Equal("Report", sent.Subject);
                Assert.Equal(MessageImportance.Low, sent.Importance);
                // The forward carries the received attachment; its content is the text NewMessage
                // put in.
                var attachment = (MimePart)Assert.Single(sent.Attachments);
                // Only the start of the name is checked, so the name may carry more after it.
                Assert.StartsWith("report", attachment.FileName);
                Assert.Equal("attached text", new StreamReader(attachment.Content.Open()).ReadToEnd());
            }
        }

        [Fact]
        public void ANewFolderIsStoredWithItsPasswordEncryptedAndLoadedWithItAgain()
        {
            using (var pop3 = new Pop3Server())
            {
                long userId = _screens.AddUser("anna");
                EmailSettingsJobsTests.AddAccount(_screens, userId, pop3.Port, 25, "secret");
                object email = Email(userId);
                // The folder tree is a private field of the view model, read by reflection; its
                // ItemsSource holds the one root folder.
                var tree = (System.Windows.Controls.TreeView)email.GetType().GetField("_treeViewEmailFolders", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(email);
                // The root folder is the parent of the new folder.
                SettingsScreens.Execute(email, "AddNewEmailFolderCommand", ((List<EmailFolderModel>)tree.ItemsSource).Single());
                var folder = SettingsScreens.Get<EmailFolderModel>(email, "CurrentEmailFolderModel");
                folder.Name = "Private";
                folder.Password = "1234";
                SettingsScreens.Execute(email, "SaveEmailFolderCommand");

                // The stored password differs from the typed one.
                Assert.NotEqual("1234", _screens.ManageDatabase.GetEmailFolderAsync(folder.ID).Result.Password);
                // The tree's copy, loaded again after saving, holds the plain password.
                Assert.Equal("1234", ((List<EmailFolderModel>)tree.ItemsSource).Single().Children.Single().Password);
            }
        }

        /// <summary>
        /// The e-mail view model on its view, loaded: it lists the accounts of the user and
        /// fetches the new mail of the first one in the background.
        /// </summary>
        private object Email(long userId)
        {
            // Created for the given user by the settings tests' helper.
            object email = EmailSettingsJobsTests.Create(_screens, "EmailVM", userId);
            // The editor's WebBrowser wrapper is given the test's document, so reading and pasting
            // HTML work on innerHTML.
            var editor = (HtmlEditor)SettingsScreens.View(typeof(HtmlEditor));
            editor.webBrowserEditor = (WpfWebBrowser)SettingsScreens.View(typeof(WpfWebBrowser));
            editor.webBrowserEditor.htmlDocument = _editorDocument;
            object view = SettingsScreens.View(typeof(EmailUC));
            // EmailUC's HtmlEmailEditor field is private, so reflection sets it, before the view
            // is passed to ViewLoadedCommand.
            typeof(EmailUC).GetField("HtmlEmailEditor", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(view, editor);
            SettingsScreens.Execute(email, "ViewLoadedCommand", view);
            return email;
        }

        /// <summary>
        /// The mails listed, once the fetch in the background has stored and listed as many.
        /// </summary>
        private static ObservableCollection<EmailMessageModel> Mails(object email, int count)
        {
            // Polls every 20 ms for up to 10 seconds, then returns the list even if it is still
            // short, so the caller's assertions report the shortfall.
            var stopwatch = Stopwatch.StartNew();
            while (SettingsScreens.Get<ObservableCollection<EmailMessageModel>>(email, "ListWithEmailMessageModels").Count < count && stopwatch.ElapsedMilliseconds < 10000)
            {
                Thread.Sleep(20);
            }
            return SettingsScreens.Get<ObservableCollection<EmailMessageModel>>(email, "ListWithEmailMessageModels");
        }

        /// <summary>
        /// The MSHTML document of the e-mail editor: its root element holds the body written, and
        /// its selection's text range pastes at the end.
        /// </summary>
        public sealed class HtmlDocument : mshtml.HTMLDocument, mshtml.IHTMLElement, mshtml.IHTMLSelectionObject
        {
            /// <summary>
            /// Only kept, so the editor can set and read it.
            /// </summary>
            public string designMode { get; set; }

            /// <summary>
            /// The document is its own selection, and createRange returns the document too, so
            /// pasteHTML on that range appends to innerHTML.
            /// </summary>
            public mshtml.IHTMLSelectionObject selection => this;

            public mshtml.IHTMLElement documentElement => this;

            public string innerHTML { get; set; }

            public object createRange() => this;

            public void pasteHTML(string html) => innerHTML += html;

            /// <summary>
            /// No-op, so the editor can call it without effect.
            /// </summary>
            public void clear()
            {
            }

            /// <summary>
            /// No-op as well; focus has nothing to act on here.
            /// </summary>
            public void focus()
            {
            }
        }

        /// <summary>
        /// A plain-text message, with a text attachment only when a name is given.
        /// </summary>
        private static MimeMessage NewMessage(string subject, string text, string attachmentName)
        {
            var message = new MimeMessage();
            message.From.Add(new MailboxAddress("Bob", "bob@example.org"));
            message.To.Add(new MailboxAddress("", "anna@example.org"));
            message.Subject = subject;
            // A new ID for each message, so no two messages served share one.
            message.MessageId = Guid.NewGuid().ToString("N") + "@example.org";
            message.Date = DateTimeOffset.Now;
            var body = new BodyBuilder() { TextBody = text };
            if (attachmentName != null)
            {
                // The attachment's content is always the same text; the forward test reads it
                // back.
                body.Attachments.Add(attachmentName, Encoding.UTF8.GetBytes("attached text"));
            }

            message.Body = body.ToMessageBody();
            return message;
        }

        /// <summary>
        /// A line-based server on 127.0.0.1 that answers one connection after the other.
        /// </summary>
        private abstract class LineServer : IDisposable
        {
            /// <summary>
            /// Port 0 lets the system pick a free port on the loopback address; Port reads it back
            /// once Start has run.
            /// </summary>
            private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
            private readonly Thread _thread;

            protected LineServer()
            {
                _listener.Start();
                // Accepts one client at a time and serves it to the end, so a second connection
                // waits until the first closes.
                _thread = new Thread(() =>
                {
                    // Stopping the listener in Dispose makes AcceptTcpClient throw, and this catch
                    // then ends the thread.
                    try
                    {
                        while (true)
                        {
                            using (var tcpClient = _listener.AcceptTcpClient())
                            using (var stream = tcpClient.GetStream())
                            {
                                var reader = new StreamReader(stream, Encoding.ASCII);
                                // CRLF line ends, as both protocols use, and AutoFlush so each
                                // reply reaches the client at once.
                                var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                                Serve(reader, writer);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }) { IsBackground = true };
                _thread.Start();
            }

            public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

            public List<string> Commands { get; } = new List<string>();

            protected abstract void Serve(StreamReader reader, StreamWriter writer);

            /// <summary>
            /// Every line read through here is recorded; lines read straight from the reader, such
            /// as SMTP data and an AUTH answer, are not.
            /// </summary>
            protected string Read(StreamReader reader)
            {
                string line = reader.ReadLine();
                if (line != null)
                {
                    // Locked because the server thread adds lines while the test thread reads the
                    // list.
                    lock (Commands) Commands.Add(line);
                }

                return line;
            }

            public void Dispose() => _listener.Stop();
        }

        private sealed class Pop3Server : LineServer
        {
            private readonly string[] _messages;

            public Pop3Server(params MimeMessage[] messages)
            {
                // Line ends become bare \n, so TOP can find the blank line after the headers and
                // WriteMultiLine can split on \n.
                _messages = messages.Select(x => x.ToString().Replace("\r\n", "\n")).ToArray();
            }

            public bool RejectPassword { get; set; }

            protected override void Serve(StreamReader reader, StreamWriter writer)
            {
                writer.WriteLine("+OK POP3 ready");
                string line;
                while ((line = Read(reader)) != null)
                {
                    string[] parts = line.Split(' ');
                    // Only the first word picks the reply; PASS without RejectPassword, and USER
                    // or DELE among others, fall through to a plain +OK.
                    switch (parts[0].ToUpperInvariant())
                    {
                        case "PASS" when RejectPassword:
                            writer.WriteLine("-ERR invalid password");
                            break;
                        case "STAT":
                            // The count of messages and the sum of their lengths in characters,
                            // after the line ends were changed.
                            writer.WriteLine($"+OK {_messages.Length} {_messages.Sum(x => x.Length)}");
                            break;
                        case "RETR":
                            // POP3 numbers messages from 1, the array from 0.
                            WriteMultiLine(writer, _messages[int.Parse(parts[1]) - 1]);
                            break;
                        case "TOP":
                            string message = _messages[int.Parse(parts[1]) - 1];
                            // The headers and the blank line that ends them.
                            WriteMultiLine(writer, message.Substring(0, message.IndexOf("\n\n", StringComparison.Ordinal) + 2));
                            break;
                        case "QUIT":
                            writer.WriteLine("+OK bye");
                            // Ends this connection's session; the accept loop then waits for the
                            // next client.
                            return;
                        default:
                            writer.WriteLine("+OK");
                            break;
                    }
                }
            }

            /// <summary>
            /// A multi-line reply: +OK, each line with a leading dot doubled, then a lone dot. For
            /// example, "a\n.b\n" goes out as "a", "..b", ".".
            /// </summary>
            private static void WriteMultiLine(StreamWriter writer, string content)
            {
                writer.WriteLine("+OK");
                // The final \n is dropped first, so the split makes no empty line before the
                // closing dot.
                foreach (var line in (content.EndsWith("\n") ? content.Substring(0, content.Length - 1) : content).Split('\n'))
                {
                    writer.WriteLine(line.StartsWith(".") ? "." + line : line);
                }

                writer.WriteLine(".");
            }
        }

        private sealed class SmtpServer : LineServer
        {
            public string Data { get; private set; }

            protected override void Serve(StreamReader reader, StreamWriter writer)
            {
                writer.WriteLine("220 localhost ESMTP");
                string line;
                while ((line = Read(reader)) != null)
                {
                    string command = line.Split(' ')[0].ToUpperInvariant();
                    if (command == "EHLO")
                    {
                        // Advertises AUTH PLAIN so the client logs in with it.
                        writer.WriteLine("250-localhost");
                        writer.WriteLine("250 AUTH PLAIN");
                    }
                    else if (command == "AUTH")
                    {
                        // AUTH PLAIN without its credentials on the same line gets an empty 334
                        // challenge; the answer is read without recording and then accepted.
                        if (line.Split(' ').Length < 3)
                        {
                            writer.WriteLine("334 ");
                            reader.ReadLine();
                        }

                        writer.WriteLine("235 authenticated");
                    }
                    else if (command == "DATA")
                    {
                        writer.WriteLine("354 end with .");
                        var data = new StringBuilder();
                        string dataLine;
                        // Reads until a line holding only a dot, undoing the dot doubling on the
                        // way.
                        while ((dataLine = reader.ReadLine()) != ".")
                        {
                            data.Append(dataLine.StartsWith("..") ? dataLine.Substring(1) : dataLine).Append("\r\n");
                        }

                        // Replaced by each DATA, so after several sends only the last message is
                        // kept.
                        Data = data.ToString();
                        writer.WriteLine("250 queued");
                    }
                    else if (command == "QUIT")
                    {
                        writer.WriteLine("221 bye");
                        return;
                    }
                    else
                    {
                        writer.WriteLine("250 OK");
                    }
                }
            }
        }

        /// <summary>
        /// A quoted-printable ISO-8859-1 body keeps its accented letters once received and stored.
        /// </summary>
        [Fact]
        public void AMailWrittenInLatin1KeepsItsAccents()
        {
            // The empty text body is replaced just below by a Latin-1 part.
            MimeMessage message = NewMessage("Greetings", "", null);
            var body = new TextPart("plain") { ContentTransferEncoding = ContentEncoding.QuotedPrintable };
            body.SetText("iso-8859-1", "Gr\u00fc\u00dfe aus K\u00f6ln");
            message.Body = body;
            using (var pop3 = new Pop3Server(message))
            {
                long userId = _screens.AddUser("anna");
                EmailSettingsJobsTests.AddAccount(_screens, userId, pop3.Port, 25, "secret");
                // Only waits until the mail is listed; the check reads the stored body from the
                // database.
                Mails(Email(userId), 1);

                // Trim drops whitespace around the body, so only the text itself is compared.
                Assert.Equal("Gr\u00fc\u00dfe aus K\u00f6ln", _screens.ManageDatabase.GetEmailMessagesAsync().Result.Single().Body.Trim());
            }
        }
    }
}
