using System.Collections;
using UnityEngine;

/// <summary>
/// Controls player actions and movement.
/// </summary>
[RequireComponent(typeof(CharacterController))]
public class PlayerController : MovingWorldSingletonBehaviour<PlayerController>
{
    public enum DeathTypes
    {
        None,

        // The following deaths involve some kind of gruesome particle effect for a dramatic finish.
        Spiked,
        Drowned,
        Eaten,
        Logged,
        Snowballed,
        Icicled,
   
        // "Normal" deaths
        NoMoreLife,			//	a.k.a. ran out of health
        WallOfDeath,
        FlattenedVertical,	    // When squished between two objects vertically, scale him down to zero along the vertical axis.
        FlattenedSideways,      // When squished between two objects horizontally, scale him down to zero along the horizontal axis.
        FlattenedForward,       // When squished between two objects along the direction of movement, scale him down to zero along the direction of movement.
        PlantSpit,
        Exploded
    }

    private const float LaneWidth = 16;
    /// <summary>
    /// The sphere cast in ChangeLane uses this both as its radius and as its distance, so it checks
    /// one character size toward the new lane.
    /// </summary>
    private const float CharacterSize = 8;	// The 1x1x1 character mesh is scaled to 8x8x8
    /// <summary>
    /// Each physics step, forward speed drops by 10% of how far the player is ahead of the camera's
    /// centered position, so the player drifts back to the center of the view.
    /// </summary>
    private const float CatchUpFactor = 0.1f;
    /// <summary>
    /// This is subtracted in voxel units, so a player standing exactly on a voxel's top face
    /// indexes the voxel below rather than the air above it.
    /// </summary>
    private const float GroundOffset = 0.1f;

    private const float SquishDuration = 0.0125f;

    private const float SplashInterval = 0.25f;

    private int _movementMask;

    private float _verticalSpeed;

    private float _lastInput;

    private bool _moved;

    public CharacterController controller;

    private int _coins;

    public static bool Alive { get; private set; }

    /// <summary>
    /// Gets the voxel block that the player is currently standing on. Or returns null, if the player is floating in the air.
    /// </summary>
    private VoxelTemplate CurrentGround
    {
        get
        {
            if (!controller.isGrounded)
            {
                return null;
            }

            // Structures are scanned in order, and the first one with a drawn, non-center-face
            // voxel under the feet wins.
            foreach (var structure in WorldSpawner.Structures)
            {
                // Look for the structure that contains the player in it's x and z position.
                // Prevents having to look for the VoxelTemplate in structures that don't actually contain the player.
                if (!structure.ContainsXZ(transform.position))
                {
                    continue;
                }

                // Get position of the player relative to the structure.
                Vector3 playerStandingPos = (transform.position + controller.center + Vector3.down * (controller.height / 2f));
                Vector3 posDiff = playerStandingPos - structure.transform.position;

                // Convert position to voxel index space.
                var position = new Vector3i(Mathf.FloorToInt(posDiff.x / structure.VoxelScale.x),
                    Mathf.FloorToInt(posDiff.y / structure.VoxelScale.y - GroundOffset),
                    Mathf.FloorToInt(posDiff.z / structure.VoxelScale.z));


                // Return the voxel template at that index.
                VoxelTemplate template = structure.GetVoxelTemplate(position);

                // Skip if there's no voxel at that index.
                if (template == null)
                {
                    continue;
                }

                if (template.shouldDraw && !template.drawFacesInCenter)
                {
                    return template;
                }
            }

            return null;
        }
    }

    private int _life = 3;

    public int Life { get { return _life; } }

    /// <summary>
    /// 0 = default
    /// -1 = 1 lane to the left
    /// -2 = 2 lanes to the left
    /// 1 = 1 lane to the right
    /// 2 = 2 lanes to the right
    /// etc...
    /// </summary>
    public int Lane { get; private set; }

    private Vector3 _startPos;

    /// <summary>
    /// True only when the last Move hit something sideways, which lets Jump work while pressed
    /// against a wall.
    /// </summary>
    public bool Stuck { get { return (controller.collisionFlags & CollisionFlags.Sides) == CollisionFlags.Sides; } }

