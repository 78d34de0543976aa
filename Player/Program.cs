// The start: points the engine stand-in at Assets/, puts the objects of the first scene
// (Assets/Scenes/<scene>.prefab.json: its root's children are the scene's root objects) into the scene, then runs
// frames and reads one command a line from standard input (see README "Start").
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Threading;
using UnityEngine;

public static class Player
{
    public const string FirstScene = "Login";

    /// <summary>The Assets folder: the given one, else the first "Assets" with the first scene in it from the
    /// working folder or the program's folder upwards.</summary>
    public static string FindAssets(string given = null)
    {
        if (given != null) return given;
        foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                if (File.Exists(System.IO.Path.Combine(d.FullName, "Assets", "Scenes", FirstScene + ".prefab.json")))
                    return System.IO.Path.Combine(d.FullName, "Assets");
        return "Assets";
    }

    /// <summary>Configures the engine and puts the first scene's root objects into the scene, in their order
    /// (Awake now, Start on the first frame).</summary>
    public static void Start(string assetsDir, string persistentDir)
    {
        EngineHost.Configure(assetsDir, persistentDir);
        EngineHost.SetFirstSceneName(FirstScene);
        string scene = System.IO.Path.Combine(assetsDir, "Scenes", FirstScene + ".prefab.json");
        using (JsonDocument d = JsonDocument.Parse(File.ReadAllText(scene)))
            foreach (JsonElement root in d.RootElement.GetProperty("children").EnumerateArray())
                EngineHost.LoadPrefabJson(root.GetRawText());
    }

    /// <summary>An active object by its path from a root, or by the end of its path ("LoginWindow/Login/GameStart").</summary>
    public static GameObject FindPath(string path)
    {
        GameObject go = GameObject.Find(path);
        if (go != null) return go;
        foreach (GameObject root in EngineHost.Roots)
            foreach (Transform t in root.GetComponentsInChildren<Transform>(false))
                if (Path(t).EndsWith("/" + path, StringComparison.Ordinal)
                    || path.Contains("#") && ("/" + NthPath(t)).EndsWith("/" + string.Join("/", Array.ConvertAll(path.Split('/'), s => s.Contains("#") ? s : s + "#1")), StringComparison.Ordinal))
                    return t.gameObject;
        return null;
    }

    /// <summary>The path with each name numbered among its active same-named siblings ("Grid#1/ServerSelectCell(Clone)#2"),
    /// for a PATH that picks the N-th of same-named objects with NAME#N.</summary>
    static string NthPath(Transform t)
    {
        int n = 1;
        for (int i = 0; t.parent != null && t.parent.GetChild(i) != t; ++i)
            if (t.parent.GetChild(i).name == t.name && t.parent.GetChild(i).gameObject.activeSelf) ++n;
        return (t.parent == null ? "" : NthPath(t.parent) + "/") + t.name + "#" + n;
    }

    /// <summary>The open windows and pop-ups with the text of their visible labels, their buttons, toggles and inputs.</summary>
    public static string Screen()
    {
        var sb = new StringBuilder();
        foreach (GameObject root in EngineHost.Roots)
            foreach (CWindow win in root.GetComponentsInChildren<CWindow>(false))
            {
                sb.Append('[').Append(Path(win.transform)).Append(']').AppendLine();
                foreach (UILabel label in win.GetComponentsInChildren<UILabel>(false))
                    if (!string.IsNullOrEmpty(label.text) && label.GetComponentInParent<CWindow>() == win)
                        sb.Append("  ").Append(Path(label.transform, win.transform)).Append(": ").Append(label.text.Replace("\n", " / ")).AppendLine();
                foreach (UIProgressBar bar in win.GetComponentsInChildren<UIProgressBar>(false))
                    if (bar.GetComponentInParent<CWindow>() == win)
                        sb.Append("  (bar) ").Append(Path(bar.transform, win.transform)).Append(": ").Append(bar.value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture)).AppendLine();
                foreach (MonoBehaviour c in win.GetComponentsInChildren<MonoBehaviour>(false))
                    if ((c is UIButton || c is UIToggle || c is UIInput) && c.GetComponentInParent<CWindow>() == win)
                        sb.Append("  (").Append(c is UIButton ? "button" : c is UIToggle ? "toggle " + ((UIToggle)c).value : "input")
                          .Append(") ").Append(Path(c.transform, win.transform)).AppendLine();
            }
        // The name cards over the field's units (CNameCard under the name card root): each one's name and bars.
        foreach (GameObject root in EngineHost.Roots)
            foreach (CNameCard card in root.GetComponentsInChildren<CNameCard>(false))
            {
                sb.Append("[NameCard] ").Append(card.m_NameLabel.text.Replace("\n", " / "));
                foreach (UIProgressBar bar in card.GetComponentsInChildren<UIProgressBar>(false))
                    sb.Append(" (bar) ").Append(bar.value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
                sb.AppendLine();
            }
        return sb.ToString();
    }

