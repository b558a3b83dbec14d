// Stand-in for I2 Localization (I2.Loc): the game only imports it; a type is needed for the namespace to exist.
namespace I2.Loc
{
    internal static class NamespaceMarker
    {
    }
}
