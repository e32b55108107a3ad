/*
 * Holds the death sounds and the gravity, jump and lane tuning that PlayerController reads from
 * this singleton. It also runs the death effects PlayerController asks for while handling a kill.
 * Drowning is a coroutine that sinks the player over several frames. Plant eating reparents the
 * player onto the killer. The wall of death is handed to another component on this object through
 * a message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerInteractions : SingletonBehavior<PlayerInteractions>
{
    [Tooltip("The sound played when the player is killed with the DeathType Spiked")]
    public AudioClip SpikedSound;

    [Tooltip("The sound played when the player is killed with the DeathType Drowned")]
    public AudioClip DrownedSound;

    [Tooltip("The sound played when the player is killed with the DeathType Eaten")]
    public AudioClip EatenSound;

    [Tooltip("The sound played when the player is killed with the DeathType Logged")]
    public AudioClip LoggedSound;

    [Tooltip("The sound played when the player is killed with the DeathType Snowballed")]
    public AudioClip SnowballedSound;

    [Tooltip("The sound played when the player is killed with the DeathType Icicled")]
    public AudioClip IcicledSound;

    [Tooltip("The sound played when the player is killed with the DeathType NoMoreLife")]
    public AudioClip NoMoreLifeSound;

    [Tooltip("The sound played when the player is killed with the DeathType WallOfDeath")]
    public AudioClip WallOfDeathSound;

    [Tooltip("The sound played when the player is killed with the DeathType FlattenedVertical")]
    public AudioClip FlattenedVerticalSound;

    [Tooltip("The sound played when the player is killed with the DeathType FlattenedSideways")]
    public AudioClip FlattenedSidewaysSound;

    [Tooltip("The sound played when the player is killed with the DeathType FlattenedForward")]
    public AudioClip FlattenedForwardSound;

    [Tooltip("The sound played when the player is killed with the DeathType PlantSpit")]
    public AudioClip PlantSpitSound;

    [Tooltip("The sound played when the player is killed with the DeathType Exploded")]
    public AudioClip ExplodedSound;

    [Tooltip("The gravitic acceleration.")]
    [SerializeField]
    public float Gravity = 98.1f;

    [Tooltip("How fast the player jumps. Higher numbers mean higher jumps.")]
    [SerializeField]
    public float PlayerJumpSpeed = 100f;

    [Tooltip("How many lanes the player may choose to be in.")]
    [SerializeField]
    public int NumberOfLanes = 9;

    public void Drown(PlayerController player)
    {
        StartCoroutine(DragPlayerUnder(player));
    }

    private IEnumerator DragPlayerUnder(PlayerController player)
    {
        // Do stuff in a loop until the player has sank low enough.
        // WaitForEndOfFram to make the movement framerate independant.

        float delta = 0f;

        // delta sums the downward distance moved, so the sinking ends after 100 units; with
        // gravity at -9.81 on y the steps are constant, not accelerating, and that takes about 10
        // seconds.
        while (delta < 100)
        {
            // Wait till frame is rendered, for framerate independance.
            yield return new WaitForEndOfFrame();

            Vector3 step = Physics.gravity * Time.deltaTime;
            delta -= step.y;

            // Stops if the player object was destroyed mid-sink, before its transform is touched.
            if (player == null)
            {
                yield break; 
            }

            player.transform.position += step;
        }
    }

    public void Snowball(PlayerController player)
    {
    }

    public void WallOfDeath(PlayerController player)
    {
        // Sent to every component on this object, not to the player.
        gameObject.SendMessage("playerToScreen", player.gameObject);
    }

    public void PlantSpit(PlayerController player)
    {
    }

    public void PlantEat(PlayerController player, GameObject murderer)
    {
        //parenting player into tree, who is parented by the structure, who automatically follows world changes.
        //offset and rotation addition necessary because of parenting structure, not parented structures.
        player.transform.parent = murderer.transform;
        // Fixed pose in the killer's local space, so it scales and rotates with the killer.
        player.transform.localPosition = new Vector3(0, 10, 12.5f);
        player.transform.localRotation = Quaternion.Euler(90, 180, 0);
    }

    public void Exploded(PlayerController playerController)
    {
    }
}
