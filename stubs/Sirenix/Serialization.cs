// Stand-in for Odin Serializer (Sirenix.Serialization): src/ only imports the namespace; one placeholder type makes it known to the compiler.
namespace Sirenix.Serialization
{
    internal static class NamespaceMarker { }
}
