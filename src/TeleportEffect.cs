using UnityEngine;

/// <summary>
/// Special effect for teleportation with falling particles.
/// </summary>
public class TeleportEffect : FadingObject
{
    /// <summary>
    /// How far the player/camera will move up along with the fading before teleport.
    /// </summary>
    [Tooltip("How far up the player will be lifted before teleportation.")]
    [SerializeField]
    public float LiftHeight;

    [Tooltip("The particles.")]
    [SerializeField]
    public FallingObject Particle;
    [Tooltip("How many particles will be spawned.")]
    [SerializeField]
    public int NumberOfParticles;
    [Tooltip("The minimum speed at which new particles will move.")]
    [SerializeField]
    public float MinParticleSpeed;
    [Tooltip("The maximum speed at which new particles will move.")]
    [SerializeField]
    public float MaxParticleSpeed;

    [Tooltip("Whether to run this effect in reverse.")]
    [SerializeField]
    public bool Reverse;

    [HideInInspector]
    private float _maxTime;
    [HideInInspector]
    private float _time;

    [HideInInspector]
    public float OldSpeed;

    /// <summary>
    /// Stop the world while the spawner still exists, so the teleport effect is not disturbed.
    /// </summary>
    protected override void Awake()
    {
        // Keeps the fade duration before the base Awake runs, for use as the length of the lift.
        _maxTime = _fadeTime;
        base.Awake();
        if (PlayerSpawner.IsInstantiated)
        {
            // Zeroed only while the spawner exists, since this effect then plays before the player
            // is spawned.
            WorldMovement.ForwardSpeed = 0;
        }
    }

    bool _first = true;

    void OnDestroy()
    {
        // OldSpeed defaults to 0 unless a caller sets it, so without it the world stays stopped
        // after this effect ends.
        WorldMovement.ForwardSpeed = OldSpeed;
    }

    /// <summary>
    /// Spawn falling particles that move to origin, move camera and player along in the air.
    /// </summary>
    protected override void Update()
    {
        if (!PlayerController.IsInstantiated)
        {
            return;
        }

        Transform playerBody = PlayerController.Instance.transform;

        // In reverse mode the body children start at full lift and sink back down over time.
        if (Reverse && _first)
        {
            _first = false;
            for (int i = 0; i < playerBody.childCount; i++)
            {
                playerBody.GetChild(i).localPosition += LiftHeight * Vector3.up;
            }
        }

        // Move the object to teleport to follow the player
        transform.parent = PlayerController.Instance.transform;
        transform.localPosition = Vector3.zero;
        // The lift before this frame
        float curFraction = Reverse ? 1 - _time / _maxTime : _time / _maxTime;
        Vector3 curLift = LiftHeight * curFraction * Vector3.up;

        // Move the particle running time, limited so it doesn't exceed the end time
        _time += Time.deltaTime;
        // Clamped so the fraction never exceeds 1 and the lift never overshoots LiftHeight.
        if (_time > _maxTime)
        {
            _time = _maxTime;
        }
        // Calculate teleport movement
        float newFraction = Reverse ? 1 - _time / _maxTime : _time / _maxTime;
        Vector3 newLift = LiftHeight * newFraction * Vector3.up;
        

        // Spawn the particles, position them and move them towards the center
        // Particles offset before the player movement, so they go along the particles and not only along the vector to the origin
        if (Particle != null)
        {
            for (int i = 0; i < NumberOfParticles; i++)
            {
                Vector3 source = Random.onUnitSphere;
                // Directions that do not point clearly upward are redrawn, so all particles fall
                // from above; the loop still spawns exactly NumberOfParticles.
                if (source.y <= 0.2f)
                {
                    i--;
                    continue;
                }
                Quaternion rot = Quaternion.LookRotation(source);
                FallingObject particle = Instantiate(Particle, Vector3.zero, rot) as FallingObject;
                particle.SetSpeed(Random.Range(MinParticleSpeed, MaxParticleSpeed));
                particle.transform.parent = transform;
                // Particles start at the lift from before this frame, so they are emitted where
                // the body was.
                particle.transform.localPosition = curLift;
            }
        }
        // Now particles and player move along
        for (int i = 0; i < playerBody.childCount; i++)
        {
            // Only the change in lift this frame is applied, so the body ends exactly LiftHeight
            // above (forward) or back at rest (reverse).
            playerBody.GetChild(i).localPosition += newLift - curLift;
        }
        // Let the fader run
        base.Update();
        // Finally, move the camera's altitude too.
        PlayerCamera.Instance.Reset();
        PlayerCamera.Instance.CenterOn(PlayerController.Instance.transform);
    }
}
