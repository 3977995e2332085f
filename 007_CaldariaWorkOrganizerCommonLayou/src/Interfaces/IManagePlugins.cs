/*
 * Plugin discovery contract: the plugin types, ready IPlugger instances and the loaded plugin
 * assemblies.
 */
using Caldaria.WorkOrganizer.Common.Plugins;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Caldaria.WorkOrganizer.CommonLayout.Interfaces
{
    public interface IManagePlugins
    {
        List<Type> GetPluginTypes();

        List<IPlugger> GetPluginInstances();
        IList<Assembly> LoadAllPluginAssemblies();
    }
}
