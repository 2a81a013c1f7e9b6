/*
 * Runs the game headless from a command script. Main registers the three scenes, loads the first,
 * and then feeds each line of standard input to Run. Run dispatches on the first word: wait, tap,
 * call, show, net or quit. After every line, including failed ones, Main prints the scene name if
 * the loaded level changed. Input ends at end of file or on quit, and player prefs are saved
 * before the process returns.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host: plays the engine's part for the game's scripts. It registers the scenes, opens the first
/// one (or the one named on the command line), and reads commands from standard input, one a line.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Register();
        Engine.LoadScene(args.Length > 0 ? args[0] : "Loading");
        // Starts at -1 so the first Announce prints the opening scene.
        int scene = -1;
        void Announce()
        {
            if (scene == Engine.loadedLevel) return;
            scene = Engine.loadedLevel;
            Console.WriteLine("Scene " + Engine.SceneName(scene));
        }
        Announce();
        string line;
        // The loop stops when ReadLine returns null at end of input, or after a quit command sets
        // quitRequested.
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            try { Run(line.Trim()); }
            catch (Exception e) { Console.WriteLine("Error: " + (e is TargetInvocationException ? e.InnerException : e).Message); }
            Announce();
        }
        PlayerPrefs.Save();
        return 0;
    }

    /// <summary>The build's scene list: Loading 0, HomeScene 1, GameScene 2.</summary>
    public static void Register()
    {
        Engine.RegisterScene("Loading", LoadingScene.Build);
        Engine.RegisterScene("HomeScene", HomeSceneBuilder.Build);
        Engine.RegisterScene("GameScene", GameSceneBuilder.Build);
    }

    public static void Run(string line)
    {
        // Repeated spaces are dropped: "tap  240 96" gives the three words tap, 240 and 96.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        switch (words[0])
        {
            case "wait":
                // Parsing uses the invariant culture, so "0.5" reads the same whatever the
                // machine's locale.
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "tap":
                Engine.Tap(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "call":
                // Everything after the method name becomes one argument: "call Shop
                // GameObject.SetActive true" passes "true", which Convert turns into a bool.
                Call(words[1], words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
                break;
            case "show":
                Show(words.Length > 1 ? words[1] : null);
                break;
            case "net":
                // Any word other than "on" turns the network off.
                Engine.internetReachable = words[1] == "on";
                break;
            case "quit":
                Engine.quitRequested = true;
                break;
            default:
                Console.WriteLine("Unknown command: " + words[0]);
                break;
        }
    }

    /// <summary>What a UI button's On Click does: a public method of a component on the named active object.</summary>
    public static void Call(string objectName, string target, string arg)
    {
        string[] parts = target.Split('.');
        // The fallback search through inactive objects runs only for GameObject methods, so a
        // panel can be opened by name; component calls need an active object.
        GameObject go = GameObject.Find(objectName) ?? (parts[0] == "GameObject" ? Engine.Roots().Select(r => Inside(r.transform, objectName)).FirstOrDefault(g => g != null) : null)
            ?? throw new ArgumentException("No active object named " + objectName);
        // A component is matched by its simple type name, and the first match on the object wins.
        object receiver = parts[0] == "GameObject" ? go : go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == parts[0])
            ?? throw new ArgumentException(objectName + " has no " + parts[0]);
        // Methods are matched by name and parameter count only, so among overloads with the same
        // count the first one GetMethods returns is used.
        MethodInfo method = receiver.GetType().GetMethods().FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length == (arg == null ? 0 : 1))
            ?? throw new ArgumentException(parts[0] + " has no method " + parts[1]);
        object[] values = arg == null ? new object[0] : new[] { Convert(arg, method.GetParameters()[0].ParameterType) };
        method.Invoke(receiver, values);
    }

    /// <summary>An object under t by name, active or not, as a panel a button's On Click opens.</summary>
    static GameObject Inside(Transform t, string name)
    {
        for (int i = 0; i < t.childCount; i++)
            if ((t.GetChild(i).name == name ? t.GetChild(i).gameObject : Inside(t.GetChild(i), name)) is GameObject go) return go;
        return null;
    }

    /// <summary>
    /// Only int, float, bool and GameObject are converted; any other parameter type gets the raw
    /// string. bool.Parse accepts "true" or "false" in any case.
    /// </summary>
    static object Convert(string arg, Type type)
    {
        if (type == typeof(int)) return int.Parse(arg, CultureInfo.InvariantCulture);
        if (type == typeof(float)) return float.Parse(arg, CultureInfo.InvariantCulture);
        if (type == typeof(bool)) return bool.Parse(arg);
        if (type == typeof(GameObject)) return GameObject.Find(arg) ?? throw new ArgumentException("No active object named " + arg);
        return arg;
    }

    /// <summary>The active objects under the named one (every root by default), with what their UI shows.</summary>
    public static void Show(string objectName)
    {
        if (objectName == null)
            foreach (GameObject root in Engine.Roots()) Show(root.transform, 0);
        else
            Show((GameObject.Find(objectName) ?? throw new ArgumentException("No active object named " + objectName)).transform, 0);
    }

    static void Show(Transform t, int depth)
    {
        // Each level of depth indents two spaces.
        string line = new string(' ', depth * 2) + t.name;
        if (t.GetComponent<Text>() is Text text) line += " text=\"" + text.text + "\"";
        // Fill is printed with at most two decimals, so 0.5 prints as 0.5 and 1 as 1.
        if (t.GetComponent<Image>() is Image image) line += " sprite=" + (image.sprite != null ? image.sprite.name : "none") + " fill=" + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture);
        if (t.GetComponent<Button>() is Button button) line += " interactable=" + button.interactable;
        if (t.GetComponent<Slider>() is Slider slider) line += " value=" + slider.value.ToString("0.##", CultureInfo.InvariantCulture);
        if (t.GetComponent<SpriteRenderer>() != null) line += " at " + t.position;
        Console.WriteLine(line);
        for (int i = 0; i < t.childCount; i++)
            if (t.GetChild(i).gameObject.activeSelf) Show(t.GetChild(i), depth + 1);
    }
}
