/*
 * Chooses Korean or English text from the static locale: Kor gives Korean, Auto follows the system
 * language on each call, and any other value gives English. Data and LongData are serializable
 * text pairs edited in the inspector, with LongData shown as multi-line text areas. The Get
 * overloads take a pair or two plain strings; the ToStr extensions pick text the same way but
 * return an empty string for a null pair.
 */
using UnityEngine;

public static class JLang
{
    /// <summary>
    /// Static and shared by every caller, so a change affects all later lookups.
    /// </summary>
    public static Locale locale;
    [System.Serializable]
    public class Data
    {
        public string ko;
        public string en;
        public Data ()
        {
        }
        public Data (string _ko, string _en)
        {
            ko = _ko;
            en = _en;
        }
    }
    [System.Serializable]
    public class LongData
    {
        [TextArea]
        public string ko;
        [TextArea]
        public string en;
        public LongData ()
        {
        }
        public LongData (string _ko, string _en)
        {
            ko = _ko;
            en = _en;
        }
    }
    public static string Get (Data data)
    {
        switch (locale)
        {
            case Locale.Kor: return data.ko;
            // The system language is read on every call, so Auto needs no setup step.
            case Locale.Auto:
                if (Application.systemLanguage == SystemLanguage.Korean)
                {
                    return data.ko;
                }
                return data.en;
            default: return data.en;
        }
    }

    public static string Get (LongData data)
    {
        switch (locale)
        {
            case Locale.Kor: return data.ko;
            case Locale.Auto:
                if (Application.systemLanguage == SystemLanguage.Korean)
                {
                    return data.ko;
                }
                return data.en;
            default: return data.en;
        }
    }
    public static string ToStr (this Data data)
    {
        // A null pair yields an empty string rather than an exception.
        if (data == null) return string.Empty;
        switch (locale)
        {
            case Locale.Kor: return data.ko;
            case Locale.Auto:
                if (Application.systemLanguage == SystemLanguage.Korean)
                {
                    return data.ko;
                }
                return data.en;
            default: return data.en;
        }
    }
    public static string ToStr (this LongData data)
    {
        if (data == null) return string.Empty;
        switch (locale)
        {
            case Locale.Kor: return data.ko;
            case Locale.Auto:
                if (Application.systemLanguage == SystemLanguage.Korean)
                {
                    return data.ko;
                }
                return data.en;
            default: return data.en;
        }
    }
    /// <summary>
    /// Takes two ready-made strings, as Die does for its formatted messages.
    /// </summary>
    public static string Get (string _ko, string _en)
    {
        switch (locale)
        {
            case Locale.Kor: return _ko;
            case Locale.Auto:
                if (Application.systemLanguage == SystemLanguage.Korean)
                {
                    return _ko;
                }
                return _en;
            default: return _en;
        }
    }
}
