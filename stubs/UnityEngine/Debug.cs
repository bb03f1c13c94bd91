// A plain stand-in for the Unity engine API (not Unity itself): Debug, to the console.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object m) => Console.WriteLine(m);
		public static void LogError(object m) => Console.Error.WriteLine(m);
	}
}
