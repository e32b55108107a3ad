/*
 * When the player touches this object from closer than 10 units, it disables the collider, floats
 * the object up 32 units, plays the optional sound and sends hitFunction to one receiver. When the
 * float ends, iTween calls hideItem, which deactivates the object.
 */
using UnityEngine;

/// <summary>
/// Exposes the generic pickup component that can be attached to a model
/// so that the player can pick it up in the level.
/// </summary>
public class AnyPickup : CollidesWithPlayer {
    [SerializeField]
    private AudioClip _soundEffect;
    [SerializeField]
    private GameObject GO;
    [SerializeField]
    private string GoName;
    [SerializeField]
    private float tweenTime = 0.75f;
    [SerializeField]
    private string hitFunction = "iAmHit";

    public override void OnCollisionWithPlayer(PlayerController player, ControllerColliderHit col) {
        var diff = player.transform.position - transform.position;
        // Comparing the squared length skips a square root. An offset of (6, 8, 0) gives 36 + 64 =
        // 100, which is not below 100, so it is ignored.
        if (diff.sqrMagnitude < 100)
        {
            // With the collider off, later touches during the float do not run this again.
            gameObject.GetComponent<Collider>().enabled = false;
            iTween.MoveBy(gameObject, new System.Collections.Hashtable() {
				{"name", "Wobble"},
				{"amount", Vector3.up * 32},
				{"easetype", iTween.EaseType.easeOutQuad},
				{"time", tweenTime},
				{"oncomplete", "hideItem"},
				{"oncompletetarget", gameObject}
			});
            if(_soundEffect != null) {
                NGUITools.PlaySound(_soundEffect);
            }
            if (hitFunction != string.Empty)
            {
                // The receiver is GO if set, else the object found by GoName, else this object.
                if (GO != null)
                {
                    GO.SendMessage(hitFunction);
                }
                else if (GoName != string.Empty)
                {
                    GameObject.Find(GoName).SendMessage(hitFunction);
                }
                else
                {
                    gameObject.SendMessage(hitFunction);
                }
            }
        }
    }
    
    public void hideItem() {
		gameObject.SetActive(false);
	}
}
