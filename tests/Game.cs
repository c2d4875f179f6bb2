using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One run of the start: saved values first, then typed commands, with what it prints kept.
public class Game
{
    public readonly List<string> Printed = new List<string>();

    public Game(params string[] prefs)
    {
        Host.Start();
        Random.InitState(0);
        Debug.output = Printed.Add;
        foreach (string pref in prefs) Host.Execute("pref " + pref);
        Host.Execute("show");
    }

    public Game Do(params string[] commands)
    {
        foreach (string c in commands) Host.Execute(c);
        return this;
    }

    public Game Script(string file) => Do(File.ReadAllLines(Path.Combine(System.AppContext.BaseDirectory, file)));

    public static SlimeRoad_Controller Controller => SlimeRoad_Controller.Instance;
    public static SlimeRoad_Ball Ball => SlimeRoad_Ball.Instance;

    public static bool IsOpen(string name) => GameObject.Find(name) != null;

    public static T[] All<T>() where T : Component => Object.FindObjectsOfType<T>();

    public static UILabel Label(string name) => All<UILabel>().FirstOrDefault(l => l.gameObject.name == name);

    public bool Said(string line) => Printed.Contains(line);

    // Steers by a drag of `by` of the screen's width, from its middle.
    public Game Drag(float by) => Do("touch 0.5", "wait 0.05", "touch " + (0.5f + by).ToString(System.Globalization.CultureInfo.InvariantCulture), "wait 0.05", "release", "wait 0.02");
}
