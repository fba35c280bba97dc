/*
 * Runs the game headless in place of the engine and the player. Main reads --seed and --save, and
 * Boot resets the Host world and loads 0_loading. Each stdin line then goes through Command until
 * quit is requested or input ends. Walk names every active object by its path from a root,
 * numbering same-named siblings #N. Show, Pos, Find and Click all rely on those paths. The pointer
 * position and press state are statics shared by touch, move and release, and Boot clears them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host: does what the engine and the player would do. Loads 0_loading, then reads one
/// command a line (wait, show, click, touch, move, release, key, pos, button, quit).
/// </summary>
public static class Program
{
    /// <summary>
    /// The last pointer position. Release sends it again with the press turned off.
    /// </summary>
    static Vector2 pointer;
    static bool pointerDown;

    public static int Main(string[] args)
    {
        string save = "save";
        int seed = 0;
        // The i + 1 bound makes a trailing flag with no value do nothing, and ++i consumes the
        // value. For example, "--seed 7" sets seed 7, while a lone "--seed" at the end is ignored.
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--seed") seed = int.Parse(args[++i]);
            else if (args[i] == "--save") save = args[++i];
        }
        // GetFullPath resolves a relative save path against the working directory.
        Boot(Path.GetFullPath(save), seed);
        string line;
        while (!Host.quitRequested && (line = Console.ReadLine()) != null)
            Command(line, Console.Out);
        return 0;
    }

    /// <summary>A fresh world with the game's scenes registered, started from 0_loading.</summary>
    public static void Boot(string save, int seed)
    {
        Host.Reset();
        Host.persistentDataPath = save;
        UnityEngine.Random.InitState(seed);
        var lang = Environment.GetEnvironmentVariable("LANG") ?? "";
        // A LANG starting with "ko", such as ko_KR, selects Korean. Anything else, including an
        // unset variable, selects English.
        Application.systemLanguage = lang.StartsWith("ko") ? SystemLanguage.Korean : SystemLanguage.English;
        pointer = Vector2.zero;
        pointerDown = false;
        Scenes.Register();
        Host.LoadSceneNow(Loading.Load);
    }

    public static void Command(string line, TextWriter output)
    {
        var parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return;
        // arg is the whole rest of the line with its inner spaces kept, so click and pos receive
        // paths containing spaces intact. touch, move and key use the split parts instead.
        var arg = line.Trim().Substring(parts[0].Length).Trim();
        switch (parts[0])
        {
            // The invariant culture makes "0.5" parse the same under any locale. A missing
            // argument throws.
            case "wait": Host.Run(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture)); break;
            case "show": output.Write(Show()); break;
            case "click": Click(arg, output); break;
            case "touch": Pointer(parts, true); break;
            // move keeps the current press state, so a move after release only repositions the
            // pointer.
            case "move": Pointer(parts, pointerDown); break;
            case "release": Input.SetPointer(pointer, pointerDown = false); break;
            case "key":
                // Enum.TryParse also accepts numeric strings. IsDefined rejects numbers that name
                // no KeyCode.
                if (parts.Length > 1 && Enum.TryParse(parts[1], out KeyCode key) && Enum.IsDefined(key)) Input.PressKey(key);
                else output.WriteLine("no key " + arg);
                break;
            case "pos": output.Write(Pos(arg)); break;
            case "button":
                if (parts.Length > 2) OdinButton(parts[1], parts[2], output);
                else output.WriteLine("button takes an object and a method: " + arg);
                break;
            case "quit": Application.Quit(); break;
            default: output.WriteLine("unknown command: " + parts[0]); break;
        }
    }

    static void Pointer(string[] parts, bool down)
    {
        pointer = new Vector2(float.Parse(parts[1]), float.Parse(parts[2]));
        pointerDown = down;
        Input.SetPointer(pointer, down);
    }

    /// <summary>Every active object with its path: names from the root, repeats numbered #N.</summary>
    static IEnumerable<(string path, GameObject go)> Walk()
    {
        return Named(Host.Roots().Select(r => r.transform).ToList(), "");
    }

    static IEnumerable<(string, GameObject)> Named(List<Transform> siblings, string prefix)
    {
        foreach (var t in siblings)
        {
            if (!t.gameObject.activeInHierarchy) continue;
            // The index counts all same-named siblings, inactive ones included. For example,
            // siblings btn, btn (inactive), btn are listed as btn#0 and btn#2.
            var same = siblings.Where(s => s.name == t.name).ToList();
            var path = prefix + t.name + (same.Count > 1 ? "#" + same.IndexOf(t) : "");
            yield return (path, t.gameObject);
            // Recurses into the children, enumerated through the transform itself.
            foreach (var x in Named(t.Cast<Transform>().ToList(), path + "/")) yield return x;
        }
    }

    public static string Show()
    {
        var sb = new StringBuilder();
        sb.AppendLine("scene: " + Host.activeScene);
        foreach (var (path, go) in Walk())
        {
            var text = go.GetComponent<Text>();
            if (text && text.enabled) sb.AppendLine(path + ": " + text.text);
            var button = go.GetComponent<Button>();
            // Disabled buttons are omitted, and enabled but non-interactable ones are shown as
            // off.
            if (button && button.enabled) sb.AppendLine(path + (button.IsInteractable() ? " [button]" : " [button off]"));
        }
        return sb.ToString();
    }

    /// <summary>The world part of the screen: each active object whose name starts with name, with its position.</summary>
    public static string Pos(string name)
    {
        var sb = new StringBuilder();
        foreach (var (path, go) in Walk().Where(x => x.go.name.StartsWith(name)))
        {
            var p = go.transform.position;
            // Coordinates use invariant formatting with one decimal, so output does not depend on
            // locale.
            sb.AppendLine(FormattableString.Invariant($"{path} ({p.x:0.0}, {p.y:0.0}, {p.z:0.0})"));
        }
        return sb.ToString();
    }

    public static GameObject Find(string path)
    {
        var all = Walk().ToList();
        var exact = all.Where(x => x.path == path).ToList();
        // An exact path wins. Otherwise any path ending in "/" plus the given text matches, so
        // "popup/btn_ok" can find a deep object. Zero or several hits give null.
        var hits = exact.Count > 0 ? exact : all.Where(x => x.path.EndsWith("/" + path)).ToList();
        return hits.Count == 1 ? hits[0].go : null;
    }

    /// <summary>A pointer click: Button.onClick, or the object's pointer handlers.</summary>
    public static void Click(string path, TextWriter output)
    {
        var go = Find(path);
        if (go == null) { output.WriteLine("no single active object at " + path); return; }
        if (!EventSystem.Click(go)) output.WriteLine(path + " takes no click");
    }

    /// <summary>An Odin [Button] of the inspector, on the first object of that name.</summary>
    static void OdinButton(string objectName, string method, TextWriter output)
    {
        // The search includes inactive objects and takes the first match in root order. That match
        // is a MonoBehaviour on an object with this name whose type has a method of this name
        // marked with Odin's ButtonAttribute.
        var target = Host.Roots().SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>(true)).Where(c => c.gameObject.name == objectName)
            .Select(c => (c, m: c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)))
            .FirstOrDefault(x => x.m != null && x.m.IsDefined(typeof(Sirenix.OdinInspector.ButtonAttribute), true));
        if (target.m == null) { output.WriteLine("no button " + method + " on " + objectName); return; }
        // Invoked with no arguments, so only parameterless methods can be called this way.
        // Reflection throws for any other.
        target.m.Invoke(target.c, null);
    }
}
