/*
 * Spins the object around its z axis by a fixed step on every physics update.
 */
using UnityEngine;

public class Rotate : MonoBehaviour 
{
	public float speed;
	public float randomness;

	void Start()
	{
		// The speed is drawn once: for example, speed 5 and randomness 2 give a value between 3
		// and 7.
		speed = Random.Range(speed-randomness, speed+randomness);
	}

	void FixedUpdate() 
	{
		transform.Rotate(new Vector3(0,0,speed));
	}
}
