// Stand-in for Android Native's Firebase analytics (SA.AndroidNative.Firebase): calls are accepted and do nothing.
namespace SA.AndroidNative.Firebase
{
    public static class Analytics
    {
        public static void Init() { }
        public static void SetEnabled(bool enabled) { }
        public static void SetUserId(string id) { }
    }
}
