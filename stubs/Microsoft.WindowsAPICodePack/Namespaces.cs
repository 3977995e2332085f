// Stand-in for namespaces of the Windows API Code Pack that the project names in using directives
// but takes no type from. An internal anchor class makes each namespace exist; it adds no API.
namespace Microsoft.WindowsAPICodePack.Shell
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Microsoft.WindowsAPICodePack.Shell.PropertySystem
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Microsoft.WindowsAPICodePack.Taskbar
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Microsoft.WindowsAPICodePack.Internal
{
    internal static class NamespaceAnchor
    {
    }
}
