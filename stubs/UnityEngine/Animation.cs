// A plain stand-in for the Unity engine API (not Unity itself): legacy animation clips as states that keep time.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationState
	{
		public string name;
		public float length, speed = 1;
		internal bool playing;
		internal float startTime;

		/// <summary>
		/// Time is read-only and capped at length in this stub; in Unity it can be set, and the
		/// wrap mode decides whether it stops at the end.
		/// </summary>
		public float time { get { return playing ? Mathf.Min((Time.time - startTime) * speed, length) : 0; } }
		public float normalizedTime { get { return length > 0 ? time / length : 0; } }
	}

	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name] { get { return states.TryGetValue(name, out AnimationState s) ? s : null; } }

		internal override Component Copy()
		{
			var a = (Animation)MemberwiseClone();
			a.states = new Dictionary<string, AnimationState>();
			foreach (AnimationState s in states.Values) a.AddState(s.name, s.length);
			return a;
		}

		internal void AddState(string name, float length) { states[name] = new AnimationState { name = name, length = length }; }

		public bool Play(string name)
		{
			if (!states.ContainsKey(name)) return false;
			Stop();
			states[name].playing = true;
			states[name].startTime = Time.time;
			return true;
		}

		public void Stop() { foreach (AnimationState s in states.Values) s.playing = false; }
	}
}
