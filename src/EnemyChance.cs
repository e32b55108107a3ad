/*
 * Destroys the parent at start unless a 1–100 roll falls within chance percent. A chance of 0 or
 * less always keeps it.
 */
using System;

[Serializable]
public class EnemyChance : UnityEngine.MonoBehaviour
{
	public int chance;

	public virtual void Start()
	{
		if (chance > 0)
		{
			int roll = UnityEngine.Random.Range(1, 101);
			if (roll > chance)
			{
				UnityEngine.Object.Destroy(transform.parent.gameObject);
			}
		}
	}
}
