// Stand-in for UnityEngine.Assertions and UnityEngine.SocialPlatforms (Unity engine): the game only imports them; a type is needed for each namespace to exist.
namespace UnityEngine.Assertions
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.SocialPlatforms
{
    internal static class NamespaceMarker
    {
    }
}
