/*
 * Gives a GameObject and all its descendants the same tag, depth first through each transform's
 * children.
 */
using UnityEngine;

public static class Statics
{
    public static void SetTagRecursively(GameObject go, string tag)
    {
        go.tag = tag;
        foreach (Transform child in go.transform)
        {
            SetTagRecursively(child.gameObject, tag);
        }
    }
}
