// The start: a console host doing the Unity player's part. It registers the scenes and prefabs (Scenes.cs,
// InGameScene.cs), loads 00.GameManagers and reads commands, one a line, from standard input.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        Scenes.Register();
        Host.LoadScene("00.GameManagers");
        Host.Frame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Execute(line)) break;
        }
    }

    /// <summary>Runs one command; false on quit.</summary>
    public static bool Execute(string line)
    {
        string[] args = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (args.Length == 0 || args[0].StartsWith("#")) return true;
        Console.WriteLine("> " + line.Trim());
        string cmd = args[0];
        if (cmd == "quit") return false;
        if (cmd == "wait") { Host.Run(float.Parse(args[1], CultureInfo.InvariantCulture)); return true; }
        if (cmd == "scene") { Host.LoadScene(args[1]); Host.Frame(); return true; }
        if (args.Length < 2) { Console.WriteLine("? " + line); return true; }
        // PATH may hold spaces ("Scroll View"): it runs to the end of the line, or up to DX DY for drag.
        string path = string.Join(" ", args, 1, args.Length - (cmd == "drag" ? 3 : 1));
        GameObject go = Host.Find(path);
        if (go == null) { Console.WriteLine("no object at " + path); return true; }
        bool taken = true;
        switch (cmd)
        {
            case "click": taken = UICamera.Click(go); break;
            case "press": taken = UICamera.Press(go, true); break;
            case "release": taken = UICamera.Press(go, false); break;
            case "drag":
                taken = UICamera.Drag(go, new Vector2(float.Parse(args[args.Length - 2], CultureInfo.InvariantCulture), float.Parse(args[args.Length - 1], CultureInfo.InvariantCulture)));
                break;
            case "show": Show(go.transform, 0); return true;
            default: Console.WriteLine("? " + line); return true;
        }
        if (!taken) Console.WriteLine("(" + path + " takes no input now)");
        Host.Frame();
        return true;
    }

    /// <summary>The active objects under t with their label texts and sprite names.</summary>
    private static void Show(Transform t, int depth)
    {
        if (!t.gameObject.activeInHierarchy) return;
        StringBuilder sb = new StringBuilder(new string(' ', depth * 2)).Append(t.name);
        UILabel label = t.GetComponent<UILabel>();
        if (label != null) sb.Append("  \"").Append(label.text).Append('"');
        UISprite sprite = t.GetComponent<UISprite>();
        if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName)) sb.Append("  [").Append(sprite.spriteName).Append(']');
        if (sprite != null && sprite.color != Color.white) sb.Append(" (").Append(sprite.color.a < 1 ? "dim" : "grey").Append(')');
        Console.WriteLine(sb.ToString());
        foreach (Transform child in t) Show(child, depth + 1);
    }
}
