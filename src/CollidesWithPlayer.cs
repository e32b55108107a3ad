/*
 * Base for components that respond when the player's CharacterController hits them; subclasses
 * supply the response.
 */
using UnityEngine;

public abstract class CollidesWithPlayer : MonoBehaviour {

	public abstract void OnCollisionWithPlayer(PlayerController player, ControllerColliderHit col);
}
