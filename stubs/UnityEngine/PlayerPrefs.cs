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
		/// <summary>
		/// Every set writes the whole file at once, whereas Unity keeps changes in memory until
		/// Save or quit.
		/// </summary>
		static void Set(string k, string v) { all[k] = v; Save(); }

		public static int GetInt(string k, int v = 0) => all.TryGetValue(k, out var s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var r) ? r : v;
		public static void SetInt(string k, int v) => Set(k, v.ToString(CultureInfo.InvariantCulture));
		public static void Save() => File.WriteAllLines(file, all.Select(p => p.Key + "\t" + p.Value));
	}
}
