// Engine stand-in: player preferences, kept in a plain file (its path set by the host) and read back on the next run.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		internal static void Reload()
		{
			values = new Dictionary<string, object>();
			if (!File.Exists(Host.playerPrefsPath)) return;
			foreach (string line in File.ReadAllLines(Host.playerPrefsPath))
			{
				string[] parts = line.Split('\t');
				string text = parts[2].Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");
				values[parts[1]] = parts[0] == "i" ? int.Parse(text) : parts[0] == "f" ? float.Parse(text, CultureInfo.InvariantCulture) : (object)text;
			}
		}

		static Dictionary<string, object> Values { get { if (values == null) Reload(); return values; } }

		static T Get<T>(string key, T defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			// Each set or delete rewrites the whole file at once here; Unity keeps changes in
			// memory and writes them on quit or on PlayerPrefs.Save.
			Save();
		}

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }

		static void Save()
		{
			File.WriteAllLines(Host.playerPrefsPath, Values.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + p.Key + "\t" +
				string.Format(CultureInfo.InvariantCulture, "{0}", p.Value).Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\t", "\\t")));
		}
	}
}
