using UnityEngine;

/// <summary>
/// A base class for a projectile the player can be hit by.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public abstract class Projectile : MonoBehaviour
{
    /// <summary>
    /// How the player is killed by the projectile.
    /// </summary>
    [Tooltip("How the player is killed by the projectile.")]
    [SerializeField]
    private PlayerController.DeathTypes _deathType;

    /// <summary>
    /// Whether the projectile should be destroyed or continue moving after hitting the player.
    /// </summary>
    [Tooltip("Whether the projectile should be destroyed or continue moving after hitting the player.")]
    [SerializeField]
    public bool DestroyOnPlayer = true;

    /// <summary>
    /// An object that will be spawned when the projectile hits the player.
    /// </summary>
    [Tooltip("An object that will be spawned when the projectile hits the player.")]
    [SerializeField]
    public GameObject HitPlayerEffect;

    private int _terrainLayers;

    /// <summary>
    /// When the object was first spawned.
    /// </summary>
    protected Vector3 StartPosition { get; set; }
    
    /// <summary>
    /// The current velocity of the object.
    /// </summary>
    protected Vector3 Velocity { get; set; }

    protected virtual void Awake()
	{
		// With no player in the scene, derived Awake code reading the player would fail, so the
		// projectile removes itself first.
		if (!PlayerController.IsInstantiated)
		{
			Destroy(gameObject);
			return;
		}
		// Only the "Default" layer counts as terrain; anything else is checked for a
		// PlayerController.
		_terrainLayers = 1 << LayerMask.NameToLayer("Default");
		StartPosition = transform.position;
	}

    protected virtual void OnCollisionEnter(Collision col)
    {
		if ((_terrainLayers & 1 << col.gameObject.layer) != 0)
		{
            OnCollisionWithTerrain(col);
		}
        else
        {
            PlayerController hitPlayer = col.gameObject.GetComponent<PlayerController>();
            if (hitPlayer != null)
            {
                OnCollisionWithPlayer(hitPlayer);
            }
        }
	}

    public void OnCollisionWithPlayer(PlayerController player)
    {
        // DeathTypes.None makes the projectile harmless: no kill, no effect and no self-destroy.
        if (_deathType == PlayerController.DeathTypes.None)
        {
            return;
        }

        player.Kill(_deathType, gameObject);
        if (HitPlayerEffect != null)
        {
            GameObject effect = Instantiate(HitPlayerEffect, transform.position, transform.rotation) as GameObject;
            // Only an effect prefab with exactly this name is told which player was hit.
            if (HitPlayerEffect.name == "Snowball-HitEffect")
            {
                effect.SendMessage("hitEffect", player.gameObject);
            }
            // An effect that has no parent joins the projectile's parent so it moves with the same
            // hierarchy.
            if (effect.transform.parent == null)
            {
                effect.transform.parent = transform.parent;
            }
        }

        if (DestroyOnPlayer)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// In the event that there _is_ no OnCollisionWithTerrain override, this destroys the object.
    /// </summary>
    public virtual void OnCollisionWithTerrain(Collision col)
    {
        Destroy(gameObject);
    }
}
