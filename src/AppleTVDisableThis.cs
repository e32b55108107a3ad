/*
 * Deactivates its own GameObject at Start if the static AppleTV.appleTV flag is already true when
 * this Start runs.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class AppleTVDisableThis : MonoBehaviour
{
	public AppleTVDisableThis()
	{
	}
	
	public virtual void Start()
	{
		if (AppleTV.appleTV)
		{
			gameObject.SetActive(false);
		}
	}
	
	public virtual void Main()
	{
	}
}
