using UnityEngine;

/// <summary>
/// An enemy which fires Projectiles at the player.
/// </summary>
public class Shooter : Enemy
{
    /// <summary>
    /// The kind of projectile this enemy will launch.
    /// </summary>
    [Tooltip("The kind of projectile this enemy will launch.")]
    [SerializeField]
    private Projectile _projectile;

    /// <summary>
    /// How long this enemy waits between shots.
    /// </summary>
    [Tooltip("How long this enemy waits between shots.")]
    [SerializeField]
    private float _timeBetweenShots = 1.0f;

    /// <summary>
    /// Whether this enemy will turn to face the player.
    /// </summary>
    [Tooltip("Whether this enemy will turn to face the player.")]
    [SerializeField]
    private bool _aimTowardEnemy = true;

    /// <summary>
    /// When this enemy will be able to fire next. (Used for delay between shots.)
    /// </summary>
    private float _nextShotTime;

    /// <summary>
    /// How regular the shooting is. At 0, shooting will happen at precise intervals. At 1, 
    /// </summary>
    [Tooltip("How regular the shooting is. At 0, shooting will happen at precise intervals. At 1, ")]
    [SerializeField]
    private float _randomness = 0.0f;

    /// <summary>
    /// The point from which projectiles will be spawned.
    /// </summary>
    [Tooltip("The point from which projectiles will be spawned.")]
    [SerializeField]
	public Vector3 ProjectileSpawnPoint = Vector3.zero;
	
	private void Awake()
	{
		if (_projectile == null)
		{
			Debug.LogError(gameObject.name + " does not have an assigned projectile, and thus can't shoot.");
			enabled = false;
		}
		// A zero or negative interval would allow a shot every frame, so the shooter is disabled
		// instead.
		if (_timeBetweenShots <= 0.0f)
		{
			Debug.LogError(gameObject.name + " has a nonsensical Time Between Shots set, and will fire every frame.");
			enabled = false;
		}
	}

    protected virtual void Update()
    {
		// Linear shots are aimed at the player's predicted position using their speed; other
		// projectile kinds face the player directly.
		if (InSightRange && _aimTowardEnemy)
		{
			LinearProjectile linearProjectile = _projectile as LinearProjectile;
			if (linearProjectile != null)
			{
				RotateTowardPlayerProjectedPosition(linearProjectile.Speed);
			}
			else
			{
				RotateTowardPlayer();
			}
		}
        if (InAttackRange && Time.time >= _nextShotTime)
        {
            Attack();
        }
    }

    protected virtual void Attack()
    {
		// With _randomness 0 the interval is exactly _timeBetweenShots; otherwise
		// _timeBetweenShots * (1 - [0..2]) * _randomness is added, e.g. 1 + 1 * (1 - 1.5) * 0.5 = 0.75 s.
		_nextShotTime = Time.time + _timeBetweenShots + _timeBetweenShots * (1.0f - Random.value * 2.0f) * _randomness;
		Quaternion rotation = transform.rotation;
		LinearProjectile linearProjectile = _projectile as LinearProjectile;
		if (linearProjectile != null)
		{
			Vector3 direction = DirectionToPlayersProjectedPosition(linearProjectile.Speed);
			// A NaN direction means no aim solution; the shot is skipped, yet the next shot time
			// has already been pushed back.
			if (float.IsNaN(direction.x))
			{
				return;
			}
			rotation = Quaternion.LookRotation(direction);
		}
		// The spawn point is local, so it follows the shooter's rotation and scale.
		Vector3 position = transform.TransformVector(ProjectileSpawnPoint) + transform.position;
		Projectile projectile = Instantiate(_projectile, position, rotation) as Projectile;
		// Spawned projectiles share the shooter's parent, so they move with the same world
		// section.
		projectile.transform.parent = transform.parent;

        if (_soundEffect != null)
        {
            _soundEffect.PlayAtCamera();
        }
    }
}
