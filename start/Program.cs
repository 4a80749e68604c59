// The start: does the engine player's part. Starts the stand-in server (or joins the running one that the setting GAME_SERVER
// names: another device, so another player), points the game at it through its own setting, creates the first scene's object
// (StartScene) and runs frames, reading the player's commands from stdin.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        string shim = System.IO.Path.Combine(AppContext.BaseDirectory, "deviceclock.so");
        string clock = Environment.GetEnvironmentVariable("DEVICE_CLOCK");
        if (clock == null && System.IO.File.Exists(shim))
            return OnDeviceClock(shim, args);
        if (clock != null)
            _deviceClock = System.IO.MemoryMappedFiles.MemoryMappedFile.CreateFromFile(clock, System.IO.FileMode.Open, null, 8).CreateViewAccessor();
        string joined = Environment.GetEnvironmentVariable("GAME_SERVER");
        using (var server = string.IsNullOrEmpty(joined) ? GameServer.Server.Start() : null)
        {
            if (server != null)
                Console.WriteLine("server " + server.Host);
            GameSettings.Instance.SetCustomServerHost(server != null ? server.Host : joined);
            // The first scene's object: StartScene (whose Awake makes the GameManager root); the Login scene it loads makes the
            // game's controller. No scene file ships, so it is made here.
            new GameObject("StartScene").AddComponent<StartScene>();
            var input = new Thread(() => ReadCommands(Console.In)) { IsBackground = true };
            input.Start();
            while (!Application.IsQuitting)
            {
                string line;
                if (!Commands.TryTake(out line, (int)(PlayerLoop.FrameTime * 1000)))
                {
                    Run(1);
                    continue;
                }
                if (line == null || !Execute(line.Trim()))
                    break;
            }
        }
        return 0;
    }

    private static readonly System.Collections.Concurrent.BlockingCollection<string> Commands =
        new System.Collections.Concurrent.BlockingCollection<string>();

    private static void ReadCommands(System.IO.TextReader reader)
    {
        string line;
        while ((line = reader.ReadLine()) != null)
            Commands.Add(line);
        Commands.Add(null);
    }

    private static void Run(int frames)
    {
        for (int i = 0; i < frames && !Application.IsQuitting; i++)
        {
            PlayerLoop.RunFrame();
            SetDeviceClock();
        }
    }

    // The device's clock (DateTime.Now, which the game's own countdowns read) moves with the game's time, as the server's clock
    // does: the start runs itself again with the device clock's stand-in (stubs/DeviceClock) preloaded, and keeps in a shared
    // 8-byte file how far the game's time is ahead of the real time (by the monotonic clock, which the stand-in leaves alone).
    private static readonly System.Diagnostics.Stopwatch RealTime = System.Diagnostics.Stopwatch.StartNew();
    private static System.IO.MemoryMappedFiles.MemoryMappedViewAccessor _deviceClock;

    private static int OnDeviceClock(string shim, string[] args)
    {
        var start = new System.Diagnostics.ProcessStartInfo(Environment.ProcessPath);
        if (System.IO.Path.GetFileNameWithoutExtension(Environment.ProcessPath) == "dotnet")
            start.ArgumentList.Add(typeof(Program).Assembly.Location);
        foreach (string arg in args)
            start.ArgumentList.Add(arg);
        string clock = System.IO.Path.GetFullPath("device-clock");
        System.IO.File.WriteAllBytes(clock, new byte[8]);
        start.Environment["LD_PRELOAD"] = shim;
        start.Environment["DEVICE_CLOCK"] = clock;
        using (var device = System.Diagnostics.Process.Start(start))
        {
            device.WaitForExit();
            return device.ExitCode;
        }
    }

    private static void SetDeviceClock()
    {
        if (_deviceClock != null)
            _deviceClock.Write(0, (long)((Time.realtimeSinceStartup - RealTime.Elapsed.TotalSeconds) * 1e9));
    }

    public static bool Execute(string line)
    {
        string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "quit":
                return false;
            case "wait":
                Run((int)Math.Ceiling(float.Parse(words.Length > 1 ? words[1] : "1", System.Globalization.CultureInfo.InvariantCulture) / PlayerLoop.FrameTime));
                break;
            case "pause":
                PlayerLoop.Background(float.Parse(words.Length > 1 ? words[1] : "1", System.Globalization.CultureInfo.InvariantCulture));
                Run(1);
                break;
            case "back":
                Input.PressKey(KeyCode.Escape);
                Run(1);
                break;
            case "show":
                foreach (var shown in Show())
                    Console.WriteLine(shown);
                break;
            case "click":
                if (words.Length < 2) goto default;
                Click(Find(line.Substring(6).Trim()));
                Run(1);
                break;
            case "type":
                if (words.Length < 2) goto default;
                Type(Find(words[1]), words.Length > 2 ? words[2] : string.Empty);
                Run(1);
                break;
            // drag PATH DX DY: the finger goes down on the object and moves DX, DY pixels, 5 a frame, then lifts; hold PATH SECONDS: it stays down SECONDS.
            case "drag":
            case "hold":
                string[] args = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                int k = words[0] == "drag" ? 2 : 1;
                if (args.Length < k + 2) goto default;
                float[] n = args.Skip(args.Length - k).Select(a => float.Parse(a, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                Vector2 move = k == 2 ? new Vector2(n[0], n[1]) : Vector2.zero;
                int frames = Math.Max(1, (int)Math.Ceiling(k == 2 ? move.magnitude / 5 : n[0] / PlayerLoop.FrameTime));
                Press(Find(string.Join(" ", args, 1, args.Length - 1 - k)), frames, move / frames);
                Run(1);
                break;
            // A quick flick (touches only, over 3 frames) from the middle of the screen's lower fifth, by DX, DY pixels.
            case "swipe":
                string[] by = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (by.Length < 3) goto default;
                Vector2 flick = new Vector2(float.Parse(by[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(by[2], System.Globalization.CultureInfo.InvariantCulture));
                Vector2 from = new Vector2(Screen.width / 2, Screen.height / 5);
                for (int i = 0; i <= 3; i++)
                {
                    Input.AddTouch(new Touch { position = from + flick * i / 3, deltaPosition = i == 0 ? Vector2.zero : flick / 3, deltaTime = PlayerLoop.FrameTime, phase = i == 0 ? TouchPhase.Began : i == 3 ? TouchPhase.Ended : TouchPhase.Moved });
                    Run(1);
                }
                Run(1);
                break;
            default:
                Console.WriteLine("commands: click PATH | type PATH TEXT | drag PATH DX DY | hold PATH SECONDS | swipe DX DY | back | wait SECONDS | pause SECONDS | show | quit");
                break;
        }
        return true;
    }

    // A path part NAME#N is the Nth (from 0) of the children so named. The walk makes no blank children under a placeholder.
    private static GameObject Find(string path)
    {
        Transform found = null;
        foreach (string part in path.Split('/'))
        {
            int hash = part.LastIndexOf('#');
            var siblings = found == null ? Roots().Select(root => root.transform) : found.Cast<Transform>();
            found = siblings.Where(t => t.name == (hash < 0 ? part : part.Substring(0, hash))).Skip(hash < 0 ? 0 : int.Parse(part.Substring(hash + 1))).FirstOrDefault();
            if (found == null) break;
        }
        if (found == null) Console.WriteLine("no object " + path);
        return found == null ? null : found.gameObject;
    }

    // The object the guide's finger points at, while it shows (`show` marks it).
    private static Transform Finger()
    {
        GuideFinger finger = UIGuide.Instance == null ? null : UIGuide.Instance.GetComponentInChildren<GuideFinger>(true);
        return finger != null && !finger.hidden && finger.target != null ? finger.target.transform : null;
    }

    private static IEnumerable<GameObject> Roots()
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject);
    }

    // While the game holds input off, GameCanvas's full-screen _disableAll takes every tap; only the guide (UI_Guide) draws above it.
    public static bool InputOff(GameObject go)
    {
        return Global.canvas != null && !GameStateMgr.Instance.InputEnabled && !(UIGuide.Instance != null && go.transform.IsChildOf(UIGuide.Instance.transform));
    }

    private static bool Reaches(GameObject go)
    {
        if (go == null || !InputOff(go)) return go != null;
        string path = Named(go.transform);
        for (Transform t = go.transform.parent; t != null; t = t.parent) path = Named(t) + "/" + path;
        Console.WriteLine("input off " + path);
        return false;
    }

    public static void Click(GameObject go)
    {
        if (!Reaches(go)) return;
        // A tap on an object with a collider: the finger goes down over it for the next frame.
        var collider = go.GetComponents<Collider>().FirstOrDefault();
        Physics.PointAt(collider);
        if (collider != null) Input.PressMouse(0, Input.mousePosition);
        var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, clickCount = 1 };
        ExecuteEvents.Execute(go, data, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(go, data, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.Execute(go, data, ExecuteEvents.pointerClickHandler);
    }

    // A finger down on the object for some frames, moving by step each frame, as Unity's input module (pointer events) and Input report it.
    private static void Press(GameObject go, int frames, Vector2 step)
    {
        if (!Reaches(go)) return;
        bool drag = step != Vector2.zero;
        Physics.PointAt(go.GetComponents<Collider>().FirstOrDefault());
        Vector2 at = ScreenPoint(go) ?? (Vector2)Input.mousePosition;
        Input.PressMouse(0, at, frames);
        var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, pointerPress = go, clickCount = 1, position = at, pressPosition = at };
        ExecuteEvents.Execute(go, data, ExecuteEvents.pointerDownHandler);
        if (drag)
        {
            data.eligibleForClick = false;
            data.pointerDrag = go;
            ExecuteEvents.Execute(go, data, ExecuteEvents.initializePotentialDrag);
            ExecuteEvents.Execute(go, data, ExecuteEvents.beginDragHandler);
            data.dragging = true;
        }
        for (int i = 0; i < frames; i++)
        {
            data.delta = step;
            data.position += step;
            Input.AddTouch(new Touch { position = data.position, deltaPosition = step, deltaTime = PlayerLoop.FrameTime, phase = i == 0 ? TouchPhase.Began : i == frames - 1 ? TouchPhase.Ended : drag ? TouchPhase.Moved : TouchPhase.Stationary });
            if (drag) ExecuteEvents.Execute(go, data, ExecuteEvents.dragHandler);
            Run(1);
        }
        ExecuteEvents.Execute(go, data, ExecuteEvents.pointerUpHandler);
        if (drag) ExecuteEvents.Execute(go, data, ExecuteEvents.endDragHandler);
        else ExecuteEvents.Execute(go, data, ExecuteEvents.pointerClickHandler);
    }

    // Where an object on a screen-space canvas is on the screen: its place in its root canvas's rect, which covers the screen.
    private static Vector2? ScreenPoint(GameObject go)
    {
        Canvas canvas = go.GetComponentInParent<Canvas>();
        if (canvas == null || canvas.rootCanvas.renderMode == RenderMode.WorldSpace) return null;
        var root = (RectTransform)canvas.rootCanvas.transform;
        Rect r = root.rect;
        Vector3 p = root.InverseTransformPoint(go.transform.position);
        return new Vector2((p.x - r.x) / r.width * Screen.width, (p.y - r.y) / r.height * Screen.height);
    }

    private static void Type(GameObject go, string text)
    {
        var field = go == null ? null : go.GetComponent<InputField>();
        if (field == null) return;
        field.ActivateInputField();
        field.text = text;
        field.DeactivateInputField();
    }

    private static IEnumerable<string> Show()
    {
        foreach (GameObject root in Roots().ToList())
            foreach (var line in Show(root.transform, Named(root.transform)))
                yield return line;
    }

    // A child (or root) after others of its name is NAME#N, as click takes it.
    private static string Named(Transform t)
    {
        var siblings = t.parent == null ? Roots().Select(root => root.transform) : t.parent.Cast<Transform>();
        int same = siblings.TakeWhile(s => s != t).Count(s => s.name == t.name);
        return same > 0 ? t.name + "#" + same : t.name;
    }

    private static IEnumerable<string> Show(Transform t, string path)
    {
        if (!t.gameObject.activeInHierarchy) yield break;
        var text = t.GetComponent<Text>();
        string shown = text != null && !string.IsNullOrEmpty(text.text) ? path + "  \"" + text.text.Replace("\n", " ") + "\"" : path;
        yield return t == Finger() ? shown + "  <- finger" : shown;
        for (int i = 0; i < t.childCount; i++)
            foreach (var line in Show(t.GetChild(i), path + "/" + Named(t.GetChild(i))))
                yield return line;
    }
}
