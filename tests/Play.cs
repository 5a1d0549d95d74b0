using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example host on a fresh state (PlayerPrefs cleared, signed out, MainMenu loaded) and
/// drives it with the example's own commands; what the stand-ins print is kept in Log.
/// </summary>
public static class Play
{
    public static List<string> Log = new List<string>();

    public static void Start(params string[] commands)
    {
        PlayerPrefs.DeleteAll();
        Social.Active = null;
        GameHelper.SelectedModeType = ModeType.Normal;
        Log = new List<string>();
        Engine.Log = Log.Add;
        Host.Start();
        Run(commands);
    }

    public static void Run(params string[] commands)
    {
        foreach (var command in commands)
            Host.Run(command);
    }

    public static GameObject Find(string name) => Engine.Objects.First(o => o.name == name);
    public static T Get<T>(string name) where T : class => Find(name).GetComponent<T>();
    public static string Text(string name) => Get<Text>(name).text;
    public static bool Active(string name) => Find(name).activeInHierarchy;
    public static GameObject Child(string parent, string name) => Engine.Objects.First(o => o.name == name && o.transform.parent == Find(parent).transform);
    public static int Count(string line) => Log.Count(l => l == line);
    public static int Coins() => Engine.Objects.Count(o => o.name == "Coin(Clone)");
    public static int Column(int number) => Get<CoinColumnBehaviour>("CoinColumn" + number).GetCurrentCount();

    /// <summary>Fires the waiting coin and waits for the next one.</summary>
    public static void Fire(int times = 1)
    {
        for (int i = 0; i < times; i++)
            Run("tap RedButton", "wait 0.6");
    }
}
