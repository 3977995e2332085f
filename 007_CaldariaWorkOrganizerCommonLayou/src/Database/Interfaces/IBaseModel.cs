/*
 * Internal contract for two string metadata properties, visible only inside this assembly.
 */
namespace Caldaria.WorkOrganizer.CommonLayout.Database.Interfaces
{
    internal interface IBaseModel
    {
        string MetaData { get; set; }

        string CustomMetaData { get; set; }
    }
}
