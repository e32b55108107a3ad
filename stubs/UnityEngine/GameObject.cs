// Stand-in for the Unity engine's GameObject (stubs/UnityEngine).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool _activeSelf = true;
		private Transform _transform;

		/// <summary>
		/// Any int is stored here, unlike Unity, whose layer setter accepts only 0 to 31 and logs
		/// an error for anything else.
		/// </summary>
		public int layer;
		/// <summary>
		/// Any string can be assigned here, unlike Unity, which throws when the tag is not defined
		/// in the tag manager.
		/// </summary>
		public string tag = "Untagged";

		public GameObject(string name) : this(name, true)
		{
		}

		// Clones are built detached and only join the scene once complete.
		internal GameObject(string name, bool addToScene)
		{
			this.name = name;
			_transform = new Transform();
			_transform.gameObject = this;
			components.Add(_transform);
			if (addToScene)
			{
				EngineHost.AddRoot(this);
			}
		}

		public Transform transform
		{
			get { return _transform; }
		}

		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (!_activeSelf || destroyed)
				{
					return false;
				}
				Transform parent = _transform.parentInternal;
				return ReferenceEquals(parent, null) || parent.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value || destroyed)
			{
				return;
			}
			bool was = activeInHierarchy;
			_activeSelf = value;
			EngineHost.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				Type needed = req.m_Type0;
				if (!needed.IsAbstract && GetComponent(needed) == null)
				{
					AddComponent(needed);
				}
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObject = this;
			components.Add(c);
			EngineHost.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T t && !c.destroyed)
				{
					return t;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
			{
				if (c.GetType().Name == type && !c.destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			CollectComponents(found);
			return found.ToArray();
		}

		// Adds this object's live components of type T to the list.
		internal void CollectComponents<T>(List<T> found)
		{
			foreach (Component c in components)
			{
				if (c is T t && !c.destroyed)
				{
					found.Add(t);
				}
			}
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			CollectInChildren(this, includeInactive, found);
			return found.ToArray();
		}

		private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.activeInHierarchy)
			{
				return;
			}
			go.CollectComponents(found);
			foreach (Transform child in go._transform.children)
			{
				CollectInChildren(child.gameObject, includeInactive, found);
			}
		}

		public void SendMessage(string methodName)
		{
			Send(methodName, null, false, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			Send(methodName, value, true, SendMessageOptions.RequireReceiver);
		}

		// Calls the method on every script of this object by reflection, as Unity's messages do.
		internal void Send(string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || c.destroyed)
				{
					continue;
				}
				MethodInfo method = FindMessageMethod(mb.GetType(), methodName, value, hasValue);
				if (method == null)
				{
					continue;
				}
				received = true;
				object[] args = method.GetParameters().Length == 0 ? new object[0] : new object[] { ConvertArgument(value, method.GetParameters()[0].ParameterType) };
				object result = EngineHost.InvokeMethod(method, mb, args);
				if (result is System.Collections.IEnumerator routine)
				{
					mb.StartCoroutine(routine);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
			}
		}

		private static MethodInfo FindMessageMethod(Type type, string methodName, object value, bool hasValue)
		{
			MethodInfo fallback = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != methodName)
					{
						continue;
					}
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && hasValue && (value == null ? !ps[0].ParameterType.IsValueType : ConvertArgument(value, ps[0].ParameterType) != null))
					{
						return m;
					}
					if (ps.Length == 0 && !hasValue)
					{
						return m;
					}
					if (ps.Length <= 1 && fallback == null)
					{
						fallback = m;
					}
				}
			}
			return fallback;
		}

		private static object ConvertArgument(object value, Type target)
		{
			if (value == null)
			{
				return target.IsValueType ? Activator.CreateInstance(target) : null;
			}
			if (target.IsInstanceOfType(value))
			{
				return value;
			}
			try
			{
				return Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				return null;
			}
		}

		// Finds an active object by name, or by a path such as "A/B/C" whose last parts match.
		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in EngineHost.ActiveObjects())
			{
				if (go.name == parts[parts.Length - 1] && MatchesPath(go, parts, rooted))
				{
					return go;
				}
			}
			return null;
		}

		private static bool MatchesPath(GameObject go, string[] parts, bool rooted)
		{
			Transform t = go.transform;
			for (int i = parts.Length - 1; i >= 0; i--)
			{
				if (ReferenceEquals(t, null) || t.gameObject.name != parts[i])
				{
					return false;
				}
				t = t.parentInternal;
			}
			return !rooted || ReferenceEquals(t, null);
		}
	}
}
