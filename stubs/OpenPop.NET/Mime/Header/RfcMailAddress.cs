// Stand-in for OpenPop.Mime.Header.RfcMailAddress of the OpenPop.NET package: one address of a
// From, To, Cc or Bcc header.
namespace OpenPop.Mime.Header
{
    public class RfcMailAddress
    {
        public RfcMailAddress(string address, string displayName)
        {
            Address = address;
            DisplayName = displayName;
        }

        /// <summary>The e-mail address, like "someone@example.com".</summary>
        public string Address { get; }

        /// <summary>The name shown for the address, empty when the header gives none.</summary>
        public string DisplayName { get; }

        public override string ToString()
        {
            return string.IsNullOrEmpty(DisplayName) ? Address : DisplayName + " <" + Address + ">";
        }
    }
}
