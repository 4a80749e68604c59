// The start: does the engine player's part. Starts the stand-in server, points the game at it through its own
// setting, creates the first scene's object (StartScene) and runs frames, reading the player's commands from stdin.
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
        using (var server = GameServer.Server.Start())
        {
            GameSettings.Instance.SetCustomServerHost(server.Host);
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
            PlayerLoop.RunFrame();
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
            case "back":
                Input.PressKey(KeyCode.Escape);
                Run(1);
                break;
            case "show":
                foreach (var shown in Show())
                    Console.WriteLine(shown);
                break;
            case "click":
                Click(Find(line.Substring(6).Trim()));
                Run(1);
                break;
            case "type":
                Type(Find(words[1]), words.Length > 2 ? words[2] : string.Empty);
                Run(1);
                break;
            default:
                Console.WriteLine("commands: click PATH | type PATH TEXT | back | wait SECONDS | show | quit");
                break;
        }
        return true;
    }

    private static GameObject Find(string path)
    {
        var go = Roots().Select(root => root.name == path ? root.transform : (path.StartsWith(root.name + "/") ? root.transform.Find(path.Substring(root.name.Length + 1)) : null))
            .FirstOrDefault(t => t != null);
        if (go == null) Console.WriteLine("no object " + path);
        return go == null ? null : go.gameObject;
    }

    private static IEnumerable<GameObject> Roots()
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject);
    }

    public static void Click(GameObject go)
    {
        if (go == null) return;
        // A tap on an object with a collider: the finger goes down over it for the next frame.
        var collider = go.GetComponents<Collider>().FirstOrDefault();
        Physics.PointAt(collider);
        if (collider != null) Input.PressMouse(0, Input.mousePosition);
        var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, clickCount = 1 };
        ExecuteEvents.Execute(go, data, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(go, data, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.Execute(go, data, ExecuteEvents.pointerClickHandler);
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
        foreach (var root in Roots())
            foreach (var line in Show(root.transform, root.name))
                yield return line;
    }

    private static IEnumerable<string> Show(Transform t, string path)
    {
        if (!t.gameObject.activeInHierarchy) yield break;
        var text = t.GetComponent<Text>();
        yield return text != null && !string.IsNullOrEmpty(text.text) ? path + "  \"" + text.text.Replace("\n", " ") + "\"" : path;
        for (int i = 0; i < t.childCount; i++)
            foreach (var line in Show(t.GetChild(i), path + "/" + t.GetChild(i).name))
                yield return line;
    }
}
