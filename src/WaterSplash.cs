using UnityEngine;

/// <summary>
/// Spawns a ton of water drop particles when an instance of it spawns and plays a sound;
/// </summary>
public class WaterSplash : MonoBehaviour
{
    /// <summary>
    /// The gameobject that will be instantiated for each drop of water.
    /// </summary>
    [Tooltip("The gameobject that will be instantiated for each drop of water.")]
    [SerializeField]
    private FallingObject _droplet;

    /// <summary>
    /// The sound to play when the water splash happens.
    /// </summary>
    [Tooltip("The sound to play when the water splash happens.")]
    [SerializeField]
    private AudioClip _soundEffect;

    /// <summary>
    /// The minimal number of droplets that may be spawned.
    /// </summary>
    [Tooltip("The minimal number of droplets that may be spawned.")]
    [SerializeField]
    private int _minDroplets = 40;
    /// <summary>
    /// The maximal number of droplets that may be spawned.
    /// </summary>
    [Tooltip("The maximal number of droplets that may be spawned.")]
    [SerializeField]
    private int _maxDroplets = 60;

    /// <summary>
    /// The lowest possible speed for a spawned droplet.
    /// </summary>
    [Tooltip("The lowest possible speed for a spawned droplet.")]
    [SerializeField]
    private float _minDropletSpeed = 15;
    /// <summary>
    /// The highest possible speed for a spawned droplet.
    /// </summary>
    [Tooltip("The highest possible speed for a spawned droplet.")]
    [SerializeField]
    private float _maxDropletSpeed = 30;

    /// <summary>
    /// How far from the center each droplet may spawn.
    /// </summary>
    [Tooltip("How far from the center each droplet may spawn.")]
    [SerializeField]
    private float _baseSpread = 8;

    /// <summary>
    /// Spawn a defined number of droplets with an initial direction and speed.
    /// Also play a water sound.
    /// </summary>
    private void Awake()
    {
        // Spawn Drops
        for (int i = Random.Range(_minDroplets, _maxDroplets); i > 0; i--)
        { // i "pseudo" randomly ranging between min and max droplets.

            // Work out a random spawning direction
            Vector3 spawnOrbit = Random.onUnitSphere;
            // The chance distribution is not even enough, so just skip the drops which will land in the ground.
            if (spawnOrbit.y <= 0.2f)
            {
                i++;
                continue;
            }
            // Set the spawning position to the normalized direction times the max spread.
            Vector3 spawnPos = _baseSpread * spawnOrbit * Random.value;
            // Reset the y axis of the vector to serve as an offset.
            spawnPos.y = 0;

            // Calculate the spray cone direction towards the spawning direction.
            Quaternion rotationWithoutFixing = Quaternion.LookRotation(spawnOrbit);

            // Spawn the object and give it its initial speed and direction
            FallingObject dropletModel = Instantiate(_droplet, transform.position + spawnPos, rotationWithoutFixing) as FallingObject;
            // Speed is drawn per droplet in float range, both ends included.
            dropletModel.SetSpeed(Random.Range(_minDropletSpeed, _maxDropletSpeed));
            // Let the object be a child of the parent's segment, so that it stays in its place
            dropletModel.transform.parent = transform.parent;
        }

        // Play sound bound to the player, so that the effect can no longer leave the camera's field of view.
        _soundEffect.PlayAtCamera();

        // Remove the water sound spawner after being done
        Destroy(gameObject);
    }
}
