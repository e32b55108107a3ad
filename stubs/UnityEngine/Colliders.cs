// Stand-in for the Unity engine's colliders and CharacterController, all as axis-aligned boxes (stubs/UnityEngine).
using System.Collections.Generic;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		[SerializeField]
		private bool m_Enabled = true;
		[SerializeField]
		private bool m_IsTrigger;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public bool isTrigger
		{
			get { return m_IsTrigger; }
			set { m_IsTrigger = value; }
		}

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
		[SerializeField]
		private Vector3 m_Center = Vector3.zero;
		[SerializeField]
		private Vector3 m_Size = Vector3.one;

		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		public Vector3 size
		{
			get { return m_Size; }
			set { m_Size = value; }
		}

		// Same as the box around the 8 corners put through TransformPoint.
		internal override Bounds WorldBounds()
		{
			return Physics.OrientedBox(transform.TransformPoint(m_Center), transform.rotation, Vector3.Scale(transform.lossyScale, m_Size * 0.5f));
		}
	}

	public class SphereCollider : Collider
	{
		[SerializeField]
		private Vector3 m_Center = Vector3.zero;
		[SerializeField]
		private float m_Radius = 0.5f;

		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		public float radius
		{
			get { return m_Radius; }
			set { m_Radius = value; }
		}

		internal override Bounds WorldBounds()
		{
			Vector3 s = Physics.Abs(transform.lossyScale);
			float r = m_Radius * Mathf.Max(s.x, Mathf.Max(s.y, s.z));
			return new Bounds(transform.TransformPoint(m_Center), Vector3.one * (2f * r));
		}
	}

	public class CapsuleCollider : Collider
	{
		[SerializeField]
		private Vector3 m_Center = Vector3.zero;
		[SerializeField]
		private float m_Radius = 0.5f;
		[SerializeField]
		private float m_Height = 2f;
		[SerializeField]
		private int m_Direction = 1;

		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		public float radius
		{
			get { return m_Radius; }
			set { m_Radius = value; }
		}

		public float height
		{
			get { return m_Height; }
			set { m_Height = value; }
		}

		// 0 = X, 1 = Y, 2 = Z.
		public int direction
		{
			get { return m_Direction; }
			set { m_Direction = value; }
		}

		internal override Bounds WorldBounds()
		{
			Vector3 s = Physics.Abs(transform.lossyScale);
			int a = m_Direction, b = (a + 1) % 3, c = (a + 2) % 3;
			float r = m_Radius * Mathf.Max(s[b], s[c]);
			Vector3 half = new Vector3(r, r, r);
			half[a] = Mathf.Max(m_Height * 0.5f * s[a], r);
			return Physics.OrientedBox(transform.TransformPoint(m_Center), transform.rotation, half);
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
		[SerializeField]
		private Vector3 m_Center = Vector3.zero;
		[SerializeField]
		private float m_Height = 2f;
		[SerializeField]
		private float m_Radius = 0.5f;
		[SerializeField]
		private bool m_DetectCollisions = true;

		private bool grounded;
		private CollisionFlags flags;

		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		public float height
		{
			get { return m_Height; }
			set { m_Height = value; }
		}

		public float radius
		{
			get { return m_Radius; }
			set { m_Radius = value; }
		}

		// Whether other controllers and rigidbodies collide with this one.
		public bool detectCollisions
		{
			get { return m_DetectCollisions; }
			set { m_DetectCollisions = value; }
		}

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
			Vector3 half = new Vector3(m_Radius, Mathf.Max(m_Height * 0.5f, m_Radius), m_Radius);
			return new Bounds(transform.position + Vector3.Scale(s, m_Center), Physics.Abs(Vector3.Scale(s, half)) * 2f);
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

			List<ControllerColliderHit> hits = new List<ControllerColliderHit>();
			List<Collider> blockers = new List<Collider>();
			Vector3 direction = motion.normalized;
			float moved = 0f;
			foreach (int axis in new[] { 1, 0, 2 })
			{
				float d = motion[axis];
				if (d == 0f)
				{
					continue;
				}
				Vector3 delta = Vector3.zero;
				delta[axis] = Physics.Sweep(bounds, axis, d, solids, blockers);
				transform.position += delta;
				moved += Mathf.Abs(delta[axis]);
				if (blockers.Count == 0)
				{
					continue;
				}
				flags |= axis != 1 ? CollisionFlags.Sides : d < 0f ? CollisionFlags.Below : CollisionFlags.Above;
				Bounds box = bounds;
				Vector3 normal = Vector3.zero;
				normal[axis] = d < 0f ? 1f : -1f;
				foreach (Collider c in blockers)
				{
					if (!hits.Exists(h => ReferenceEquals(h.collider, c)))
					{
						hits.Add(new ControllerColliderHit(this, c, Physics.FacePoint(box, c.bounds, axis, normal[axis]), normal, direction, moved));
					}
				}
			}
			grounded = (flags & CollisionFlags.Below) != 0;
			foreach (ControllerColliderHit hit in hits)
			{
				if (this != null && hit.collider != null)
				{
					Physics.Message(gameObject, "OnControllerColliderHit", hit);
				}
			}
			return flags;
		}
	}

	public class ControllerColliderHit
	{
		internal ControllerColliderHit(CharacterController controller, Collider collider, Vector3 point, Vector3 normal, Vector3 moveDirection, float moveLength)
		{
			this.controller = controller;
			this.collider = collider;
			this.point = point;
			this.normal = normal;
			this.moveDirection = moveDirection;
			this.moveLength = moveLength;
		}

		public CharacterController controller { get; private set; }
		public Collider collider { get; private set; }
		public Vector3 point { get; private set; }
		public Vector3 normal { get; private set; }
		public Vector3 moveDirection { get; private set; }
		public float moveLength { get; private set; }

		public GameObject gameObject
		{
			get { return collider.gameObject; }
		}

		public Transform transform
		{
			get { return collider.transform; }
		}
	}
}
