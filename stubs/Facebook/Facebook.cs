// Stand-in for Facebook SDK (Facebook.Unity, Facebook.MiniJSON): the game only imports it; a type is needed for the namespace to exist.
namespace Facebook.Unity
{
    internal static class NamespaceMarker
    {
    }
}

namespace Facebook.MiniJSON
{
    internal static class NamespaceMarker
    {
    }
}
