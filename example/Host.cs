using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the host's part on the engine stand-in. It loads MainMenu, then reads a command
/// a line from standard input until its end or "quit"; what happens is printed.
/// </summary>
public static class Host
{
    public static void Main()
    {
        Engine.RealTime = true;
        Start();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Run(line);
        }
    }

    /// <summary>Loads MainMenu into an empty scene.</summary>
    public static void Start()
    {
        Engine.BuildScene = Scenes.Build;
        Engine.Start("MainMenu");
    }

    /// <summary>Runs one command; see the README for the list.</summary>
    public static void Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        try
        {
            switch (words[0])
            {
                case "click":
                    Click(Find(words[1]), words[2], words.ElementAtOrDefault(3));
                    Engine.Frame();
                    break;
                case "toggle":
                    var toggle = Find(words[1]).GetComponent<Toggle>();
                    toggle.isOn = !toggle.isOn;
                    Scenes.Toggles[toggle]();
                    Engine.Frame();
                    break;
                case "tap":
                    Engine.PressMouse(Find(words[1]).transform.position);
                    Engine.Frame();
                    Engine.Frames(words.Length > 2 ? Number(words[2]) : 0.1f);
                    Engine.ReleaseMouse();
                    Engine.Frames(2 / 60f);
                    break;
                case "key":
                    var key = Enum.Parse<KeyCode>(words[1]);
                    Engine.PressKey(key);
                    Engine.Frames(0.05f);
                    Engine.Frame();
                    break;
                case "hit":
                    Hit(Find(words[1]));
                    Engine.Frame();
                    break;
                case "wait":
                    Engine.Frames(Number(words[1]));
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Engine.Log("unknown command " + words[0]);
                    break;
            }
        }
        catch (Exception ex)
        {
            Engine.Log("cannot " + line + ": " + ex.Message);
        }
    }

    /// <summary>The named object of the scene, an active one first.</summary>
    private static GameObject Find(string name)
    {
        return Engine.Objects.Where(o => o.name == name).OrderBy(o => !o.activeInHierarchy).FirstOrDefault()
            ?? throw new ArgumentException("no object " + name);
    }

    private static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>Calls the public method on the object's scripts, as a UI button or event trigger does.</summary>
    private static void Click(GameObject target, string methodName, string argument)
    {
        foreach (var script in target.GetComponents<MonoBehaviour>())
        {
            var method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public);
            if (method == null)
                continue;
            var arguments = method.GetParameters().Select(p => argument == null ? p.DefaultValue
                : p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, argument)
                : Convert.ChangeType(argument, p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            return;
        }
        throw new ArgumentException("no method " + methodName + " on " + target.name);
    }

    /// <summary>
    /// The newest free coin collides with the target. The coin waiting at the launcher is not free
    /// until it is fired.
    /// </summary>
    private static void Hit(GameObject target)
    {
        var coin = Engine.Objects.LastOrDefault(o => o.name == "Coin(Clone)"
            && (o.GetComponent<Rigidbody2D>().velocity.x != 0 || Math.Abs(o.transform.position.x - 2.225f) > 0.001f || Math.Abs(o.transform.position.y - 1.977f) > 0.001f))
            ?? throw new InvalidOperationException("no free coin");
        Engine.Collide(target, coin);
    }

    /// <summary>Prints the scene, its active top-level objects with their active children, and each active Text.</summary>
    private static void Show()
    {
        Engine.Log("scene " + Engine.SceneName);
        foreach (var gameObject in Engine.Objects.Where(o => o.transform.parent == null && o.activeSelf))
        {
            var children = Engine.Objects.Where(o => o.transform.parent == gameObject.transform && o.activeSelf)
                .Select(o => o.name + (o.transform is RectTransform rect ? " " + rect.sizeDelta.x.ToString("0", CultureInfo.InvariantCulture) + " wide" : ""));
            Engine.Log("  " + gameObject.name + " " + gameObject.transform.position + " [" + string.Join(", ", children) + "]");
        }
        foreach (var text in Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Text>()).Where(t => t != null))
        {
            Engine.Log("  text " + text.gameObject.name + ": " + text.text);
        }
    }
}
