// The start: points the engine stand-in at Assets/, builds the objects of the first scene from
// Assets/Scenes/<scene>.prefab.json (what Unity's first scene holds), then runs frames and reads one
// command a line from standard input (see README "Start").
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Player
{
    public const string FirstScene = "Login";

    /// <summary>Configures the engine and builds the first scene's objects; returns their root.</summary>
    public static GameObject Start(string assetsDir, string persistentDir)
    {
        EngineHost.Configure(assetsDir, persistentDir);
        EngineHost.SetFirstSceneName(FirstScene);
        string scene = Path.Combine(assetsDir, "Scenes", FirstScene + ".prefab.json");
        return EngineHost.LoadPrefabJson(File.ReadAllText(scene));
    }

    public static GameObject FindPath(string path)
    {
        GameObject go = GameObject.Find(path);
        if (go != null) return go;
        foreach (GameObject root in EngineHost.Roots)
        {
            Transform t = root.transform.Find(path);
            if (t != null) return t.gameObject;
        }
        return null;
    }

    /// <summary>The open windows and pop-ups with the text of their visible labels.</summary>
    public static string Screen()
    {
        var sb = new StringBuilder();
        foreach (GameObject root in EngineHost.Roots)
            foreach (CWindow win in root.GetComponentsInChildren<CWindow>(false))
            {
                sb.Append('[').Append(Path(win.transform)).Append(']').AppendLine();
                foreach (UILabel label in win.GetComponentsInChildren<UILabel>(false))
                    if (!string.IsNullOrEmpty(label.text))
                        sb.Append("  ").Append(label.name).Append(": ").Append(label.text.Replace("\n", " / ")).AppendLine();
            }
        return sb.ToString();
    }

    static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

    /// <summary>Runs one command line; false when the program is to end.</summary>
    public static bool Command(string line, TextWriter output)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "click":
            case "type":
                GameObject go = words.Length > 1 ? FindPath(words[1]) : null;
                if (go == null) { output.WriteLine("no object " + (words.Length > 1 ? words[1] : "")); return true; }
                if (words[0] == "type")
                {
                    UIInput input = go.GetComponent<UIInput>();
                    if (input == null) { output.WriteLine("no input at " + words[1]); return true; }
                    input.value = words.Length > 2 ? words[2] : string.Empty;
                    input.Submit();
                }
                else UICamera.Notify(go, "OnClick", null);
                EngineHost.RunFrames(30);
                return true;
            case "key":
                EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words.Length > 1 ? words[1] : "None", true));
                EngineHost.RunFrames(30);
                return true;
            case "wait":
                EngineHost.RunFrames(words.Length > 1 ? int.Parse(words[1]) : 30);
                return true;
            case "screen":
                output.Write(Screen());
                return true;
            case "quit":
                EngineHost.Quit();
                return false;
            default:
                output.WriteLine("commands: click PATH | type PATH TEXT | key NAME | wait N | screen | quit");
                return true;
        }
    }

    public static int Main(string[] args)
    {
        string assets = args.Length > 0 ? args[0] : "Assets";
        string persistent = args.Length > 1 ? args[1] : System.IO.Path.Combine("Player", "persistent");
        EngineHost.PaceFrames = true;
        Start(assets, persistent);
        EngineHost.RunFrames(60);
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            if (!Command(line, Console.Out)) break;
        if (!EngineHost.QuitRequested) EngineHost.Quit();
        return 0;
    }
}
