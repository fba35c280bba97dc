// Stand-in for namespaces that src/ imports and takes nothing from (DOTween, Nice Vibrations, Lean Pool, Google Play Games saved games, UnityEditor): a namespace with no types is unknown to the compiler, so each holds one internal placeholder type.
namespace DG.Tweening
{
    internal static class NamespaceMarker { }
}

namespace MoreMountains.NiceVibrations
{
    internal static class NamespaceMarker { }
}

namespace Lean.Pool
{
    internal static class NamespaceMarker { }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    internal static class NamespaceMarker { }
}

namespace UnityEditor
{
    internal static class NamespaceMarker { }
}
