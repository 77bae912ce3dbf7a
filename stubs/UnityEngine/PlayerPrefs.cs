// Stand-in for UnityEngine.PlayerPrefs (Unity engine): preferences kept in a file that the host chooses, so they last between launches.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class PlayerPrefs
    {
        private static readonly Dictionary<string, string> Values = new Dictionary<string, string>();
        private static string _path;

        // The host names the file; what it holds is read at once and written on Save.
        public static void Open(string path)
        {
            _path = path;
            Values.Clear();
            if (path == null || !File.Exists(path))
                return;
            foreach (var line in File.ReadAllLines(path, Encoding.UTF8))
            {
                var tab = line.IndexOf('\t');
                if (tab > 0)
                    Values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
            }
        }

        /// <summary>
        /// Nothing reaches the file unless Save is called, unlike Unity, which also saves the
        /// preferences when the application quits.
        /// </summary>
        public static void Save()
        {
            if (_path == null)
                return;
            var lines = new List<string>();
            foreach (var pair in Values)
                lines.Add(Escape(pair.Key) + "\t" + Escape(pair.Value));
            File.WriteAllLines(_path, lines.ToArray(), new UTF8Encoding(false));
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            string value;
            int result;
            // Values are kept as untyped text, so SetFloat(k, 2f) stores "2" and GetInt(k) then
            // gives 2, unlike Unity, which gives the default for a key set as another type.
            if (Values.TryGetValue(key, out value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                return result;
            return defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString(CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            string value;
            float result;
            if (Values.TryGetValue(key, out value) && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                return result;
            return defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value.ToString("R", CultureInfo.InvariantCulture);
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (var i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    i++;
                    sb.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i] == 'r' ? '\r' : s[i]);
                }
                else
                    sb.Append(s[i]);
            }
            return sb.ToString();
        }
    }
}
