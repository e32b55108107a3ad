using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Represents a list of objects, based on which a spawn point will decide which object to spawn.
/// </summary>
public class SpawnList : ScriptableObject
{
    /// <summary>
    /// A single object alongside the chance it will be picked to spawn.
    /// </summary>
    [System.Serializable]
    public class SpawnOption
    {
        /// <summary>
        /// Just for convenience, display this name in the inspector. Serves no other purpose.
        /// </summary>
        public string Name;
        /// <summary>
        /// The objects that may be spawned with this chance. The actual object to spawn will be picked randomly from the list.
        /// </summary>
        public List<GameObject> Spawnee = new List<GameObject>();
        /// <summary>
        /// Chance weighting alongside other options.
        /// </summary>
        public float Chance;
    }

    /// <summary>
    /// The saved options.
    /// </summary>
    [SerializeField]
    private List<SpawnOption> _spawnOptions = new List<SpawnOption>();
    /// <summary>
    /// The list of the saved options.
    /// </summary>
    public List<SpawnOption> Options
    {
        // Returns the list itself, so spawn points that adopt it share and can change the same
        // instance.
        get { return _spawnOptions; }
        set { _spawnOptions = value; }
    }

    /// <summary>
    /// Whether a spawned object will be spawned with a randomized global rotation as a multiple of 90°.
    /// </summary>
    [SerializeField]
    private bool _randomRotation;
    /// <summary>
    /// Whether a spawned object will have its rotation handled globally (true) or relative to its parent (false).
    /// </summary>
    [SerializeField]
    private bool _spawnGlobally;

    /// <summary>
    /// Getter for the random rotation value.
    /// </summary>
    public bool RandomRotation
    {
        get { return _randomRotation; }
        set { _randomRotation = value; }
    }
    /// <summary>
    /// Getter for the global spawning mode.
    /// </summary>
    public bool SpawnGlobally
    {
        get { return _spawnGlobally; }
        set { _spawnGlobally = value; }
    }
}
