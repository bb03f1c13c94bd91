// A plain stand-in for the Unity engine API (not Unity itself): Transform.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal Transform par;
		internal List<Transform> kids = new List<Transform>();
		internal Transform() { }

		// as in Unity, an assignment of NaN is refused
		public Vector3 localPosition { get => lp; set { if (!float.IsNaN(value.x + value.y + value.z)) lp = value; } }
		public Quaternion localRotation { get => lr; set { if (!float.IsNaN(value.x + value.y + value.z + value.w)) lr = value; } }
		public Vector3 localScale { get => ls; set { if (!float.IsNaN(value.x + value.y + value.z)) ls = value; } }
		public Vector3 localEulerAngles { get => lr.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 position { get => par == null ? lp : par.TransformPoint(lp); set => localPosition = par == null ? value : par.InverseTransformPoint(value); }
		public Quaternion rotation { get => par == null ? lr : par.rotation * lr; set => localRotation = par == null ? value : Quaternion.Inverse(par.rotation) * value; }
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => par == null ? ls : Vector3.Scale(par.lossyScale, ls);
		public Vector3 up => rotation * Vector3.up;

		// as in Unity, the world position, rotation and scale stay
		public Transform parent
		{
			get => par;
			set
			{
				Vector3 p = position, s = lossyScale;
				var r = rotation;
				SetPar(value);
				position = p;
				rotation = r;
				ls = par == null ? s : Div(s, par.lossyScale);
			}
		}
		internal void SetPar(Transform p) { par?.kids.Remove(this); par = p; p?.kids.Add(this); }

		public Vector3 TransformPoint(Vector3 v)
		{
			v = lp + lr * Vector3.Scale(ls, v);
			return par == null ? v : par.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 v)
		{
			if (par != null) v = par.InverseTransformPoint(v);
			return Div(Quaternion.Inverse(lr) * (v - lp), ls);
		}
		// a zero scale maps to zero, as the inverse of a singular matrix does in Unity
		static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

	}
}
