using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Autofac;
using Caldaria.WorkOrganizer.BusinessLayout.Email.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.Tests.Data;
using MimeKit;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Email
{
    /// <summary>
    /// Receiving and sending mail through the e-mail client of the program's start, configured as
    /// the e-mail view model configures it, against a POP3 and an SMTP server on 127.0.0.1 that
    /// each test starts itself (the view model needs WPF).
    /// </summary>
    public class EmailClientJobsTests
    {
        [Fact]
        public void NewMailIsReceivedWithTheStoredPasswordAndNotAgainAfterTheStopMarker()
        {
            var older = NewMessage("Older", "first", null);
            var newer = NewMessage("Report", "see attachment", "report.txt");
            using (var pop3 = new Pop3Server(older, newer))
            using (var start = new ProgramStart())
            {
                // An account saved by the account settings (its POP3 SSL switched off, as the edit
                // saves it) and listed by EmailVM, which hands the client its decrypted passwords in
                // InitialiseViewEmailsList.
                long ownerId = start.AddUser("anna");
                long accountId = EmailAccountOfTheSettings.Save(start.ManageDatabase, ownerId, "127.0.0.1", pop3.Port, "secret");
                EmailAccount account = EmailAccountOfTheSettings.Read(start.ManageDatabase, ownerId, accountId);
                Assert.NotEqual("secret", account.PasswordPop);
                var client = start.Container.Resolve<IManageEmailClient>();
                client.SetEmailClientConfiguration(new EmailClientConfiguration()
                {
                    PopServerName = account.PopServer, PopServerPort = account.PopServerPort, PopSslEnabled = account.PopServerSslIsEnabled, PopTimeouts = 5000,
                    LoginPop = account.EmailPop, PasswordPop = StringOperationHelper.DecryptWithDefaultPublicKey(account.PasswordPop, EmailAccountOfTheSettings.Checksums),
                    StopSynchronisation = account.StopSynchronisation
                });

                Assert.True(client.NewEmailsExist());
                var messages = client.GetEmails(new BackgroundWorker() { WorkerReportsProgress = true });

                Assert.Equal(new[] { "Report", "Older" }, messages.Select(x => x.ToMailMessage().Subject));
                var attachment = messages[0].FindAllAttachments().Single();
                Assert.Equal("report.txt", attachment.FileName);
                Assert.Equal("attached text", Encoding.UTF8.GetString(attachment.Body));
                Assert.Contains("PASS secret", pop3.Commands);

                // EmailVM's background worker stores this marker from the first message fetched.
                var lastEmail = messages[0];
                var configuration = client.GetEmailClientConfiguration();
                ((EmailClientConfiguration)configuration).StopSynchronisation = lastEmail.Headers.Date + lastEmail.Headers.MessageId + lastEmail.Headers.From.Address;

                Assert.False(client.NewEmailsExist());
                Assert.Empty(client.GetEmails(new BackgroundWorker()));
            }
        }

        [Fact]
        public void MailWithSignatureIsSentOverSmtp()
        {
            using (var smtp = new SmtpServer())
            using (var start = new ProgramStart())
            {
                var client = start.Container.Resolve<IManageEmailClient>();
                client.SetEmailClientConfiguration(new EmailClientConfiguration()
                {
                    SmtpServerName = "127.0.0.1", SmtpServerPort = smtp.Port, SmtpSslEnabled = false,
                    LoginSmtp = "anna@example.org", PasswordSmtp = "secret"
                });

                // Built the way EmailVM.OnSendEmailCommandExecute builds it; the signature is put
                // into the body the way EmailVM.InsertSignature does.
                string signature = "Anna Berg" + Environment.NewLine + "Caldaria";
                var message = new MimeMessage();
                message.From.Add(new MailboxAddress("", "anna@example.org"));
                message.To.Add(new MailboxAddress("", "bob@example.org"));
                message.Subject = "Offer";
                message.Body = new TextPart("html") { Text = "<p>Hello Bob</p><br>" + signature.Replace(Environment.NewLine, "<br>") };

                client.SendMessage(message);

                Assert.Contains("RCPT TO:<bob@example.org>", smtp.Commands);
                var received = MimeMessage.Load(new MemoryStream(Encoding.UTF8.GetBytes(smtp.Data)));
                Assert.Equal("Offer", received.Subject);
                Assert.Contains("Anna Berg<br>Caldaria", received.HtmlBody);
            }
        }

        [Fact]
        public void AWrongPop3PasswordFailsTheFetch()
        {
            using (var pop3 = new Pop3Server(NewMessage("Any", "text", null)) { RejectPassword = true })
            using (var start = new ProgramStart())
            {
                var client = start.Container.Resolve<IManageEmailClient>();
                client.SetEmailClientConfiguration(new EmailClientConfiguration()
                {
                    PopServerName = "127.0.0.1", PopServerPort = pop3.Port, PopTimeouts = 5000, LoginPop = "anna@example.org", PasswordPop = "wrong"
                });

                Assert.ThrowsAny<Exception>(() => client.NewEmailsExist());
            }
        }

        private static MimeMessage NewMessage(string subject, string text, string attachmentName)
        {
            var message = new MimeMessage();
            message.From.Add(new MailboxAddress("Bob", "bob@example.org"));
            message.To.Add(new MailboxAddress("", "anna@example.org"));
            message.Subject = subject;
            message.MessageId = Guid.NewGuid().ToString("N") + "@example.org";
            message.Date = DateTimeOffset.Now;
            var body = new BodyBuilder() { TextBody = text };
            if (attachmentName != null)
            {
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
            private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
            private readonly Thread _thread;

            protected LineServer()
            {
                _listener.Start();
                _thread = new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            using (var tcpClient = _listener.AcceptTcpClient())
                            using (var stream = tcpClient.GetStream())
                            {
                                var reader = new StreamReader(stream, Encoding.ASCII);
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

            protected string Read(StreamReader reader)
            {
                string line = reader.ReadLine();
                if (line != null)
                {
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
                    switch (parts[0].ToUpperInvariant())
                    {
                        case "PASS" when RejectPassword:
                            writer.WriteLine("-ERR invalid password");
                            break;
                        case "STAT":
                            writer.WriteLine($"+OK {_messages.Length} {_messages.Sum(x => x.Length)}");
                            break;
                        case "RETR":
                            WriteMultiLine(writer, _messages[int.Parse(parts[1]) - 1]);
                            break;
                        case "TOP":
                            string message = _messages[int.Parse(parts[1]) - 1];
                            // The headers and the blank line that ends them.
                            WriteMultiLine(writer, message.Substring(0, message.IndexOf("\n\n", StringComparison.Ordinal) + 2));
                            break;
                        case "QUIT":
                            writer.WriteLine("+OK bye");
                            return;
                        default:
                            writer.WriteLine("+OK");
                            break;
                    }
                }
            }

            private static void WriteMultiLine(StreamWriter writer, string content)
            {
                writer.WriteLine("+OK");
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
                        writer.WriteLine("250-localhost");
                        writer.WriteLine("250 AUTH PLAIN");
                    }
                    else if (command == "AUTH")
                    {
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
                        while ((dataLine = reader.ReadLine()) != ".")
                        {
                            data.Append(dataLine.StartsWith("..") ? dataLine.Substring(1) : dataLine).Append("\r\n");
                        }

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
    }
}
