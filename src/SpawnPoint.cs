using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Determines whether its parent object has a chance of appearing in the scene.
/// To set it up, attach it to a game object, then drop one or more game objects into its list.
/// A global list object may also be used. Its properties will be applied afterwards.
/// If chance weighting is used, don't forget that all chances will be added to a total chance value at runtime.
/// </summary>
public class SpawnPoint : MonoBehaviour
{
    /// <summary>
    /// The list of options that determine what object may be spawned - if any.
    /// </summary>
    [SerializeField]
    public List<SpawnList.SpawnOption> _spawnOptions = new List<SpawnList.SpawnOption>();

    /// <summary>
    /// Whether a spawned object will be spawned with a randomized global rotation as a multiple of 90°.
    /// Overrides any setting made in a spawn list.
    /// </summary>
    [SerializeField]
    public bool _randomRotation;
    /// <summary>
    /// Whether a spawned object will have its rotation handled globally (true) or relative to its parent (false).
    /// Overrides any setting made in a spawn list.
    /// </summary>
    [SerializeField]
    public bool _spawnGlobally;

    /// <summary>
    /// A reference to a global spawn list.
    /// </summary>
    [SerializeField]
    public SpawnList _spawnList;

    [SerializeField]
    public SpawnPoint _copyFrom;

    /// <summary>
    /// The spawning game object.
    /// </summary>
    private GameObject _objectToSpawn;

    /// <summary>
    /// Whether the object to spawn has been chosen; the choice may be nothing.
    /// </summary>
    private bool _chosen;

    /// <summary>
    /// Hide the renderer of this object and apply a spawn list to its own list.
    /// </summary>
    private void Awake()
    {
        GetComponent<Renderer>().enabled = false;
        if (_spawnList != null)
        {
            _spawnOptions = _spawnList.Options;
            _randomRotation = _spawnList.RandomRotation;
            _spawnGlobally = _spawnList.SpawnGlobally;
        }

        if(_copyFrom != null)
        {
            // The linked spawn point's getter rolls its choice on demand if it has not run Awake
            // yet, so both points spawn the same object whatever the Awake order.
            ObjectToSpawn = _copyFrom.ObjectToSpawn;
        }
        else
        {
            SetObjectToSpawn();
        }
    }

    /// <summary>
    /// Getter for the object to be spawned. Calculates one of the possible objects at random according to the chance weights if unknown.
    /// </summary>
    public GameObject ObjectToSpawn
    {
        get
        {
            if (!_chosen)
            {
                SetObjectToSpawn();
            }
            return _objectToSpawn;
        }
        set
        {
            _objectToSpawn = value;
            _chosen = true;
        }
    }

    private void SetObjectToSpawn()
    {
        if (_chosen)
        {
            return;
        }
        // A copying point may ask before this point's Awake has applied the spawn list.
        if (_spawnList != null)
        {
            _spawnOptions = _spawnList.Options;
        }

        // Weights are summed on every call, so entries added at runtime count. Example: chances 1,
        // 3 and 6 give a total of 10.
        float total = TotalChance;

        GameObject go = null;

        // "Roll the dice"
        float randomRoll = Random.Range(0, total);

        // Go over the list
        for (int i = 0; i < _spawnOptions.Count; i++)
        {
            // Example with weights 1, 3, 6 and a roll of 2.5: after the first entry it is 1.5,
            // after the second -0.5, so the second entry is taken.
            randomRoll -= _spawnOptions[i].Chance;
            // If the roll exceeds the entry, go further
            if (randomRoll > 0)
            {
                continue;
            }
            // If there are more than one potential objects to spawn, pick one at random
            if (_spawnOptions[i].Spawnee.Count > 0)
            {
                int randomItem = Random.Range(0, _spawnOptions[i].Spawnee.Count);
                // Set the reference of the object to spawn
                go = _spawnOptions[i].Spawnee[randomItem];
            }
            break;
        }
        ObjectToSpawn = go;
    }

    /// <summary>
    /// Gets the sum of all chances. One may add entries to the list at runtime, that's why the value is precalculated at the time of access.
    /// </summary>
    private float TotalChance
    {
        get
        {
            float result = 0;
            for (int i = 0; i < _spawnOptions.Count; i++)
            {
                result += _spawnOptions[i].Chance;
            }
            return result;
        }
    }

    /// <summary>
    /// Spawn the chosen object, remove the spawn point after spawning the object.
    /// </summary>
    private void Update()
    {
        // Spawns in its first Update, then removes itself, so a spawn point acts exactly once.
        Spawn();
        gameObject.SetActive(false);
        Destroy(gameObject);
    }

    /// <summary>
    /// Spawn the chosen object, if any.
    /// </summary>
    private void Spawn()
    {
        if (_objectToSpawn == null)
        {
            return;
        }
        Quaternion rot = transform.rotation;
        if (_randomRotation)
        {
            // Rotates only about the vertical axis in steps of 0, 90, 180 or 270 degrees and drops
            // the point's own rotation.
            rot = Quaternion.AngleAxis(90 * Random.Range(0, 4), Vector3.up);
        }
        GameObject go = Instantiate(_objectToSpawn, transform.position, rot) as GameObject;
        if (!_spawnGlobally)
        {
            // Parenting to the point's parent keeps the object moving with its segment; global
            // spawns stay unparented.
            go.transform.parent = transform.parent;
        }
        go.PlaceOnGround();
    }
}
