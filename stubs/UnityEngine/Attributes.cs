// A plain stand-in for the Unity engine API (not Unity itself): the inspector attribute and the UnityScript helpers the scripts use.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }
}

namespace UnityScript.Lang
{
	public class Array : List<object>
	{
		public int length => Count;
	}
}

public static class UnityBuiltins
{
	public static float parseFloat(string value) { return float.Parse(value, CultureInfo.InvariantCulture); }
	public static float parseFloat(float value) { return value; }
	public static int parseInt(string value) { return int.Parse(value, CultureInfo.InvariantCulture); }
}
