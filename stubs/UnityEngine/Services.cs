// A plain stand-in for Unity's engine: logging, random numbers, keys, the data folder and
// PlayerPrefs, with only the members that the game and host/ call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Random
    {
        private static readonly System.Random s_Random = new System.Random();

        /// <summary>
        /// The upper bound is left out.
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            return s_Random.Next(minInclusive, maxExclusive);
        }
    }

    public enum KeyCode
    {
        W = 119
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();

        /// <summary>
        /// True in the one frame after the key was pressed.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return s_Down.Contains(key);
        }

        internal static void Press(KeyCode key)
        {
            s_Pressed.Add(key);
        }

        internal static void NextFrame()
        {
            s_Down.Clear();
            s_Down.UnionWith(s_Pressed);
            s_Pressed.Clear();
        }
    }

    public static class Application
    {
        /// <summary>
        /// The running program's own folder.
        /// </summary>
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
    }

    /// <summary>
    /// Kept as key=value lines in PlayerPrefs.txt in the folder the game is started from.
    /// </summary>
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";
        private static Dictionary<string, string> s_Values;

        private static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = new Dictionary<string, string>();
                    foreach (string line in File.Exists(FileName) ? File.ReadAllLines(FileName) : new string[0])
                    {
                        int split = line.IndexOf('=');
                        s_Values[line.Substring(0, split)] = line.Substring(split + 1);
                    }
                }
                return s_Values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out string value) ? int.Parse(value) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString();
        }

        public static string GetString(string key)
        {
            return Values.TryGetValue(key, out string value) ? value : string.Empty;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
            File.WriteAllLines(FileName, Values.Select(pair => pair.Key + "=" + pair.Value));
        }

        internal static void Reset()
        {
            s_Values = null;
        }
    }
}
