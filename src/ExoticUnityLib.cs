// Only makes `using ExoticUnityLib;` resolve: nothing in src/ is taken from this namespace.
namespace ExoticUnityLib
{
    internal static class NamespaceMarker
    {
    }
}
