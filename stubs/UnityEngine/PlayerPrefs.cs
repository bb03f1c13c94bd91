// A plain stand-in for the Unity engine API (not Unity itself): PlayerPrefs, kept in playerprefs.txt under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> prefs;
		static string file => Path.Combine(Application.persistentDataPath, "playerprefs.txt");
		static Dictionary<string, string> all
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, string>();
				if (File.Exists(file))
					foreach (var l in File.ReadAllLines(file))
						if (l.IndexOf('\t') is int i && i > 0) prefs[l[..i]] = l[(i + 1)..];
				return prefs;
			}
		}
		static void Set(string k, string v) { all[k] = v; Save(); }

		public static bool HasKey(string k) => all.ContainsKey(k);
		public static int GetInt(string k, int v = 0) => all.TryGetValue(k, out var s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var r) ? r : v;
		public static float GetFloat(string k, float v = 0) => all.TryGetValue(k, out var s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var r) ? r : v;
		public static string GetString(string k, string v = "") => all.TryGetValue(k, out var s) ? s : v;
		public static void SetInt(string k, int v) => Set(k, v.ToString(CultureInfo.InvariantCulture));
		public static void SetFloat(string k, float v) => Set(k, v.ToString("R", CultureInfo.InvariantCulture));
		public static void SetString(string k, string v) => Set(k, v);
		public static void Save() => File.WriteAllLines(file, all.Select(p => p.Key + "\t" + p.Value));
	}
}