    static string Path(Transform t, Transform from = null)
        => t.parent == null || t.parent == from ? (t == from ? "" : t.name) : Path(t.parent, from) + "/" + t.name;

    /// <summary>Runs one command line; false when the program is to end.</summary>
    public static bool Command(string line, TextWriter output)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string rest = words.Length > 1 ? words[1].Trim() : "";
        try
        {
            switch (words[0])
            {
                case "click":
                case "type":
                    string path = words[0] == "type" ? rest.Split(' ')[0] : rest;
                    GameObject go = FindPath(path);
                    if (go == null) { output.WriteLine("no object " + path); return true; }
                    if (words[0] == "type")
                    {
                        UIInput input = go.GetComponent<UIInput>();
                        if (input == null) { output.WriteLine("no input at " + path); return true; }
                        input.value = rest.Length > path.Length ? rest.Substring(path.Length + 1) : string.Empty;
                        input.Submit();
                    }
                    else UICamera.Notify(go, "OnClick", null);
                    EngineHost.RunFrames(30);
                    return true;
                case "key":
                    EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                    EngineHost.RunFrames(30);
                    return true;
                case "touch":
                    // A tap on the field: the point X, Z of the ground as the main camera shows it, pressed for one frame.
                    string[] xz = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (xz.Length != 2) throw new FormatException("touch X Z");
                    if (Camera.main == null) { output.WriteLine("no camera"); return true; }
                    Vector3 at = Camera.main.WorldToScreenPoint(new Vector3(float.Parse(xz[0], System.Globalization.CultureInfo.InvariantCulture), 0f, float.Parse(xz[1], System.Globalization.CultureInfo.InvariantCulture)));
                    EngineHost.SetMouse(0, true, at);
                    EngineHost.RunFrames(1);
                    EngineHost.SetMouse(0, false, at);
                    EngineHost.RunFrames(30);
                    return true;
                case "drag":
                    // Presses an object (the field's joystick), drags it by DX, DY pixels, holds it N frames, then lets go.
                    string[] d = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (d.Length != 4) throw new FormatException("drag PATH DX DY N");
                    GameObject knob = FindPath(d[0]);
                    if (knob == null) { output.WriteLine("no object " + d[0]); return true; }
                    UICamera.Notify(knob, "OnPress", true);
                    UICamera.Notify(knob, "OnDrag", new Vector2(float.Parse(d[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(d[2], System.Globalization.CultureInfo.InvariantCulture)));
                    EngineHost.RunFrames(int.Parse(d[3]));
                    UICamera.Notify(knob, "OnPress", false);
                    EngineHost.RunFrames(30);
                    return true;
                case "wait":
                    EngineHost.RunFrames(rest.Length > 0 ? int.Parse(rest) : 30);
                    return true;
                case "screen":
                    output.Write(Screen());
                    return true;
                case "quit":
                    EngineHost.Quit();
                    return false;
            }
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is OverflowException)
        {
            output.WriteLine(e.Message);
            return true;
        }
        output.WriteLine("commands: click PATH | type PATH TEXT | key NAME | touch X Z | drag PATH DX DY N | wait N | screen | quit");
        return true;
    }

    /// <summary>Player [assets folder] [persistent folder]: runs frames (30 a second) until quit; the input lines
    /// are read beside them and run in turn between frames.</summary>
    public static int Main(string[] args)
    {
        string assets = FindAssets(args.Length > 0 ? args[0] : null);
        string persistent = args.Length > 1 ? args[1] : System.IO.Path.Combine(AppContext.BaseDirectory, "persistent");
        EngineHost.PaceFrames = true;
        Start(assets, persistent);

        var lines = new ConcurrentQueue<string>();
        bool end = false;
        var reader = new Thread(() =>
        {
            string l;
            while ((l = Console.ReadLine()) != null) lines.Enqueue(l);
            end = true;
        }) { IsBackground = true };
        reader.Start();

        while (!EngineHost.QuitRequested)
        {
            if (lines.TryDequeue(out string line))
            {
                if (!Command(line, Console.Out)) break;
            }
            else if (end) break;
            else EngineHost.Frame();
        }
        if (!EngineHost.QuitRequested) EngineHost.Quit();
        return 0;
    }
}
