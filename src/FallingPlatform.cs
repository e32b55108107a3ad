using UnityEngine;

/// <summary>
/// Exposes the falling platform component to blocks, that lets the player can step on them, and fall to their death ;p.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class FallingPlatform : CollidesWithPlayer {
	/// <summary>
	/// Does the collision logic for a falling platform: activating the platform on the player's first step.
	/// </summary>
	/// <param name="player">The player.</param>
	/// <param name="col">The actual in-game collision.</param>
	public override void OnCollisionWithPlayer (PlayerController player, ControllerColliderHit col) {
		if (!_activated) {
			// activate on first ...
			Activate();
		}
	}
	
	/// <summary>
	/// How long the platform waits before falling, after being stepped on.
	/// </summary>
	[SerializeField, Tooltip("How long the platform waits before falling, after being stepped on.")]
	private float _delay = 1;

	/// <summary>
	/// How much the platform position shakes before falling down.
	/// </summary>
	[SerializeField, Tooltip("How much the platform position shakes before falling down.")]
	private Vector3 _positionShakiness = new Vector3(1, 0, 0);

	/// <summary>
	/// How much the platform scale shakes before falling down.
	/// </summary>
	[SerializeField, Tooltip("How much the platform scale shakes before falling down.")]
	private Vector3 _scaleShakiness = Vector3.zero;

	/// <summary>
	/// How much the platform rotation shakes before falling down.
	/// </summary>
	[SerializeField, Tooltip("How much the platform rotation shakes before falling down.")]
	private Vector3 _rotationShakiness = Vector3.zero;

	/// <summary>
	/// The manner in which the shaking should increase.
	/// </summary>
	[SerializeField, Tooltip("The manner in which the shaking should increase.")]
	private iTween.EaseType _easetype = iTween.EaseType.easeInOutSine;

	/// <summary>
	/// Is the platform falling?
	/// </summary>
	private bool _falling;

	/// <summary>
	/// Is the platform activated?
	/// </summary>
	private bool _activated;

	/// <summary>
	/// The layers that count as ground when the platform lands.
	/// </summary>
	private int _terrainLayers;

	/// <summary>
	/// Is the voxel effect triggered?
	/// </summary>
	private bool _voxelEffectTriggered;

	/// <summary>
	/// Configures the platform.
	/// </summary>
	void Awake () {
		// Fully frozen until FallDown releases all constraints.
		GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
		_terrainLayers = 1 << LayerMask.NameToLayer("Default");

		// Only a box collider is kept, because the generated collider below is always a box.
		if (GetComponent<Collider>() != null && !(GetComponent<Collider>() is BoxCollider)) {
			Debug.LogError ("non-box collider on falling platform: "+name);
			DestroyImmediate (GetComponent<Collider>());
		}

		if (GetComponent<Collider>() == null) {
			var bounds = RemoveSubColliders (gameObject);
			var collider = gameObject.AddComponent<BoxCollider>();
			// Bounds are world-space, so the center is made relative to the platform position.
			// Scale and rotation of the platform are not applied.
			collider.center = bounds.center - transform.position;
			collider.size = bounds.size;
		}
	}

	/// <summary>
	/// Recursively removes sub-colliders and calculates the total bounds.
	/// </summary>
	/// <param name="obj">The parent object.</param>
	/// <returns>The bounds considering this object and its descendants.</returns>
	public static Bounds RemoveSubColliders (GameObject obj) {
		var bounds = new Bounds(Vector3.zero, Vector3.zero);
		
		var bcollider = obj.GetComponent<Collider>() as BoxCollider;
		if (bcollider != null) {
			bcollider.enabled = false;
			// The box size is scaled by the local scale only, so scale inherited from parents is
			// not included.
			bounds.size = Vector3.Scale(bcollider.size, obj.transform.localScale);
			bounds.center = bcollider.center + obj.transform.position;
		} else if (obj.GetComponent<Renderer>() != null) {
			bounds.size = obj.GetComponent<Renderer>().bounds.size;
			bounds.center = obj.GetComponent<Renderer>().bounds.center;
		}
		for (int i = 0; i < obj.transform.childCount; i++) {
			var subBounds = RemoveSubColliders(obj.transform.GetChild(i).gameObject);
			// A zero size marks that nothing was found, so empty children are ignored, and the
			// first non-empty result replaces the placeholder at the origin instead of stretching
			// it.
			if (subBounds.size != Vector3.zero) {
				if (bounds.size == Vector3.zero) {
					bounds = subBounds;
				} else {
					bounds.Encapsulate(subBounds);
				}
			}
		}

		return bounds;
	}

	/// <summary>
	/// Releases the constraints tapering the platform in place, and have it fall until destroyed.
	/// </summary>
	private void FallDown () {
		_falling = true;
		GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
	}

	/// <summary>
	/// Applies falling logic to the platform.
	/// </summary>
	private void FixedUpdate () {
		if (!_falling) {
			// Kept asleep every physics step until falling, so contacts cannot nudge it.
			GetComponent<Rigidbody>().Sleep();
			return;
		}

		GetComponent<Rigidbody>().WakeUp();
	}

	/// <summary>
	/// Activates the platform: shakes its model for the delay, then lets it fall down.
	/// </summary>
	private void Activate () {
		_activated = true;
		// Only the position shake triggers FallDown, so the fall starts after _delay seconds
		// whatever the scale and rotation shakes are doing. The visual child shakes while the
		// collider stays in place.
		iTween.ShakePosition(transform.GetChild(0).gameObject, new System.Collections.Hashtable() {
			{"amount", _positionShakiness},
			{"time", _delay},
			{"oncomplete", "FallDown"},
			{"increase", true},
			{"oncompletetarget", gameObject},
			{"easetype", _easetype},
			{"name", "shakePosition"}
		});
		iTween.ShakeScale(transform.GetChild(0).gameObject, new System.Collections.Hashtable() {
			{"amount", _scaleShakiness},
			{"time", _delay},
			{"increase", true},
			{"easetype", _easetype},
			{"name", "shakeScale"}
		});
		iTween.ShakeRotation(transform.GetChild(0).gameObject, new System.Collections.Hashtable() {
			{"amount", _rotationShakiness},
			{"time", _delay},
			{"increase", true},
			{"easetype", _easetype},
			{"name", "shakeRotation"}
		});
	}

	/// <summary>
	/// Waits until hitting the ground, then destroys the platform, optionally triggering voxel-based terrain effects if applicable.
	/// </summary>
	/// <param name="col">The collision.</param>
	private void OnCollisionEnter (Collision col) {
		if (!_falling) {
			return;
		}

		// Only objects on the Default layer count as ground.
		if ((1 << col.gameObject.layer & _terrainLayers) == 0) {
			return;
		}

		for (int i = 0; i < col.contacts.Length; i++) {
			// Only a mostly vertical contact normal (|y| > 0.9) counts as landing, so side hits do
			// not destroy the platform.
			if (Mathf.Abs(col.contacts[i].normal.y) > .9f) {
				var structure = col.gameObject.GetComponent<VoxelStructure>();
				if (structure != null) {
					TriggerVoxelEffect(structure);
				}
				Destroy(gameObject);
				return;
			}
		}
	}

	/// <summary>
	/// Creates the voxel-based terrain effect such as splash.
	/// </summary>
	/// <remarks>
	/// This method requires the level to use a voxel-based level, such as the water level.
	/// </remarks>
	private void TriggerVoxelEffect(VoxelStructure structure) {
		// The splash happens at most once per platform.
		if (_voxelEffectTriggered) {
			return;
		}
	
		var voxelPosition = structure.WorldToVoxel(transform.position);
		if (!voxelPosition.HasValue) {
			return;
		}
		var position = voxelPosition.Value;
		position.y = structure.TerrainHeightAt(position.x, position.z);
		// A negative height means no terrain at that voxel column, so no splash is made.
		if (position.y < 0) {
			return;
		}
		var template = structure.GetVoxelTemplate(position);
		if (template.Splash != null) {
			_voxelEffectTriggered = true;
			var instance = Instantiate(template.Splash, transform.position, transform.rotation) as GameObject;
			// The splash is parented to the platform's parent so it survives the Destroy that
			// follows.
			instance.transform.parent = transform.parent;
		}
	}

	/// <summary>
	/// Used to overcome a difficult bug in Unity.
	/// </summary>
	private void OnCollisionStay (Collision col) {
		// Lets a platform already resting on the ground when it starts falling still be destroyed,
		// since Enter does not fire again for a contact that continues.
		OnCollisionEnter (col);
	}
}
