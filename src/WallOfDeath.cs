using UnityEngine;

/// <summary>
/// The wall created when the player is caught by a set of Timed Sprites.
/// This object is responsible for killing the player.
/// </summary>
public class WallOfDeath : MovingWorldSingletonBehaviour<WallOfDeath>
{
    /// <summary>
    /// Tracks the player and kills them when they remain in the wall's zone.
    /// </summary>
    private void FixedUpdate()
    {
        if (!PlayerController.IsInstantiated || !PlayerController.Alive)
        {
            return;
        }

        // The wall advances with the world, but the reset below overrides this position in the
        // same step.
        transform.position += WorldMovement.ForwardSpeed * Time.deltaTime * Vector3.forward;
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(PlayerCamera.Instance.ActiveCamera);
        WallOfDeath.Instance.transform.position = Vector3.zero;
        // planes[2] is the frustum plane taken as the camera edge; the wall is turned to face
        // along its normal.
        WallOfDeath.Instance.transform.LookAt(planes[2].normal);
        WallOfDeath.Instance.transform.position = Vector3.back * planes[2].distance * planes[2].normal.z;

        // A negative distance puts the player outside the frustum past that plane, which kills
        // them.
        if (planes[2].GetDistanceToPoint(PlayerController.Instance.transform.position) < 0)
        {
            PlayerController.Instance.Kill(PlayerController.DeathTypes.WallOfDeath, gameObject);
        }
    }
}
