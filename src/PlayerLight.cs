using UnityEngine;

/// <summary>
/// Disco ball which follows the player around.
/// </summary>
public class PlayerLight : SingletonBehavior<PlayerLight>
{
    /// <summary>
    /// Moves the light according to the player's or spawner's position (whichever exists).
    /// </summary>
    private void Update()
    {
        // Sits 10 units above the player, else above the spawner, else at the world origin when
        // neither exists.
        transform.position = PlayerController.IsInstantiated ? PlayerController.Instance.transform.position + Vector3.up * 10 : 
                             PlayerSpawner.IsInstantiated ? PlayerSpawner.Instance.transform.position + Vector3.up * 10 :
                             Vector3.zero;
    }
}
