/*
 * Finds plugin classes in assemblies under a Plugins folder beside the running assembly and
 * returns them either as types or as created instances, but only while the licence reports the
 * architecture module as enabled. Both public getters load assemblies through
 * LoadAllPluginAssemblies and keep the types assignable to IPlugger. They cache the result in
 * static fields shared by every instance, so after a successful scan later calls reuse the list.
 * Instances are also filtered against the licensed company name, and any exception during
 * discovery makes a getter return null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Interfaces;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Plugins
{
    internal class ManagePlugins : BaseClass, IManagePlugins
    {
        /// <summary>
        /// Static caches: once a list is filled, any instance of this class returns that same list
        /// without scanning again.
        /// </summary>
        private static List<IPlugger> _instances;
        private static List<Type> _types;

        private readonly IManageLicence _manageLicence;

        public ManagePlugins(IManageLicence manageLicence)
        {
            _manageLicence = manageLicence;
        }

        public List<Type> GetPluginTypes()
        {
            try
            {
                // When the module is disabled, a new empty list is returned and the cache is
                // neither read nor cleared.
                if (_manageLicence.IsArchitectureModuleEnabled)
                {
                    if (_types != null)
                    {
                        return _types;
                    }

                    List<Assembly> l = LoadAllPluginAssemblies().ToList();
                    _types = new List<Type>();
                    if (l != null && l.Count > 0)
                    {
                        foreach (Assembly assembly in l)
                        {
                            IEnumerable<Type> t2 = assembly.GetTypes().Where(IsIPlugger);
                            _types.AddRange(t2);
                        }
                    }

                    return _types;
                }
                else
                {
                    return new List<Type>();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
        public List<IPlugger> GetPluginInstances()
        {
            try
            {
                if (_manageLicence.IsArchitectureModuleEnabled)
                {
                    if (_instances != null)
                    {
                        return _instances;
                    }

                    List<Assembly> l = LoadAllPluginAssemblies().ToList();
                    _instances = new List<IPlugger>();
                    if (l != null && l.Count > 0)
                    {
                        foreach (Assembly assembly in l)
                        {
                            IEnumerable<Type> t2 = assembly.GetTypes().Where(IsIPlugger);

                            // Each matching class is created through its public parameterless
                            // constructor; a type without one throws, and the outer catch turns
                            // that into a null result.
                            _instances.AddRange(t2.Select(Instantiate<IPlugger>).ToList());
                        }
                    }

                    int countBefore = _instances.Count;
                    string companyNmae = _manageLicence.LicenceGrantedForCompany.Trim();
                    // && binds tighter than ||, so a plugin is kept if it is unprotected, or if it
                    // is protected and its trimmed licensed company name exactly equals the
                    // trimmed licence name (case-sensitive). The filtered list replaces the cache,
                    // so the filter runs only once.
                    _instances = _instances.Where(x => x.ProtectPlugin && x.LicencedForCompanyName.Trim() == companyNmae || !x.ProtectPlugin).ToList();
                    int countAfter = _instances.Count;
                    return _instances;
                }
                else
                {
                    return new List<IPlugger>();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static T Instantiate<T>(Type t) => (T)Activator.CreateInstance(t);
        /// <summary>
        /// IsClass excludes interfaces and structs, so only classes implementing IPlugger are
        /// picked up.
        /// </summary>
        private static bool IsIPlugger(Type t) => typeof(IPlugger).IsAssignableFrom(t) && t.IsClass;

        public IList<Assembly> LoadAllPluginAssemblies()
        {
            List<Assembly> assemblies = new List<Assembly>();
            // The search covers the Plugins folder and all its subfolders; if the folder does not
            // exist, Directory.GetFiles throws, and that exception reaches the getters' catch.
            string directory = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Plugins");
            foreach (string file in Directory.GetFiles(directory, "*.dll", SearchOption.AllDirectories))
            {
                // Each file is loaded on its own, so a file that fails to load is skipped without
                // stopping the rest.
                try
                {
                    Assembly assembly = Assembly.LoadFile(file);
                    assemblies.Add(assembly);
                }
                catch (FileLoadException)
                {
                    // The Assembly has already been loaded.
                }
                catch (BadImageFormatException)
                {
                    // If a BadImageFormatException exception is thrown, the file is not an assembly.
                }
                catch (Exception)
                {
                }
            }
            return assemblies;
        }

        /// <summary>
        /// Looks only at the top level of the given directory and returns the first DLL whose file
        /// version product name starts with the fixed prefix, or an empty string if none matches.
        /// </summary>
        private string GetPluggerDll(string connect)
        {
            string[] files = Directory.GetFiles(connect, "*.dll");
            foreach (var item in files)
            {
                if (FileVersionInfo.GetVersionInfo(item).ProductName.StartsWith("ExampleVendor"))
                    return item;
            }
            return string.Empty;
        }
    }
}
