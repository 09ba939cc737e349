// Stand-in for the Bing Maps WPF control (not served by NuGet here): names that RalsaTec imports but
// takes nothing from. A namespace exists in an assembly only through a type, so each holds an empty
// internal one; Constants is named by an alias (using Constants = ...), so it is public.
namespace Microsoft.Maps.MapControl.WPF
{
    public static class Constants
    {
    }
}

namespace Microsoft.Maps.MapControl.WPF.Core
{
    internal static class Naamruimte
    {
    }
}

namespace Microsoft.Maps.MapControl.WPF.Design
{
    internal static class Naamruimte
    {
    }
}

namespace Microsoft.Maps.MapControl.WPF.Overlays
{
    internal static class Naamruimte
    {
    }
}
