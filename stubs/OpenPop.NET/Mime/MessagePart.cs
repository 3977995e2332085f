// Stand-in for OpenPop.Mime.MessagePart of the OpenPop.NET package: one leaf part of a message
// (an attachment or inline part), taken from the part MimeKit parsed.
using System.IO;
using System.Text;
using MimeKit;
using ContentDisposition = System.Net.Mime.ContentDisposition;

namespace OpenPop.Mime
{
    public class MessagePart
    {
        internal MessagePart(MimeEntity entity)
        {
            ContentId = entity.ContentId;
            BodyEncoding = entity.ContentType.CharsetEncoding ?? Encoding.ASCII;

            if (entity.ContentDisposition != null)
            {
                ContentDisposition = new ContentDisposition { DispositionType = entity.ContentDisposition.Disposition };
                if (entity.ContentDisposition.FileName != null)
                {
                    ContentDisposition.FileName = entity.ContentDisposition.FileName;
                }
            }

            using (var stream = new MemoryStream())
            {
                if (entity is MimePart mimePart)
                {
                    FileName = mimePart.FileName;
                    mimePart.Content?.DecodeTo(stream);
                }
                else if (entity is MimeKit.MessagePart messagePart)
                {
                    messagePart.Message?.WriteTo(stream);
                }

                Body = stream.ToArray();
            }

            FileName = FileName ?? "(no name)";
        }

        /// <summary>The file name from Content-Disposition or Content-Type, else "(no name)".</summary>
        public string FileName { get; }

        /// <summary>The decoded content of the part.</summary>
        public byte[] Body { get; }

        /// <summary>The encoding of the part's charset, US-ASCII when it names none.</summary>
        public Encoding BodyEncoding { get; }

        /// <summary>The Content-Disposition header, null when the part has none.</summary>
        public ContentDisposition ContentDisposition { get; }

        /// <summary>The Content-ID without its angle brackets, null when the part has none.</summary>
        public string ContentId { get; }
    }
}
