// A plain stand-in for the Unity engine API (not Unity itself): UnityEngine.Object.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		static bool Dead(Object o) => (object)o == null || o.destroyed;
		public static implicit operator bool(Object o) => !Dead(o);
		public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : (object)a == b;
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => this == o as Object;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static void Destroy(Object o) { if (o) Host.doomed.Add(o); }

		public static void DontDestroyOnLoad(Object o)
		{
			var t = (o as GameObject)?.transform ?? ((Component)o).transform;
			while (t.parent != null) t = t.parent;
			t.gameObject.keep = true;
		}

		public static Object Instantiate(Object o) => Clone(o, false, default, default);
		public static Object Instantiate(Object o, Vector3 p, Quaternion r) => Clone(o, true, p, r);

		static Object Clone(Object o, bool at, Vector3 p, Quaternion r)
		{
			var g = o as GameObject ?? (o as Component)?.gameObject;
			// A plain Object is only shallow-copied and keeps its name, whereas Unity appends
			// "(Clone)" to the name of any instantiated object.
			if (g == null) return (Object)o.MemberwiseClone();
			// Only fields that hold an Object directly are re-pointed at the copies, while Unity
			// also re-points references inside serialized arrays and lists.
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var n = Copy(g, null, map);
			n.name = g.name + "(Clone)";
			if (at) { n.transform.position = p; n.transform.rotation = r; }
			// fields pointing into the copied tree now point at the copies
			foreach (var v in map.Values)
				if (v is Component c && !(c is Transform))
					for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
						foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							if (f.GetValue(c) is Object x && map.TryGetValue(x, out var y)) f.SetValue(c, y);
			Host.Refresh(n);
			return o is GameObject ? n : (Object)map[o];
		}

		static GameObject Copy(GameObject g, Transform parent, Dictionary<object, object> map)
		{
			var n = new GameObject(g.name) { layer = g.layer, self = g.self };
			Transform s = g.transform, t = n.transform;
			t.lp = s.lp; t.lr = s.lr; t.ls = s.ls;
			t.SetPar(parent);
			map[g] = n; map[s] = t;
			foreach (var c in g.components)
				if (!(c is Transform))
				{
					var k = c.Copy();
					k.go = n;
					n.components.Add(k);
					map[c] = k;
				}
			foreach (var kid in s.kids) Copy(kid.gameObject, t, map);
			return n;
		}
	}
}
