// Stand-in for the Unity engine's colliders and CharacterController, all as axis-aligned boxes (stubs/UnityEngine).
using System.Collections.Generic;

namespace UnityEngine
{
	// Settings are serialized auto-properties, so Instantiate copies them.
	public abstract class Collider : Component
	{
		[field: SerializeField]
		public bool enabled { get; set; } = true;

		[field: SerializeField]
		public bool isTrigger { get; set; }

		// World-space axis-aligned box around the collider.
		public Bounds bounds
		{
			get { return WorldBounds(); }
		}

		internal abstract Bounds WorldBounds();

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			return bounds.ClosestPoint(position);
		}

		// The nearest rigidbody on this object or a parent, as the engine attaches compound colliders.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parentInternal)
				{
					Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
					if (body != null)
					{
						return body;
					}
				}
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		[field: SerializeField]
		public Vector3 center { get; set; } = Vector3.zero;

		[field: SerializeField]
		public Vector3 size { get; set; } = Vector3.one;

		// Same as the box around the 8 corners put through TransformPoint.
		internal override Bounds WorldBounds()
		{
			return Physics.OrientedBox(transform.TransformPoint(center), transform.rotation, Vector3.Scale(transform.lossyScale, size * 0.5f));
		}
	}

	// Centred on the transform.
	public class SphereCollider : Collider
	{
		[field: SerializeField]
		public float radius { get; set; } = 0.5f;

		internal override Bounds WorldBounds()
		{
			Vector3 s = Physics.Abs(transform.lossyScale);
			float r = radius * Mathf.Max(s.x, Mathf.Max(s.y, s.z));
			return new Bounds(transform.position, Vector3.one * (2f * r));
		}
	}

	// The engine's default capsule: centred on the transform, upright along Y, height 2.
	public class CapsuleCollider : Collider
	{
		[field: SerializeField]
		public float radius { get; private set; } = 0.5f;

		internal override Bounds WorldBounds()
		{
			Vector3 s = Physics.Abs(transform.lossyScale);
			float r = radius * Mathf.Max(s.z, s.x);
			return Physics.OrientedBox(transform.position, transform.rotation, new Vector3(r, Mathf.Max(s.y, r), r));
		}
	}

	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		Above = 2,
		Below = 4
	}

	// An upright box of center ± (radius, height/2, radius), scaled, at the transform's position.
	public class CharacterController : Collider
	{
		[field: SerializeField]
		public Vector3 center { get; private set; } = Vector3.zero;

		[field: SerializeField]
		public float height { get; set; } = 2f;

		[field: SerializeField]
		public float radius { get; set; } = 0.5f;

		// Whether other controllers and rigidbodies collide with this one.
		[field: SerializeField]
		public bool detectCollisions { get; set; } = true;

		private bool grounded;
		private CollisionFlags flags;

		public bool isGrounded
		{
			get { return grounded; }
		}

		public CollisionFlags collisionFlags
		{
			get { return flags; }
		}

		internal override Bounds WorldBounds()
		{
			Vector3 s = transform.lossyScale;
			Vector3 half = new Vector3(radius, Mathf.Max(height * 0.5f, radius), radius);
			return new Bounds(transform.position + Vector3.Scale(s, center), Physics.Abs(Vector3.Scale(s, half)) * 2f);
		}

		// Moves axis by axis (Y, X, Z), stopping a skin before solid colliders, and reports what it hit.
		public CollisionFlags Move(Vector3 motion)
		{
			flags = CollisionFlags.None;
			if (!enabled)
			{
				transform.position += motion;
				grounded = false;
				return flags;
			}
			List<Collider> solids = new List<Collider>();
			foreach (Collider c in Physics.LiveColliders())
			{
				if (!c.isTrigger && !c.transform.IsChildOf(transform) && Physics.Blocks(c))
				{
					solids.Add(c);
				}
			}
			// A controller left inside a solid (spawned or moved there by a script) is pushed out first.
			transform.position += Physics.PushOut(bounds, solids, new bool[3]);

			List<Collider> hits = new List<Collider>();
			Physics.MoveAxisByAxis(transform, () => bounds, motion, solids, (axis, blockers) =>
			{
				flags |= axis != 1 ? CollisionFlags.Sides : motion[axis] < 0f ? CollisionFlags.Below : CollisionFlags.Above;
				foreach (Collider c in blockers)
				{
					if (!hits.Exists(h => ReferenceEquals(h, c)))
					{
						hits.Add(c);
					}
				}
			});
			grounded = (flags & CollisionFlags.Below) != 0;
			foreach (Collider c in hits)
			{
				if (this != null && c != null)
				{
					Physics.Message(gameObject, "OnControllerColliderHit", new ControllerColliderHit(c));
				}
			}
			return flags;
		}
	}

	public class ControllerColliderHit
	{
		internal ControllerColliderHit(Collider collider)
		{
			this.collider = collider;
		}

		public Collider collider { get; private set; }

		public GameObject gameObject
		{
			get { return collider.gameObject; }
		}
	}
}
