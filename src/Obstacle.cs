using UnityEngine;

/// <summary>
/// Exposes the Obstacle component, which lets the attached objects kill the player if encountered.
/// </summary>
public class Obstacle : CollidesWithPlayer {
	/// <summary>
	/// How the player will be killed if he should inadvertantly stumble into this obstacle.
	/// </summary>
	[SerializeField, Tooltip("How the player will be killed if he should inadvertantly stumble into this obstacle.")]
	private PlayerController.DeathTypes _deathType;

	/// <summary>
	/// Defines the player collision behaviour, which is simply to marshal to the player the type of death.
	/// </summary>
	public override void OnCollisionWithPlayer (PlayerController player, ControllerColliderHit col) {
		// DeathTypes.None makes the obstacle harmless without removing the component.
		if (_deathType == PlayerController.DeathTypes.None)
			return;

		player.Kill (_deathType, gameObject);
	}
}
