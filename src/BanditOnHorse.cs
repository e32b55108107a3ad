/*
 * Moves a bandit on horseback back and forth between two marker objects and kills any player it
 * touches. Start sets a random speed and can also set a random x position and facing. FixedUpdate
 * always moves along local forward, so turning the rider 180 degrees at a marker is what reverses
 * the direction of travel.
 */
using System;

[Serializable]
public class BanditOnHorse : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject cowboyIdle;
	public UnityEngine.GameObject cowboyShooting;
	public UnityEngine.GameObject horseAnim;
	public bool isShooting;
	public bool horseRunning = true;
	public float speed = 20f;
	public float speedDiff = 10f;
	public UnityEngine.GameObject startPoint;
	public UnityEngine.GameObject endPoint;
	public bool randomPlacement = true;
	private bool moveForward = true;

	public virtual void Start()
	{
		if (isShooting)
		{
			startShooting();
		}
		else
		{
			stopShooting();
		}
		if (horseRunning)
		{
			horseAnim.SendMessage("setRun");
		}
		// Speed is drawn once per instance around its inspector value. With the defaults of 20 and
		// 10 it lands between 10 and 30.
		speed = UnityEngine.Random.Range(speed - speedDiff, speed + speedDiff);
		if (randomPlacement)
		{
			// The 42 and 16 offsets keep the spawn point inside the markers. For example, markers
			// at x=0 and x=100 give a range of 42 to 84.
			float min = startPoint.transform.position.x + 42;
			float max = endPoint.transform.position.x - 16;
			float randomX = UnityEngine.Random.Range(min, max);
			UnityEngine.Vector3 position = transform.position;
			position.x = randomX;
			transform.position = position;
			// Integer Range excludes the upper bound, so this is an even choice between 0 and 1.
			if (UnityEngine.Random.Range(0, 2) == 1)
			{
				moveForward = false;
				transform.Rotate(new UnityEngine.Vector3(0, 180f, 0));
			}
		}
	}

	public virtual void startShooting()
	{
		cowboyIdle.SetActive(false);
		cowboyShooting.SetActive(true);
	}

	public virtual void stopShooting()
	{
		cowboyIdle.SetActive(true);
		cowboyShooting.SetActive(false);
	}

	public virtual void OnTriggerEnter(UnityEngine.Collider col)
	{
		// Touching the player is checked before the markers, so a kill wins over a turn.
		if ((PlayerModel)col.gameObject.GetComponent(typeof(PlayerModel)) != null)
		{
			col.gameObject.SendMessage("generalKill");
		}
		else if (col.gameObject == startPoint)
		{
			moveForward = true;
			transform.Rotate(new UnityEngine.Vector3(0, 180f, 0));
		}
		else if (col.gameObject == endPoint)
		{
			moveForward = false;
			transform.Rotate(new UnityEngine.Vector3(0, 180f, 0));
		}
	}

	public virtual void FixedUpdate()
	{
		transform.Translate(UnityEngine.Vector3.forward * UnityEngine.Time.fixedDeltaTime * speed);
	}
}
