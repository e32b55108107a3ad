// Stand-in for the iTween tweening plug-in (stubs/iTween): each tween is a component on the tweened object that
// animates in Update over scaled time, sends its "oncomplete" message and removes itself.
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class iTween : MonoBehaviour
{
	// The easings the game names, and easeOutExpo, the default.
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInCubic, easeOutCubic, easeInQuart, easeInOutSine,
		easeOutExpo, easeInBack, easeOutBack, easeOutBounce
	}

	/// <summary>
	/// iTween also has a loop type that restarts each run; here only none and pingPong exist, and
	/// any other name falls back to none.
	/// </summary>
	public enum LoopType { none, pingPong }

	private enum Kind { MoveTo, MoveBy, ScaleTo, RotateTo, RotateBy, PunchScale, PunchPosition, ShakePosition, ShakeScale, ShakeRotation }

	// Runtime state only (not serialized): a clone made by Instantiate gets none of it and removes itself.
	private Hashtable args;
	private Kind kind;
	private float time, delay, elapsed;
	private EaseType ease;
	private LoopType loop;
	private bool isLocal, begun, stopped;
	private Vector3 from, to, final, amount, lastSet;
	private Quaternion startRotation;

	// ---- Static API ----

	public static Hashtable Hash(params object[] args)
	{
		// Throws on an odd count, while iTween logs an error and returns null.
		if (args.Length % 2 != 0)
		{
			throw new ArgumentException("iTween.Hash needs key/value pairs.");
		}
		Hashtable table = new Hashtable();
		for (int i = 0; i < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveTo); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveBy); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.ScaleTo); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateTo); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateBy); }
	public static void PunchScale(GameObject target, Hashtable args) { Launch(target, args, Kind.PunchScale); }
	public static void PunchPosition(GameObject target, Hashtable args) { Launch(target, args, Kind.PunchPosition); }
	public static void ShakeScale(GameObject target, Hashtable args) { Launch(target, args, Kind.ShakeScale); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, Kind.ShakePosition); }
	public static void ShakeRotation(GameObject target, Hashtable args) { Launch(target, args, Kind.ShakeRotation); }

	public static void RotateBy(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Hash("amount", amount, "time", time), Kind.RotateBy);
	}

	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Hash("amount", amount, "time", time), Kind.ShakePosition);
	}

	// Removes every tween on the object; no callbacks, values stay where they are.
	public static void Stop(GameObject target)
	{
		if (target == null)
		{
			return;
		}
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.Remove();
		}
	}

	private static void Launch(GameObject target, Hashtable source, Kind kind)
	{
		if (target == null)
		{
			Debug.LogError("iTween: the target object is null or destroyed.");
			return;
		}
		// Keys are matched without regard to case.
		Hashtable args = new Hashtable();
		foreach (DictionaryEntry e in source)
		{
			args[e.Key.ToString().ToLowerInvariant()] = e.Value;
		}
		// A new tween replaces a running one of the same kind on the object, without callback.
		foreach (iTween old in target.GetComponents<iTween>())
		{
			if (!old.stopped && old.args != null && Family(old.kind) == Family(kind))
			{
				old.RestoreOffset();
				old.Remove();
			}
		}
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.time = args.Contains("time") ? ToFloat(args["time"]) : 1f;
		tween.delay = args.Contains("delay") ? ToFloat(args["delay"]) : 0f;
		tween.isLocal = args.Contains("islocal") && Convert.ToBoolean(args["islocal"], CultureInfo.InvariantCulture);
		// A name iTween knows but this enum lacks, such as linear or spring, falls back to
		// easeOutExpo here without warning.
		tween.ease = ParseEnum(args["easetype"], EaseType.easeOutExpo);
		tween.loop = ParseEnum(args["looptype"], LoopType.none);
	}

	private static Kind Family(Kind k)
	{
		return k == Kind.MoveBy ? Kind.MoveTo : k == Kind.RotateBy ? Kind.RotateTo : k;
	}

	private static float ToFloat(object value)
	{
		return Convert.ToSingle(value, CultureInfo.InvariantCulture);
	}

	private static T ParseEnum<T>(object value, T fallback) where T : struct
	{
		if (value is T direct)
		{
			return direct;
		}
		T parsed;
		return value != null && Enum.TryParse(value.ToString(), true, out parsed) ? parsed : fallback;
	}

	// ---- The running tween ----

	private void Remove()
	{
		stopped = true;
		Destroy(this);
	}

	private void Update()
	{
		if (stopped)
		{
			return;
		}
		if (args == null)
		{
			Remove();
			return;
		}
		// Always scaled frame time: keys this stub never reads, such as ignoretimescale, speed,
		// path, onstart and onupdate, have no effect here, whereas iTween honours them.
		elapsed += Time.deltaTime;
		if (elapsed < delay)
		{
			return;
		}
		if (!begun)
		{
			begun = true;
			Begin();
		}
		float run = elapsed - delay;
		if (loop == LoopType.none && run >= time - 1e-5f)
		{
			Complete();
			return;
		}
		float t = time > 0f ? run / time : 1f;
		t = loop == LoopType.pingPong ? Mathf.PingPong(t, 1f) : t;
		Apply(t);
	}

	// Reads the start values when the tween actually begins (after its delay).
	private void Begin()
	{
		Transform tr = transform;
		switch (kind)
		{
			case Kind.MoveTo:
				from = isLocal ? tr.localPosition : tr.position;
				to = Target("position", from);
				final = to;
				break;
			case Kind.MoveBy:
				// Like Translate(amount, Space.Self), expressed as a local position.
				isLocal = true;
				from = tr.localPosition;
				Vector3 world = tr.position + tr.rotation * Amount();
				to = ReferenceEquals(tr.parent, null) ? world : tr.parent.InverseTransformPoint(world);
				final = to;
				break;
			case Kind.ScaleTo:
				from = tr.localScale;
				to = Target("scale", from);
				final = to;
				break;
			case Kind.RotateTo:
				from = isLocal ? tr.localEulerAngles : tr.eulerAngles;
				final = Target("rotation", from);
				// Each angle takes the short way round.
				to = new Vector3(from.x + Mathf.DeltaAngle(from.x, final.x), from.y + Mathf.DeltaAngle(from.y, final.y), from.z + Mathf.DeltaAngle(from.z, final.z));
				break;
			case Kind.RotateBy:
				// The amount counts full turns.
				isLocal = true;
				startRotation = tr.localRotation;
				from = tr.localEulerAngles;
				to = from + Amount() * 360f;
				final = to;
				break;
			case Kind.ShakeRotation:
				startRotation = tr.localRotation;
				from = tr.localEulerAngles;
				amount = Amount();
				break;
			default:
				amount = Amount();
				from = Current();
				lastSet = from;
				break;
		}
	}

	private Vector3 Amount()
	{
		if (args.Contains("amount"))
		{
			return (Vector3)args["amount"];
		}
		return Target(null, Vector3.zero);
	}

	// The vector under the given key (if any), with "x", "y" and "z" replacing single components.
	private Vector3 Target(string key, Vector3 start)
	{
		// Only a Vector3 is accepted under the key; iTween also takes a Transform for position,
		// rotation and scale, which here throws InvalidCastException.
		Vector3 v = key != null && args.Contains(key) ? (Vector3)args[key] : start;
		if (args.Contains("x")) v.x = ToFloat(args["x"]);
		if (args.Contains("y")) v.y = ToFloat(args["y"]);
		if (args.Contains("z")) v.z = ToFloat(args["z"]);
		return v;
	}

	private void Apply(float t)
	{
		Transform tr = transform;
		float e = Ease(ease, t);
		switch (kind)
		{
			case Kind.MoveTo:
			case Kind.MoveBy:
				SetPosition(Vector3.LerpUnclamped(from, to, e));
				break;
			case Kind.ScaleTo:
				tr.localScale = Vector3.LerpUnclamped(from, to, e);
				break;
			case Kind.RotateTo:
			case Kind.RotateBy:
				Quaternion r = Quaternion.Euler(Vector3.LerpUnclamped(from, to, e));
				if (isLocal) tr.localRotation = r; else tr.rotation = r;
				break;
			case Kind.ShakeRotation:
				tr.localRotation = Quaternion.Euler(from + Vector3.Scale(RandomSigned(), amount) * (1f - t));
				break;
			default:
				// Punch and shake offsets: if something else moved the object meanwhile, the base follows.
				Vector3 current = Current();
				if (!current.Equals(lastSet))
				{
					from += current - lastSet;
				}
				bool punch = kind == Kind.PunchScale || kind == Kind.PunchPosition;
				// Punch is a linearly fading sine with two full swings (t = 0.25 gives 0.75 × sin
				// π = 0); iTween's punch curve decays as a power of two with a period of 0.3, so
				// the motion differs in shape.
				Vector3 offset = punch ? amount * ((1f - t) * Mathf.Sin(t * Mathf.PI * 4f)) : Vector3.Scale(RandomSigned(), amount) * (1f - t);
				lastSet = from + offset;
				SetCurrent(lastSet);
				break;
		}
	}

	// Sets the exact end value, sends "oncomplete", then removes the tween.
	private void Complete()
	{
		switch (kind)
		{
			case Kind.MoveTo:
			case Kind.MoveBy:
				SetPosition(final);
				break;
			case Kind.ScaleTo:
				transform.localScale = final;
				break;
			case Kind.RotateTo:
			case Kind.RotateBy:
				Vector3 turns = final - from;
				bool fullTurns = kind == Kind.RotateBy && turns.x % 360f == 0f && turns.y % 360f == 0f && turns.z % 360f == 0f;
				Quaternion r = fullTurns ? startRotation : Quaternion.Euler(final);
				if (isLocal) transform.localRotation = r; else transform.rotation = r;
				break;
			default:
				RestoreOffset();
				break;
		}
		Remove();
		string method = args["oncomplete"] as string;
		if (string.IsNullOrEmpty(method))
		{
			return;
		}
		GameObject target = args.Contains("oncompletetarget") ? args["oncompletetarget"] as GameObject : gameObject;
		if (target == null)
		{
			return;
		}
		if (args.Contains("oncompleteparams"))
		{
			target.Send(method, args["oncompleteparams"], true, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			target.Send(method, null, false, SendMessageOptions.DontRequireReceiver);
		}
	}

	// Punches and shakes put the object back where it began.
	private void RestoreOffset()
	{
		if (!begun || !IsOffsetKind(kind))
		{
			return;
		}
		if (kind == Kind.ShakeRotation)
		{
			transform.localRotation = startRotation;
			return;
		}
		Vector3 current = Current();
		if (!current.Equals(lastSet))
		{
			from += current - lastSet;
		}
		SetCurrent(from);
	}

	private static bool IsOffsetKind(Kind k)
	{
		return k == Kind.PunchScale || k == Kind.PunchPosition || k == Kind.ShakePosition || k == Kind.ShakeScale || k == Kind.ShakeRotation;
	}

	private Vector3 Current()
	{
		return kind == Kind.PunchScale || kind == Kind.ShakeScale ? transform.localScale : transform.localPosition;
	}

	private void SetCurrent(Vector3 v)
	{
		if (kind == Kind.PunchScale || kind == Kind.ShakeScale) transform.localScale = v; else transform.localPosition = v;
	}

	private void SetPosition(Vector3 v)
	{
		if (isLocal) transform.localPosition = v; else transform.position = v;
	}

	private static Vector3 RandomSigned()
	{
		return new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
	}

	private static float Ease(EaseType type, float t)
	{
		const float c1 = 1.70158f, c3 = c1 + 1f;
		float u = 1f - t;
		switch (type)
		{
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return 1f - u * u;
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCubic: return 1f - u * u * u;
			case EaseType.easeInQuart: return t * t * t * t;
			case EaseType.easeInOutSine: return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeInBack: return c3 * t * t * t - c1 * t * t;
			case EaseType.easeOutBack: return 1f - c3 * u * u * u + c1 * u * u;
			case EaseType.easeOutBounce: return Bounce(t);
			default: return t;
		}
	}

	private static float Bounce(float t)
	{
		const float n = 7.5625f, d = 2.75f;
		if (t < 1f / d) return n * t * t;
		if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
		if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
		t -= 2.625f / d;
		return n * t * t + 0.984375f;
	}
}
