// A plain stand-in for the Unity engine API (not Unity itself): cameras, renderers, materials, meshes, text.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }

	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5;
		public Color backgroundColor;

		/// <summary>
		/// Unity returns the first enabled camera tagged MainCamera, or null if there is none; this
		/// one prefers a camera named "Main Camera" and otherwise falls back to the first enabled
		/// camera of any name.
		/// </summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (GameObject go in GameObject.all)
					if (go.activeInHierarchy)
						foreach (Component c in go.components)
							if (c is Camera cam && cam.enabled)
							{
								if (go.name == "Main Camera") return cam;
								if (first == null) first = cam;
							}
				return first;
			}
		}

		float ppu => Screen.height / (2 * orthographicSize);

		/// <summary>
		/// Every camera is treated as an unrotated orthographic one, ignoring the orthographic flag
		/// and the transform's rotation, where Unity projects through the camera's full view and
		/// projection.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) * ppu + Screen.width / 2f, (p.y - c.y) * ppu + Screen.height / 2f, p.z - c.z);
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// A new Shader comes back for any name, even an unknown one, unlike Unity, which returns
		/// null when no shader has that name.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public Vector2 mainTextureOffset, mainTextureScale = new Vector2(1, 1);
		Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Material(Shader shader) { this.shader = shader; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetColor(string name, Color value) { colors[name] = value; }
		public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : new Color(1, 1, 1, 1); }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material mat;
		public Material material { get { return mat ??= new Material(null); } set { mat = value; } }
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
	}

	public class MeshFilter : Component
	{
		Mesh m;
		public Mesh mesh { get { return m ??= new Mesh(); } set { m = value; } }
	}

	public class LineRenderer : Renderer
	{
		public bool useWorldSpace = true, castShadows, receiveShadows;
		internal Vector3[] points = new Vector3[0];
		internal float startWidth, endWidth;
		public void SetVertexCount(int count) { System.Array.Resize(ref points, count); }
		public void SetPosition(int index, Vector3 position) { if (index >= 0 && index < points.Length) points[index] = position; } // Unity only logs an out-of-range index
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
	}

	public class Font : Object { }

	public class TextMesh : Component
	{
		public string text = "";
		public TextAnchor anchor;
		public TextAlignment alignment;
		public float characterSize = 1, lineSpacing = 1;
	}

	public static partial class Host
	{
		// What would be on screen, front to back: textures and texts with their pixel rects (not those behind an opaque quad that covers them), then the sounds playing.
		public static List<string> Look()
		{
			var items = new List<(float z, string line, Vector4 box, bool opaque)>();
			Camera cam = Camera.main;
			foreach (GameObject go in GameObject.all)
			{
				if (!go.activeInHierarchy || cam == null) continue;
				foreach (Component c in go.components)
				{
					if (!(c is Renderer r) || !r.enabled || r.material.color.a <= 0) continue;
					TextMesh tm = go.GetComponent<TextMesh>();
					if (tm != null)
					{
						Vector3 s = cam.WorldToScreenPoint(go.transform.position);
						if (tm.text != "" && s.x >= 0 && s.y >= 0 && s.x <= Screen.width && s.y <= Screen.height)
							items.Add((go.transform.position.z, $"text \"{tm.text}\"  x={s.x:0} y={s.y:0}", new Vector4(s.x, s.y, s.x, s.y), false));
						continue;
					}
					if (r.material.mainTexture == null) continue;
					var pts = new List<Vector3>();
					if (r is LineRenderer lr)
						foreach (Vector3 p in lr.points) pts.Add(lr.useWorldSpace ? p : go.transform.TransformPoint(p));
					else if (go.GetComponent<MeshFilter>() is MeshFilter mf)
						foreach (Vector3 p in mf.mesh.vertices) pts.Add(go.transform.TransformPoint(p));
					if (pts.Count == 0) continue;
					float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
					foreach (Vector3 p in pts)
					{
						Vector3 s = cam.WorldToScreenPoint(p);
						x0 = Mathf.Min(x0, s.x); y0 = Mathf.Min(y0, s.y); x1 = Mathf.Max(x1, s.x); y1 = Mathf.Max(y1, s.y);
					}
					if (x1 < 0 || y1 < 0 || x0 > Screen.width || y0 > Screen.height) continue;
					items.Add((go.transform.position.z, $"tex {r.material.mainTexture.name}  x={x0:0} y={y0:0} w={x1 - x0:0} h={y1 - y0:0}", new Vector4(Mathf.Max(x0, 0), Mathf.Max(y0, 0), Mathf.Min(x1, Screen.width), Mathf.Min(y1, Screen.height)), r.material.shader != null && r.material.shader.name == "Unlit/Texture"));
				}
			}
			var lines = new List<string>();
			foreach (var it in System.Linq.Enumerable.OrderBy(items, i => i.z))
				if (!items.Exists(o => o.opaque && o.z < it.z && o.box.x <= it.box.x && o.box.y <= it.box.y && o.box.z >= it.box.z && o.box.w >= it.box.w)) lines.Add(it.line);
			foreach (GameObject go in GameObject.all)
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is AudioSource a && a.enabled && a.isPlaying)
							lines.Add("sound " + a.clip.name + (a.loop ? " loop" : "") + (a.mute ? " mute" : ""));
			return lines;
		}
	}
}
