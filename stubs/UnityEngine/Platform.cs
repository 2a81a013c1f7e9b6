// Stand-in for the Unity engine's platform services (UnityEngine.Time, Input, Screen, Application,
// PlayerPrefs, Resources, TextAsset): a fixed-step game clock, the host's mouse, a 480 x 800 screen
// unless the host says other, scenes by name, preferences kept in a plain text file in the working
// directory, and resources read from the Resources folder beside the program.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => 1f / Engine.FramesPerSecond;
    }

    public enum DeviceOrientation { Portrait, LandscapeLeft, LandscapeRight }

    public static class Input
    {
        public static Vector3 mousePosition => Engine.mousePosition;
        public static bool GetMouseButton(int button) => button == 0 && Engine.mouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.mouseDown;
        public static DeviceOrientation deviceOrientation = DeviceOrientation.Portrait;
    }

    public static class Screen
    {
        public static int width = 480;
        public static int height = 800;
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static int loadedLevel => Engine.loadedLevel;

        /// <summary>Loads at the end of the current frame, or at once between frames.</summary>
        public static void LoadLevel(string name) => Engine.RequestLoad(name);

        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            Engine.quitRequested = true;
        }

        public static NetworkReachability internetReachability =>
            Engine.internetReachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
    }

    /// <summary>Kept in memory, read from the file at first use and written back by Save.</summary>
    public static class PlayerPrefs
    {
        public static string path = "PlayerPrefs.prefs";
        static Dictionary<string, object> values;

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (!File.Exists(path)) return values;
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] parts = line.Split('\t', 3);
                    if (parts.Length < 3) continue;
                    if (parts[1] == "int" && int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) values[parts[0]] = i;
                    else if (parts[1] == "string") values[parts[0]] = parts[2];
                }
                return values;
            }
        }

        static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();

        public static void Save()
        {
            File.WriteAllLines(path, Values.Select(pair => pair.Key + "\t" + (pair.Value switch
            {
                int i => "int\t" + i.ToString(CultureInfo.InvariantCulture),
                _ => "string\t" + pair.Value,
            })));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
        public override string ToString() => text;
    }

    public static class Resources
    {
        /// <summary>The file under the program's Resources folder with that path and any extension, or null.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            if (systemTypeInstance != typeof(TextAsset) || !Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f).FirstOrDefault();
            if (file == null) return null;
            return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
        }
    }
}
