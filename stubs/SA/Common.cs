// Stand-in for Android Native's SA.Common and SA.Common.Models: src/ only imports them; a namespace with no types is unknown to the compiler, so each holds one internal placeholder type.
namespace SA.Common
{
    internal static class NamespaceMarker { }
}

namespace SA.Common.Models
{
    internal static class NamespaceMarker { }
}
