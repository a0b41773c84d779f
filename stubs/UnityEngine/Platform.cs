// Stand-in for the engine's platform services (UnityEngine): stored preferences in a file, the
// application (open a link, quit), the frame time and keyboard input that the host presses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Values live in the file that PLAYERPREFS_FILE names (default playerprefs.txt in the working
    /// folder); they load at first use, and Save writes them.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;

        static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt";

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, int>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string[] pair in File.ReadAllLines(FilePath).Select(l => l.Split('=')).Where(p => p.Length == 2))
                        {
                            values[pair[0]] = int.Parse(pair[1]);
                        }
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value) { Values[key] = value; }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
        }

        /// <summary>Drops the values in memory, so the next use reads the file again.</summary>
        internal static void Forget() { values = null; }
    }

    public static class Application
    {
        public static int targetFrameRate;

        public static event Action quitting;

        public static void OpenURL(string url)
        {
            Console.WriteLine("open URL " + url);
        }

        /// <summary>Saves the preferences and tells the host to end.</summary>
        public static void Quit()
        {
            Console.WriteLine("quit");
            PlayerPrefs.Save();
            quitting?.Invoke();
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        Space, Escape, LeftArrow, RightArrow, Z
    }

    /// <summary>A pressed key reads as down for one frame and is held until released; a released key reads as up for one frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        internal static void Press(KeyCode key)
        {
            held.Add(key);
            down.Add(key);
        }

        internal static void Release(KeyCode key)
        {
            held.Remove(key);
            up.Add(key);
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }

        internal static void Reset()
        {
            held.Clear();
            EndFrame();
        }
    }
}
