// The start (host): plays Unity's part in starting the game headless. It sets where saves and
// settings live, builds the game scene (Scene.cs), runs the frame loop and reads typed commands
// from stdin, one a line: show | click PATH | drag PATH DX DY | wait SECONDS | quit.
// No game rule lives here: commands only deliver input events and time, as Unity's player does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
    const int FramesBetweenCommands = 5;

    static int Main(string[] args)
    {
        // Saves (PlayerPrefs, caches) survive a restart: GAME_DATA_DIR, else a folder in the
        // user's local application data.
        var data = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        if (string.IsNullOrEmpty(data))
            data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "KickGame");
        Directory.CreateDirectory(data);
        Application.persistentDataPath = Path.GetFullPath(data);
        // Settings: the Resources folder copied beside the binary (GAME_RESOURCES_DIR overrides).
        var res = Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR");
        Resources.RootPath = Path.GetFullPath(string.IsNullOrEmpty(res) ? Path.Combine(AppContext.BaseDirectory, "Resources") : res);

        Scene.Build();
        Frames(FramesBetweenCommands);
        Console.WriteLine("host: ready (show | click PATH | drag PATH DX DY | wait SECONDS | quit)");

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            var sp = line.IndexOf(' ');
            var cmd = sp < 0 ? line : line.Substring(0, sp);
            var arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            try
            {
                switch (cmd)
                {
                    case "quit": Quit(); return 0;
                    case "show": Show(); continue;
                    case "wait": EngineLoop.Run(float.Parse(arg, CultureInfo.InvariantCulture)); continue;
                    case "click": Click(arg); break;
                    case "drag":
                        var p = arg.Split(' ');
                        if (p.Length < 3) { Console.WriteLine("host: drag PATH DX DY"); continue; }
                        Drag(string.Join(" ", p.Take(p.Length - 2)), float.Parse(p[p.Length - 2], CultureInfo.InvariantCulture), float.Parse(p[p.Length - 1], CultureInfo.InvariantCulture));
                        break;
                    default: Console.WriteLine("host: unknown command " + cmd); continue;
                }
            }
            catch (Exception e)
            {
                // Unity logs an exception thrown by game code and keeps running.
                Debug.LogException(e);
            }
            Frames(FramesBetweenCommands);
        }
        Quit();
        return 0;
    }

    /// <summary>As Unity on quitting: OnApplicationQuit to the live objects, then PlayerPrefs saved.</summary>
    static void Quit()
    {
        foreach (var go in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Select(m => m.gameObject).Distinct().ToList())
            Send(() => go.SendMessage("OnApplicationQuit", null, SendMessageOptions.DontRequireReceiver));
        PlayerPrefs.Save();
    }

    static void Frames(int n)
    {
        for (int i = 0; i < n; i++) EngineLoop.Step();
    }

    static IEnumerable<Transform> Roots() =>
        UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null);

    /// <summary>An object by its path from a root, e.g. "UI/Screens/MenuScreen(Clone)/playButton".</summary>
    static GameObject Find(string path)
    {
        var parts = path.Trim('/').Split(new[] { '/' }, 2);
        foreach (var root in Roots().Where(r => r.name == parts[0]))
        {
            var t = parts.Length == 1 ? root : root.Find(parts[1]);
            if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
        }
        Console.WriteLine("host: no active object at " + path);
        return null;
    }

    public static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

    /// <summary>Input reaches the game only through an active, enabled EventSystem, as in Unity.</summary>
    static bool InputOn()
    {
        if (EventSystem.current != null && EventSystem.current.isActiveAndEnabled) return true;
        Console.WriteLine("host: input is off (no active EventSystem)");
        return false;
    }

    static PointerEventData Pointer(Vector2 at) =>
        new PointerEventData(EventSystem.current) { position = at, pressPosition = at, button = PointerEventData.InputButton.Left, clickCount = 1 };

    static void Click(string path)
    {
        var go = Find(path);
        if (go == null || !InputOn()) return;
        var data = Pointer(new Vector2(Screen.width / 2f, Screen.height / 2f));
        data.pointerPress = go;
        if (ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerClickHandler) == null)
            Console.WriteLine("host: nothing at " + path + " takes a click");
    }

    /// <summary>Begin drag, drag in steps (a frame between each), end drag, from the screen centre.</summary>
    static void Drag(string path, float dx, float dy)
    {
        var go = Find(path);
        if (go == null || !InputOn()) return;
        var target = ExecuteEvents.GetEventHandler<IDragHandler>(go);
        if (target == null) { Console.WriteLine("host: nothing at " + path + " takes a drag"); return; }
        var start = new Vector2(Screen.width / 2f, Screen.height / 2f);
        var data = Pointer(start);
        data.pointerDrag = target;
        data.dragging = true;
        Send(() => ExecuteEvents.Execute(target, data, ExecuteEvents.beginDragHandler));
        const int steps = 5;
        for (int i = 1; i <= steps; i++)
        {
            var at = start + new Vector2(dx, dy) * (i / (float)steps);
            data.delta = at - data.position;
            data.position = at;
            Send(() => ExecuteEvents.Execute(target, data, ExecuteEvents.dragHandler));
            EngineLoop.Step();
        }
        data.dragging = false;
        Send(() => ExecuteEvents.Execute(target, data, ExecuteEvents.endDragHandler));
    }

    /// <summary>One input event; an exception in its handler is logged and the input goes on, as in Unity.</summary>
    static void Send(Action send)
    {
        try { send(); } catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>The active screens and popups with their texts and buttons, the rest of the UI
    /// (bars, HUD), and the level's stages and ball.</summary>
    static void Show()
    {
        var sb = new StringBuilder();
        var views = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(m => m.isActiveAndEnabled && (m is BaseScreen || m is BasePopup))
            .OrderBy(m => m is BasePopup).ThenBy(m => PathOf(m.transform)).ToList();
        if (views.Count == 0) sb.AppendLine("(no active screen)");
        foreach (var m in views)
        {
            sb.AppendLine((m is BasePopup ? "popup " : "screen ") + m.GetType().Name + "  " + PathOf(m.transform));
            Describe(m.transform, sb, null);
        }
        var hud = new StringBuilder();
        foreach (var root in Roots().Where(r => r.GetComponent<Canvas>() != null))
            Describe(root, hud, views.Select(v => v.transform).ToList());
        if (hud.Length > 0) sb.AppendLine("hud").Append(hud);
        var stages = UnityEngine.Object.FindObjectsOfType<Stage>().OrderBy(s => s.transform.position.z).ToList();
        if (stages.Count > 0)
            sb.AppendLine("stages: " + string.Join(", ", stages.Select(s => s.name + " " + s.Type + " z=" + s.transform.position.z.ToString("0.#", CultureInfo.InvariantCulture))));
        var ball = UnityEngine.Object.FindObjectOfType<Ball>();
        if (ball != null) sb.AppendLine("ball at " + ball.transform.position);
        Console.Write(sb.ToString());
    }

    static void Describe(Transform root, StringBuilder sb, List<Transform> skip)
    {
        foreach (var c in root.GetComponentsInChildren<Component>())
        {
            if (skip != null && skip.Any(s => c.transform.IsChildOf(s))) continue;
            var path = PathOf(c.transform);
            if (c is Text t && t.isActiveAndEnabled) sb.AppendLine("  text   " + path + ": \"" + t.text + "\"");
            else if (c is TextMeshProUGUI m && m.isActiveAndEnabled) sb.AppendLine("  text   " + path + ": \"" + m.text + "\"");
            else if (c is Selectable s && s.isActiveAndEnabled)
                sb.AppendLine("  " + (s is Button ? "button " : s.GetType().Name.ToLower().PadRight(7)) + path + (s.IsInteractable() ? "" : " (not interactable)"));
        }
    }
}
