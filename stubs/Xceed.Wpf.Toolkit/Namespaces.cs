// Stand-in for the Extended WPF Toolkit (not served by NuGet here): namespaces that RalsaTec imports
// but takes nothing from. A namespace exists in an assembly only through a type, so each holds an
// empty internal one.
namespace Xceed.Wpf.Toolkit.Primitives
{
    internal static class Naamruimte
    {
    }
}

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    internal static class Naamruimte
    {
    }
}

namespace Xceed.Wpf.Toolkit.PropertyGrid.Attributes
{
    internal static class Naamruimte
    {
    }
}

namespace Xceed.Wpf.Toolkit.PropertyGrid.Converters
{
    internal static class Naamruimte
    {
    }
}
