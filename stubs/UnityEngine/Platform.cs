// Stand-in for UnityEngine's platform services: Time, Application, Screen, Debug, PlayerPrefs, Resources, Input, attributes.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = fixedTime = 0;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public enum RuntimePlatform { WindowsEditor, LinuxPlayer, Android, IPhonePlayer }
    public enum SystemLanguage { English, Korean }

    public static class Application
    {
        /// <summary>
        /// Always LinuxPlayer in this stub, whatever the machine; Unity reports the platform the
        /// player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string persistentDataPath { get { return Host.persistentDataPath; } }
        /// <summary>
        /// Only logs the URL; Unity opens it with the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        public static void Quit()
        {
            if (Host.quitRequested) return;
            Host.Quit();
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static int sleepTimeout { get; set; }
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
        public static void LogException(Exception e) { Console.Error.WriteLine(e); }
    }

    /// <summary>Keys and values in a JSON file under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, object>();
                }
                return values;
            }
        }

        static void Write()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key) { return Values.TryGetValue(key, out var v) ? Convert.ToInt32(v) : 0; }
        public static string GetString(string key) { return Values.TryGetValue(key, out var v) ? Convert.ToString(v) : ""; }
        /// <summary>
        /// Every setter writes the whole file at once; Unity keeps changes in memory and writes
        /// them on Save or when the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value; Write(); }
        public static void SetString(string key, string value) { Values[key] = value; Write(); }
        public static void DeleteAll() { Values.Clear(); Write(); }
        public static void Save() { Write(); }
        internal static void Reset() { values = null; loadedFrom = null; }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object { return Host.Resource(path) as T; }
        /// <summary>
        /// Unloads nothing and returns an operation that is already done; Unity releases assets
        /// that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }

    public enum KeyCode { None, Escape, F, Space, Return }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Input as the host feeds it: one pointer (mouse button 0 and one touch) and keys for one frame; no keyboard axes.</summary>
    public static class Input
    {
        static bool pointerDown, wasDown, downNow, upNow;
        static Vector2 pointer, lastPointer, delta;
        static readonly HashSet<KeyCode> keysFed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 acceleration { get; set; } = new Vector3(0, 0, -1);
        /// <summary>A test's own touches (more than one finger), in place of the pointer's while set.</summary>
        public static Touch[] touchesFed;
        /// <summary>
        /// Only button 0 is ever pressed in this stub; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && pointerDown; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && downNow; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && upNow; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// Only Mouse X and Mouse Y give values, from the pointer's movement this frame times 0.1;
        /// every other axis, such as Unity's keyboard-driven Horizontal and Vertical, is always 0
        /// here.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            if (axisName == "Mouse X") return delta.x * 0.1f;
            if (axisName == "Mouse Y") return delta.y * 0.1f;
            return 0f;
        }
        public static Touch[] touches
        {
            get
            {
                if (touchesFed != null) return touchesFed;
                if (!pointerDown && !upNow) return new Touch[0];
                var phase = downNow ? TouchPhase.Began : upNow ? TouchPhase.Ended : delta.sqrMagnitude > 0 ? TouchPhase.Moved : TouchPhase.Stationary;
                return new[] { new Touch { fingerId = 0, position = pointer, deltaPosition = delta, phase = phase } };
            }
        }

        // what the host feeds
        public static void SetPointer(Vector2 position, bool down) { pointer = position; pointerDown = down; }
        public static void PressKey(KeyCode key) { keysFed.Add(key); }

        internal static void BeginFrame()
        {
            downNow = pointerDown && !wasDown;
            upNow = !pointerDown && wasDown;
            wasDown = pointerDown;
            delta = pointer - lastPointer;
            lastPointer = pointer;
            keysDown.Clear();
            keysDown.UnionWith(keysFed);
            keysFed.Clear();
        }

        internal static void Reset()
        {
            pointerDown = wasDown = downNow = upNow = false;
            touchesFed = null;
            pointer = lastPointer = delta = Vector2.zero;
            keysFed.Clear();
            keysDown.Clear();
        }
    }

    [AttributeUsage(AttributeTargets.All)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Host.QueueScene(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Host.QueueScene(sceneName); }
    }
}
