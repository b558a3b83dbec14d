// Stand-in for Unity IAP's MiniJSON (UnityEngine.Purchasing.MiniJSON): the game only imports it; a type is needed for the namespace to exist.
namespace UnityEngine.Purchasing.MiniJSON
{
    internal static class NamespaceMarker
    {
    }
}
