// A plain stand-in for the Unity engine API (not Unity itself): Screen, set by the host.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 320;
		public static int height { get; set; } = 480;
	}
}
