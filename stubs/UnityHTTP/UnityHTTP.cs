// Stand-in for UnityHTTP (UnityHTTP): the game only imports it; a type is needed for the namespace to exist.
namespace UnityHTTP
{
    internal static class NamespaceMarker
    {
    }
}
