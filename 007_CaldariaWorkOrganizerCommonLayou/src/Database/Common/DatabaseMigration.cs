/*
 * Maps each known application version to the database version it works with, through one static
 * dictionary that is filled when the type is initialized. GetCurrentDatabaseVersion looks up the
 * application version and throws when no entry exists. The instance property returns that same
 * dictionary object, so changes made through it are seen by the static method too.
 */
using System;
using System.Collections.Generic;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Common
{
    public sealed class DatabaseMigration
    {
        public IDictionary<System.Version, System.Version> GetApplicationVersionDatabaseVersion
        {
            get { return ApplicationVersionDatabaseVersion; }
        }

        /// <summary>
        /// Always use this mothod by any access to the database.
        /// </summary>
        public static Version GetCurrentDatabaseVersion(Version applicationVersion)
        {
            if (ApplicationVersionDatabaseVersion.ContainsKey(applicationVersion))
                return ApplicationVersionDatabaseVersion[applicationVersion];
            else
                throw new Exception("No database version could be found for the application version: /" + applicationVersion.ToString() + "/ . Check the content of the class: /DatabaseMigration");
        }

        private static IDictionary<Version, Version> ApplicationVersionDatabaseVersion = new Dictionary<Version, Version>()
        {
            // A configuration that names no version (the first start) reads as 0.0.0.0.
            {new System.Version(0, 0, 0, 0), new Version("0.0.0.0")},
            {new System.Version(0, 0, 0, 1), new Version("0.0.0.1")},
            {new System.Version(0, 0, 0, 2), new Version("0.0.0.2")},
            {new System.Version(0, 0, 0, 3), new Version("0.0.0.3")},
            {new System.Version(0, 0, 0, 4), new Version("0.0.0.4")},
            {new System.Version(1, 0, 0, 0), new Version("1.0.0.0")},

            {new System.Version(1, 1, 2312, 40), new Version("0.0.0.3")},
        };
    }
}
