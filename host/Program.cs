// The start (host): plays Unity's part in starting the game headless. It sets where saves and
// settings live, builds the game scene (Scene.cs), runs the frame loop and reads typed commands
// from stdin, one a line: show | click PATH | drag PATH DX DY | type PATH TEXT | wait SECONDS | quit.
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

public static class Program
{
    const int FramesBetweenCommands = 5;

    static int Main()
    {
        // The servers the game calls (cross-promo config, message and videos, IP geolocation, the
        // analytics country lookup) are reached through settings; each one unset points at the
        // local stand-in server, never at the hosts written in the code.
        var settings = new[] { ("CROSSPROMO_CONFIG_URL", "crosspromo.json"), ("CROSS_PROMO_MSG", "crosspromo_msg.json"),
            ("PRINOMEX_GEOLOCATION_URL", "json/"), ("ANALYTICS_COUNTRY_URL", "freegeoip/json/") };
        if (settings.Any(s => string.IsNullOrEmpty(Environment.GetEnvironmentVariable(s.Item1))))
        {
            // One port for every start, so the video URLs (and the cache keyed by them) stay the same.
            var server = LocalServers.CrossPromoServer.Running ?? new LocalServers.CrossPromoServer(8787);
            foreach (var (name, path) in settings)
                if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(name))) Environment.SetEnvironmentVariable(name, server.Url + path);
        }
        Start(Environment.GetEnvironmentVariable("GAME_DATA_DIR"), Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR"));
        string line;
        while ((line = Console.ReadLine()) != null)
            if (!Command(line)) return 0;
        Quit();
        return 0;
    }

    /// <summary>Saves (PlayerPrefs, caches) go to dataDir, else a folder in the user's local
    /// application data, so they survive a restart; settings come from resourcesDir, else the
    /// Resources folder copied beside the binary. Then the scene is built and runs a few frames.</summary>
    public static void Start(string dataDir = null, string resourcesDir = null)
    {
        if (string.IsNullOrEmpty(dataDir))
            dataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "KickGame");
        Directory.CreateDirectory(dataDir);
        Application.persistentDataPath = Path.GetFullPath(dataDir);
        Resources.RootPath = Path.GetFullPath(string.IsNullOrEmpty(resourcesDir) ? Path.Combine(AppContext.BaseDirectory, "Resources") : resourcesDir);
        Scene.Build();
        for (int i = 0; i < FramesBetweenCommands; i++) EngineLoop.Step();
        Console.WriteLine("host: ready (show | click PATH | drag PATH DX DY | type PATH TEXT | wait SECONDS | quit)");
    }

    /// <summary>Runs one typed command, then a few frames; false on quit.</summary>
    public static bool Command(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#")) return true;
        Console.WriteLine("> " + line);
        var p = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var arg = string.Join(" ", p.Skip(1));
        try
        {
            switch (p[0])
            {
                case "quit": Quit(); return false;
                case "show": Show(); return true;
                case "wait": EngineLoop.Run(Number(arg)); return true;
                case "click": Click(arg); break;
                case "type" when p.Length >= 3: Type(p[1], string.Join(" ", p.Skip(2))); break;
                case "drag" when p.Length >= 4: Drag(string.Join(" ", p.Skip(1).Take(p.Length - 3)), Number(p[p.Length - 2]), Number(p[p.Length - 1])); break;
                default: Console.WriteLine("host: unknown command (show | click PATH | drag PATH DX DY | type PATH TEXT | wait SECONDS | quit)"); return true;
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e); // as Unity: logged, and the game runs on
        }
        for (int i = 0; i < FramesBetweenCommands; i++) EngineLoop.Step();
        return true;
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>As Unity on quitting: OnApplicationQuit to the live objects, then PlayerPrefs saved.</summary>
    public static void Quit() => Application.Quit();

    static IEnumerable<Transform> Roots() => UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null);

    public static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

    /// <summary>The active object at a path from a root ("UI/Screens/MenuScreen(Clone)/shopButton");
    /// input reaches it only through an active EventSystem, as in Unity.</summary>
    static GameObject Target(string path)
    {
        var parts = path.Trim('/').Split(new[] { '/' }, 2);
        var go = Roots().Where(r => r.name == parts[0]).Select(r => parts.Length == 1 ? r : r.Find(parts[1]))
            .FirstOrDefault(t => t != null && t.gameObject.activeInHierarchy)?.gameObject;
        if (go == null) Console.WriteLine("host: no active object at " + path);
        else if (EventSystem.current == null || !EventSystem.current.isActiveAndEnabled) Console.WriteLine("host: input is off (no active EventSystem)");
        else return go;
        return null;
    }

    static PointerEventData Pointer() => new PointerEventData(EventSystem.current)
        { position = new Vector2(Screen.width / 2f, Screen.height / 2f), pressPosition = new Vector2(Screen.width / 2f, Screen.height / 2f), clickCount = 1 };

    static void Click(string path)
    {
        var go = Target(path);
        if (go != null && ExecuteEvents.ExecuteHierarchy(go, Pointer(), ExecuteEvents.pointerClickHandler) == null)
            Console.WriteLine("host: nothing at " + path + " takes a click");
    }

    /// <summary>Types text into an input field, as the on-screen keyboard does, or picks the
    /// dropdown option with that text.</summary>
    static void Type(string path, string text)
    {
        var go = Target(path);
        if (go?.GetComponent<InputField>() is InputField field) field.text = text;
        else if (go?.GetComponent<Dropdown>() is Dropdown list && list.options.FindIndex(o => o.text == text) is int i && i >= 0) list.value = i;
        else Console.WriteLine("host: no input field or option " + text + " at " + path);
    }

    /// <summary>Begin drag, drag in 5 steps (a frame after each), end drag, from the screen centre.</summary>
    static void Drag(string path, float dx, float dy)
    {
        var go = Target(path);
        if (go == null) return;
        var target = ExecuteEvents.GetEventHandler<IDragHandler>(go);
        if (target == null) { Console.WriteLine("host: nothing at " + path + " takes a drag"); return; }
        var data = Pointer();
        var start = data.position;
        data.pointerDrag = target;
        data.dragging = true;
        Send(() => ExecuteEvents.Execute(target, data, ExecuteEvents.beginDragHandler));
        for (int i = 1; i <= 5; i++)
        {
            var at = start + new Vector2(dx, dy) * (i / 5f);
            data.delta = at - data.position;
            data.position = at;
            Send(() => ExecuteEvents.Execute(target, data, ExecuteEvents.dragHandler));
            EngineLoop.Step();
        }
        data.dragging = false;
        Send(() => ExecuteEvents.Execute(target, data, ExecuteEvents.endDragHandler));
    }

    /// <summary>One input event: an exception in its handler is logged and the input goes on, as in Unity.</summary>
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
                sb.AppendLine("  " + (s is Button ? "button " : s.GetType().Name.ToLower().PadRight(6) + " ") + path + (s.IsInteractable() ? "" : " (not interactable)"));
        }
    }
}
