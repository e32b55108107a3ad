/*
 * Destroys its own GameObject destroyTime seconds after Start (5 by default), so spawned effect
 * instances clean themselves up.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class HolyEffect : MonoBehaviour
{
	public HolyEffect()
	{
		destroyTime = 5;
	}
	
	public virtual void Start()
	{
		Destroy(gameObject, destroyTime);
	}
	
	public virtual void Main()
	{
	}
	
	public float destroyTime;
}
