// The host: plays Unity's part for Tower Breaker. Builds the Main scene, runs the frame loop and reads commands from
// standard input, one a line, each what a player can do (the finger lands as Unity's raycast would: see Pointer):
//   tap <objectName>                  a finger tap on the active object of that name
//   hold <objectName> <seconds>       the finger down on it, the game running that long, the finger up
//   type <inputFieldName> <text>      a tap on that input field, then the text typed into it
//   key <KeyCode>                     press a key for the next frame (key Escape)
//   wait <seconds>                    run the game for that long
//   show                              print the active panels and every visible text
//   quit
// Usage: dotnet run --project example [-- --fresh]   (save folder: $TOWERBREAKER_DATA or ./save; --fresh clears it)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        string dataPath = Path.GetFullPath(Environment.GetEnvironmentVariable("TOWERBREAKER_DATA") ?? "save");
        if (args.Contains("--fresh") && Directory.Exists(dataPath))
            Directory.Delete(dataPath, true);
        Directory.CreateDirectory(dataPath);

        Engine.Reset(dataPath);
        MainScene.Register();
        SceneManager.LoadScene("Main");
        Engine.Run(2f);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            try
            {
                GameObject target = words.Length > 1 ? FindActive(words[1]) : null;
                switch (words[0])
                {
                    case "tap": Landed(words[1], target, Pointer.Tap(target)); Engine.Step(); break;
                    case "hold": Landed(words[1], target, Pointer.Hold(target, float.Parse(words[2], CultureInfo.InvariantCulture))); Engine.Step(); break;
                    case "type":
                        if (target != null && target.GetComponent<InputField>() == null) Console.WriteLine("  " + words[1] + " is no input field");
                        else if (Landed(words[1], target, Pointer.Tap(target))) target.GetComponent<InputField>().text = string.Join(" ", words.Skip(2));
                        Engine.Step();
                        break;
                    case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); Engine.Step(); break;
                    case "wait": Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
                    case "show": Show(); break;
                    case "quit": Application.Quit(); break;
                    default: Console.WriteLine("  unknown command"); break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("  error: " + e.GetType().Name + ": " + e.Message + " " + (e.StackTrace ?? "").Split('\n')[0].Trim());
            }
            if (Engine.quitRequested) { Console.WriteLine("  the game quit (Application.Quit)"); return 0; }
        }
        Application.Quit();   // the end of the script closes the app: OnApplicationQuit saves
        return 0;
    }

    static GameObject FindActive(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>()
            .Select(t => t.gameObject).FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    // Says where the finger landed when it was not on the named object; true if it was.
    static bool Landed(string name, GameObject target, GameObject landed)
    {
        if ((object)landed == null) Console.WriteLine("  no active object " + name);   // (a landed object may be gone since)
        else if ((object)landed != target) Console.WriteLine("  " + name + " is covered by " + landed.name);
        return (object)landed != null && (object)landed == target;
    }

    // The active panels (children of the Canvas root) and every visible text, grouped under its top-level panel
    // (the Canvas child it sits in, or its own root object outside the Canvas).
    static void Show()
    {
        Transform canvas = UnityEngine.Object.FindObjectsOfType<Transform>()
            .FirstOrDefault(t => t.parent == null && t.name == MainScene.CanvasName);
        if (canvas != null)
        {
            List<string> panels = new List<string>();
            for (int i = 0; i < canvas.childCount; i++)
                if (canvas.GetChild(i).gameObject.activeSelf) panels.Add(canvas.GetChild(i).name);
            Console.WriteLine("  panels: " + string.Join(", ", panels));
            if (Time.timeScale != 1f) Console.WriteLine("  time scale: " + Time.timeScale.ToString(CultureInfo.InvariantCulture));
        }

        var texts = new List<KeyValuePair<Component, string>>();
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>()) texts.Add(new KeyValuePair<Component, string>(t, t.text));
        foreach (TMP_Text t in UnityEngine.Object.FindObjectsOfType<TMP_Text>()) texts.Add(new KeyValuePair<Component, string>(t, t.text));

        var visible = texts.Where(p => p.Key.gameObject.activeInHierarchy && ((Behaviour)p.Key).enabled && !string.IsNullOrEmpty(p.Value))
            .OrderBy(p => HierarchyKey(p.Key.transform), StringComparer.Ordinal);
        foreach (var group in visible.GroupBy(p => TopPanel(p.Key.transform)))
        {
            Console.WriteLine("  [" + group.Key + "]");
            foreach (var p in group)
                Console.WriteLine("    " + (p.Key.name == "Label" ? p.Key.transform.parent.name : p.Key.name) + ": " + p.Value.Replace("\n", " / "));
        }
    }

    static string TopPanel(Transform t)
    {
        while (t.parent != null && t.parent.parent != null) t = t.parent;
        return t.parent != null && t.parent.name == MainScene.CanvasName ? t.name : (t.parent ?? t).name;
    }

    // Sort key: sibling indices from the root down, so texts print in hierarchy order.
    static string HierarchyKey(Transform t)
    {
        var parts = new List<string>();
        for (; t != null; t = t.parent) parts.Insert(0, t.GetSiblingIndex().ToString("D4"));
        return string.Join("/", parts);
    }
}
