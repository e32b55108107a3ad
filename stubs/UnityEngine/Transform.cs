// Stand-in for the Unity engine's Transform: a parent/child hierarchy with local and world poses (stubs/UnityEngine).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentInternal;
		internal readonly List<Transform> children = new List<Transform>();
		private Vector3 _localPosition = Vector3.zero;
		private Quaternion _localRotation = Quaternion.identity;
		private Vector3 _localScale = Vector3.one;

		internal Transform()
		{
		}

		public Vector3 localPosition
		{
			get { return _localPosition; }
			set { _localPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return _localRotation; }
			set { _localRotation = Normalized(value); }
		}

		public Vector3 localScale
		{
			get { return _localScale; }
			set { _localScale = value; }
		}

		public Vector3 position
		{
			get { return ReferenceEquals(parentInternal, null) ? _localPosition : parentInternal.TransformPoint(_localPosition); }
			set { _localPosition = ReferenceEquals(parentInternal, null) ? value : parentInternal.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return ReferenceEquals(parentInternal, null) ? _localRotation : parentInternal.rotation * _localRotation; }
			set
			{
				Quaternion q = Normalized(value);
				_localRotation = ReferenceEquals(parentInternal, null) ? q : Quaternion.Inverse(parentInternal.rotation) * q;
			}
		}

		public Vector3 lossyScale
		{
			get { return ReferenceEquals(parentInternal, null) ? _localScale : Vector3.Scale(parentInternal.lossyScale, _localScale); }
		}

		/// <summary>
		/// Read-only here; Unity's eulerAngles can also be set.
		/// </summary>
		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
		}

		public Vector3 localEulerAngles
		{
			get { return _localRotation.eulerAngles; }
			set { _localRotation = Quaternion.Euler(value); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		public Transform parent
		{
			get { return parentInternal; }
			set { SetParent(value, true); }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		// Reparenting keeps the world pose unless told otherwise, and may activate or deactivate the object.
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == parentInternal)
			{
				return;
			}
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			if (!ReferenceEquals(parentInternal, null))
			{
				parentInternal.children.Remove(this);
			}
			else
			{
				EngineHost.RemoveRoot(gameObject);
			}
			parentInternal = newParent;
			if (newParent != null)
			{
				newParent.children.Add(this);
			}
			else
			{
				EngineHost.AddRoot(gameObject);
			}
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
				_localScale = new Vector3(Divide(scale.x, parentScale.x), Divide(scale.y, parentScale.y), Divide(scale.z, parentScale.z));
			}
			EngineHost.ActiveChanged(gameObject, wasActive);
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public Transform Find(string n)
		{
			Transform current = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.children)
				{
					if (child.gameObject.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		public bool IsChildOf(Transform other)
		{
			for (Transform t = this; t != null; t = t.parentInternal)
			{
				if (t == other)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Scale is applied per axis before rotation, so rotated children of a non-uniformly scaled
		/// parent get no skew here, unlike Unity, which uses the full local-to-world matrix;
		/// TransformVector and InverseTransformPoint work the same way here.
		/// </summary>
		public Vector3 TransformPoint(Vector3 p)
		{
			return position + rotation * Vector3.Scale(lossyScale, p);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(Divide(local.x, s.x), Divide(local.y, s.y), Divide(local.z, s.z));
		}

		public Vector3 TransformVector(Vector3 v)
		{
			return rotation * Vector3.Scale(lossyScale, v);
		}

		public Vector3 TransformDirection(Vector3 v)
		{
			return rotation * v;
		}

		public void Translate(Vector3 translation)
		{
			Translate(translation, Space.Self);
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
		}

		public void Rotate(Vector3 eulers)
		{
			localRotation = _localRotation * Quaternion.Euler(eulers);
		}

		public void Rotate(Vector3 axis, float angle)
		{
			localRotation = _localRotation * Quaternion.AngleAxis(angle, axis);
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 0f)
			{
				rotation = Quaternion.LookRotation(dir, Vector3.up);
			}
		}

		/// <summary>
		/// Enumerates a copy of the children, so reparenting inside a foreach skips no child;
		/// Unity's enumerator reads the live child list by index.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(children).GetEnumerator();
		}

		private static float Divide(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		// A zero quaternion (for example new Quaternion()) stands for no rotation.
		private static Quaternion Normalized(Quaternion q)
		{
			return Quaternion.Normalize(q);
		}
	}
}
