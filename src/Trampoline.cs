using UnityEngine;

/// <summary>
/// A painful machine to elong the Player's Suffering™ by repeatedly bringing it into contact with instakill stuff.
/// </summary>
[RequireComponent(typeof(Collider))]
public class Trampoline : CollidesWithPlayer
{
    [Tooltip("The force with which the trampoline launches the player into the air.")]
    public float Force;

    /// <summary>
    /// Execute a script on the player too, which launches it into the air.
    /// </summary>
    /// <param name="player">The colliding player.</param>
    /// <param name="col">Collision details, unused.</param>
    public override void OnCollisionWithPlayer(PlayerController player, ControllerColliderHit col)
    {
        // Force is passed straight on each contact, so the bounce is the same every time.
        player.Jump(Force);
    }
}
