// A plain stand-in for the Unity engine API (not Unity itself): JNI calls are written to the log, the Java side is not here.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct jvalue
	{
		public IntPtr l;
	}

	public static class AndroidJNI
	{
		// handle -> the name or string it stands for; local references (classes, strings) last until the frame ends
		static List<string> names = new List<string> { null };
		static List<int> locals = new List<int>();

		static IntPtr Handle(string s) { names.Add(s); return (IntPtr)(names.Count - 1); }
		static IntPtr Local(string s) { IntPtr h = Handle(s); locals.Add((int)h); return h; }
		static string Name(IntPtr h) { return (int)h > 0 && (int)h < names.Count ? names[(int)h] : null; }
		internal static void EndFrame() { foreach (int h in locals) names[h] = null; locals.Clear(); }

		public static int AttachCurrentThread() { return 0; }
		public static IntPtr FindClass(string name) { return Local(name); }
		public static IntPtr NewGlobalRef(IntPtr obj) { return Handle(Name(obj)); }
		public static IntPtr GetStaticMethodID(IntPtr clazz, string name, string sig) { return Handle(name); }
		public static IntPtr NewStringUTF(string s) { return Local(s); }

		public static void CallStaticVoidMethod(IntPtr clazz, IntPtr methodID, jvalue[] args)
		{
			var a = new List<string>();
			foreach (jvalue v in args) a.Add(Name(v.l));
			Console.WriteLine("Java: " + Name(clazz) + "." + Name(methodID) + "(" + string.Join(",", a) + ")");
		}

		public static string CallStaticStringMethod(IntPtr clazz, IntPtr methodID, jvalue[] args)
		{
			CallStaticVoidMethod(clazz, methodID, args);
			// Always null here; Unity's AndroidJNI returns the string the Java method returns.
			return null;
		}
	}
}
