using System.Runtime.CompilerServices;

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// The compiler's module initializer attribute, which .NET Framework 4.8 does not declare.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace Caldaria.WorkOrganizer.Tests.Data
{
    internal static class WpfStandIns
    {
        /// <summary>
        /// The stand-ins for the WPF assemblies are in place before any test loads a type that
        /// names them: Mono remembers an assembly it could not load.
        /// </summary>
        [ModuleInitializer]
        internal static void Register() => RuntimeHelpers.RunClassConstructor(typeof(SQLiteDatabases).TypeHandle);
    }
}
