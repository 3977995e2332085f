// Stand-in for namespaces of the MvvmDialogs package that the project names in using directives
// but takes no type from. An internal anchor class makes each namespace exist; it adds no API.
namespace MvvmDialogs.FrameworkDialogs.OpenFile
{
    internal static class NamespaceAnchor
    {
    }
}

namespace MvvmDialogs.FrameworkDialogs.SaveFile
{
    internal static class NamespaceAnchor
    {
    }
}

namespace MvvmDialogs.FrameworkDialogs.FolderBrowser
{
    internal static class NamespaceAnchor
    {
    }
}

namespace MvvmDialogs.Behaviors
{
    internal static class NamespaceAnchor
    {
    }
}

namespace MvvmDialogs.ViewModels
{
    internal static class NamespaceAnchor
    {
    }
}

namespace MvvmDialogs.Enums
{
    internal static class NamespaceAnchor
    {
    }
}
