using UnityEngine;

/// <summary>
/// An instance-accessible instance of a singleton behaviour class; the plain counterpart of
/// MovingWorldSingletonBehaviour, for objects that do not move with the world.
/// </summary>
/// <typeparam name="T">The SingletonBehavior-extending class.</typeparam>
public class SingletonBehavior<T> : MonoBehaviour where T : SingletonBehavior<T> {
	/// <summary>
	/// Gets the singleton instance.
	/// </summary>
	public static T Instance { get; private set; }

	/// <summary>
	/// Gets a value indicating whether <see cref="Instance"/> is instantiated.
	/// </summary>
	public static bool IsInstantiated {
		get { return Instance != null; }
	}

	/// <summary>
	/// Registers the instance; a second instance logs an error and removes itself. An instance already
	/// deactivated on its way out (e.g. a cleared world's spawner) gives way to the new one.
	/// </summary>
	protected virtual void Awake () {
		if (IsInstantiated && Instance != this && Instance.gameObject.activeInHierarchy) {
			Debug.LogError("Attempted to create duplicate instances of singleton class "+typeof(T).Name+".");
			Destroy(gameObject);
			return;
		}
		Instance = (T)this;
	}

	/// <summary>
	/// Only the current holder clears Instance.
	/// </summary>
	protected virtual void OnDestroy () {
		if (Instance == this) {
			Instance = null;
		}
	}
}
