// Replacement for PreviewLabs.PlayerPrefs: int/float preferences kept in memory, saved by Flush to PlayerPrefs.txt in persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace PreviewLabs
{
	/// <summary>
	/// Only ints and floats are kept, while PreviewLabs.PlayerPrefs also has GetString and
	/// SetString.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;

		static string FilePath { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Prefs { get { if (prefs == null) Init(); return prefs; } }

		// lines "key<TAB>i|f<TAB>value"
		public static void Init()
		{
			prefs = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				if (p[1] == "i") prefs[p[0]] = int.Parse(p[2], CultureInfo.InvariantCulture);
				else prefs[p[0]] = float.Parse(p[2], CultureInfo.InvariantCulture);
			}
		}

		public static void Flush()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> kv in Prefs)
			{
				string type = kv.Value is int ? "i" : "f";
				lines.Add(kv.Key + "\t" + type + "\t" + string.Format(CultureInfo.InvariantCulture, "{0}", kv.Value));
			}
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllLines(FilePath, lines);
		}

		public static bool HasKey(string key)
		{
			return Prefs.ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object v;
			return Prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Prefs[key] = value;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			object v;
			return Prefs.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			Prefs[key] = value;
		}
	}
}
