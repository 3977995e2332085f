// Stand-in for the namespace OpenPop.Common.Logging of the OpenPop.NET package, which the project
// names in a using directive but takes no type from. An internal anchor makes the namespace exist.
namespace OpenPop.Common.Logging
{
    internal static class NamespaceAnchor
    {
    }
}
