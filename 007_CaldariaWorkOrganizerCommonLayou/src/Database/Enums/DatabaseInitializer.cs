/*
 * Ways to set up the database, marked for data-contract serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    /// <summary>
    /// Numbering starts at 1, so CreateDatabaseIfNotExists is 1, DropCreateDatabaseAlways is 2 and
    /// None is 3. The default value 0 matches no member.
    /// </summary>
    [Serializable]
    public enum DatabaseInitializer
    {
        [EnumMember]
        CreateDatabaseIfNotExists = 1,

        [EnumMember]
        DropCreateDatabaseAlways = 2,

        [EnumMember]
        None
    }
}
