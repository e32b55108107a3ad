using UnityEngine;

/// <summary>
/// A collider that the player must reach to end the teleport effect.
/// </summary>
public class TeleportEnd : CollidesWithPlayer
{
    /// <summary>
    /// When the player collides with an object that has this script, pop the latest world.
    /// </summary>
    /// <param name="player">The player to collide with.</param>
    /// <param name="col">Collision details, unused.</param>
    public override void OnCollisionWithPlayer(PlayerController player, ControllerColliderHit col)
    {
        // Runs on every player contact with this collider.
        WorldSpawner.Instance.PopWorld();
    }
}
