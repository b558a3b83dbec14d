// Stand-in for Tapjoy SDK (Tapjoy): the game only imports it; a type is needed for the namespace to exist.
namespace Tapjoy
{
    internal static class NamespaceMarker
    {
    }
}
