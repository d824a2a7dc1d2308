// Stand-in for UnityEngine (Unity 3.5 engine API): PlayerPrefs, kept in a JSON file so saves last between runs.
//
// Setting: PlayerPrefs.Folder (default: env UNITY_PLAYERPREFS_DIR, else <current directory>/PlayerPrefs); the file is
// playerprefs.json in it. Values live in memory and are written by Save(), by Engine.Quit and at process exit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public sealed class PlayerPrefs
    {
        private const string FileName = "playerprefs.json";
        private static string folder;
        private static Dictionary<string, string[]> values;
        private static bool dirty;

        static PlayerPrefs()
        {
            AppDomain.CurrentDomain.ProcessExit += (sender, args) => Save();
        }

        public static string Folder
        {
            get
            {
                if (folder == null)
                {
                    string env = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS_DIR");
                    folder = !string.IsNullOrEmpty(env) ? env : Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs");
                }
                return folder;
            }
            set
            {
                // Pointing at another folder drops the in-memory values and any unsaved changes,
                // and the values are read again from the new file; Unity has no such setting and
                // keeps its prefs in a fixed place for each platform.
                folder = value;
                values = null;
                dirty = false;
            }
        }

        private static string FilePath
        {
            get { return Path.Combine(Folder, FileName); }
        }

        private static Dictionary<string, string[]> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string[]>();
                    if (File.Exists(FilePath))
                    {
                        try
                        {
                            values = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)) ?? values;
                        }
                        catch (Exception ex)
                        {
                            Debug.LogWarning("PlayerPrefs: cannot read " + FilePath + ": " + ex.Message);
                        }
                    }
                }
                return values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            dirty |= Values.Remove(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
            dirty = true;
        }

        public static void Save()
        {
            if (!dirty || values == null)
            {
                return;
            }
            Directory.CreateDirectory(Folder);
            string temp = FilePath + ".tmp";
            File.WriteAllText(temp, JsonSerializer.Serialize(values));
            File.Move(temp, FilePath, true);
            dirty = false;
        }

        public static void SetString(string key, string value)
        {
            Set(key, "s", value ?? string.Empty);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, "i", value.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, "f", value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            string text = Get(key, "s");
            return text ?? defaultValue;
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            string text = Get(key, "i");
            return text != null ? int.Parse(text, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            string text = Get(key, "f");
            return text != null ? float.Parse(text, CultureInfo.InvariantCulture) : defaultValue;
        }

        private static void Set(string key, string kind, string value)
        {
            Values[key] = new[] { kind, value };
            dirty = true;
        }

        // A key stored with another type reads as missing, as in Unity.
        private static string Get(string key, string kind)
        {
            string[] entry;
            if (Values.TryGetValue(key, out entry) && entry.Length == 2 && entry[0] == kind)
            {
                return entry[1];
            }
            return null;
        }
    }
}
