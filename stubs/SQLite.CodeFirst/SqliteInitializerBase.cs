// Stand-in for SQLite.CodeFirst.SqliteInitializerBase<TContext> (package SQLite.CodeFirst, not served here).
// It creates the database file and one table per entity set of the context's store model (EF's model metadata).
namespace SQLite.CodeFirst
{
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Data.Entity;
    using System.Data.Entity.Core.Metadata.Edm;
    using System.Data.Entity.Infrastructure;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Creates the SQLite database and its tables from the Entity Framework model, then seeds it.
    /// </summary>
    /// <typeparam name="TContext">The type of the context.</typeparam>
    public abstract class SqliteInitializerBase<TContext> : IDatabaseInitializer<TContext> where TContext : DbContext
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SqliteInitializerBase{TContext}"/> class. The
        /// tables are read from the context's built model, so the model builder is not kept.
        /// </summary>
        /// <param name="modelBuilder">The model builder of the context.</param>
        protected SqliteInitializerBase(DbModelBuilder modelBuilder)
        {
        }

        /// <summary>
        /// Creates the tables of the model in the database file (the file is made on first open), then seeds it.
        /// </summary>
        /// <param name="context">The context.</param>
        public virtual void InitializeDatabase(TContext context)
        {
            string databaseFilePath = GetDatabasePathFromContext(context);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(databaseFilePath)));
            EntityContainer storeContainer = ((IObjectContextAdapter)context).ObjectContext.MetadataWorkspace.GetItems<EntityContainer>(DataSpace.SSpace).Single();

            using (DbContextTransaction transaction = context.Database.BeginTransaction())
            {
                foreach (EntitySet entitySet in storeContainer.EntitySets)
                {
                    context.Database.ExecuteSqlCommand(GetCreateTableStatement(entitySet, storeContainer));
                }

                transaction.Commit();
            }

            Seed(context);
            context.SaveChanges();
        }

        /// <summary>
        /// Adds data to the context after the database was created. The default does nothing.
        /// </summary>
        /// <param name="context">The context to seed.</param>
        protected virtual void Seed(TContext context)
        {
        }

        /// <summary>
        /// Gets the database file path from the connection string of the context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>The path of the database file.</returns>
        protected static string GetDatabasePathFromContext(TContext context)
        {
            DbConnectionStringBuilder connectionStringBuilder = new DbConnectionStringBuilder() { ConnectionString = context.Database.Connection.ConnectionString };
            return (string)connectionStringBuilder["data source"];
        }

        /// <summary>
        /// Builds the CREATE TABLE statement of an entity set: its columns, its primary key and its foreign keys.
        /// </summary>
        private static string GetCreateTableStatement(EntitySet entitySet, EntityContainer storeContainer)
        {
            EntityType entityType = entitySet.ElementType;
            // A single store-generated key becomes SQLite's INTEGER PRIMARY KEY, which numbers the rows itself.
            bool isRowIdKey = entityType.KeyProperties.Count == 1 && entityType.KeyProperties[0].IsStoreGeneratedIdentity;
            IList<string> definitions = new List<string>();

            foreach (EdmProperty property in entityType.Properties)
            {
                string column = isRowIdKey && entityType.KeyProperties.Contains(property)
                    ? Quote(property.Name) + " INTEGER PRIMARY KEY"
                    : Quote(property.Name) + " " + property.TypeName;
                definitions.Add(property.Nullable ? column : column + " NOT NULL");
            }

            if (!isRowIdKey)
            {
                definitions.Add("PRIMARY KEY (" + string.Join(", ", entityType.KeyProperties.Select(property => Quote(property.Name))) + ")");
            }

            foreach (AssociationSet associationSet in storeContainer.AssociationSets.Where(set => set.ElementType.Constraint != null))
            {
                ReferentialConstraint constraint = associationSet.ElementType.Constraint;

                if (associationSet.AssociationSetEnds[constraint.ToRole.Name].EntitySet != entitySet)
                {
                    continue;
                }

                EntitySet principalSet = associationSet.AssociationSetEnds[constraint.FromRole.Name].EntitySet;
                string foreignKey = "FOREIGN KEY (" + string.Join(", ", constraint.ToProperties.Select(property => Quote(property.Name))) + ") REFERENCES "
                    + Quote(GetTableName(principalSet)) + " (" + string.Join(", ", constraint.FromProperties.Select(property => Quote(property.Name))) + ")";
                definitions.Add(constraint.FromRole.DeleteBehavior == OperationAction.Cascade ? foreignKey + " ON DELETE CASCADE" : foreignKey);
            }

            return "CREATE TABLE " + Quote(GetTableName(entitySet)) + " (" + string.Join(", ", definitions) + ")";
        }

        private static string GetTableName(EntitySet entitySet)
        {
            return entitySet.Table ?? entitySet.Name;
        }

        private static string Quote(string name)
        {
            return "\"" + name + "\"";
        }
    }
}
