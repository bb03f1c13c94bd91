// A plain stand-in for the Unity engine API (not Unity itself): Time, set by Host.Frame.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}
}
