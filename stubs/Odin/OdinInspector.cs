// Stand-in for Odin Inspector (Sirenix.OdinInspector): the game only imports it; a type is needed for the namespace to exist.
namespace Sirenix.OdinInspector
{
    internal static class NamespaceMarker
    {
    }
}
