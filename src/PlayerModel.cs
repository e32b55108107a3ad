using UnityEngine;

/// <summary>
/// Sits on the root of each character prefab: the character's name and its state in the shop.
/// </summary>
public class PlayerModel : MonoBehaviour {
	public string Name;

	public bool unlocked;

	/// <summary>
	/// Secret characters are won by feats, not bought, and are hidden until unlocked.
	/// </summary>
	public bool secret;

	/// <summary>
	/// Plays with the player light instead of the scene light.
	/// </summary>
	public bool nightMode;
}
