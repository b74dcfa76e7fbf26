// Stand-in for the PreviewLabs PlayerPrefs store: values kept in memory, written by Flush to a file
// under Application.persistentDataPath and read from there on first use.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace PreviewLabs
{
    public static class PlayerPrefs
    {
        private const string FileName = "playerprefs.txt";
        private static Dictionary<string, string> values;
        private static string loadedFrom;

        /// <summary>The values of the current save folder, read from its file the first time.</summary>
        private static Dictionary<string, string> Values
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, FileName);
                // In this stub the file is read again whenever Application.persistentDataPath
                // differs from the last path read, so each save folder gets its own values; the
                // PreviewLabs store reads its file only once.
                if (loadedFrom != path)
                {
                    values = File.Exists(path)
                        ? File.ReadAllLines(path).Select(line => line.Split(new[] { '\t' }, 2)).ToDictionary(kv => kv[0], kv => kv[1])
                        : new Dictionary<string, string>();
                    loadedFrom = path;
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }

        public static int GetInt(string key, int defaultValue = 0) { string v; return Values.TryGetValue(key, out v) ? int.Parse(v) : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
        public static bool GetBool(string key, bool defaultValue = false) { string v; return Values.TryGetValue(key, out v) ? bool.Parse(v) : defaultValue; }
        public static void SetBool(string key, bool value) { Values[key] = value.ToString(); }
        public static void SetString(string key, string value) { Values[key] = value; }

        public static void Flush()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(Path.Combine(Application.persistentDataPath, FileName), Values.Select(kv => kv.Key + "\t" + kv.Value));
        }
    }
}
