// Stand-in for UnityUtilities (UnityUtilities): the game only imports it; a type is needed for the namespace to exist.
namespace UnityUtilities
{
    internal static class NamespaceMarker
    {
    }
}
