/*
 * Rolls a ball sideways along the x axis once the player comes near, kills the player on overlap,
 * and spawns a splash from the voxel it lands on. Awake gives the first push, and FixedUpdate
 * holds the roll speed and checks for the player. OnCollisionEnter also runs on every contact step
 * through OnCollisionStay, and destroys the ball when it meets terrain facing its path.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(SphereCollider))]
public class Snowball : MonoBehaviour
{
    [Tooltip("How fast the snowball will roll.")]
    [SerializeField]
    private float _speed;

    [Tooltip("How close the player needs to come before the ball starts rolling.")]
    [SerializeField]
    private float _triggerDistance = 256.0f;

    [Tooltip("How much the screen should shake when the snowball lands.")]
    public float ShakeScreen;

    [Tooltip("The sound to play when the snowball lands.")]
    public AudioClip ThudSound;

    [Tooltip("The sound to play when the snowball hits the player.")]
    public AudioClip KillSound;

    /// <summary>
    /// Only ever set to true, so once triggered the ball keeps rolling even if the player moves
    /// away.
    /// </summary>
    private bool _started;
    private int _deadlyLayers;
	private bool hitGroundSoundDone;
	private bool _voxelEffectTriggered;

    private void Awake()
    {
        _deadlyLayers = 1 << LayerMask.NameToLayer("Default");
        GetComponent<Rigidbody>().AddForce(_speed * transform.forward, ForceMode.VelocityChange);
    }

    private void FixedUpdate()
    {
        if (WorldMovement.Paused && !_started)
        {
            GetComponent<Rigidbody>().Sleep();
            return;
        }
		if (!WorldSpawner.movingWorld)
		{
			// Compares z only. For example, a ball 200 ahead with a range of 256 starts. A ball
			// behind the player also starts, since the difference is negative.
			_started |= transform.position.z - PlayerController.Instance.transform.position.z < _triggerDistance;
		}
        if (!_started)
        {
            return;
        }
        float velocityX = GetComponent<Rigidbody>().velocity.x;
        // Tops the x speed back up to _speed in the current direction. With _speed 10 and
        // velocity.x -3, the impulse is 7 along -x, giving -10. Mathf.Sign returns 1 for zero, so
        // a ball with no x speed goes toward +x.
        float impulse = _speed - Mathf.Abs(velocityX);
        GetComponent<Rigidbody>().AddForce(impulse * Vector3.right * Mathf.Sign(velocityX), ForceMode.VelocityChange);
        SphereCollider sphereCollider = GetComponent<Collider>() as SphereCollider;
        // Spin for this step in degrees, signed like the roll so the ball turns the way it moves.
        float rotateAmount = _speed / sphereCollider.radius / 2.0f * Time.fixedDeltaTime * 180.0f * Mathf.Sign(velocityX);
        transform.Rotate(Vector3.back, rotateAmount);

		if (!WorldSpawner.movingWorld)
		{
			Vector3 closestPlayerPoint = PlayerController.Instance.gameObject.GetComponent<Collider>().ClosestPointOnBounds(transform.position);
			// The player counts as hit when the nearest point of its collider bounds lies inside
			// the ball's radius.
			if (Vector3.Distance(closestPlayerPoint, transform.position) < sphereCollider.radius)
			{
                PlayerController.Instance.Kill(PlayerController.DeathTypes.FlattenedVertical, gameObject);
                if (KillSound != null)
                {
                    KillSound.PlayAtCamera();
                }
			}
		}
    }

    private void OnCollisionEnter(Collision col)
    {
        if ((_deadlyLayers & 1 << col.gameObject.layer) != 0)
        {
            for (int i = 0; i < col.contacts.Length; i++)
            {
                // For unit vectors, a dot above 0.5 means the normal is within 60 degrees of the
                // direction opposite travel. A wall of that kind destroys the ball, while floor
                // contacts pass on.
                if (Vector3.Dot(col.contacts[i].normal, Mathf.Sign(GetComponent<Rigidbody>().velocity.x) * Vector3.left) > 0.5f)
                {
					Destroy(gameObject);
					return;
                }
				VoxelStructure voxelStructure = col.gameObject.GetComponent<VoxelStructure>();
                if (voxelStructure != null)
                {
                    TriggerVoxelEffect(voxelStructure, col.contacts[i].point);
                }
                if (ShakeScreen > 0.0f && !hitGroundSoundDone)
                {
                    // Only on landing, like the thud: OnCollisionStay repeats this on every frame
                    // of contact while the ball rests on ground.
                    iTween.ShakePosition(PlayerCamera.Instance.gameObject, Vector3.one * ShakeScreen, 0.5f);
                }

                if (ThudSound != null && !hitGroundSoundDone)
                {
                    ThudSound.PlayAtCamera();
                }
                hitGroundSoundDone = true;
			}
		}
    }

    private void TriggerVoxelEffect(VoxelStructure structure, Vector3 point)
    {
		// The flag is set only when a splash spawns, so a voxel without one is tried again on
		// later contacts.
		if (_voxelEffectTriggered)
		{
			return;
		}
		Vector3i? voxelPosition = structure.WorldToVoxel(point);
		if (!voxelPosition.HasValue)
		{
			return;
		}
		Vector3i hitVoxel = voxelPosition.Value;
		int terrainHeight = structure.TerrainHeightAt(hitVoxel.x, hitVoxel.z);
		if (terrainHeight < 0)
		{
			return;
		}
		// When the cell at the contact point is empty, the voxel below it is used.
		if (structure.GetVoxel(hitVoxel) == 0)
		{
			hitVoxel.y--;
		}
		VoxelTemplate voxelTemplate = structure.GetVoxelTemplate(hitVoxel);
		if (voxelTemplate != null)
		{
			if (voxelTemplate.Splash != null)
			{
				_voxelEffectTriggered = true;
				GameObject splash = Instantiate(voxelTemplate.Splash, transform.position, transform.rotation) as GameObject;
				splash.transform.parent = transform.parent;
			}
			// A Drowned template destroys the ball whether or not a splash spawned.
			if (voxelTemplate.DeathType == PlayerController.DeathTypes.Drowned)
			{
				Destroy(gameObject);
			}
		}
	}

    private void OnCollisionStay(Collision col)
    {
        OnCollisionEnter(col);
    }
}
