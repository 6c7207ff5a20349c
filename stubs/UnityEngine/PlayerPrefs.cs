// Stand-in for the Unity engine: PlayerPrefs, kept in the file GAME_HOME/playerprefs.txt.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string s_file;
        static Dictionary<string, object> s_values;

        // The values of the file that GAME_HOME names now (read again when GAME_HOME changes).
        static Dictionary<string, object> Values
        {
            get
            {
                string file = Path.Combine(Application.Home, "playerprefs.txt");
                if (s_values != null && s_file == file) return s_values;
                s_file = file;
                s_values = new Dictionary<string, object>();
                if (File.Exists(file))
                    foreach (string line in File.ReadAllLines(file))
                    {
                        string[] f = line.Split('\t');
                        if (f.Length != 3) continue;
                        string key = Uri.UnescapeDataString(f[1]), value = Uri.UnescapeDataString(f[2]);
                        int i;
                        if (f[0] == "i" && int.TryParse(value, out i)) s_values[key] = i;
                        else if (f[0] == "s") s_values[key] = value;
                    }
                return s_values;
            }
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> p in Values)
                lines.Add((p.Value is int ? "i" : "s") + "\t" + Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value.ToString()));
            Directory.CreateDirectory(Path.GetDirectoryName(s_file));
            File.WriteAllLines(s_file, lines);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }

        internal static void Reset() { s_values = null; s_file = null; }
    }
}
