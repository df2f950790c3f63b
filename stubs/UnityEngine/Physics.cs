// Stand-in for the Unity engine (UnityEngine): rigid bodies moved each fixed step (gravity, forces,
// frozen axes), box and sphere colliders, OnTriggerEnter / OnCollisionEnter when a moving body's
// collider comes into another one (overlap test; a moving ball bounces off solid colliders; the
// contact gives the speed they met at), and Physics.Raycast. Every body's mass is 1.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5 }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public bool useGravity = true, isKinematic;
		public RigidbodyConstraints constraints;
		Vector3 dv, dw;

		// With a mass (and inertia) of 1, a force and an acceleration change the speed alike.
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { if (!isKinematic) dv += force * Time.fixedDeltaTime; }
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { if (!isKinematic) dw += torque * Time.fixedDeltaTime; }

		static Vector3 Free(Vector3 v, RigidbodyConstraints c, int first)
		{
			for (int i = 0; i < 3; i++) if (((int)c & (first << i)) != 0) v[i] = 0f;
			return v;
		}

		internal void Move(float dt)
		{
			velocity = Free(velocity + dv + (useGravity ? Physics.gravity * dt : Vector3.zero), constraints, 2);
			angularVelocity = Free(angularVelocity + dw, constraints, 16);
			dv = dw = Vector3.zero;
			transform.position += velocity * dt;
			float turn = angularVelocity.magnitude * dt * 180f / Mathf.PI;
			if (turn > 0f) transform.rotation = Quaternion.AngleAxis(turn, angularVelocity) * transform.rotation;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;

		public Rigidbody attachedRigidbody { get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; } }

		// World-space shape: centre, rotation, half extents (boxes) or radius (spheres).
		internal Vector3 c, h;
		internal Quaternion q;
		internal float r;

		internal void Place()
		{
			Vector3 s = transform.lossyScale;
			s = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
			BoxCollider box = this as BoxCollider;
			SphereCollider sphere = this as SphereCollider;
			c = transform.position;
			q = transform.rotation;
			h = box != null ? Vector3.Scale(box.size, s) * 0.5f : Vector3.zero;
			r = box != null ? 0f : sphere.radius * Math.Max(s.x, Math.Max(s.y, s.z));
		}

		internal Vector3 Axis(int i) { Vector3 v = Vector3.zero; v[i] = 1f; return q * v; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public class Collision
	{
		public GameObject gameObject { get; internal set; }
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
		public Vector3 relativeVelocity { get; internal set; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

		internal static void Reset()
		{
			gravity = new Vector3(0f, -9.81f, 0f);
			touching.Clear();
		}

		static List<Collider> Colliders()
		{
			return World.Scene().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled && (c is BoxCollider || c is SphereCollider)).ToList();
		}

		// One fixed step: moves the non-kinematic bodies, then sends the contact messages for each
		// pair that began touching.
		internal static void Step(float dt)
		{
			List<Rigidbody> bodies = World.Scene().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).Where(b => !b.isKinematic).ToList();
			foreach (Rigidbody b in bodies) b.Move(dt);
			List<Collider> all = Colliders();
			foreach (Collider c in all) c.Place();
			var now = new HashSet<KeyValuePair<Collider, Collider>>();
			foreach (Rigidbody b in bodies)
				foreach (Collider mine in all.Where(c => c.gameObject == b.gameObject).ToList())
					foreach (Collider other in all)
					{
						var pair = new KeyValuePair<Collider, Collider>(mine, other);
						if (other.gameObject == b.gameObject || now.Contains(pair) || !Overlap(mine, other)) continue;
						now.Add(pair);
						now.Add(new KeyValuePair<Collider, Collider>(other, mine));
						if (!touching.Contains(pair)) Contact(mine, other);
					}
			touching = now;
		}

		static void Contact(Collider mine, Collider other)
		{
			if (!mine || !other) return;
			if (mine.isTrigger || other.isTrigger)
			{
				Send(other.gameObject, "OnTriggerEnter", mine);
				Send(mine.gameObject, "OnTriggerEnter", other);
			}
			else
			{
				Vector3 v = mine.attachedRigidbody.velocity - (other.attachedRigidbody ? other.attachedRigidbody.velocity : Vector3.zero);
				Bounce(mine, other);
				Send(other.gameObject, "OnCollisionEnter", new Collision { gameObject = mine.gameObject, collider = mine, relativeVelocity = v });
				Send(mine.gameObject, "OnCollisionEnter", new Collision { gameObject = other.gameObject, collider = other, relativeVelocity = v });
			}
		}

		// The moving ball's speed into the surface is turned back out of it, as a bouncy ball's is.
		static void Bounce(Collider mine, Collider other)
		{
			if (!(mine is SphereCollider)) return;
			Vector3 n = Away(mine, other).normalized;
			float into = Vector3.Dot(mine.attachedRigidbody.velocity, n);
			if (into < 0f) mine.attachedRigidbody.velocity -= 2f * into * n;
		}

		// From the other collider's nearest point to the sphere's centre; from inside a box, out
		// through its nearest face.
		static Vector3 Away(Collider s, Collider other)
		{
			if (other is SphereCollider) return s.c - other.c;
			Vector3 p = Quaternion.Inverse(other.q) * (s.c - other.c), d = p;
			int face = 0;
			for (int i = 0; i < 3; i++)
			{
				d[i] = p[i] - Mathf.Clamp(p[i], -other.h[i], other.h[i]);
				if (other.h[i] - Math.Abs(p[i]) < other.h[face] - Math.Abs(p[face])) face = i;
			}
			if (d == Vector3.zero) d[face] = p[face] < 0f ? -1f : 1f;
			return other.q * d;
		}

		static void Send(GameObject go, string message, object arg)
		{
			if (go) foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>()) Messages.Call(b, message, arg);
		}

		static bool Overlap(Collider a, Collider b)
		{
			if (a is SphereCollider && b is SphereCollider) return (a.c - b.c).sqrMagnitude < (a.r + b.r) * (a.r + b.r);
			if (a is SphereCollider || b is SphereCollider)
			{
				Collider s = a is SphereCollider ? a : b, box = s == a ? b : a;
				Vector3 p = Quaternion.Inverse(box.q) * (s.c - box.c), d = p;
				for (int i = 0; i < 3; i++) d[i] = p[i] - Mathf.Clamp(p[i], -box.h[i], box.h[i]);
				return d.sqrMagnitude < s.r * s.r;
			}
			// Two boxes: separating axis test over both boxes' axes and their cross products.
			List<Vector3> axes = new List<Vector3>();
			for (int i = 0; i < 3; i++) { axes.Add(a.Axis(i)); axes.Add(b.Axis(i)); }
			for (int i = 0; i < 3; i++) for (int j = 0; j < 3; j++) axes.Add(Vector3.Cross(a.Axis(i), b.Axis(j)));
			foreach (Vector3 l in axes)
			{
				if (l.sqrMagnitude < 1e-8f) continue;
				float ra = 0f, rb = 0f;
				for (int i = 0; i < 3; i++) { ra += a.h[i] * Math.Abs(Vector3.Dot(a.Axis(i), l)); rb += b.h[i] * Math.Abs(Vector3.Dot(b.Axis(i), l)); }
				if (Math.Abs(Vector3.Dot(b.c - a.c, l)) >= ra + rb) return false;
			}
			return true;
		}

		// Nearest enabled collider the ray enters within maxDistance (triggers too, as Unity 4 did);
		// a ray that starts inside a collider does not hit it.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			if (d == Vector3.zero) return false;
			float best = maxDistance;
			foreach (Collider c in Colliders())
			{
				c.Place();
				float t = Enter(c, origin, d);
				if (t < 0f || t > best) continue;
				best = t;
				hitInfo = new RaycastHit { collider = c };
			}
			return hitInfo.collider != null;
		}

		static float Enter(Collider c, Vector3 o, Vector3 d)
		{
			if (c is SphereCollider)
			{
				Vector3 oc = o - c.c;
				float b = Vector3.Dot(oc, d), k = oc.sqrMagnitude - c.r * c.r, disc = b * b - k;
				return k <= 0f || disc < 0f ? -1f : -b - (float)Math.Sqrt(disc);
			}
			Quaternion inv = Quaternion.Inverse(c.q);
			Vector3 lo = inv * (o - c.c), ld = inv * d;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ld[i]) < 1e-9f)
				{
					if (Math.Abs(lo[i]) > c.h[i]) return -1f;
					continue;
				}
				float t1 = (-c.h[i] - lo[i]) / ld[i], t2 = (c.h[i] - lo[i]) / ld[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return near > far || near < 0f ? -1f : near;
		}
	}
}
