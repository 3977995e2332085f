// Stand-in for the namespace Gma.System.MouseKeyHook of the MouseKeyHook package, which the
// project names in a using directive but takes no type from. An internal anchor class makes the
// namespace exist; it adds no API.
namespace Gma.System.MouseKeyHook
{
    internal static class NamespaceAnchor
    {
    }
}
