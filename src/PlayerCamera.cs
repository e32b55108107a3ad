/*
 * Follows the player with whichever of two cameras matches the screen orientation. On the first
 * live step it snaps to a spot from which the active camera's view center lands on the player.
 * After that it advances at the world's forward speed and closes part of the sideways gap to the
 * player each step. PlayerController also reads DistanceToPlayerCentricPosition.z to regulate its
 * own speed.
 */
using UnityEngine;

/// <summary>
/// Follows the player around, all the time, but not too close.
/// </summary>
public class PlayerCamera : MovingWorldSingletonBehaviour<PlayerCamera>
{
    [Tooltip("The camera that will be used in portrait mode")]
    [SerializeField]
    public Camera PortraitCamera;

    [Tooltip("The camera that will be used in landscape mode")]
    [SerializeField]
    public Camera LandscapeCamera;

    public Camera ActiveCamera
    {
        get
        {
            // The portrait camera's active flag alone decides which camera is active.
            return PortraitCamera.gameObject.activeSelf ? PortraitCamera : LandscapeCamera;
        }
        set
        {
            // Any value other than PortraitCamera, including null, activates the landscape camera.
            if (value == PortraitCamera)
            {
                LandscapeCamera.gameObject.SetActive(false);
                PortraitCamera.gameObject.SetActive(true);
            }
            else
            {
                LandscapeCamera.gameObject.SetActive(true);
                PortraitCamera.gameObject.SetActive(false);
            }
        }
    }

    private bool _hasCentered;

    private Vector3 CameraOnPlayerVector
    {
        get
        {
            if (!PlayerController.IsInstantiated)
            {
                return transform.position;
            }

            return CameraOnObjectVector(PlayerController.Instance.gameObject.transform);
        }
    }

    /// <summary>
    /// Casts the ray through the viewport center onto a horizontal plane at the target's height.
    /// Subtracting that ray segment from the target gives the camera position whose center ray
    /// would hit the target.
    /// </summary>
    private Vector3 CameraOnObjectVector(Transform target)
    {
        // If the main camera is currently pointed directly down...
        Plane plane = new Plane(Vector3.up, target.position);
        Ray theRay = ActiveCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0)); // Get a ray that goes through the center of the screen
        float rayDistance;
        plane.Raycast(theRay, out rayDistance);
        Vector3 distance = theRay.direction * rayDistance;

        return target.position - distance;
    }

    public Vector3 DistanceToPlayerCentricPosition { get { return CameraOnPlayerVector - transform.position; } }

    void FixedUpdate()
    {
        // Re-chosen every step so rotating the device switches cameras.
        ActiveCamera = Screen.width > Screen.height ? LandscapeCamera : PortraitCamera;

        if (!PlayerController.Alive)
        {
            return;
        }

        if (!_hasCentered && PlayerController.IsInstantiated)
        {
            CenterOn(PlayerController.Instance.transform);
        }
        else if (!WorldMovement.Paused)
        {
            transform.position += WorldMovement.ForwardSpeed * Time.fixedDeltaTime * Vector3.forward;
            // Closes a fixed-step fraction of the x gap; with a 10-unit gap and a 0.02 step the
            // camera moves 0.2 units.
            transform.position += Time.fixedDeltaTime * Vector3.right * DistanceToPlayerCentricPosition.x;
        }
    }

    /// <summary>
    /// Lets the next FixedUpdate or CenterOn snap the camera again.
    /// </summary>
    public void Reset()
    {
        _hasCentered = false;
    }

    public void CenterOn(Transform target)
    {
        if (_hasCentered)
        {
            return;
        }

        transform.position = CameraOnObjectVector(target);
        _hasCentered = true;
    }
}
