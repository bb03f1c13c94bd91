// A plain stand-in for the Unity engine API (not Unity itself): Application and its enums.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "SpiderJack");
		/// <summary>
		/// platform, systemLanguage and persistentDataPath can be set in this stub; in Unity all
		/// three are read-only.
		/// </summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static string persistentDataPath { get { Directory.CreateDirectory(data); return data; } set => data = value; }
		public static void LoadLevel(string name) => Host.level = name;
		public static void Quit() => Host.quitRequested = true;
	}

	public enum RuntimePlatform { WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, IPhonePlayer = 8, Android = 11 }

	public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23, Russian = 30, Spanish = 34 }
}
