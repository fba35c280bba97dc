// Stand-in for Android Native's SA_UnityExtensions: SetAlpha on a material's colour.
using UnityEngine;

public static class SA_UnityExtensions
{
    public static void SetAlpha(Material material, float value)
    {
        Color c = material.color;
        c.a = value;
        material.color = c;
    }
}
