// Stand-in for Android Native's SA.Common.Pattern: Singleton<T>, one lazily made instance per type, dropped on Host.onReset.
using UnityEngine;

namespace SA.Common.Pattern
{
    /// <summary>
    /// The plug-in's managers are MonoBehaviours on a DontDestroyOnLoad object; nothing in src/ needs
    /// them to be, so here they are plain objects. src/ tests an instance as a bool, as Unity code does.
    /// </summary>
    public abstract class Singleton<T> where T : Singleton<T>, new()
    {
        static T instance;

        static Singleton() { Host.onReset += () => instance = null; }

        public static T Instance
        {
            get
            {
                if (instance == null) instance = new T();
                return instance;
            }
        }

        public static implicit operator bool(Singleton<T> s) { return !ReferenceEquals(s, null); }
    }
}
