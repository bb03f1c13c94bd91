// A plain stand-in for the Unity engine API (not Unity itself): Resources.Load over the files under Host.resourcesPath, and the asset classes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		internal static Dictionary<string, string> files = new Dictionary<string, string>();
		internal static Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path) => Load(path, typeof(Object));
		public static Object Load(string path, Type type)
		{
			var key = path + "|" + type.FullName;
			if (!files.TryGetValue(key, out var f))
			{
				var root = Host.resourcesPath;
				files[key] = f = !Directory.Exists(root) ? null : Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories).FirstOrDefault(x =>
					string.Equals(Path.ChangeExtension(Path.GetRelativePath(root, x), null).Replace('\\', '/'), path, StringComparison.OrdinalIgnoreCase)
					&& Kind(x) is Type k && type.IsAssignableFrom(k));
			}
			if (f == null) return null;
			if (!cache.TryGetValue(f, out var o) || !o) cache[f] = o = Read(f);
			return o;
		}

		/// <summary>
		/// Only these extensions load here; Unity also loads other asset files such as .jpg, .ogg
		/// or .bytes, which give null in this stub.
		/// </summary>
		static Type Kind(string f) => Path.GetExtension(f).ToLowerInvariant() switch
		{
			".txt" or ".xml" => typeof(TextAsset),
			".png" => typeof(Texture2D),
			".wav" => typeof(AudioClip),
			".prefab" => typeof(GameObject),
			_ => null
		};

		static Object Read(string f)
		{
			var name = Path.GetFileNameWithoutExtension(f);
			// A prefab here is an indented text outline that Prefab reads, not Unity's YAML prefab
			// format.
			if (Kind(f) == typeof(GameObject)) return Prefab(File.ReadAllLines(f));
			var b = File.ReadAllBytes(f);
			if (Kind(f) == typeof(TextAsset)) return new TextAsset { name = name, bytes = b, text = File.ReadAllText(f) };
			// Only the width and height are read from the PNG header; no pixel data is decoded,
			// unlike a Unity Texture2D.
			if (Kind(f) == typeof(Texture2D)) return new Texture2D { name = name, width = BigEndian(b, 16), height = BigEndian(b, 20) };
			// WAV: walk the chunks to fmt (byte rate) and data (size)
			int rate = 1, size = 0;
			for (int i = 12; i + 8 <= b.Length; i += 8 + BitConverter.ToInt32(b, i + 4))
			{
				var id = Encoding.ASCII.GetString(b, i, 4);
				if (id == "fmt ") rate = BitConverter.ToInt32(b, i + 16);
				if (id == "data") size = BitConverter.ToInt32(b, i + 4);
			}
			return new AudioClip { name = name, length = (float)size / rate };
		}

		static int BigEndian(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];

		// the placeholder format: "Name : TypeA, TypeB" a line, two spaces per depth; "@clip NAME LENGTH" adds a state to the owner's Animation
		static GameObject Prefab(string[] lines)
		{
			var stack = new List<GameObject>();
			foreach (var l in lines)
			{
				var s = l.Trim();
				if (s == "" || s[0] == '#') continue;
				int d = (l.Length - l.TrimStart().Length) / 2;
				if (s.StartsWith("@clip"))
				{
					var p = s.Split(' ', StringSplitOptions.RemoveEmptyEntries);
					var g = stack[Math.Clamp(d, 1, stack.Count) - 1];
					var a = g.animation ?? (Animation)g.AddComponent(typeof(Animation));
					a.AddState(p[1], float.Parse(p[2], CultureInfo.InvariantCulture));
					continue;
				}
				var parts = s.Split(':');
				var o = new GameObject(parts[0].Trim(), true);
				stack.RemoveRange(d, stack.Count - d);
				if (d > 0) o.transform.SetPar(stack[d - 1].transform);
				stack.Add(o);
				if (parts.Length > 1)
					foreach (var n in parts[1].Split(',')) o.AddComponent(TypeNamed(n.Trim()));
			}
			return stack[0];
		}

		static Type TypeNamed(string n) => typeof(Object).Assembly.GetType("UnityEngine." + n)
			?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(n)).First(t => t != null);
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public byte[] bytes { get; internal set; }
	}

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class Texture2D : Texture { }

	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}
}
