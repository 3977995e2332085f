// Stand-in for the namespaces WindowsInput and WindowsInput.Native of the InputSimulator package,
// which the project names in using directives but takes no type from. An internal anchor class
// makes each namespace exist; it adds no API.
namespace WindowsInput
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WindowsInput.Native
{
    internal static class NamespaceAnchor
    {
    }
}
