/*
 * Runs the game from text commands. Start resets the engine and registers GameScene.Build under
 * the scene name. Execute handles pref lines before loading; the first other command loads the
 * scene and runs one frame, and after that wait, touch, release, send or show is carried out. Send
 * calls script methods by name through reflection, and Show gathers controller, currency, saved,
 * window, shop and label state into one text.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Does the engine's part for the game: loads the scene, runs frames and takes the typed commands.
/// </summary>
public static class Host
{
    /// <summary>
    /// False until the first command that is not a pref, blank or comment line; that command loads
    /// the scene.
    /// </summary>
    static bool loaded;

    public static void Start()
    {
        Engine.Reset();
        SceneManager.Register(GameScene.Name, GameScene.Build);
        loaded = false;
    }

    // Saved values come first, as a phone holds them before the game starts; anything else starts it.
    public static void Execute(string line)
    {
        // Runs of spaces count as one separator, and blank or #-prefixed lines return before any
        // loading happens.
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        // Only a three-word pref is stored; one with any other word count falls through, loads the
        // scene and ends as an unknown command.
        if (w[0] == "pref" && w.Length == 3)
        {
            PlayerPrefs.SetInt(w[1], int.Parse(w[2], CultureInfo.InvariantCulture));
            return;
        }
        if (!loaded)
        {
            loaded = true;
            SceneManager.LoadScene(GameScene.Name);
            // The first frame starts the level before the player can touch anything.
            Engine.Frame();
        }
        switch (w[0])
        {
            case "wait" when w.Length == 2:
                Engine.Run(float.Parse(w[1], CultureInfo.InvariantCulture));
                break;
            case "touch" when w.Length == 2:
                Input.touches = new Touch[1];
                // The x position is the given fraction of the screen width, so "touch 0.25" on a
                // 1000-wide screen gives 250. y is 0, and the touch entry itself is a default
                // Touch.
                Input.mousePosition = new Vector3(float.Parse(w[1], CultureInfo.InvariantCulture) * Screen.width, 0, 0);
                break;
            case "release":
                // Release empties the touches but leaves the mouse position where the last touch
                // put it.
                Input.touches = new Touch[0];
                break;
            // Any words after the method name become its arguments.
            case "send" when w.Length >= 3:
                Send(w[1], w[2], w.Skip(3).ToArray());
                break;
            case "show":
                Debug.Log(Show());
                break;
            default:
                Debug.Log("unknown command: " + line.Trim());
                break;
        }
    }

    // As Unity's SendMessage: every script on the object with that method, private ones included.
    static void Send(string objectName, string method, string[] args)
    {
        // Find sees only active objects, so a hidden window cannot receive a send.
        GameObject go = GameObject.Find(objectName);
        if (go == null)
        {
            Debug.Log("no active object " + objectName);
            return;
        }
        bool found = false;
        foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
        {
            // Takes the first method with that name, in reflection order, whose required parameter
            // count is at most the number of arguments and whose total parameter count is at least
            // that number; on each script only that match runs.
            MethodInfo m = script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Count(p => !p.IsOptional) <= args.Length && x.GetParameters().Length >= args.Length);
            if (m == null) continue;
            found = true;
            ParameterInfo[] ps = m.GetParameters();
            // Missing trailing arguments take the parameter's default value. Conversion happens
            // here, outside the try, so an argument that fails to convert throws out of Execute.
            object[] values = ps.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            try { m.Invoke(script, values); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message); }
        }
        if (!found) Debug.Log("no method " + method + " on " + objectName);
    }

    /// <summary>
    /// Enums are parsed by member name; other types convert with invariant culture, so 1.5 reads
    /// the same under any locale.
    /// </summary>
    static object Convert(string arg, Type type) =>
        type.IsEnum ? Enum.Parse(type, arg) : System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);

    public static string Show()
    {
        SlimeRoad_Controller c = SlimeRoad_Controller.Instance;
        // With no controller the first line says so, but the currency, saved values and the rest
        // are still appended.
        string text = c == null ? "no level loaded"
            : $"state {c.state}  score {c.currentScore}/{c.scoreToEndLevel}  level {c.currentLevel}  progress {c.progressBar.fillAmount:0.00}  result {c.result}/{c.totalResult}";
        if (RewardedVideoController.Instance != null)
            text += $"\ncoins {RewardedVideoController.Instance.coins}  crystals {Pet.CustomCurrencyData.Instance.customCurrency}";
        text += $"\nsaved: ball model {PlayerPrefs.GetInt("SlimeRoad_Ball_LastModel", 0)}  road {PlayerPrefs.GetInt("SlimeRoad_ColorSettings_CurrentRoad", 0)}  knife {PlayerPrefs.GetInt("PlayerKnife", 0)}  music muted {PlayerPrefs.GetInt("MusicIsMuted", 0)}";
        // A window counts as open when Find returns it, which means it and its parents are active.
        text += "\nopen: " + string.Join(", ", GameScene.Windows.Where(n => GameObject.Find(n) != null));
        foreach (SlimeRoad_SelectItem item in UnityEngine.Object.FindObjectsOfType<SlimeRoad_SelectItem>())
            text += $"\n  {item.gameObject.name}: {(item.spriteBall.color == item.colorLocked ? "locked" : "open")}";
        foreach (HG_SelectItem item in UnityEngine.Object.FindObjectsOfType<HG_SelectItem>())
            text += $"\n  {item.gameObject.name}: {(item.spriteBall.color == item.colorLocked ? "locked" : "open")}";
        // Labels with empty text are left out.
        foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>().Where(l => l.text.Length > 0))
            text += $"\n  {label.gameObject.name}: {label.text}";
        return text;
    }
}
