using UnityEngine;

/// <summary>
/// A kind of projectile that moves in a straight line until it either hits something or vanishes.
/// </summary>
public class LinearProjectile : Projectile
{
    /// <summary>
    /// How fast the projectile moves.
    /// </summary>
    [Tooltip("How fast the projectile moves.")]
    [SerializeField]
    public float Speed = 10.0f;

    /// <summary>
    /// How long the projectile can move before disappearing.
    /// </summary>
    [Tooltip("How long the projectile can move before disappearing.")]
    [SerializeField]
    protected float _maxDistance = 10.0f;

	protected override void Awake()
	{
        base.Awake();
		GetComponent<Rigidbody>().useGravity = false;
		// Speed is fixed once here; changing Speed later does not affect a projectile that already
		// exists.
		Velocity = transform.forward.normalized * Speed;
	}

    protected void FixedUpdate()
    {
        transform.position = transform.position + Velocity * Time.fixedDeltaTime;
        // Squared distances avoid a square root; with the default 10, the object dies beyond 100
        // squared units from its start.
        if ((transform.position - StartPosition).sqrMagnitude > _maxDistance * _maxDistance)
        {
            Destroy(gameObject);
        }
	}
}
