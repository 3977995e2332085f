/*
 * Registers the data layer with Autofac, so that resolving IDatabaseClientMsSQL yields a
 * DatabaseMsSQLContext, a new one per resolve under Autofac's default lifetime.
 */
using Autofac;
using Autofac.Core;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using System.Data.Entity;

namespace Caldaria.WorkOrganizer.DataLayout.DatabaseMsSQL
{
    public static class Installer
    {
        public static void Register(ContainerBuilder containerBuilder)
        {
            containerBuilder.RegisterType<DatabaseMsSQLContext>().As<IDatabaseClientMsSQL>();
        }
    }
}
