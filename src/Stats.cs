// Only makes `using Stats;` resolve: nothing in src/ is taken from this namespace.
namespace Stats
{
    internal static class NamespaceMarker
    {
    }
}
