using UnityEngine;
using SimpleJSON;
using SIS;

/// <summary>
/// Spawns a chosen player model after pressing jump, removes itself afterwards.
/// </summary>
public class PlayerSpawner : SingletonBehavior<PlayerSpawner>
{
    /// <summary>
    /// Which model should be spawned instead of this platform.
    /// </summary>
    private static PlayerModel _selectedPlayer;
    public static PlayerModel SelectedPlayer
    {
        get
        {
            return _selectedPlayer;
        }
        set
        {
            _selectedPlayer = value;
            // Until the tutorial is finished, the third character is forced
            bool isFirstTime = false;
            // The tutorial counts as finished only when "tutID" exists and equals 99; a missing
            // key also forces the first-time path.
            if (!PlayerPrefs.HasKey("tutID")) {
                isFirstTime = true;
            } else if (PlayerPrefs.GetInt("tutID") != 99) {
                isFirstTime = true;
            }
            if (isFirstTime) {
                // The saved index is forced to 2 as well, so a later Awake loads the same forced
                // character instead of the requested one.
                DBManager.SetPlayerData("playerspawner", new JSONData(2));
                _selectedPlayer = SingletonBehavior<CharacterList>.Instance.Characters[2];
            } else {
                // IndexOf returns -1 for a model not in the character list, and that -1 is what
                // gets saved.
                DBManager.SetPlayerData("playerspawner", new JSONData(SingletonBehavior<CharacterList>.Instance.Characters.IndexOf(value)));
            }
        }
    }

    /// <summary>
    /// A "sample" player object, which will be spawned while the game is paused.
    /// </summary>
    private PlayerModel _temporary;

    /// <summary>
    /// Hide the renderer of this object, instantiate a temporary player and parent it to this spawner.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        GetComponent<Renderer>().enabled = false;
        if (SelectedPlayer == null)
        {
            // Assigning through the setter reapplies the tutorial rule and writes the index back
            // to player data.
            SelectedPlayer = SingletonBehavior<CharacterList>.Instance.Characters[DBManager.GetPlayerData("playerspawner").AsInt];
        }
        // The sample is placed one unit above the spawner, the same offset Spawn uses, so swapping
        // them does not visibly jump.
        _temporary = Instantiate(SelectedPlayer, transform.position + Vector3.up, Quaternion.identity) as PlayerModel;
        _temporary.transform.parent = transform;
        _temporary.name = "TemporaryCharacter";
        // Kept inactive; it exists only so the logo can be handed a reference to it.
        _temporary.gameObject.SetActive(false);
        GameObject.Find("Logo3D").SendMessage("setTempCharacter", _temporary.gameObject);
    }

    /// <summary>
    /// If the player has started and the game is not paused, spawn one.
    /// </summary>
    private void Update()
    {
        // Once a player controller exists this spawner has no further role, including re-centring
        // the camera.
        if (PlayerController.IsInstantiated)
        {
            // A player already exists
            Destroy(gameObject);
            return;
        }
        // Don't spawn multiple players when paused
        if (!WorldMovement.Paused)
        {
            Spawn();
        }
        // Runs every paused frame, so the camera stays on the spawner until play starts.
        PlayerCamera.Instance.CenterOn(transform);
    }

    /// <summary>
    /// Spawns the chosen player.
    /// </summary>
    private void Spawn()
    {
        if (SelectedPlayer == null)
        {
            Debug.LogError("No player selected!");
            return;
        }

        // Remove the temporary one
        if (_temporary != null)
        {
            // The sample is a child of this spawner and would be destroyed with it anyway;
            // removing it first keeps it from showing alongside the real player for a frame.
            Destroy(_temporary.gameObject);
        }

        // Create the new one
        PlayerModel spawnedPlayer = Instantiate(SelectedPlayer, transform.position + Vector3.up, Quaternion.identity) as PlayerModel;
        GameObject player = spawnedPlayer.gameObject;
        // Attach control scripts
        CharacterController controller = player.AddComponent<CharacterController>();
        // CharacterController is added before PlayerController, so it is already present when the
        // controller is set up.
        player.AddComponent<PlayerController>();
        // Player-Prefab setup
        if (controller != null)
        {
            controller.detectCollisions = true;
            // Height 17 and radius 5 are set here on every spawn, replacing whatever the component
            // defaults to.
            controller.height = 17;
            controller.radius = 5;
        }

        // Expects the model's first child to handle "addExplodingChar"; a model without children
        // throws here.
        player.transform.GetChild(0).gameObject.SendMessage("addExplodingChar");

        // Remove this script
        gameObject.SetActive(false);
        Destroy(gameObject);
    }
}
