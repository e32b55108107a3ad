// Stand-in for the Unity player loop: scene objects, script lifecycle, coroutines, instantiation and destruction
// (stubs/UnityEngine). The host program and the tests drive it through EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class EngineHost
	{
		private sealed class Callbacks
		{
			public MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, OnGUI, OnDisable, OnDestroy;
		}

		private struct Pending
		{
			public Object target;
			public MonoBehaviour owner;
			public string method;
			public float time;
		}

		private static readonly List<GameObject> roots = new List<GameObject>();
		private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<Pending> destroyQueue = new List<Pending>();
		private static readonly List<Pending> invokes = new List<Pending>();
		private static readonly Dictionary<Type, Callbacks> callbackCache = new Dictionary<Type, Callbacks>();
		private static float fixedAccumulator;

		// Every line the engine logged since the last Reset, and where it is written.
		public static readonly List<string> Log = new List<string>();
		public static TextWriter Output = Console.Out;

		public static IList<GameObject> Roots
		{
			get { return roots.AsReadOnly(); }
		}

		// Destroys the whole scene and sets every engine setting back to its start value.
		public static void Reset(string dataPath, int seed)
		{
			foreach (GameObject go in roots.ToArray())
			{
				DestroyNow(go);
			}
			roots.Clear();
			behaviours.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			invokes.Clear();
			fixedAccumulator = 0f;
			Log.Clear();
			// Every stand-in that keeps static state has an internal static ResetState().
			foreach (Type t in typeof(EngineHost).Assembly.GetTypes())
			{
				MethodInfo m = t.GetMethod("ResetState", BindingFlags.Static | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (m != null)
				{
					m.Invoke(null, null);
				}
			}
			Screen.SetResolution(1080, 1920, false);
			Application.persistentDataPath = dataPath;
			Application.dataPath = dataPath;
			Directory.CreateDirectory(dataPath);
			PlayerPrefs.Load();
			Random.InitState(seed);
		}

		// One frame of the player loop: Start, fixed steps with physics, Update, coroutines, Invoke,
		// OnGUI, end-of-frame coroutines and the destroys of this frame.
		public static void Step(float deltaTime)
		{
			Step(deltaTime, null);
		}

		// A frame in which the host's input (a touch, a button message) is handled at the start of the
		// Update phase, as the engine's input scripts do: what it destroys is gone at the end of this frame
		// and what it creates first updates in the next.
		public static void Step(float deltaTime, Action input)
		{
			Time.BeginFrame(deltaTime);
			RunStarts();
			fixedAccumulator += Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.BeginFixedStep();
				Broadcast(c => c.FixedUpdate);
				Physics.Simulate(Time.fixedDeltaTime);
				Time.EndFixedStep();
			}
			RunStarts();
			if (input != null)
			{
				try
				{
					input();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			// No LateUpdate phase runs, so a LateUpdate method on a script is never called in this
			// stub, unlike Unity, which calls it each frame after Update and the resumed
			// coroutines.
			Broadcast(c => c.Update);
			ResumeCoroutines(co => !co.waitEndOfFrame && Due(co), co => { });
			RunInvokes();
			// OnGUI runs once per frame here. Unity calls it at least twice per frame, for the
			// layout and the repaint events, so per-call counters or state can differ from the
			// engine.
			Broadcast(c => c.OnGUI);
			ResumeCoroutines(co => co.waitEndOfFrame, co => co.waitEndOfFrame = false);
			ProcessDestroys();
		}

		// Runs frames of the given length until the given number of seconds of real (unscaled) frames passed.
		public static void Run(float seconds, float frameTime)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / frameTime));
			for (int i = 0; i < frames; i++)
			{
				Step(frameTime);
			}
		}

		public static void ApplicationPause(bool paused)
		{
			SendToAll("OnApplicationPause", paused);
		}

		public static void ApplicationFocus(bool focused)
		{
			SendToAll("OnApplicationFocus", focused);
		}

		internal static void Write(string line)
		{
			Log.Add(line);
			if (Output != null)
			{
				Output.WriteLine(line);
			}
		}

		internal static void AddRoot(GameObject go)
		{
			if (!roots.Contains(go))
			{
				roots.Add(go);
			}
		}

		internal static void RemoveRoot(GameObject go)
		{
			roots.Remove(go);
		}

		// Active objects in hierarchy order.
		internal static List<GameObject> ActiveObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject root in roots)
			{
				CollectActive(root, list);
			}
			return list;
		}

		private static void CollectActive(GameObject go, List<GameObject> list)
		{
			if (!go._activeSelf || go.destroyed)
			{
				return;
			}
			list.Add(go);
			foreach (Transform child in go.transform.children)
			{
				CollectActive(child.gameObject, list);
			}
		}

		private static void CollectAll(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.transform.children)
			{
				CollectAll(child.gameObject, list);
			}
		}

		private static Callbacks CallbacksOf(Type type)
		{
			Callbacks cb;
			if (!callbackCache.TryGetValue(type, out cb))
			{
				cb = new Callbacks();
				foreach (FieldInfo f in typeof(Callbacks).GetFields())
				{
					f.SetValue(cb, FindCallback(type, f.Name));
				}
				callbackCache[type] = cb;
			}
			return cb;
		}

		private static MethodInfo FindCallback(Type type, string name)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null)
				{
					return m;
				}
			}
			return null;
		}

		// Calls a script method the way the engine does: an exception is logged and the loop goes on.
		private static void Call(MonoBehaviour mb, MethodInfo method)
		{
			if (method == null)
			{
				return;
			}
			try
			{
				object result = method.Invoke(mb, null);
				// Any callback that returns IEnumerator is started as a coroutine here, Update and
				// Awake included. Unity does this only for Start and certain event messages.
				if (result is IEnumerator routine)
				{
					mb.StartCoroutine(routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		// Used by SendMessage: exceptions reach the sender, as in the engine.
		internal static object InvokeMethod(MethodInfo method, object target, object[] args)
		{
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		private static void Broadcast(Func<Callbacks, MethodInfo> pick)
		{
			MonoBehaviour[] snapshot = behaviours.ToArray();
			foreach (MonoBehaviour mb in snapshot)
			{
				if (!mb.live || !mb.startCalled || mb.destroyed)
				{
					continue;
				}
				MethodInfo m = pick(CallbacksOf(mb.GetType()));
				if (m != null)
				{
					Call(mb, m);
				}
			}
		}

		private static void SendToAll(string message, object value)
		{
			foreach (GameObject go in ActiveObjects())
			{
				go.Send(message, value, true, SendMessageOptions.DontRequireReceiver);
			}
		}

		private static void RunStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in behaviours.ToArray())
				{
					if (mb.live && !mb.startCalled && !mb.destroyed)
					{
						mb.startCalled = true;
						any = true;
						Call(mb, CallbacksOf(mb.GetType()).Start);
					}
				}
				if (!any)
				{
					return;
				}
			}
		}

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null)
			{
				return;
			}
			behaviours.Add(mb);
			if (c.gameObject.activeInHierarchy)
			{
				Awaken(mb);
			}
		}

		private static void Awaken(MonoBehaviour mb)
		{
			Callbacks cb = CallbacksOf(mb.GetType());
			if (!mb.awakeCalled)
			{
				mb.awakeCalled = true;
				Call(mb, cb.Awake);
			}
			if (mb.enabled && !mb.live && !mb.destroyed && mb.gameObject.activeInHierarchy)
			{
				mb.live = true;
				Call(mb, cb.OnEnable);
			}
		}

		private static void Disable(MonoBehaviour mb)
		{
			if (mb.live)
			{
				mb.live = false;
				Call(mb, CallbacksOf(mb.GetType()).OnDisable);
			}
		}

		// Called after activeSelf or the parent changed; runs Awake/OnEnable or OnDisable over the subtree.
		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (!wasActive && now)
			{
				// The whole subtree is active first, then each object wakes in hierarchy order.
				List<GameObject> list = new List<GameObject>();
				CollectActive(go, list);
				foreach (GameObject g in list)
				{
					foreach (Component c in g.components.ToArray())
					{
						if (!g.activeInHierarchy)
						{
							break;
						}
						if (c is MonoBehaviour mb && !mb.destroyed)
						{
							Awaken(mb);
						}
					}
				}
			}
			else if (wasActive && !now)
			{
				DeactivateTree(go);
			}
		}

		private static void DeactivateTree(GameObject go)
		{
			List<GameObject> list = new List<GameObject>();
			list.Add(go);
			foreach (Transform child in go.transform.children)
			{
				CollectActive(child.gameObject, list);
			}
			foreach (GameObject g in list)
			{
				foreach (Component c in g.components.ToArray())
				{
					if (c is MonoBehaviour mb)
					{
						Disable(mb);
						StopCoroutines(mb);
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.awakeCalled || mb.destroyed || !mb.gameObject.activeInHierarchy)
			{
				return;
			}
			if (mb.enabled)
			{
				Awaken(mb);
			}
			else
			{
				Disable(mb);
			}
		}

		// ---- Coroutines and Invoke ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine(owner, routine);
			if (owner.destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			owner.coroutines.Add(co);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		private static bool Due(Coroutine co)
		{
			if (co.waitFor != null)
			{
				return co.waitFor.done;
			}
			return Time.frameCount > co.waitFrame && Time.time >= co.waitUntil;
		}

		private static void ResumeCoroutines(Func<Coroutine, bool> ready, Action<Coroutine> clear)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || !ready(co))
				{
					continue;
				}
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
				{
					Finish(co);
					continue;
				}
				clear(co);
				co.waitFor = null;
				Advance(co);
			}
			coroutines.RemoveAll(co => co.done);
		}

		// Runs the coroutine until its next yield and records what it waits for.
		private static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(co);
					return;
				}
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0)
					{
						Finish(co);
						return;
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					co.stack.Push(nested);
					continue;
				}
				co.waitFrame = Time.frameCount;
				co.waitUntil = 0f;
				if (y is WaitForSeconds w)
				{
					co.waitUntil = Time.time + w.seconds;
				}
				else if (y is WaitForEndOfFrame)
				{
					co.waitEndOfFrame = true;
				}
				else if (y is Coroutine other && !other.done)
				{
					co.waitFor = other;
				}
				return;
			}
		}

		private static void Finish(Coroutine co)
		{
			co.done = true;
			co.owner.coroutines.Remove(co);
		}

		private static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine co in mb.coroutines.ToArray())
			{
				Finish(co);
			}
		}

		internal static void ScheduleInvoke(MonoBehaviour mb, string method, float delay)
		{
			invokes.Add(new Pending { owner = mb, method = method, time = Time.time + delay });
		}

		private static void RunInvokes()
		{
			foreach (Pending p in invokes.ToArray())
			{
				if (Time.time < p.time)
				{
					continue;
				}
				invokes.Remove(p);
				if (!p.owner.destroyed)
				{
					// A name with no parameterless method is skipped silently here, whereas Unity
					// logs an error that the invoked method couldn't be called.
					Call(p.owner, FindCallback(p.owner.GetType(), p.method));
				}
			}
		}

		// ---- Destruction ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (obj == null)
			{
				return;
			}
			destroyQueue.Add(new Pending { target = obj, time = Time.time + delay });
		}

		private static void ProcessDestroys()
		{
			bool any = false;
			foreach (Pending p in destroyQueue.ToArray())
			{
				if (Time.time >= p.time)
				{
					destroyQueue.Remove(p);
					DestroyNow(p.target);
					any = true;
				}
			}
			if (any)
			{
				behaviours.RemoveAll(mb => mb.destroyed);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
			{
				return;
			}
			if (obj is GameObject go)
			{
				List<GameObject> all = new List<GameObject>();
				CollectAll(go, all);
				if (go.activeInHierarchy)
				{
					DeactivateTree(go);
				}
				foreach (GameObject g in all)
				{
					foreach (Component c in g.components.ToArray())
					{
						if (c is MonoBehaviour mb && mb.awakeCalled && !mb.destroyed)
						{
							mb.live = false;
							StopCoroutines(mb);
							Call(mb, CallbacksOf(mb.GetType()).OnDestroy);
						}
					}
				}
				foreach (GameObject g in all)
				{
					foreach (Component c in g.components)
					{
						c.destroyed = true;
					}
					g.destroyed = true;
				}
				Transform parent = go.transform.parentInternal;
				if (parent != null)
				{
					parent.children.Remove(go.transform);
				}
				else
				{
					roots.Remove(go);
				}
			}
			else if (obj is Component c)
			{
				if (c is Transform)
				{
					Debug.LogError("Can't destroy Transform component of '" + c.name + "'.");
					return;
				}
				if (c is MonoBehaviour mb && !mb.destroyed)
				{
					Disable(mb);
					StopCoroutines(mb);
					if (mb.awakeCalled)
					{
						Call(mb, CallbacksOf(mb.GetType()).OnDestroy);
					}
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		// ---- Instantiate ----

		// Deep-clones a GameObject hierarchy (or the hierarchy of a component), copies the serialized
		// fields of every component, points references into the original hierarchy at the clones,
		// then lets the clone run its lifecycle.
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject;
			if (source == null && original is Component comp)
			{
				source = comp.gameObject;
			}
			if (source == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, original.GetType(), new Dictionary<object, object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject clone = CloneTree(source, map, pairs);
			foreach (KeyValuePair<Component, Component> pair in pairs)
			{
				CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
			}
			clone.name = source.name + "(Clone)";
			clone.transform.localPosition = position ?? source.transform.position;
			clone.transform.localRotation = rotation ?? source.transform.rotation;
			foreach (KeyValuePair<Component, Component> pair in pairs)
			{
				if (pair.Value is MonoBehaviour mb)
				{
					behaviours.Add(mb);
				}
			}
			roots.Add(clone);
			ActiveChanged(clone, false);
			return (Object)map[original];
		}

		private static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject clone = new GameObject(source.name, false);
			clone._activeSelf = source._activeSelf;
			clone.layer = source.layer;
			clone.tag = source.tag;
			map[source] = clone;
			map[source.transform] = clone.transform;
			clone.transform.localPosition = source.transform.localPosition;
			clone.transform.localRotation = source.transform.localRotation;
			clone.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
				{
					continue;
				}
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = clone;
				clone.components.Add(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childClone = CloneTree(child.gameObject, map, pairs);
				childClone.transform.parentInternal = clone.transform;
				clone.transform.children.Add(childClone.transform);
			}
			return clone;
		}

		private static void CopyFields(object source, object target, Type type, Dictionary<object, object> map)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (IsSerialized(f))
					{
						f.SetValue(target, CopyValue(f.GetValue(source), map));
					}
				}
			}
		}

		// Unity's serialization rule: public or [SerializeField] fields of serializable types.
		private static bool IsSerialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
			{
				return false;
			}
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
			{
				return false;
			}
			return IsSerializableType(f.FieldType);
		}

		private static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			}
			// A list or array whose elements are lists or arrays passes here and is deep-copied by
			// Instantiate. Unity skips nested containers and jagged arrays when serializing.
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return IsSerializableType(t.GetGenericArguments()[0]);
			}
			if (t.Assembly == typeof(object).Assembly || typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract)
			{
				return false;
			}
			// Any value type outside the core library counts as serializable here. A custom struct
			// without [Serializable] is therefore copied by Instantiate, while Unity leaves it at
			// its default value.
			return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
		}

		private static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null)
			{
				return null;
			}
			Type t = value.GetType();
			if (value is Object o)
			{
				object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			if (t.IsPrimitive || t.IsEnum || value is string)
			{
				return value;
			}
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				}
				return copy;
			}
			if (value is IList list && t.IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in list)
				{
					copy.Add(CopyValue(item, map));
				}
				return copy;
			}
			if (t.IsValueType)
			{
				object boxed = value;
				CopyFields(value, boxed, t, map);
				return boxed;
			}
			object instance = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true)
				: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(value, instance, t, map);
			return instance;
		}
	}
}
