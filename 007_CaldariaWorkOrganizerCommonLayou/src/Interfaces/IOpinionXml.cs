namespace Caldaria.WorkOrganizer.CommonLayout.Interfaces
{
    /// <summary>
    /// One poll question saved as XML.
    /// </summary>
    public interface IOpinionXml
    {
    }
}
