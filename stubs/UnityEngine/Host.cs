// A plain stand-in for the Unity engine API (not Unity itself): the host's side, which runs the frames (the stand-in's own, not Unity API).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Host
	{
		public static string resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static Action<string> sceneBuilder;
		public static float frameTime = 1f / 30;
		public static bool mouseButton, quitRequested;
		public static Vector3 mousePosition;
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static List<Object> doomed = new List<Object>();
		internal static string level;
		static double fixedLeft;
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public static void PressKey(KeyCode k) => keys.Add(k);

		public static void Frame()
		{
			Time.deltaTime = frameTime;
			Time.time += frameTime;
			foreach (var b in Behaviours())
				if (!b.started && Live(b) && !doomed.Contains(b.gameObject)) { b.started = true; Send(b, "Start"); }
			var bs = Behaviours().FindAll(b => b.started);
			// Fixed steps of 0.02 s run until less than one step's time is left, with no cap on
			// how many run in one frame, unlike Unity, which limits catch-up by
			// Time.maximumDeltaTime; the step length is also fixed here, where Unity takes it from
			// Time.fixedDeltaTime.
			for (fixedLeft += frameTime; fixedLeft > 0.02 - 1e-6; fixedLeft -= 0.02)
			{
				Time.deltaTime = 0.02f;
				foreach (var b in bs) if (Live(b)) Send(b, "FixedUpdate");
				PhysicsWorld.Step(0.02f);
			}
			Time.deltaTime = frameTime;
			foreach (var b in bs) if (Live(b)) Send(b, "Update");
			foreach (var b in bs) if (Live(b)) Send(b, "LateUpdate");
			for (int i = 0; i < doomed.Count; i++) Kill(doomed[i]);
			doomed.Clear();
			if (level != null)
			{
				var name = level;
				level = null;
				foreach (var g in GameObject.all.ToArray())
					if (g.transform.parent == null && !g.keep) Kill(g);
				sceneBuilder?.Invoke(name);
			}
			keys.Clear();
			AndroidJNI.EndFrame();
		}

		public static void Reset()
		{
			foreach (var g in GameObject.all)
				foreach (var c in g.components) c.destroyed = g.destroyed = true;
			GameObject.all.Clear();
			doomed.Clear();
			level = null;
			Time.time = Time.deltaTime = 0;
			fixedLeft = 0;
			keys.Clear();
			mouseButton = quitRequested = false;
			mousePosition = Vector3.zero;
			PlayerPrefs.prefs = null;
			Resources.cache.Clear();
			Resources.files.Clear();
			Random.rng = new System.Random(0);
		}

		static List<MonoBehaviour> Behaviours()
		{
			var l = new List<MonoBehaviour>();
			foreach (var g in GameObject.all.ToArray())
				foreach (var c in g.components) if (c is MonoBehaviour b) l.Add(b);
			return l;
		}

		static bool Live(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

		// Awake once the object is active, then OnEnable/OnDisable as the enabled state changes
		internal static void Refresh(MonoBehaviour b)
		{
			if (b.destroyed) return;
			if (!b.awoken && b.gameObject.activeInHierarchy) { b.awoken = true; Send(b, "Awake"); }
			bool on = b.awoken && Live(b);
			if (on != b.on) { b.on = on; Send(b, on ? "OnEnable" : "OnDisable"); }
		}

		internal static void Refresh(GameObject g)
		{
			foreach (var o in g.Tree())
				foreach (var c in o.components.ToArray()) if (c is MonoBehaviour b) Refresh(b);
		}

		internal static void Kill(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				foreach (var t in g.transform.kids.ToArray()) Kill(t.gameObject);
				foreach (var c in g.components.ToArray()) Kill(c);
				g.destroyed = true;
				GameObject.all.Remove(g);
				g.transform.SetPar(null);
				return;
			}
			if (o is MonoBehaviour b && b.awoken)
			{
				if (b.on) { b.on = false; Send(b, "OnDisable"); }
				Send(b, "OnDestroy");
			}
			o.destroyed = true;
			if (o is Component k && !(k is Transform)) k.go.components.Remove(k);
		}

		// a message method by name, public or not, declared on the type or a base
		internal static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var m)) return m;
			for (var t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (x.Name == name && x.GetParameters().Length <= 1) { m = x; break; }
			return methods[(type, name)] = m;
		}

		// as in Unity, an exception in a message is logged and the frame goes on
		internal static void Send(MonoBehaviour b, string name, object value = null)
		{
			var m = Method(b.GetType(), name);
			if (m == null) return;
			try { m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value }); }
			catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
		}
	}
}
