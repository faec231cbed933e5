// Stands in for the DoozyUI and ASL packages: files import these namespaces and use nothing from them.
namespace DoozyUI
{
    // Placeholder so the namespace exists for `using DoozyUI;`.
    internal static class NamespacePlaceholder
    {
    }
}

namespace ASL
{
    // Placeholder so the namespace exists for `using ASL;`.
    internal static class NamespacePlaceholder
    {
    }
}
