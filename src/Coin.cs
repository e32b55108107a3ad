using UnityEngine;

/// <summary>
/// Exposes the coin component that lets the player pick it up. Up to two times in one level.
/// </summary>
public class Coin : CollidesWithPlayer {
    /// <summary>
    /// The sound effect to play when the coin is picked up.
    /// </summary>
    [SerializeField, Tooltip("The sound effect to play when the coin is picked up.")]
	private AudioClip _soundEffect;

    public override void OnCollisionWithPlayer(PlayerController player, ControllerColliderHit col) {
        var diff = player.transform.position - transform.position;
        // The coin ignores contacts farther than 10 units, which is squared distance 100.
        if (diff.sqrMagnitude > 100)
            return;

        GameObject.Find("CoinHandler").SendMessage("addCoins", 1);
        // Disabled before the tween so each coin is counted once; the object is deactivated when
        // the tween completes.
        gameObject.GetComponent<Collider>().enabled = false;
        iTween.MoveBy(gameObject, new System.Collections.Hashtable() {
			{"name", "Wobble"},
			{"amount", Vector3.up * 32},
			{"easetype", iTween.EaseType.easeOutQuad},
			{"time", .6f},
			{"oncomplete", "hideCoin"},
			{"oncompletetarget", gameObject}
		});
		NGUITools.PlaySound(_soundEffect);

	}
    
	public void hideCoin() {
		gameObject.SetActive(false);
	}
}
