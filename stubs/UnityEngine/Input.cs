// A plain stand-in for the Unity engine API (not Unity itself): Input, fed by the host (Host.mouseButton, mousePosition, PressKey).
namespace UnityEngine
{
	public static class Input
	{
		public static Vector3 mousePosition => Host.mousePosition;
		public static bool GetMouseButton(int b) => b == 0 && Host.mouseButton;
		public static bool GetKeyDown(KeyCode k) => Host.keys.Contains(k);
	}

	public enum KeyCode { None = 0, Escape = 27, Menu = 319 }
}
