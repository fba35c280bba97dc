using System;
using System.Globalization;
using UnityEngine;

public static class JMethod
{
    /// <summary>
    /// Short form with K, M or B and at most one decimal, cut rather than rounded so a count is
    /// never shown higher than it is: 999 gives "999", 1550 "1.5K", 2000000 "2M". Below 1000 the
    /// whole part.
    /// </summary>
    public static string ToKmbPositiveOnly(this float f)
    {
        double d = f;
        if (d >= 1e9)
        {
            return Shorten(d, 1e9) + "B";
        }
        if (d >= 1e6)
        {
            return Shorten(d, 1e6) + "M";
        }
        if (d >= 1e3)
        {
            return Shorten(d, 1e3) + "K";
        }
        return Math.Floor(d).ToString(CultureInfo.InvariantCulture);
    }

    static string Shorten(double d, double unit)
    {
        return (Math.Floor(d / (unit / 10)) / 10).ToString("0.#", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Depth first, inactive children included; the root itself counts.
    /// </summary>
    public static Transform Search(Transform root, string name)
    {
        if (root.name == name)
        {
            return root;
        }
        for (int i = 0; i < root.childCount; i++)
        {
            Transform found = Search(root.GetChild(i), name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public static void AttachTo(this GameObject go, Transform parent)
    {
        go.transform.SetParent(parent, false);
        go.transform.localScale = Vector3.one;
    }

    public static void AttachTo(this GameObject go, Transform parent, Vector2 anchoredPos)
    {
        go.AttachTo(parent);
        RectTransform rt = go.GetComponent<RectTransform>();
        if (rt)
        {
            rt.anchoredPosition = anchoredPos;
        }
        else
        {
            go.transform.localPosition = anchoredPos;
        }
    }
}
