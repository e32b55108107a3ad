/*
 * Turns toward the player while within sight range and kills them with DeathType, playing its
 * sound, while they are within attack range.
 */
using UnityEngine;

public class MeatEatingPlant : Enemy
{
	[Tooltip("How the player is killed if he gets too close to this enemy.")]
	public PlayerController.DeathTypes DeathType = PlayerController.DeathTypes.Eaten;	

	// Update is called once per frame
	void Update ()
	{
		if (InSightRange)
		{
			RotateTowardPlayer();
		}
		if (InAttackRange)
		{
			// Runs on every frame the player is in range; InAttackRange already requires that the
			// player be alive.
			PlayerController.Instance.Kill(DeathType, gameObject);
			if(_soundEffect != null)
			{
				_soundEffect.PlayAtCamera();
			}
		}
	}
}
