/*
 * At Start, turns on exactly numActive of the items, picked at random without repeats, and turns
 * off the rest. Null entries in the array are skipped.
 */
using System;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class MasterChooser : MonoBehaviour
{
	public GameObject[] items;

	public int numActive;

	public MasterChooser()
	{
		numActive = 1;
	}

	public virtual void Start()
	{
		if (items.Length >= 1)
		{
			// Clamping stops the pick loop below from spinning forever once every slot is taken. A
			// numActive of 0 or less picks nothing, so all items are turned off.
			if (numActive > items.Length)
			{
				numActive = items.Length;
			}
			int[] chosen = new int[items.Length];
			int index = 0;
			while (index < items.Length)
			{
				chosen[index] = 0;
				index++;
			}
			index = 0;
			while (index < numActive)
			{
				int pick = -1;
				// This is rejection sampling: an index already chosen is drawn again. Example: 5
				// items with numActive 2 gives exactly two distinct indices marked 1.
				while (pick == -1)
				{
					pick = UnityEngine.Random.Range(0, items.Length);
					if (chosen[pick] == 1)
					{
						pick = -1;
					}
					else
					{
						chosen[pick] = 1;
					}
				}
				index++;
			}
			index = items.Length - 1;
			// Every non-null item is set explicitly, so its state in the scene has no effect on
			// the result.
			while (index >= 0)
			{
				if (chosen[index] == 0 && items[index] != null)
				{
					items[index].SetActive(false);
				}
				else if (items[index] != null)
				{
					items[index].SetActive(true);
				}
				index--;
			}
		}
	}
}
