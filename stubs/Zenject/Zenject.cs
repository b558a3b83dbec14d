// Stand-in for Zenject (Zenject, ModestTree.Util): the game only imports it; a type is needed for the namespace to exist.
namespace Zenject
{
    internal static class NamespaceMarker
    {
    }
}

namespace ModestTree.Util
{
    internal static class NamespaceMarker
    {
    }
}
