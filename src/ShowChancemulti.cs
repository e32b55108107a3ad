/*
 * At Start, rolls separately for each entry in showThis and activates it with a chance-in-100
 * probability. Entries are never deactivated, and a chance of 0 or less skips every roll.
 */
using System;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class ShowChancemulti : MonoBehaviour
{
	public int chance;

	public GameObject[] showThis;

	public ShowChancemulti()
	{
	}

	public virtual void Start()
	{
		if (chance > 0)
		{
			int index = 0;
			while (index < showThis.Length)
			{
				int roll = UnityEngine.Random.Range(1, 101);
				if (roll <= chance)
				{
					showThis[index].SetActive(true);
				}
				index++;
			}
		}
	}
}
