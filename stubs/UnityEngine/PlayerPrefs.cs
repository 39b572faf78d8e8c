// Stand-in for the Unity engine (not Unity's code): PlayerPrefs, keyed ints, floats and strings kept in a file
// under Application.persistentDataPath (written on every change).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;
		static string s_LoadedFrom;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		// one line per key: type letter, tab, key, tab, value (tabs, newlines and backslashes escaped)
		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values != null && s_LoadedFrom == FilePath)
					return s_Values;
				s_Values = new Dictionary<string, object>();
				s_LoadedFrom = FilePath;
				if (File.Exists(FilePath))
				{
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] parts = line.Split('\t');
						if (parts.Length != 3)
							continue;
						string key = Unescape(parts[1]), value = Unescape(parts[2]);
						if (parts[0] == "i")
							s_Values[key] = int.Parse(value, CultureInfo.InvariantCulture);
						else if (parts[0] == "f")
							s_Values[key] = float.Parse(value, CultureInfo.InvariantCulture);
						else
							s_Values[key] = value;
					}
				}
				return s_Values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;

		public static void SetInt(string key, int value) => Set(key, value);

		public static bool HasKey(string key) => Values.ContainsKey(key);

		/// <summary>
		/// Each change rewrites the whole file at once; Unity by default writes to disk only on
		/// Save or when the application quits.
		/// </summary>
		static void Set(string key, object value)
		{
			Values[key] = value;
			Save();
		}

		public static void Save()
		{
			var text = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in Values)
			{
				string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string value = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				text.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			File.WriteAllText(FilePath, text.ToString());
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

		static string Unescape(string s)
		{
			var result = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					result.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else
					result.Append(s[i]);
			}
			return result.ToString();
		}

		internal static void Reset()
		{
			s_Values = null;
			s_LoadedFrom = null;
		}
	}
}
