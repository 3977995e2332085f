// Stand-in for OpenPop.Mime.Message of the OpenPop.NET package: a message as received from the
// POP3 server. The MIME parsing is handed on to MimeKit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text;
using MimeKit;
using OpenPop.Mime.Header;

namespace OpenPop.Mime
{
    public class Message
    {
        private readonly MimeMessage _mimeMessage;

        /// <summary>
        /// Parses the raw message as the server sent it (headers, blank line, body).
        /// </summary>
        public Message(byte[] rawMessageContent)
        {
            RawMessage = rawMessageContent;
            using (var stream = new MemoryStream(rawMessageContent))
            {
                _mimeMessage = MimeMessage.Load(stream);
            }

            Headers = new MessageHeader(_mimeMessage);
        }

        public byte[] RawMessage { get; }

        public MessageHeader Headers { get; }

        /// <summary>
        /// Every leaf part that is an attachment: each part that is neither text nor multipart,
        /// and each part whose Content-Disposition is not inline (inline images are included).
        /// </summary>
        public List<MessagePart> FindAllAttachments()
        {
            return _mimeMessage.BodyParts
                .Where(entity => !entity.ContentType.IsMimeType("text", "*")
                    || (entity.ContentDisposition != null
                        && !string.Equals(entity.ContentDisposition.Disposition, ContentDisposition.Inline, StringComparison.OrdinalIgnoreCase)))
                .Select(entity => new MessagePart(entity))
                .ToList();
        }

        /// <summary>
        /// The message as a System.Net.Mail message with what the project reads from it: the
        /// subject, and the first HTML body (else the first plain text body) with its encoding.
        /// The addresses are read from Headers.
        /// </summary>
        public MailMessage ToMailMessage()
        {
            var mailMessage = new MailMessage
            {
                Subject = _mimeMessage.Subject ?? string.Empty,
                SubjectEncoding = Encoding.UTF8
            };

            List<TextPart> textParts = _mimeMessage.BodyParts.OfType<TextPart>().Where(part => !part.IsAttachment).ToList();
            TextPart body = textParts.FirstOrDefault(part => part.IsHtml);
            mailMessage.IsBodyHtml = body != null;
            body = body ?? textParts.FirstOrDefault(part => part.IsPlain);
            if (body != null)
            {
                mailMessage.Body = body.Text;
                mailMessage.BodyEncoding = body.ContentType.CharsetEncoding ?? Encoding.ASCII;
            }

            return mailMessage;
        }
    }
}
