using System.Runtime.CompilerServices;

// The SQL Server and SQLite contexts derive from DatabaseContext, which holds the members that do not depend on the database.
[assembly: InternalsVisibleTo("Caldaria.WorkOrganizer.DataLayout.DatabaseMsSQL")]
[assembly: InternalsVisibleTo("Caldaria.WorkOrganizer.DataLayout.DatabaseSQLite")]
