/*
 * A Shooter that shows its raised-hands model on each attack and switches back to the lowered one
 * HandsUpTime seconds later.
 */
using UnityEngine;

public class LogGiant : Shooter
{
	public float HandsUpTime = 0.25f;
	public GameObject HandsUp;
	public GameObject HandsDown;
	private float _attackTime;
	
	protected override void Update()
	{
		base.Update();
		// Runs every frame once the window has passed, so the lowered model stays shown between
		// attacks.
		if(Time.time - _attackTime > HandsUpTime)
		{
			HandsUp.SetActive(false);
			HandsDown.SetActive(true);
		}
	}
	protected override void Attack()
	{
		base.Attack();

		HandsUp.SetActive(true);
		HandsDown.SetActive(false);
		_attackTime = Time.time;
	}
}
