/*
 * Moves a kinematic platform between two endpoint objects, either back and forth continuously or,
 * in OnCharacter mode, toward EndObject only while the player rides it. Awake randomizes the
 * speed, checks the endpoint setup, and replaces the object's colliders with a solid box fitted to
 * the Bounds from FallingPlatform.RemoveSubColliders plus a larger trigger box above it. Collision
 * and trigger callbacks flip _headingForStart when an endpoint is touched and track whether the
 * player is on board. FixedUpdate reads those flags to pick a target and step toward it. Arrival
 * is detected only by contact, so endpoints need colliders.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class MovingPlatform : MonoBehaviour
{
    /// <summary>
    /// In OnCharacter mode FixedUpdate never moves back toward StartObject, so once EndObject is
    /// touched the platform stops for good.
    /// </summary>
    public enum MoveBehavior
    {
        Constant,		// Move using start and end point in tandem
        OnCharacter		// Move towards the end point when on character
    }

    [Tooltip("How this platform will behave")]
    [SerializeField]
    public MoveBehavior Behavior;

    [Tooltip("The speed at which the platform will be moving.")]
    [SerializeField]
    public float Speed = 30;
    /// <summary>
    /// Half-width of the random range applied to Speed in Awake; with the defaults 30 and 10 the
    /// final speed falls between 20 and 40.
    /// </summary>
    public float SpeedDiff = 10;

    [Tooltip("The object at one end of the platform's movement.")]
    [SerializeField]
    public GameObject StartObject;

    [Tooltip("The object at the other end of the platform's movement.")]
    [SerializeField]
    public GameObject EndObject;
    
    /// <summary>
    /// Turned 180 degrees about Y each time FixedUpdate sees the heading change.
    /// </summary>
    public GameObject RotOnDirChange;

    /// <summary>
    /// When set, FixedUpdate kills the player whenever the player's collider bounds come within 12
    /// units of the platform's pivot while it is moving.
    /// </summary>
    public bool killOnPlatform;
    public bool setColliderManually;

    /// <summary>
    /// Receives a "doAction" message each time the player enters the trigger box.
    /// </summary>
    public GameObject doActionOnObject;

    private bool _playerOnPlatform;
    private bool _headingForStart;
    private Vector3 _startPos;
    /// <summary>
    /// Starts false like _headingForStart, so there is no flip on the first moving step.
    /// </summary>
    private bool previousHeadingForStart;
	
	private void Awake()
    {
    	Speed = Random.Range (Speed - SpeedDiff, Speed + SpeedDiff);
    	
    	if (StartObject != null && EndObject == null)
        {
            Debug.LogError("Platform with start point needs an assigned end point: " + name);
        }

        if (StartObject == null && EndObject != null && Behavior == MoveBehavior.Constant)
        {
            Debug.LogError("Platform with end point and no start point can't have constant movement: " + name);
        }

        // Store start position for going back to it later.
        _startPos = transform.localPosition;

        if (StartObject != null && StartObject.GetComponent<Collider>() == null)
        {
            Debug.LogError("Platform start point needs collider to work: " + name);
        }

        if (EndObject != null && EndObject.GetComponent<Collider>() == null)
        {
            Debug.LogError("Platform end point needs collider to work: " + name);
        }

        if (GetComponent<Collider>() != null && !(GetComponent<Collider>() is BoxCollider))
        {
            Debug.LogError("non-box collider on moving platform: " + name);
            Destroy(GetComponent<Collider>());
        }

        // Destroy all colliders on gameobject
        Collider[] colliders = gameObject.GetComponents<Collider>();
        // The array is captured before the two boxes below are added, so the new colliders are not
        // destroyed.
        for(int i = 0; i < colliders.Length; i++)
        {
            Destroy(colliders[i]);
        }

        Bounds bounds = FallingPlatform.RemoveSubColliders(gameObject);
        
        BoxCollider solidCollider = gameObject.AddComponent<BoxCollider>();
        // Bounds are in world space; subtracting the position turns the center into an offset from
        // the pivot.
        solidCollider.center = bounds.center - transform.position;
        solidCollider.size = bounds.size;
        
        // Moves the pivot onto the box center so the solid box ends up centered at zero.
        CenterOnChildren(solidCollider);
        
        BoxCollider triggerCollider = gameObject.AddComponent<BoxCollider>();
        // The trigger is one unit larger on each axis and raised 2 units, so it sticks out above
        // the top face; a 16x2x16 box gives a 17x3x17 trigger whose top sits at 3.5 instead of 1.
        triggerCollider.size = solidCollider.size + Vector3.one;
        triggerCollider.center = solidCollider.center + Vector3.up * 2f;
        triggerCollider.isTrigger = true;
        
        // Called to set the rigidbody on the object kinematic on runtime
        GetComponent<Rigidbody>().isKinematic = true;	
    }
    
    /// <summary>
    /// Shifts every child by minus the box center and the object by plus it, then zeroes the
    /// center; with center (2,0,0) the children move -2 on x and the object +2. With no rotation or
    /// scale on the transform, children keep their world positions.
    /// </summary>
    void CenterOnChildren(BoxCollider bc)
    {
    	Vector3 newCenter = bc.center;
    	
    	for (int i = 0; i < transform.childCount; i++)
    	{
    		Transform child = transform.GetChild(i);
    		child.localPosition -= newCenter;
    	}
    	
    	transform.localPosition += newCenter;
    	bc.center = Vector3.zero;
    }

    /// <summary>
    /// Touching StartObject sends the platform toward EndObject and vice versa; OnTriggerEnter
    /// repeats this so endpoints work with either collider type.
    /// </summary>
    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject == StartObject)
        {
            _headingForStart = false;
        }


        if (col.gameObject == EndObject)
        {
            _headingForStart = true;
        }
    }

    void OnTriggerEnter(Collider col)
    {
    	// Check if the player character embraces the platform.
        if (PlayerController.IsInstantiated && col.gameObject == PlayerController.Instance.gameObject)
        {
            _playerOnPlatform = true;
			PlayerController.Instance.transform.GetChild(0).gameObject.SendMessage("setIdle");
            if (doActionOnObject != null)
            {
                doActionOnObject.SendMessage("doAction");
            }
        }


        if (col.gameObject == StartObject)
        {
            _headingForStart = false;
        }


        if (col.gameObject == EndObject)
        {
            _headingForStart = true;
        }
    }

    void OnTriggerExit(Collider col)
    {
    	    	
        if (PlayerController.IsInstantiated && col.gameObject == PlayerController.Instance.gameObject)
        {
            _playerOnPlatform = false;
            PlayerController.Instance.transform.GetChild(0).gameObject.SendMessage("setRun");
        }


    }

    /// <summary>
    /// A second way to clear the riding flag besides OnTriggerExit, matched by component rather
    /// than the singleton instance.
    /// </summary>
    private void OnCollisionExit(Collision col)
    {
    	                                                                            
        if(col.gameObject.GetComponent<PlayerController>() != null) {
        	_playerOnPlatform = false;
        }        
    }

    // A platform is moving if it has a start point and is continually moving, or the end point can used as well and the player is currently on it.
    private bool IsActive { get { return Behavior == MoveBehavior.Constant || _playerOnPlatform; } }

    void FixedUpdate()
    {
        if (!IsActive)
        {
            return;
        }
        
        // OnCharacter platforms only ever travel toward EndObject.
        if (_headingForStart && Behavior == MoveBehavior.OnCharacter) {
        	return;
        }
        
        // Determine which target object is moving towards
        GameObject target = _headingForStart ? StartObject : EndObject;
        
        if (target == null)
        {
        	return;
        }
        
        if (_headingForStart != previousHeadingForStart) {
        	previousHeadingForStart = _headingForStart;
			
			if(RotOnDirChange != null) {
				RotOnDirChange.transform.Rotate(new Vector3(0f, 180f, 0f));
			}
		}
        
        //kill on collide with player
        if(killOnPlatform && PlayerController.IsInstantiated && !WorldSpawner.movingWorld) {
        	Vector3 closestPlayerPoint = PlayerController.Instance.gameObject.GetComponent<Collider>().ClosestPointOnBounds(transform.position);

        	if(Vector3.Distance(closestPlayerPoint, transform.position) < 12f) {
        		PlayerController.Instance.Kill(PlayerController.DeathTypes.FlattenedVertical, gameObject);
        	}
        }
        
        // Figure out the direction we need to take in order to move towards the end point.
        Vector3 movementVector = target.transform.position - transform.position;

        // Determine which speed to use when moving.
        float speed = Behavior == MoveBehavior.Constant ? Speed : WorldMovement.ForwardSpeed;

        // Do actual movement, not dependent on the framerate.
        Vector3 offset = movementVector.normalized * Time.fixedDeltaTime * speed;
        // The step length is speed times the fixed step, such as 30 times 0.02 giving 0.6 units,
        // and does not shrink near the target; turning around relies entirely on endpoint contact.
        transform.position += offset;
    }
}
