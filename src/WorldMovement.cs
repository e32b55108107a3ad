using UnityEngine;

/// <summary>
/// Controls the global movement of map and enemies.
/// </summary>
public class WorldMovement : SingletonBehavior<WorldMovement>
{
    /// <summary>
    /// The total distance, in Unity units, moved by the player.
    /// </summary>
    static float _totalDistance;

    /// <summary>
    /// How fast the player is moving. 16 = 1 square per second.
    /// </summary>
    [Tooltip("How fast the player is moving. 16 = 1 square per second.")]
    [SerializeField]
    private float _forwardSpeed = 30;
    /// <summary>
    /// How far the player must move before the counter increases by 1.
    /// </summary>
    [Tooltip("How far the player must move before the counter increases by 1.")]
    [SerializeField]
    private float _distanceFactor = 8;

    private static bool _paused;
    /// <summary>
    /// Starts as true in Awake and only the static methods change it.
    /// </summary>
    public static bool Paused
    {
        get { return _paused; }
        private set
        {
            _paused = value;
        }
    }


    protected override void Awake()
    {
        base.Awake();
        Paused = true;
    }

    /// <summary>
    /// Speed getter.
    /// </summary>
    public static float ForwardSpeed
    {
        // Reads 0 while paused or with no instance, which stops the distance count too.
        get { return SingletonBehavior<WorldMovement>.IsInstantiated && !Paused ? Instance._forwardSpeed : 0; }
        set
        {
            // Without an instance the value is dropped.
            if (SingletonBehavior<WorldMovement>.IsInstantiated)
            {
                Instance._forwardSpeed = value;
            }
        }
    }
    /// <summary>
    /// Distance divisor getter.
    /// </summary>
    public static float DistanceFactor
    {
        // Defaults to 1 without an instance.
        get { return SingletonBehavior<WorldMovement>.IsInstantiated ? Instance._distanceFactor : 1; }
    }

    /// <summary>
    /// Determines how far the player has moved since the last teleport event - called "distance" in-game.
    /// </summary>
    private void FixedUpdate()
    {
        // Example: speed 30, step 0.02 and factor 8 add 0.075 per fixed step.
        _totalDistance += ForwardSpeed * Time.fixedDeltaTime / _distanceFactor;
    }

    /// <summary>
    /// Getter for the distance since the last teleport event. Will return 0 if no reference to a WorldMovement object exists.
    /// </summary>
    public static float MovedDistance
    {
        // _totalDistance is static, so it carries over between instances until Restart clears it.
        get { return SingletonBehavior<WorldMovement>.IsInstantiated ? _totalDistance : 0; }
    }

    /// <summary>
    /// Pause the level.
    /// </summary>
    public static void Pause()
    {
        Paused = true;
    }
    /// <summary>
    /// Continue the level.
    /// </summary>
    public static void Resume()
    {
        Paused = false;
    }
    public static void Restart()
    {
        _totalDistance = 0;
        Paused = false;
    }

}
