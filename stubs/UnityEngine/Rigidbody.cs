// Stand-in for the Unity engine's Rigidbody: velocity, gravity, forces, constraints, sleep (stubs/UnityEngine).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	public class Rigidbody : Component
	{
		private const float MaxAngularVelocity = 7f; // the engine's default limit, in rad/s

		[SerializeField]
		private float m_Mass = 1f;
		[SerializeField]
		private bool m_UseGravity = true;
		[SerializeField]
		private bool m_IsKinematic;
		[SerializeField]
		private RigidbodyConstraints m_Constraints;

		private Vector3 linear;
		private Vector3 angular;
		// Forces wait for the next simulation step: per-second changes and instant changes of velocity.
		private Vector3 pendingAcceleration, pendingVelocityChange;
		private Vector3 pendingAngularAcceleration, pendingAngularChange;
		private bool sleeping;
		// The velocity with which the body went into its last step, for Collision.relativeVelocity.
		internal Vector3 stepVelocity;

		public float mass
		{
			get { return m_Mass; }
			set { m_Mass = value; }
		}

		public bool useGravity
		{
			get { return m_UseGravity; }
			set { m_UseGravity = value; }
		}

		public bool isKinematic
		{
			get { return m_IsKinematic; }
			set { m_IsKinematic = value; }
		}

		public RigidbodyConstraints constraints
		{
			get { return m_Constraints; }
			set { m_Constraints = value; }
		}

		public Vector3 velocity
		{
			get { return linear; }
			set
			{
				linear = value;
				sleeping &= value == Vector3.zero;
			}
		}

		public Vector3 angularVelocity
		{
			get { return angular; }
			set
			{
				angular = value;
				sleeping &= value == Vector3.zero;
			}
		}

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			Accumulate(force, mode, ref pendingAcceleration, ref pendingVelocityChange);
		}

		// Torque turns into angular acceleration with the mass standing in for the inertia.
		public void AddTorque(Vector3 torque)
		{
			AddTorque(torque, ForceMode.Force);
		}

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			Accumulate(torque, mode, ref pendingAngularAcceleration, ref pendingAngularChange);
		}

		private void Accumulate(Vector3 amount, ForceMode mode, ref Vector3 perSecond, ref Vector3 instant)
		{
			if (amount == Vector3.zero)
			{
				return;
			}
			float inverseMass = 1f / Mathf.Max(m_Mass, 1e-7f);
			switch (mode)
			{
				case ForceMode.Force: perSecond += amount * inverseMass; break;
				case ForceMode.Acceleration: perSecond += amount; break;
				case ForceMode.Impulse: instant += amount * inverseMass; break;
				default: instant += amount; break;
			}
			sleeping = false;
		}

		// Stops the body and drops pending forces; it stays put until WakeUp or a new force.
		public void Sleep()
		{
			linear = angular = Vector3.zero;
			ClearPending();
			sleeping = true;
		}

		public void WakeUp()
		{
			sleeping = false;
		}

		public bool IsSleeping()
		{
			return sleeping;
		}

		private void ClearPending()
		{
			pendingAcceleration = pendingVelocityChange = pendingAngularAcceleration = pendingAngularChange = Vector3.zero;
		}

		private bool Frozen(RigidbodyConstraints flag)
		{
			return (m_Constraints & flag) != 0;
		}

		// One physics step: forces and gravity, constraints, a swept move against solids, push-out, rotation.
		internal void Step(float dt, List<Collider> own, List<Collider> solids)
		{
			stepVelocity = Vector3.zero;
			if (m_IsKinematic || sleeping)
			{
				ClearPending();
				return;
			}
			linear += pendingAcceleration * dt + pendingVelocityChange;
			if (m_UseGravity)
			{
				linear += Physics.gravity * dt;
			}
			angular += pendingAngularAcceleration * dt + pendingAngularChange;
			ClearPending();
			bool[] frozen = { Frozen(RigidbodyConstraints.FreezePositionX), Frozen(RigidbodyConstraints.FreezePositionY), Frozen(RigidbodyConstraints.FreezePositionZ) };
			bool[] frozenRotation = { Frozen(RigidbodyConstraints.FreezeRotationX), Frozen(RigidbodyConstraints.FreezeRotationY), Frozen(RigidbodyConstraints.FreezeRotationZ) };
			for (int i = 0; i < 3; i++)
			{
				if (frozen[i])
				{
					linear[i] = 0f;
				}
				if (frozenRotation[i])
				{
					angular[i] = 0f;
				}
			}
			if (angular.magnitude > MaxAngularVelocity)
			{
				angular = angular.normalized * MaxAngularVelocity;
			}
			stepVelocity = linear;

			if (own.Count == 0)
			{
				transform.position += linear * dt;
			}
			else
			{
				List<Collider> blockers = new List<Collider>();
				foreach (int axis in new[] { 1, 0, 2 })
				{
					float d = linear[axis] * dt;
					if (d == 0f)
					{
						continue;
					}
					Vector3 delta = Vector3.zero;
					delta[axis] = Physics.Sweep(Physics.Union(own), axis, d, solids, blockers);
					transform.position += delta;
					if (blockers.Count > 0)
					{
						linear[axis] = 0f;
					}
				}
				// A body put inside a collider (for example by a script moving its transform) is pushed out.
				Vector3 push = Physics.PushOut(Physics.Union(own), solids, frozen);
				transform.position += push;
				for (int i = 0; i < 3; i++)
				{
					if (push[i] * linear[i] < 0f)
					{
						linear[i] = 0f;
					}
				}
			}

			float speed = angular.magnitude;
			if (speed > 0f)
			{
				transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, angular / speed) * transform.rotation;
			}
		}
	}
}
