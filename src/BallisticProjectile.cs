using UnityEngine;

/// <summary>
/// A kind of projectile that curves through the air before landing. Used for snowballs.
/// </summary>
public class BallisticProjectile : Projectile
{
    /// <summary>
    /// How high up the projectile goes before falling back down.
    /// </summary>
    [Tooltip("How high up the projectile goes before falling back down.")]
    [SerializeField]
    private float _curveHeight = 100.0f;
    
    /// <summary>
    /// Whether the projectile should always face in the direction of movement.
    /// </summary>
    [Tooltip("Whether the projectile should always face in the direction of movement.")]
    [SerializeField]
    private bool _rotateWithMovement = true;

    /// <summary>
    /// The gravity that will affect this projectile.
    /// </summary>
    [Tooltip("The gravity that will affect this projectile.")]
    [SerializeField]
    private float _gravity = 100.0f;

    /// <summary>
    /// The sound to play when the projectile hits the ground.
    /// </summary>
    [Tooltip("The sound to play when the projectile hits the ground.")]
    [SerializeField]
    private AudioClip _thudSound;

    /// <summary>
    /// If checked, the projectile will attempt to hit the player. If not, it will be fired straight forward.
    /// </summary>
    [Tooltip("If checked, the projectile will attempt to hit the player. If not, it will be fired straight forward.")]
    [SerializeField]
    private bool _aimAtPlayer = true;

    /// <summary>
    /// How far the projectile may move.
    /// </summary>
    [Tooltip("How far the projectile may move.")]
    [SerializeField]
    private float _maxRange = 100.0f;

    /// <summary>
    /// Whether the projectile is destroyed as soon as it touches the ground.
    /// </summary>
    [Tooltip("If checked, the projectile will attempt to hit the player. If not, it will be fired straight forward.")]
    [SerializeField]
    private bool _destroyOnGround = true;

    private bool _grounded;

    protected override void Awake()
    {
		base.Awake();
		float gravity = _gravity;
        Vector3 aimPoint = _aimAtPlayer ? PlayerController.Instance.transform.position : transform.position + transform.forward * _maxRange;
        Vector3 position = transform.position;
		// Rise time to the apex of _curveHeight under constant _gravity, from h = g*t*t/2; with
		// the defaults 100 and 100 this is sqrt(2) s.
		float riseTime = Mathf.Sqrt(2f * _curveHeight / gravity);
		// Fall time from the apex down to the target's height; if the target sits above the apex
		// the root is of a negative number and gives NaN.
		float fallTime = Mathf.Sqrt(2f * (_curveHeight - aimPoint.y + position.y) / gravity);
		// A NaN fall time is replaced by the rise time, treating the target as level with the
		// launch point.
		float flightTime = riseTime + (float.IsNaN(fallTime) ? riseTime : fallTime);
		// When aiming at the player, the target is led along +Z by the distance the world moves
		// during the flight.
		Vector3 target = _aimAtPlayer ? aimPoint + WorldMovement.ForwardSpeed * flightTime * Vector3.forward : aimPoint;
		Vector3 offset = target - position;
		// The rise and fall times already bring the shot to the target's height.
		offset.y = 0;
		// Horizontal part covers the offset in flightTime; the upward part is g*t so the shot
		// peaks after exactly the rise time.
		Velocity = offset / flightTime + Vector3.up * gravity * riseTime;
        GetComponent<Rigidbody>().AddForce(Velocity, ForceMode.VelocityChange);
		// Built-in gravity is off because FixedUpdate applies _gravity itself, keeping flight
		// consistent with the times computed above.
		GetComponent<Rigidbody>().useGravity = false;
		if (!_aimAtPlayer)
		{
			// Straight shots are locked to the plane of their larger horizontal component so they
			// cannot drift sideways.
			if (Mathf.Abs(Velocity.x) > Mathf.Abs(Velocity.z))
			{
				GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
			}
			else
			{
				GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
			}
		}
	}

    protected void FixedUpdate()
    {
        // Must run every physics step, grounded or not, since Rigidbody gravity was disabled in
        // Awake.
        GetComponent<Rigidbody>().AddForce(_gravity * Vector3.down, ForceMode.Acceleration);

        if (_grounded)
        {
            // Fallback radius when the collider is neither a sphere nor a capsule.
            float radius = 1.0f;
            SphereCollider sphere = GetComponent<Collider>() as SphereCollider;
            CapsuleCollider capsule = GetComponent<Collider>() as CapsuleCollider;

            if (sphere != null)
            {
                radius = sphere.radius;
            }

            if (capsule != null)
            {
                radius = capsule.radius;
            }

            Debug.DrawLine(transform.position, transform.position + transform.right * 100);
            float vel = GetComponent<Rigidbody>().velocity.magnitude;
            // Spin is scaled from linear speed over radius so a grounded ball appears to roll
            // rather than slide.
            float angularVel = vel / radius * Time.fixedDeltaTime * 180.0f;
            GetComponent<Rigidbody>().AddTorque(transform.right * angularVel);
        }
	}

    public override void OnCollisionWithTerrain(Collision col)
    {
		// Each branch may destroy the object, but the rest of this method still runs in the same
		// call.
		if (_destroyOnGround)
		{
			Destroy(gameObject);
		}
		// A contact normal that is nearly horizontal means a wall, not a floor, so the projectile
		// is removed.
		if (Mathf.Abs(col.contacts[0].normal.y) < 0.2f)
		{
			Destroy(gameObject);
		}
		// The thud plays only on the first ground contact because _grounded is set just after.
		if (_thudSound != null && !_grounded)
		{
			NGUITools.PlaySound(_thudSound, 1f);
		}
		_grounded = true;
	}
}
