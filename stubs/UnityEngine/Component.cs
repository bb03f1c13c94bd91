// A plain stand-in for the Unity engine API (not Unity itself): Component, Behaviour, MonoBehaviour.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }

		public Component GetComponent(Type t) => go.GetComponent(t);
		public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) => go.GetComponentsInChildren(t, includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component => go.GetComponentsInChildren<T>(includeInactive);
		public Renderer renderer => go.renderer;

		// the copy Instantiate makes; a component holding collections of its own overrides this
		internal virtual Component Copy() => (Component)MemberwiseClone();
	}

	public class Behaviour : Component
	{
		bool en = true;
		public bool enabled { get => en; set { en = value; if (this is MonoBehaviour b) Host.Refresh(b); } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, on, started;
	}
}