    //called by external objects that want to collide with player / do more with player than simple kill
    void OnControllerColliderHit(ControllerColliderHit col)
    {
        CollidesWithPlayer collidable = col.gameObject.GetComponent<CollidesWithPlayer>();
        if(collidable != null) {
            collidable.OnCollisionWithPlayer(this, col);
        }
    }

    //called by external trigger objects that want to collide with player
    void OnTriggerEnter(Collider col)
    {
        // After the world shifts, trigger contacts in the next physics step are ignored. Positions
        // have just jumped, and hits there would be spurious.
        if (_moved)
        {
            return;
        }
        CollidesWithPlayer collidable = col.gameObject.GetComponent<CollidesWithPlayer>();
        if (collidable != null)
        {
            collidable.OnCollisionWithPlayer(this, null);
        }
    }

    /// <summary>
    /// Re-running the enter logic means lingering overlaps keep calling OnCollisionWithPlayer every
    /// step.
    /// </summary>
    void OnTriggerStay(Collider col)
    {
        OnTriggerEnter(col);
    }

    protected override void Awake()
    {
        base.Awake();
        _startPos = transform.localPosition;
        Alive = true;
        controller = GetComponent<CharacterController>();
        transform.GetChild(0).gameObject.SendMessage("setRun");
    }

    void Start()
    {
        // Lane changes are blocked only by colliders on these two layers.
        _movementMask = (1 << LayerMask.NameToLayer("Default")) | (1 << LayerMask.NameToLayer("Obstacle"));
        _life = 3;

        // These handlers are static events and are detached in OnDestroy. Without that, a
        // destroyed player would keep getting gestures.
        EasyTouch.On_SwipeEnd += OnSwipe;
        EasyTouch.On_SimpleTap += OnTap;
    }

    void OnSwipe(Gesture gesture)
    {
        if (!Alive)
        {
            return;
        }

        switch (gesture.swipe)
        {
            case EasyTouch.SwipeType.Up:
                Jump(PlayerInteractions.Instance.PlayerJumpSpeed);
                break;
            case EasyTouch.SwipeType.Left:
            case EasyTouch.SwipeType.Right:
                ChangeLane(gesture.swipe);
                break;
        }

    }

    /// <summary>
    /// Unlike OnSwipe this does not check Alive, only the world pause, which Kill also sets.
    /// </summary>
    void OnTap(Gesture gesture)
    {
        if (!WorldMovement.Paused)
        {
            Jump(PlayerInteractions.Instance.PlayerJumpSpeed);
        }
    }

    protected override void OnDestroy()
    {
        EasyTouch.On_SwipeEnd -= OnSwipe;
        EasyTouch.On_SimpleTap -= OnTap;
        base.OnDestroy();
    }

    public void Jump(float speed)
    {
        //jump falling doesnt help in this game
        if (controller.isGrounded || Stuck)
        {
            AudioController.Play("Woosh");

            _verticalSpeed = speed;
            // _jumped stops FixedUpdate from overwriting the jump speed with the grounded gravity
            // value on the first step after the jump.
            _jumped = true;
            transform.GetChild(0).gameObject.SendMessage("setJump");
        }
    }

    private void ChangeLane(EasyTouch.SwipeType swipe)
    {
        if (!controller.isGrounded)
        {
            return; // to prevent airstrafing
        }

        int newLane = Lane + (swipe == EasyTouch.SwipeType.Left ? -1 : 1);
        Vector3 dir = swipe == EasyTouch.SwipeType.Left ? Vector3.left : Vector3.right;

        // A lane outside the range is refused silently. The move sound plays even when the sphere
        // cast then blocks the move.
        if (newLane >= MinLanes && newLane <= MaxLanes)
        {
            AudioController.Play("Move");

            RaycastHit hit;
            if (!Physics.SphereCast(transform.position, CharacterSize, dir, out hit, CharacterSize, _movementMask))
            {
                Lane = newLane;
            }
        }

    }

