/*
 * Destroys its own object at start once SecretCharacters reports 100 or more picked-up donuts.
 */
using System;

[Serializable]
public class DonutPickupCheck : UnityEngine.MonoBehaviour
{
	public virtual void Start()
	{
		if (((SecretCharacters)UnityEngine.GameObject.Find("SecretCharacters").GetComponent(typeof(SecretCharacters))).pickedUpDonuts >= 100)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
	}
}
