/*
 * Puts an empty internal static class, Imported, in each of five namespaces, so each of those
 * namespaces exists in this assembly.
 */
namespace Savium
{
    internal static class Imported { }
}

namespace Savium.Save
{
    internal static class Imported { }
}

namespace View.DataService.Signals
{
    internal static class Imported { }
}

namespace Acme.Data
{
    internal static class Imported { }
}

namespace UI
{
    internal static class Imported { }
}