    /// <summary>
    /// X closes the whole gap to the lane's target in one Move call, so a lane change is instant
    /// unless something blocks it. Y comes from the current vertical speed, and Z is world speed
    /// minus catch-up.
    /// </summary>
    private Vector3 Displacement
    {
        get
        {
            return new Vector3(Lane * LaneWidth + _startPos.x - gameObject.transform.localPosition.x,
                _verticalSpeed * Time.fixedDeltaTime,
                (WorldMovement.ForwardSpeed - (PlayerCamera.Instance.DistanceToPlayerCentricPosition.z * CatchUpFactor)) * Time.fixedDeltaTime);
        }
    }

    public int MinLanes
    {
        get
        {
            // With the default 9 lanes, MinLanes is -4 and MaxLanes is 4. With 4 lanes the range
            // is -2 to 1, one lane more on the left.
            return -Mathf.FloorToInt(PlayerInteractions.Instance.NumberOfLanes / 2f);
        }
    }

    public int MaxLanes
    {
        get
        {
            return PlayerInteractions.Instance.NumberOfLanes + MinLanes - 1;
        }
    }

    void FixedUpdate()
    {
        if (!Alive)
        {
            return;
        }

        // The single physics step right after a world shift skips movement and ground checks,
        // while positions settle.
        if (_moved)
        {
            _moved = false;
            return;
        }

        controller.Move(Displacement);

        if (controller.isGrounded && !_jumped)
        {
            // Apply "gravity".
            _verticalSpeed = -PlayerInteractions.Instance.Gravity;
        }
        else
        {
            _verticalSpeed -= PlayerInteractions.Instance.Gravity * Time.fixedDeltaTime;
            // Cleared after the first airborne step, so normal gravity integration takes over from
            // there.
            _jumped = false;
        }

        // Check what the player is standing on.
        CheckGroundEffects();
    }

    private float _nextSplashTime;
    private bool _jumped;

    /// <summary>
    /// Check if the player is on ground, and if the ground causes him to die.
    /// </summary>
    private void CheckGroundEffects()
    {
        VoxelTemplate ground = CurrentGround;

        if (ground == null)
        {
            return; // Player's in the air.
        }

        // Check if enough time has passed to spawn another splash.
        if (ground.Splash != null && _nextSplashTime <= Time.time)
        {
            // Splash sign.
            var splash = Instantiate(ground.Splash, transform.position, transform.rotation) as GameObject;
            splash.transform.parent = SingletonBehavior<WorldSpawner>.Instance.LastSegment.transform;

            // Increase next spawn time.
            _nextSplashTime = Time.time + SplashInterval;
        }

        // Check if our ground kills us.
        if (ground.DeathType != DeathTypes.None)
        {
            Kill(ground.DeathType, gameObject);
        }
    }

    public override void OnWorldMoved(float distance)
    {
        base.OnWorldMoved(distance);

        _moved = true;
    }

    private void KeyboardControls()
    {
        if (Time.time - _lastInput < 0.1f)
        {
            return;
        }

        if (Input.GetKey(KeyCode.UpArrow))
        {
            _lastInput = Time.time;
            Jump(PlayerInteractions.Instance.PlayerJumpSpeed);
        }

        if (Input.GetKey(KeyCode.LeftArrow))
        {
            _lastInput = Time.time;
            ChangeLane(EasyTouch.SwipeType.Left);
        }

        if (Input.GetKey(KeyCode.RightArrow))
        {
            _lastInput = Time.time;
            ChangeLane(EasyTouch.SwipeType.Right);
        }
    }


    void Update()
    {
        KeyboardControls();
        // This runs every frame, but Kill returns at once after the first death.
        if (Life <= 0)
        {
            Kill(DeathTypes.NoMoreLife, null);
        }
    }

    public void AddCoin()
    {
        _coins++;
    }

    public void generalKill()
    {
        Kill(DeathTypes.FlattenedVertical, null);
    }

    /// <summary>
    /// Only the first call has any effect. It stops collisions, pauses the world and starts the
    /// death sequence.
    /// </summary>
    public void Kill(DeathTypes deathType, GameObject murderer)
    {
        if (!Alive)
        {
            return;
        }

        Debug.LogWarning("Killed: " + deathType);

        Alive = false;

        GetComponent<Collider>().enabled = false;	// So the player does not collide with stuff.
        WorldMovement.Pause();

        // Set the player's running animation to idle.
        var child = transform.GetChild(0).gameObject;
        if (child != null)
        {
            child.SendMessage("setIdle");
        }

        StartCoroutine(PerformKill(deathType, murderer));
    }

