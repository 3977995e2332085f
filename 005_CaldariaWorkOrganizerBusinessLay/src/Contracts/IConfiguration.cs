namespace Caldaria.WorkOrganizer.BusinessLayout.Contracts
{
    /// <summary>
    /// Reads and writes a configuration of type T as an XML file.
    /// </summary>
    public interface IConfiguration<T>
    {
        T Deserialize(string fileName);
        void Serialize(T configuration, string fileName);
    }
}
