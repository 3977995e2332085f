// Stand-in for OpenPop.Mime.Header.MessageHeader of the OpenPop.NET package: the header fields of
// a message that the project reads, taken from the headers MimeKit parsed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using MimeKit;

namespace OpenPop.Mime.Header
{
    public class MessageHeader
    {
        internal MessageHeader(MimeMessage mimeMessage)
        {
            HeaderList headers = mimeMessage.Headers;
            Date = headers[HeaderId.Date];
            DateSent = Date != null ? mimeMessage.Date.UtcDateTime : DateTime.MinValue;
            MessageId = mimeMessage.MessageId;
            From = ToRfcMailAddresses(mimeMessage.From).FirstOrDefault();
            To = ToRfcMailAddresses(mimeMessage.To);
            Cc = ToRfcMailAddresses(mimeMessage.Cc);
            Bcc = ToRfcMailAddresses(mimeMessage.Bcc);
            References = mimeMessage.References.ToList();
            Importance = GetImportance(mimeMessage);
        }

        /// <summary>The Date header as written in the message, null when it has none.</summary>
        public string Date { get; }

        /// <summary>The Date header in UTC, DateTime.MinValue when the message has none.</summary>
        public DateTime DateSent { get; }

        /// <summary>The Message-ID without its angle brackets.</summary>
        public string MessageId { get; }

        /// <summary>The first sender, null when the message has no From header.</summary>
        public RfcMailAddress From { get; }

        public List<RfcMailAddress> To { get; }

        public List<RfcMailAddress> Cc { get; }

        public List<RfcMailAddress> Bcc { get; }

        /// <summary>The message ids of the References header, without angle brackets.</summary>
        public List<string> References { get; }

        /// <summary>From the Importance header, else from X-Priority, else Normal.</summary>
        public MailPriority Importance { get; }

        private static List<RfcMailAddress> ToRfcMailAddresses(InternetAddressList addresses)
        {
            return addresses.Mailboxes.Select(mailbox => new RfcMailAddress(mailbox.Address, mailbox.Name ?? string.Empty)).ToList();
        }

        private static MailPriority GetImportance(MimeMessage mimeMessage)
        {
            if (mimeMessage.Headers.Contains(HeaderId.Importance))
            {
                switch (mimeMessage.Importance)
                {
                    case MessageImportance.High: return MailPriority.High;
                    case MessageImportance.Low: return MailPriority.Low;
                    default: return MailPriority.Normal;
                }
            }

            if (mimeMessage.Headers.Contains(HeaderId.XPriority))
            {
                switch (mimeMessage.XPriority)
                {
                    case XMessagePriority.Highest:
                    case XMessagePriority.High: return MailPriority.High;
                    case XMessagePriority.Low:
                    case XMessagePriority.Lowest: return MailPriority.Low;
                }
            }

            return MailPriority.Normal;
        }
    }
}
