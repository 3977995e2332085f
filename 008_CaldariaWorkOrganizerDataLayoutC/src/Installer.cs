namespace Caldaria.WorkOrganizer.DataLayout.ChatDatabaseSQLite
{
    #region System

    using System.Data.Entity;
    using System.Data.SQLite;

    #endregion System

    #region Caldaria

    using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
    using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
    using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
    using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
    using Caldaria.WorkOrganizer.CommonLayout.Helpers;
    using Caldaria.WorkOrganizer.DataLayout.DatabaseSQLite;

    #endregion Caldaria

    #region 3rd parties

    using Autofac;

    #endregion 3rd parties

    /// <summary>
    /// The <see cref="Installer"/> class. This class provides register logic for Autofac.
    /// </summary>
    public static class Installer
    {
        /// <summary>
        /// Registers the specified container builder.
        /// </summary>
        /// <param name="containerBuilder">The container builder.</param>
        public static void Register(ContainerBuilder containerBuilder)
        {
            // Registered with Autofac's default per-dependency lifetime, so each resolve builds a
            // new context with its own connection. That connection is closed when the context is
            // disposed.
            containerBuilder.RegisterType<ChatDatabaseSQLiteContext>().As<IChatDatabaseClient>();
        }
    }
}
