// Stand-in for Unity namespaces that the game's files import but use nothing from (AI, Rendering, SocialPlatforms, Assertions, Purchasing).
namespace UnityEngine.AI
{
    internal static class Imported { }
}

namespace UnityEngine.Rendering
{
    internal static class Imported { }
}

namespace UnityEngine.SocialPlatforms
{
    internal static class Imported { }
}

namespace UnityEngine.Assertions
{
    internal static class Imported { }
}

namespace UnityEngine.Purchasing
{
    internal static class Imported { }
}
