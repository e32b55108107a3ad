/*
 * A mine that messages its own GameObject once each time the player enters or leaves sight range,
 * using tweenStarted to track which side the player is on. When the grounded player is inside
 * attack range, it kills them, sends playerKilled, tells the player's first child to explode and
 * plays its sound.
 */
using UnityEngine;


public class PlantMine : Enemy {
	

	[Tooltip("How the player is killed if he gets too close to this enemy.")]
	public PlayerController.DeathTypes DeathType = PlayerController.DeathTypes.Exploded;	

	bool tweenStarted = false;

	// Update is called once per frame
	void Update ()
	{
		if (InSightRange)
		{
			if(!tweenStarted)
			{
				tweenStarted = true;
				        gameObject.SendMessage("playerInSightRange");

			}
		}
        else
        {
			if (tweenStarted)
			{
				tweenStarted = false;
				    gameObject.SendMessage("playerOutSightRange");

				}
		}
        // Requires isGrounded, so a player in the air inside attack range is not killed.
        if (InAttackRange && PlayerController.Instance.controller.isGrounded)
        {
			Debug.Log("InAttackRange");
            PlayerController.Instance.Kill(DeathType, gameObject);
            gameObject.SendMessage("playerKilled");
            PlayerController.Instance.transform.GetChild (0).gameObject.SendMessage("explode");

            if (_soundEffect != null)
            {
                _soundEffect.PlayAtCamera();
            }
		}
	}
}
