// Stand-in for the Unity engine's physics: rigidbody steps, trigger/collision messages, SphereCast, on axis-aligned boxes (stubs/UnityEngine).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Physics
	{
		// Gap kept in front of solids after a sweep, and how near two boxes count as touching.
		internal const float Skin = 0.001f;
		internal const float ContactOffset = 0.01f;
		private const float Epsilon = 1e-5f;

		// Two colliders, in either order.
		private struct Pair : IEquatable<Pair>
		{
			public readonly Collider a, b;

			public Pair(Collider a, Collider b)
			{
				this.a = a;
				this.b = b;
			}

			public bool Equals(Pair o)
			{
				return (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
			}

			public override bool Equals(object o)
			{
				return o is Pair p && Equals(p);
			}

			public override int GetHashCode()
			{
				return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
			}
		}

		private static readonly List<Pair> triggers = new List<Pair>();
		private static readonly List<Pair> contacts = new List<Pair>();

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		internal static void ResetState()
		{
			gravity = new Vector3(0f, -9.81f, 0f);
			triggers.Clear();
			contacts.Clear();
		}

		// Called by the engine after each round of FixedUpdate.
		public static void Simulate(float step)
		{
			List<Collider> colliders = LiveColliders();
			Dictionary<Collider, Rigidbody> bodyOf = new Dictionary<Collider, Rigidbody>(ReferenceEqualityComparer.Instance);
			foreach (Collider c in colliders)
			{
				bodyOf[c] = c.attachedRigidbody;
			}
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
			{
				List<Collider> own = new List<Collider>();
				List<Collider> solids = new List<Collider>();
				foreach (Collider c in colliders)
				{
					if (c.isTrigger)
					{
						continue;
					}
					if (ReferenceEquals(bodyOf[c], body))
					{
						own.Add(c);
					}
					else if (Blocks(c))
					{
						solids.Add(c);
					}
				}
				body.Step(step, own, solids);
			}
			// OnTriggerEnter/Stay/Exit: mover colliders (a controller, or a collider of a rigidbody) against
			// every other collider, where one of the two is a trigger and the boxes meet. The message
			// tells each side the other collider.
			UpdatePairs(triggers, "OnTrigger", colliders, bodyOf,
				m => m is CharacterController || !ReferenceEquals(bodyOf[m], null),
				(m, mb, o) => (m.isTrigger || o.isTrigger) && mb.Intersects(o.bounds),
				(self, other, touching) => other);
			// OnCollisionEnter/Stay/Exit: a non-kinematic body's solid colliders against other solids they
			// touch (controllers and other bodies included); kinematic or static pairs make no messages.
			UpdatePairs(contacts, "OnCollision", colliders, bodyOf,
				a => !a.isTrigger && !ReferenceEquals(bodyOf[a], null) && !bodyOf[a].isKinematic,
				(a, ab, o) => !o.isTrigger && Blocks(o) && Touching(ab, o.bounds, out _),
				MakeCollision);
		}

		// Finds the pairs of a mover and another collider (not of the same body) that meet now, sends
		// prefix + "Enter" or "Stay" about them and prefix + "Exit" about the pairs of 'current' that no
		// longer meet, with what info(self, other, touching) makes for each side; then 'current' holds
		// the pairs that still meet and are live.
		private static void UpdatePairs(List<Pair> current, string prefix, List<Collider> colliders, Dictionary<Collider, Rigidbody> bodyOf,
			Func<Collider, bool> isMover, Func<Collider, Bounds, Collider, bool> meet, Func<Collider, Collider, bool, object> info)
		{
			List<Pair> now = new List<Pair>();
			HashSet<Pair> seen = new HashSet<Pair>();
			foreach (Collider m in colliders)
			{
				if (!isMover(m))
				{
					continue;
				}
				Bounds mb = m.bounds;
				foreach (Collider o in colliders)
				{
					if (!SameBody(m, o, bodyOf) && meet(m, mb, o) && seen.Add(new Pair(m, o)))
					{
						now.Add(new Pair(m, o));
					}
				}
			}
			HashSet<Pair> before = new HashSet<Pair>(current);
			foreach (Pair p in now)
			{
				SendPair(p, prefix + (before.Contains(p) ? "Stay" : "Enter"), info(p.a, p.b, true), info(p.b, p.a, true), bodyOf);
			}
			foreach (Pair p in current)
			{
				if (!seen.Contains(p))
				{
					SendPair(p, prefix + "Exit", info(p.a, p.b, false), info(p.b, p.a, false), bodyOf);
				}
			}
			current.Clear();
			current.AddRange(now.FindAll(p => IsLive(p.a) && IsLive(p.b)));
		}

		// What 'self' receives about touching 'other': the normal points out of other toward self.
		private static Collision MakeCollision(Collider self, Collider other, bool touching)
		{
			Collision collision = new Collision();
			collision.collider = other;
			collision.contacts = new ContactPoint[0];
			int axis;
			if (touching && IsLive(self) && IsLive(other) && Touching(self.bounds, other.bounds, out axis))
			{
				Bounds s = self.bounds, o = other.bounds;
				Vector3 normal = Vector3.zero;
				normal[axis] = o.max[axis] - s.min[axis] <= s.max[axis] - o.min[axis] ? 1f : -1f;
				collision.contacts = new[] { new ContactPoint(FacePoint(s, o, axis, normal[axis]), normal) };
			}
			return collision;
		}

		// Sends a message about the pair to both sides (each collider's object and its rigidbody's object)
		// while both colliders are still live.
		private static void SendPair(Pair p, string message, object toA, object toB, Dictionary<Collider, Rigidbody> bodyOf)
		{
			Deliver(p.a, p.b, message, toA, bodyOf);
			Deliver(p.b, p.a, message, toB, bodyOf);
		}

		private static void Deliver(Collider to, Collider other, string message, object value, Dictionary<Collider, Rigidbody> bodyOf)
		{
			if (!IsLive(to) || !IsLive(other))
			{
				return;
			}
			Message(to.gameObject, message, value);
			Rigidbody body;
			if (bodyOf.TryGetValue(to, out body) && body != null && body.gameObject != to.gameObject && IsLive(to))
			{
				Message(body.gameObject, message, value);
			}
		}

		// A message without a required receiver; an exception in a handler is logged, as the engine does.
		internal static void Message(GameObject go, string message, object value)
		{
			try
			{
				go.Send(message, value, true, SendMessageOptions.DontRequireReceiver);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		// Only whether something is hit; the hit details are left empty.
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero)
			{
				return false;
			}
			foreach (Collider c in LiveColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0)
				{
					continue;
				}
				// The sphere is a cube of half-size radius: cast its center against the grown box.
				Bounds grown = c.bounds;
				grown.extents += Vector3.one * radius;
				float t;
				if (!grown.Contains(origin) && RayBox(origin, dir, grown, out t) && t <= maxDistance)
				{
					return true;
				}
			}
			return false;
		}

		// Slab test; t is where the ray enters the box.
		private static bool RayBox(Vector3 origin, Vector3 dir, Bounds box, out float t)
		{
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			Vector3 lo = box.min, hi = box.max;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(dir[i]) < 1e-8f)
				{
					if (origin[i] < lo[i] || origin[i] > hi[i])
					{
						t = 0f;
						return false;
					}
					continue;
				}
				float t1 = (lo[i] - origin[i]) / dir[i], t2 = (hi[i] - origin[i]) / dir[i];
				enter = Mathf.Max(Mathf.Min(t1, t2), enter);
				exit = Mathf.Min(exit, Mathf.Max(t1, t2));
			}
			t = enter;
			return enter <= exit && enter >= 0f;
		}

		// ---- Shared helpers for colliders, controllers and bodies ----

		// Enabled colliders on active objects, in hierarchy order.
		internal static List<Collider> LiveColliders()
		{
			List<Collider> list = new List<Collider>(Object.FindObjectsOfType<Collider>());
			list.RemoveAll(c => !c.enabled);
			return list;
		}

		private static bool IsLive(Collider c)
		{
			return c != null && c.enabled && c.gameObject.activeInHierarchy;
		}

		// Whether others collide with this solid (a controller can opt out with detectCollisions).
		internal static bool Blocks(Collider c)
		{
			CharacterController controller = c as CharacterController;
			return controller == null || controller.detectCollisions;
		}

		private static bool SameBody(Collider a, Collider b, Dictionary<Collider, Rigidbody> bodyOf)
		{
			if (a.gameObject == b.gameObject)
			{
				return true;
			}
			Rigidbody ra = bodyOf[a], rb = bodyOf[b];
			if (!ReferenceEquals(ra, null) && ReferenceEquals(ra, rb))
			{
				return true;
			}
			return (a is CharacterController && b.transform.IsChildOf(a.transform)) || (b is CharacterController && a.transform.IsChildOf(b.transform));
		}

		// Moves the transform by motion axis by axis (Y, X, Z), each time as far as Sweep lets the box
		// get; blocked(axis, solids) hears of each axis on which solids stopped it.
		internal static void MoveAxisByAxis(Transform mover, Func<Bounds> box, Vector3 motion, List<Collider> solids, Action<int, List<Collider>> blocked)
		{
			List<Collider> blockers = new List<Collider>();
			foreach (int axis in new[] { 1, 0, 2 })
			{
				float d = motion[axis];
				if (d == 0f)
				{
					continue;
				}
				Vector3 delta = Vector3.zero;
				delta[axis] = Sweep(box(), axis, d, solids, blockers);
				mover.position += delta;
				if (blockers.Count > 0)
				{
					blocked(axis, blockers);
				}
			}
		}

		// How far a box moving along one axis by d may go before it comes a skin short of a solid in
		// its way; solids it already overlaps are passed through. 'hits' gets the solids that stopped it.
		private static float Sweep(Bounds box, int axis, float d, List<Collider> solids, List<Collider> hits)
		{
			hits.Clear();
			float reach = Mathf.Abs(d);
			Vector3 lo = box.min, hi = box.max;
			int b = (axis + 1) % 3, c = (axis + 2) % 3;
			foreach (Collider solid in solids)
			{
				Bounds s = solid.bounds;
				Vector3 slo = s.min, shi = s.max;
				if (!(lo[b] < shi[b] && hi[b] > slo[b] && lo[c] < shi[c] && hi[c] > slo[c]))
				{
					continue;
				}
				float gap = d > 0f ? slo[axis] - hi[axis] : lo[axis] - shi[axis];
				if (gap < -Skin || gap - Skin >= Mathf.Abs(d))
				{
					continue;
				}
				float r = Mathf.Max(0f, gap - Skin);
				if (r < reach - Epsilon)
				{
					hits.Clear();
				}
				if (r <= reach + Epsilon)
				{
					hits.Add(solid);
					reach = Mathf.Min(reach, r);
				}
			}
			return d > 0f ? reach : -reach;
		}

		// The move that takes a box out of every solid it sinks into, each time along the free axis of
		// least penetration.
		internal static Vector3 PushOut(Bounds box, List<Collider> solids, bool[] frozen)
		{
			Vector3 total = Vector3.zero;
			foreach (Collider solid in solids)
			{
				Bounds s = solid.bounds;
				int axis = -1;
				float best = float.MaxValue, sign = 0f;
				bool inside = true;
				for (int i = 0; i < 3 && inside; i++)
				{
					float up = s.max[i] - box.min[i], down = box.max[i] - s.min[i];
					inside = up > Skin && down > Skin;
					if (inside && !frozen[i] && Mathf.Min(up, down) < best)
					{
						best = Mathf.Min(up, down);
						sign = up <= down ? 1f : -1f;
						axis = i;
					}
				}
				if (inside && axis >= 0)
				{
					Vector3 delta = Vector3.zero;
					delta[axis] = sign * (best + Skin);
					box.center += delta;
					total += delta;
				}
			}
			return total;
		}

		// Boxes within the contact offset of each other that truly overlap across the contact face; axis
		// is the face normal's axis (the one of least overlap).
		private static bool Touching(Bounds a, Bounds b, out int axis)
		{
			axis = 0;
			float[] depth = new float[3];
			for (int i = 0; i < 3; i++)
			{
				depth[i] = Mathf.Min(a.max[i], b.max[i]) - Mathf.Max(a.min[i], b.min[i]);
				if (depth[i] <= -ContactOffset)
				{
					return false;
				}
				if (depth[i] < depth[axis])
				{
					axis = i;
				}
			}
			return depth[(axis + 1) % 3] > 1e-4f && depth[(axis + 2) % 3] > 1e-4f;
		}

		// A point on the face of 'other' that faces 'self' (normalSign: which side along axis).
		private static Vector3 FacePoint(Bounds self, Bounds other, int axis, float normalSign)
		{
			Vector3 p = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				p[i] = (Mathf.Max(self.min[i], other.min[i]) + Mathf.Min(self.max[i], other.max[i])) * 0.5f;
			}
			p[axis] = normalSign > 0f ? other.max[axis] : other.min[axis];
			return p;
		}

		// The axis-aligned box around a rotated box with the given half sizes.
		internal static Bounds OrientedBox(Vector3 center, Quaternion rotation, Vector3 half)
		{
			Vector3 extents = Abs(rotation * new Vector3(half.x, 0f, 0f)) + Abs(rotation * new Vector3(0f, half.y, 0f)) + Abs(rotation * new Vector3(0f, 0f, half.z));
			return new Bounds(center, extents * 2f);
		}

		internal static Bounds Union(List<Collider> colliders)
		{
			Bounds box = colliders[0].bounds;
			for (int i = 1; i < colliders.Count; i++)
			{
				box.Encapsulate(colliders[i].bounds);
			}
			return box;
		}

		internal static Vector3 Abs(Vector3 v)
		{
			return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
		}
	}

	public struct RaycastHit
	{
	}

	public struct ContactPoint
	{
		internal ContactPoint(Vector3 point, Vector3 normal)
		{
			this.point = point;
			this.normal = normal;
		}

		public Vector3 point { get; private set; }
		public Vector3 normal { get; private set; }
	}

	// What a collision message tells one side about the other.
	public class Collision
	{
		public Collider collider { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }

		public GameObject gameObject
		{
			get { return collider.gameObject; }
		}
	}

	public struct LayerMask
	{
		public static int NameToLayer(string layerName)
		{
			switch (layerName)
			{
				case "Default": return 0;
				case "Obstacle": return 8;
				case "NGUI": return 9;
				default: return -1;
			}
		}
	}
}
