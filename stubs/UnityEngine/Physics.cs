// A plain stand-in for the Unity engine API (not Unity itself): rigid bodies and joints, no collisions; only hinges turn their bodies.
using System.Collections.Generic;

namespace UnityEngine
{
	[System.Flags]
	public enum RigidbodyConstraints
	{
		/// <summary>
		/// Unlike Unity's enum, this one has no None, FreezeRotation or FreezeAll member.
		/// </summary>
		FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14
	}

	public enum ConfigurableJointMotion { Locked, Limited, Free }

	public struct JointLimits { public float min, max; }
	public struct JointSpring { public float spring, damper; }
	public struct SoftJointLimit { public float limit, damper; }

	public class Rigidbody : Component
	{
		public float mass = 1, drag, angularDrag = 0.05f;
		/// <summary>
		/// angularVelocity and angularDrag are never applied in this stub, whereas Unity turns the
		/// body by its angular velocity and slows it by angular drag.
		/// </summary>
		public Vector3 velocity, angularVelocity;
		public bool isKinematic, useGravity = true;
		public RigidbodyConstraints constraints;
		internal Vector3 p, q;
		internal float w;
		internal int stamp;

		public void AddForce(Vector3 force) { if (!isKinematic) velocity += Free(force / mass * 0.02f); }
		public void WakeUp() { }

		// the part of a move that the frozen position axes let through
		internal Vector3 Free(Vector3 v)
		{
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
			return v;
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = new Vector3(1, 1, 1);
	}

	public class Joint : Component
	{
		Rigidbody cb;
		Vector3 a;
		public Vector3 axis = new Vector3(1, 0, 0);
		internal Vector3 connectedAnchor, worldPoint;
		internal Rigidbody body;
		bool configured;

		public Rigidbody connectedBody { get { return cb; } set { cb = value; Configure(); } }
		public Vector3 anchor { get { return a; } set { a = value; Configure(); } }

		// as Unity's auto-configured connected anchor: the anchor's current place on the connected body (or in the world)
		internal void Configure()
		{
			worldPoint = transform.TransformPoint(a);
			if (cb) connectedAnchor = cb.transform.InverseTransformPoint(worldPoint);
			configured = true;
		}

		internal void Prepare()
		{
			body = PhysicsWorld.Prep(gameObject.GetComponent<Rigidbody>());
			Rigidbody other = PhysicsWorld.Prep(cb);
			if (!configured || body.w == 0 && (!other || other.w == 0)) Configure();
		}

		internal Vector3 Anchor() { return body.p + transform.TransformPoint(a) - transform.position; }
		internal Vector3 Target() { return cb ? cb.p + cb.transform.TransformPoint(connectedAnchor) - cb.transform.position : worldPoint; }

		internal virtual Vector3 Error() { return Target() - Anchor(); }

		internal void Solve()
		{
			Vector3 d = Error();
			float wa = body.w, wb = cb ? cb.w : 0;
			if (wa + wb == 0) return;
			body.p += body.Free(d * (wa / (wa + wb)));
			if (wb > 0) cb.p -= cb.Free(d * (wb / (wa + wb)));
		}
	}

	public class HingeJoint : Joint
	{
		/// <summary>
		/// Limits, spring and axis are all ignored here, and the body only turns about world Z;
		/// Unity's hinge turns about its axis and applies the limits and spring when they are
		/// enabled.
		/// </summary>
		public bool useLimits, useSpring;
		public JointLimits limits;
		public JointSpring spring;

		// the body turns about the hinge: its anchor's arm turns toward the connected point
		internal override Vector3 Error()
		{
			Vector3 arm = transform.TransformPoint(anchor) - transform.position, to = Target() - body.p;
			if (body.w > 0 && arm.sqrMagnitude > 1e-8f && to.sqrMagnitude > 1e-8f && (body.constraints & RigidbodyConstraints.FreezeRotationZ) == 0)
				transform.rotation = Quaternion.Euler(0, 0, (Mathf.Atan2(to.y, to.x) - Mathf.Atan2(arm.y, arm.x)) * Mathf.Rad2Deg) * transform.rotation;
			return base.Error();
		}
	}

	public class ConfigurableJoint : Joint
	{
		/// <summary>
		/// Only xMotion is read, and Locked acts the same as Limited; Unity constrains each axis on
		/// its own and holds a locked axis in place.
		/// </summary>
		public ConfigurableJointMotion xMotion = ConfigurableJointMotion.Free, yMotion = ConfigurableJointMotion.Free, zMotion = ConfigurableJointMotion.Free;
		public SoftJointLimit linearLimit;

		// limited motion: the anchor stays within linearLimit.limit of the connected body's position
		internal override Vector3 Error()
		{
			if (xMotion == ConfigurableJointMotion.Free) return Vector3.zero;
			Vector3 d = (connectedBody ? connectedBody.p : worldPoint) - Anchor();
			float len = d.magnitude;
			return len <= linearLimit.limit ? Vector3.zero : d * (1 - linearLimit.limit / len);
		}
	}

	internal static class PhysicsWorld
	{
		internal static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static int step;

		internal static Rigidbody Prep(Rigidbody b)
		{
			if (b && b.stamp != step)
			{
				b.stamp = step;
				b.p = b.q = b.transform.position;
				b.w = 0;
			}
			return b;
		}

		static int Depth(Transform t) { int n = 0; for (; t.parent; t = t.parent) n++; return n; }

		// moves the free bodies by their velocities, then pulls jointed bodies together (positions by inverse mass, velocities follow)
		internal static void Step(float dt)
		{
			step++;
			var bodies = new List<Rigidbody>();
			var joints = new List<Joint>();
			foreach (GameObject go in GameObject.all)
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Rigidbody r) bodies.Add(r);
						else if (c is Joint j) joints.Add(j);
			foreach (Rigidbody b in bodies)
			{
				Prep(b);
				if (b.isKinematic) continue;
				b.w = 1 / b.mass;
				if (b.useGravity) b.velocity += gravity * dt;
				b.velocity = b.Free(b.velocity * Mathf.Clamp01(1 - b.drag * dt));
				b.p = b.q = b.p + b.velocity * dt;
			}
			joints.RemoveAll(j => !j.gameObject.GetComponent<Rigidbody>());
			foreach (Joint j in joints) j.Prepare();
			for (int i = 0; i < 20; i++)
				foreach (Joint j in joints) j.Solve();
			bodies.RemoveAll(b => b.w == 0);
			bodies.Sort((x, y) => Depth(x.transform) - Depth(y.transform));
			foreach (Rigidbody b in bodies)
			{
				b.velocity += (b.p - b.q) / dt;
				b.transform.position = b.p;
			}
		}
	}
}
