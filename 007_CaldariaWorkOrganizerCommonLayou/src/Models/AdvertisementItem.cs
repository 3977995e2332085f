namespace Caldaria.WorkOrganizer.CommonLayout.Models
{
    /// <summary>
    /// One advertisement shown by the advertisement dialog. With the proxy enabled a click opens
    /// UrlToProxy, otherwise the client's website.
    /// </summary>
    public class AdvertisementItem
    {
        public bool ProxyEnabled { get; set; }

        public string UrlToProxy { get; set; }

        public string UrlToClientWebsite { get; set; }
    }
}
