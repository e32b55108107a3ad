// Stand-in for the Unity engine's Component, Behaviour, MonoBehaviour and coroutine yield types (stubs/UnityEngine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObjectInternal;

		public GameObject gameObject
		{
			get { return gameObjectInternal; }
			internal set { gameObjectInternal = value; }
		}

		public Transform transform
		{
			get { return gameObjectInternal.transform; }
		}

		public override string name
		{
			get { return ReferenceEquals(gameObjectInternal, null) ? base.name : gameObjectInternal.name; }
			set
			{
				if (!ReferenceEquals(gameObjectInternal, null))
				{
					gameObjectInternal.name = value;
				}
			}
		}

		public string tag
		{
			get { return gameObjectInternal.tag; }
			set { gameObjectInternal.tag = value; }
		}

		public T GetComponent<T>()
		{
			return gameObjectInternal.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return gameObjectInternal.GetComponent(type);
		}

		public T GetComponentInChildren<T>()
		{
			return gameObjectInternal.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return gameObjectInternal.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return gameObjectInternal.GetComponentsInChildren<T>(includeInactive);
		}
	}

	public class Behaviour : Component
	{
		// Unity serializes the enabled flag with every behaviour.
		[SerializeField]
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
				{
					return;
				}
				m_Enabled = value;
				EngineHost.EnabledChanged(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awakeCalled;
		internal bool startCalled;
		internal bool live;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineHost.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine_Auto(IEnumerator routine)
		{
			return StartCoroutine(routine);
		}

		public void Invoke(string methodName, float time)
		{
			EngineHost.ScheduleInvoke(this, methodName, time);
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	// A running coroutine: a stack of enumerators, so yielding another enumerator or coroutine nests.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal int waitFrame;
		internal float waitUntil;
		internal bool waitEndOfFrame;
		internal Coroutine waitFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}
	}
}
