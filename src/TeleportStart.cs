using System.Collections;
using UnityEngine;

/// <summary>
/// A trigger that moves the player to another world.
/// </summary>
public class TeleportStart : CollidesWithPlayer
{
    /// <summary>
    /// The template over which the new world will be generated.
    /// </summary>
    [Tooltip("The template from which the new world will be generated.")]
    [SerializeField]
    public WorldTemplate Template;

    /// <summary>
    /// The effect spawned before the transition teleport occurs.
    /// </summary>
    [Tooltip("The effect that will play as the player is teleported, before entering the new world.")]
    [SerializeField]
    public TeleportEffect TeleportOutEffect;
    /// <summary>
    /// The effect spawned after the transition teleport has occured.
    /// </summary>
    [Tooltip("The effect that will play as the player is teleported, after entering the new world.")]
    [SerializeField]
    public TeleportEffect TeleportInEffect;

    private bool _teleporting;

    /// <summary>
    /// When the player collides with an object that has this script, spawn the new world, move the player towards it and remove the grid.
    /// </summary>
    /// <param name="player">The player to collide with.</param>
    /// <param name="col">Collision details, unused.</param>
    public override void OnCollisionWithPlayer(PlayerController player, ControllerColliderHit col)
    {
        // The player keeps touching the trigger while the out effect plays; only the first touch teleports.
        if (!_teleporting)
        {
            _teleporting = true;
            StartCoroutine(PerformTeleport());
        }
    }

    /// <summary>
    /// Sets up the loading of the new world, moves the player towards it and removes the grid.
    /// </summary>
    /// <returns></returns>
    private IEnumerator PerformTeleport()
    {
        if (Template == null)
        {
            yield break;
        }
        // Read before zeroing. While paused ForwardSpeed reads 0, so 0 would be the speed
        // restored.
        float oldSpeed = WorldMovement.ForwardSpeed;
        WorldMovement.ForwardSpeed = 0;
        if (TeleportOutEffect != null)
        {
            TeleportEffect outEffect = Instantiate(TeleportOutEffect, transform.position, transform.rotation) as TeleportEffect;

            // The object will be removed when the effect is done. Wait for possibly a few seconds.
            while (outEffect != null)
            {
                yield return null;
            }
        }
        // The new world is pushed only after the out effect has finished.
        WorldSpawner.Instance.PushWorld(Template);
        if (TeleportInEffect)
        {
            TeleportEffect inEffect = Instantiate(TeleportInEffect, PlayerController.Instance.transform.position, PlayerController.Instance.transform.rotation) as TeleportEffect;
            // The in effect restores this speed when it is destroyed.
            inEffect.OldSpeed = oldSpeed;
        }
        else
        {
            WorldMovement.ForwardSpeed = oldSpeed;
        }
        // Runs after all yields, so the trigger lives until the teleport has been set up.
        Destroy(gameObject);
    }
}