    private IEnumerator PerformKill(DeathTypes deathType, GameObject murderer)
    {
        // This is the delay passed to the screenshot, and each death type sets its own.
        float picDelay = 0.1f;
        // Take actions specific to the death type.
        switch (deathType)
        {
            case DeathTypes.None:
                Debug.LogError("PlayerController.Kill: None. Who thought this was a good idea?");
                yield break;
            case DeathTypes.Spiked:
                PlayerInteractions.Instance.SpikedSound.PlayAtCamera();
                break;
            case DeathTypes.Drowned:
                PlayerInteractions.Instance.DrownedSound.PlayAtCamera();
                PlayerInteractions.Instance.Drown(this);
                picDelay = 0.05f;
                break;
            case DeathTypes.Eaten:
                PlayerInteractions.Instance.EatenSound.PlayAtCamera();
                PlayerInteractions.Instance.PlantEat(this, murderer);
                break;
            case DeathTypes.Logged:
                PlayerInteractions.Instance.LoggedSound.PlayAtCamera();
                break;
            case DeathTypes.Snowballed:
                PlayerInteractions.Instance.SnowballedSound.PlayAtCamera();
                break;
            case DeathTypes.Icicled:
                PlayerInteractions.Instance.IcicledSound.PlayAtCamera();
                break;
            case DeathTypes.NoMoreLife:
                PlayerInteractions.Instance.NoMoreLifeSound.PlayAtCamera();
                break;
            case DeathTypes.WallOfDeath:
                transform.GetChild(0).localScale = new Vector3(1, 1, 0.1f);
                transform.GetChild(0).localRotation = Quaternion.Euler(0, 0, 20);
                transform.GetChild(0).localPosition += transform.GetChild(0).forward * 4f;
                PlayerInteractions.Instance.WallOfDeath(this);
                picDelay = 0f;
                break;
            case DeathTypes.FlattenedVertical:
                PlayerInteractions.Instance.FlattenedVerticalSound.PlayAtCamera();
                transform.GetChild(0).localPosition = new Vector3(0, -CharacterSize, 0);
                transform.GetChild(0).localScale = new Vector3(1.5f, 0.01f, 1.5f);
                yield return new WaitForSeconds(SquishDuration);
                picDelay = 0.3f;
                break;
            case DeathTypes.FlattenedSideways:
                PlayerInteractions.Instance.FlattenedSidewaysSound.PlayAtCamera();
                iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0.0001f, 1, 1), "time", SquishDuration));
                yield return new WaitForSeconds(SquishDuration);
                picDelay = 0f;
                break;
            case DeathTypes.FlattenedForward:
                PlayerInteractions.Instance.FlattenedForwardSound.PlayAtCamera();
                transform.GetChild(0).localPosition = new Vector3(0, -CharacterSize, 0);
                transform.GetChild(0).localScale = new Vector3(1.5f, 0.001f, 1.5f);
                yield return new WaitForSeconds(SquishDuration);
                picDelay = 0.1f;
                break;
            case DeathTypes.PlantSpit:
                PlayerInteractions.Instance.PlantSpitSound.PlayAtCamera();
                PlayerInteractions.Instance.PlantSpit(this);
                picDelay = 0.5f;
                break;
            case DeathTypes.Exploded:
                PlayerInteractions.Instance.ExplodedSound.PlayAtCamera();
                PlayerInteractions.Instance.Exploded(this);
                break;
            default:
                Debug.LogError("Unhandled DeathType: " + deathType);
                break;
        }

        yield return StartCoroutine(GuiController.Instance.TakeScreenshot(picDelay));

        // These two death types skip the game-over screen here. WallOfDeath instead sends
        // playerToScreen.
        if (deathType != DeathTypes.WallOfDeath && deathType != DeathTypes.Exploded)
        {
            GuiController.Instance.ShowGameOverGui();
        }
    }

    public static void End()
    {
        if (PlayerController.IsInstantiated)
        {
            Destroy(PlayerController.Instance.gameObject);
        }
    }
}
