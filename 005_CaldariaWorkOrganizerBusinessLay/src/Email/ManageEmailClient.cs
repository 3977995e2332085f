using System.Collections.Generic;
using System.ComponentModel;
using Caldaria.WorkOrganizer.BusinessLayout.Email.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using MailKit.Net.Smtp;
using MimeKit;
using OpenPop.Mime;
using OpenPop.Mime.Header;
using OpenPop.Pop3;

namespace Caldaria.WorkOrganizer.BusinessLayout.Email
{
    /// <summary>
    /// Fetches mail over POP3 and sends it over SMTP with the configuration set on it. A message
    /// counts as new until the one recorded in StopSynchronisation (its Date, MessageId and From
    /// address, as the e-mail view stores them after a synchronisation) is reached.
    /// </summary>
    internal class ManageEmailClient : BaseClass, IManageEmailClient
    {
        private IEmailClientConfiguration _emailClientConfiguration;

        public void SetEmailClientConfiguration(IEmailClientConfiguration emailClientConfiguration)
        {
            _emailClientConfiguration = emailClientConfiguration;
        }

        public IEmailClientConfiguration GetEmailClientConfiguration()
        {
            return _emailClientConfiguration;
        }

        /// <summary>
        /// True when the newest message on the server is not the last one synchronised.
        /// </summary>
        public bool NewEmailsExist()
        {
            using (var pop3Client = ConnectPop3Client())
            {
                int count = pop3Client.GetMessageCount();
                return count > 0 && !IsLastSynchronisedMessage(pop3Client.GetMessageHeaders(count));
            }
        }

        /// <summary>
        /// Returns the new messages, newest first.
        /// </summary>
        public List<Message> GetEmails(BackgroundWorker backgroundWorker)
        {
            var messages = new List<Message>();
            using (var pop3Client = ConnectPop3Client())
            {
                for (int messageNumber = pop3Client.GetMessageCount(); messageNumber > 0; messageNumber--)
                {
                    if (IsLastSynchronisedMessage(pop3Client.GetMessageHeaders(messageNumber)))
                    {
                        break;
                    }

                    messages.Add(pop3Client.GetMessage(messageNumber));
                }
            }

            return messages;
        }

        public void SendMessage(MimeMessage emailMessage)
        {
            using (var smtpClient = new SmtpClient())
            {
                smtpClient.Connect(_emailClientConfiguration.SmtpServerName, _emailClientConfiguration.SmtpServerPort, _emailClientConfiguration.SmtpSslEnabled);
                smtpClient.Authenticate(_emailClientConfiguration.LoginSmtp, _emailClientConfiguration.PasswordSmtp);
                smtpClient.Send(emailMessage);
                smtpClient.Disconnect(true);
            }
        }

        private Pop3Client ConnectPop3Client()
        {
            var pop3Client = new Pop3Client();
            pop3Client.Connect(_emailClientConfiguration.PopServerName, _emailClientConfiguration.PopServerPort, _emailClientConfiguration.PopSslEnabled,
                _emailClientConfiguration.PopTimeouts, _emailClientConfiguration.PopTimeouts, null);
            pop3Client.Authenticate(_emailClientConfiguration.LoginPop, _emailClientConfiguration.PasswordPop);
            return pop3Client;
        }

        private bool IsLastSynchronisedMessage(MessageHeader messageHeader)
        {
            return messageHeader.Date + messageHeader.MessageId + messageHeader.From?.Address == _emailClientConfiguration.StopSynchronisation;
        }
    }
}
