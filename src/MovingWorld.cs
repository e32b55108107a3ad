using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Exposes a basic behaviour that gets notified to the world is moved ahead.
/// </summary>
public class MovingWorldBehaviour : MonoBehaviour {
	/// <summary>
	/// All instances of all MovingWorldBehaviours.
	/// </summary>
	public static readonly List<MovingWorldBehaviour> List = new List<MovingWorldBehaviour>();


	/// <summary>
	/// Initializes the MovingWorldBehaviour holder.
	/// </summary>
	protected virtual void Awake () {
		// Registers every instance, including inactive ones, in one static list shared by all
		// subclasses.
		List.Add(this);
	}
	
	/// <summary>
	/// Destroys the MovingWorldBehaviour instance.
	/// </summary>
	protected virtual void OnDestroy () {
		List.Remove(this);
	}
	
	/// <summary>
	/// Mutates all registered MovingWorldBehaviours' position, to move the apparent world ahead.
	/// </summary>
	/// <param name="distance">The distance by which all MovingWorldBehaviours should be moved to maintain the illusion of an infinite world.</param>
	public virtual void OnWorldMoved (float distance) {
		// Inactive objects are skipped and do not catch up later, so they fall out of step with
		// the world.
		if (!gameObject.activeInHierarchy)
			return;
		
		transform.position -= Vector3.forward * distance;
	}
}

/// <summary>
/// An instance-accessible instance of a singleton MovingWorldBehaviour class.
/// </summary>
/// <typeparam name="T">The MovingWorldBehaviour-extending class.</typeparam>
public class MovingWorldSingletonBehaviour<T> : MovingWorldBehaviour where T : MovingWorldSingletonBehaviour<T> {
	/// <summary>
	/// Gets the singleton instance.
	/// </summary>
	/// <value>The instance.</value>
    public static T Instance { get; private set; }

	/// <summary>
	/// Gets a value indicating whether <see cref="Instance"/> is instantiated.
	/// </summary>
	/// <value><c>true</c> if instantiated; otherwise, <c>false</c>.</value>
	public static bool IsInstantiated {
		get { return Instance != null; }
	}
	
	/// <summary>
	/// Creates a global singleton MovingWorldBehaviour container.
	/// </summary>
	public static T Create () {
		if (!IsInstantiated) {
			var containerObject = new GameObject(typeof(T).Name);
			// AddComponent runs Awake synchronously, and Awake assigns the same instance.
			Instance = containerObject.AddComponent<T>();
		}

		return Instance;
	}

	/// <summary>
	/// Register the behaviour instance, and make sure only one instance of the behaviour exists.
	/// </summary>
	protected override void Awake () {
		base.Awake();

		// The duplicate is disabled immediately so it gets no further updates before Destroy
		// finishes at the end of the frame.
		if (IsInstantiated && Instance != this) {
			Debug.LogError("Attempted to create duplicate instances of singleton class "+typeof(T).Name+".");
			gameObject.SetActive(false);
			Destroy(gameObject);
			return;
		}
		Instance = (T)this;
	}

	/// <summary>
	/// Destroys the object instance.
	/// </summary>
	protected override void OnDestroy() {
		base.OnDestroy();

		// Only the current holder clears Instance, so destroying some other instance leaves it in
		// place.
		if (Instance == this) {
			Instance = null;
		}
	}
}
