using UnityEngine;

/// <summary>
/// Exposes the donut component that lets the player pick it up. The player could collect the donut hundreds of times in a level (gees, how many donuts you'd need to find to complete all levels :O!).
/// </summary>
public class Donut : CollidesWithPlayer {
    [SerializeField]
    private AudioClip _soundEffect;

    public override void OnCollisionWithPlayer(PlayerController player, ControllerColliderHit col)
    {
        var diff = player.transform.position - transform.position;
        // The donut ignores contacts farther than 10 units, which is squared distance 100.
        if (diff.sqrMagnitude > 100)
            return;

        GameObject.Find("SecretCharacters").SendMessage("addDonut");
        // Disabled right away so each donut reports addDonut only once.
        gameObject.GetComponent<Collider>().enabled = false;
        iTween.MoveBy(gameObject, new System.Collections.Hashtable() {
			{"name", "Wobble"},
			{"amount", Vector3.up * 32},
			{"easetype", iTween.EaseType.easeOutQuad},
			{"time", .75f},
			{"oncomplete", "hideItem"},
			{"oncompletetarget", gameObject}
		});
		NGUITools.PlaySound(_soundEffect);

	}

	public void hideItem() {
		gameObject.SetActive(false);
	}
}
