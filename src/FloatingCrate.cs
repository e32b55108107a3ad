/*
 * Sinks the crate 18 units below its placed local position at Start, and doAction later bounces it
 * back up, so Start must run before doAction reads orgPos.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class FloatingCrate : MonoBehaviour
{
	private Vector3 orgPos;

	public FloatingCrate()
	{
	}

	public virtual void Start()
	{
		orgPos = gameObject.transform.localPosition;
		gameObject.transform.localPosition += new Vector3(0f, -18f, 0f);
	}

	public virtual IEnumerator doAction()
	{
		// Random.Range with floats returns a value between 0.4 and 0.8 seconds, so several crates
		// started together rise at different moments.
		float waitTime = UnityEngine.Random.Range(0.4f, 0.8f);
		yield return new WaitForSeconds(waitTime);
		Hash hash = new Hash();
		hash.Add("y", orgPos.y);
		hash.Add("time", 1.5f);
		hash.Add("islocal", true);
		// Only y is animated, in local space over 1.5 seconds, so any x or z change made meanwhile
		// is kept.
		hash.Add("easetype", "easeOutBounce");
		iTween.MoveTo(gameObject, hash);
	}
}
