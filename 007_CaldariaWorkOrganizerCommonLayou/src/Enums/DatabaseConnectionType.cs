/*
 * Database engine choices: SQLite 0, MySQL 1, MsSQL 2; a zero-initialised field reads SQLite.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Enums
{
    public enum DatabaseConnectionType
    {
        [Description("Common.DAtabaseConnection.SQLite")]
        SQLite = 0,
        [Description("Common.DAtabaseConnection.MySQL")]
        MySQL,
        [Description("Common.DAtabaseConnection.MsSQL")]
        MsSQL
    }
}
