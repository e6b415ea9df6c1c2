// Stand-in for Unity's PlayerPrefs: values in memory and in playerprefs.txt in the working directory
// (one "key=type:value" a line), so saved progress and names survive between runs.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        const string FileName = "playerprefs.txt";
        static Dictionary<string, object> s_Values;

        internal static void Reset() { s_Values = null; }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, object>();
                if (!File.Exists(FileName)) return s_Values;
                foreach (string line in File.ReadAllLines(FileName))
                {
                    int eq = line.IndexOf('='), colon = eq < 0 ? -1 : line.IndexOf(':', eq);
                    if (colon < 0) continue;
                    string key = Unescape(line.Substring(0, eq)), type = line.Substring(eq + 1, colon - eq - 1);
                    string value = Unescape(line.Substring(colon + 1));
                    if (type == "int" && int.TryParse(value, out int i)) s_Values[key] = i;
                    else if (type == "string") s_Values[key] = value;
                }
                return s_Values;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            // Each set rewrites the whole file at once, whereas Unity keeps changes in memory and
            // writes them to disk on PlayerPrefs.Save or when the application quits.
            Save();
        }

        static void Save()
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in s_Values)
                text.Append(Escape(kv.Key)).Append('=').Append(kv.Value is int ? "int:" : "string:")
                    .Append(Escape(kv.Value.ToString())).Append('\n');
            File.WriteAllText(FileName, text.ToString());
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("=", "\\e"); }
        static string Unescape(string s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
                char n = s[++i];
                b.Append(n == 'n' ? '\n' : n == 'e' ? '=' : n);
            }
            return b.ToString();
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key) { return Values.TryGetValue(key, out object v) && v is int i ? i : 0; }
        public static string GetString(string key) { return Values.TryGetValue(key, out object v) && v is string s ? s : ""; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }
    }
}
