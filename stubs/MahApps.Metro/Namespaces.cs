// Stand-in for MahApps.Metro (not served by NuGet here): namespaces that RalsaTec imports but takes
// nothing from. A namespace exists in an assembly only through a type, so each holds an empty
// internal one.
namespace MahApps.Metro.Actions
{
    internal static class Naamruimte
    {
    }
}

namespace MahApps.Metro.Converters
{
    internal static class Naamruimte
    {
    }
}

namespace MahApps.Metro.IconPacks
{
    internal static class Naamruimte
    {
    }
}
