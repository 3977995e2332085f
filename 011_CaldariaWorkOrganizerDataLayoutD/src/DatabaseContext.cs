using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;

namespace Caldaria.WorkOrganizer.DataLayout.DatabaseMySQL
{
    /// <summary>
    /// The part of the database contexts that does not depend on the database: the tables, their
    /// mapping and the client members (the DatabaseContext.*.cs pieces). The MySQL, SQL Server
    /// and SQLite contexts derive from it and add their connection, configuration and initializers.
    /// </summary>
    internal abstract partial class DatabaseContext : DbContext
    {
        protected Version _applicationVersion;
        private IList<FreeDay> _freeDays = new List<FreeDay>();
        private IList<FreeDay> _freeDaysTemplate = new List<FreeDay>();

        protected DatabaseContext(string nameOrConnectionString)
            : base(nameOrConnectionString)
        {
        }

        protected DatabaseContext(DbConnection existingConnection, bool contextOwnsConnection)
            : base(existingConnection, contextOwnsConnection)
        {
        }

        /// <summary>
        /// Switches the session's foreign key checks off and on around a delete that leaves the
        /// referencing rows in place. Only MySQL needs a statement for it.
        /// </summary>
        protected virtual void SetForeignKeyChecks(bool enabled)
        {
        }
    }
}
