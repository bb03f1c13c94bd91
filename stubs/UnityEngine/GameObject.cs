// A plain stand-in for the Unity engine API (not Unity itself): GameObject.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool keep, prefab, self = true;
		public int layer;
		public Transform transform { get; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool prefab)
		{
			this.name = name;
			this.prefab = prefab;
			if (!prefab) all.Add(this);
			transform = new Transform { go = this };
			components.Add(transform);
		}

		public bool activeInHierarchy => self && !prefab && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActiveRecursively(bool v)
		{
			foreach (var g in Tree()) g.self = v;
			Host.Refresh(this);
		}

		// this object and all below it, depth first
		internal List<GameObject> Tree(List<GameObject> l = null)
		{
			l ??= new List<GameObject>();
			l.Add(this);
			foreach (var t in transform.kids) t.gameObject.Tree(l);
			return l;
		}

		public Component AddComponent(Type t)
		{
			var c = (Component)Activator.CreateInstance(t, true);
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour b) Host.Refresh(b);
			return c;
		}

		public Component GetComponent(Type t) => components.Find(t.IsInstanceOfType);
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		public Component[] GetComponents(Type t) => components.FindAll(t.IsInstanceOfType).ToArray();
		public Component GetComponentInChildren(Type t) => Tree().Where(g => g.activeInHierarchy).Select(g => g.GetComponent(t)).FirstOrDefault(c => c != null);
		public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) =>
			Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.FindAll(t.IsInstanceOfType)).ToArray();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();

		/// <summary>
		/// Matches the whole name only; Unity's Find also accepts a path through parents separated
		/// by '/'.
		/// </summary>
		public static GameObject Find(string name) => all.Find(g => g.name == name && g.activeInHierarchy);

		public void SendMessage(string method, object value = null)
		{
			bool any = false;
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour b && Host.Method(b.GetType(), method) != null) { any = true; Host.Send(b, method, value); }
			if (!any) Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		public Renderer renderer => (Renderer)GetComponent(typeof(Renderer));
		public Animation animation => (Animation)GetComponent(typeof(Animation));
	}
}
