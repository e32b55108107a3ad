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
		FreezeRotation = 112
	}

	public enum ForceMode
	{
		Force = 0,
		VelocityChange = 2,
		Acceleration = 5
	}

	// A body of mass 1: a force is an acceleration.
	public class Rigidbody : Component
	{
		private const float MaxAngularVelocity = 7f; // the engine's default limit, in rad/s

		private Vector3 linear;
		private Vector3 angular;
		// Forces wait for the next simulation step: per-second changes and instant changes of velocity.
		private Vector3 pendingAcceleration, pendingVelocityChange;
		private Vector3 pendingAngularAcceleration, pendingAngularChange;
		private bool sleeping;

		// Settings are serialized auto-properties, so Instantiate copies them.
		[field: SerializeField]
		public bool useGravity { get; set; } = true;

		[field: SerializeField]
		public bool isKinematic { get; set; }

		[field: SerializeField]
		public RigidbodyConstraints constraints { get; set; }

		public Vector3 velocity
		{
			get { return linear; }
			set
			{
				linear = value;
				sleeping &= value == Vector3.zero;
			}
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			Accumulate(force, mode, ref pendingAcceleration, ref pendingVelocityChange);
		}

		// Torque turns into angular acceleration with the mass (1) standing in for the inertia.
		public void AddTorque(Vector3 torque)
		{
			Accumulate(torque, ForceMode.Force, ref pendingAngularAcceleration, ref pendingAngularChange);
		}

		private void Accumulate(Vector3 amount, ForceMode mode, ref Vector3 perSecond, ref Vector3 instant)
		{
			if (amount == Vector3.zero)
			{
				return;
			}
			if (mode == ForceMode.VelocityChange)
			{
				instant += amount;
			}
			else
			{
				perSecond += amount;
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

		private void ClearPending()
		{
			pendingAcceleration = pendingVelocityChange = pendingAngularAcceleration = pendingAngularChange = Vector3.zero;
		}

		private bool Frozen(RigidbodyConstraints flag)
		{
			return (constraints & flag) != 0;
		}

		// One physics step: forces and gravity, constraints, a swept move against solids, push-out, rotation.
		internal void Step(float dt, List<Collider> own, List<Collider> solids)
		{
			if (isKinematic || sleeping)
			{
				ClearPending();
				return;
			}
			linear += pendingAcceleration * dt + pendingVelocityChange;
			if (useGravity)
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

			if (own.Count == 0)
			{
				transform.position += linear * dt;
			}
			else
			{
				Physics.MoveAxisByAxis(transform, () => Physics.Union(own), linear * dt, solids, (axis, blockers) => linear[axis] = 0f);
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
