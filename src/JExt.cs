// Only makes `using JExt;` resolve: nothing in src/ is taken from this namespace.
namespace JExt
{
    internal static class NamespaceMarker
    {
    }
}
