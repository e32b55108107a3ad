/*
 * At Start, activates showThis with a chance-in-100 probability. Range(1, 101) yields 1–100, so
 * chance 30 shows it on rolls 1–30. The object is never deactivated here.
 */
using System;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class ShowChance : MonoBehaviour
{
	public int chance;

	public GameObject showThis;

	public ShowChance()
	{
	}

	public virtual void Start()
	{
		if (chance > 0)
		{
			int roll = UnityEngine.Random.Range(1, 101);
			if (roll <= chance)
			{
				showThis.SetActive(true);
			}
		}
	}
}
