/*
 * Copies the inspector flag runOnAppleTV into the static appleTV at Start so that any script can
 * read one shared value.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class AppleTV : MonoBehaviour
{
	public AppleTV()
	{
	}
	
	public virtual void Start()
	{
		appleTV = runOnAppleTV;
	}
	
	public virtual void Main()
	{
	}
	
	public bool runOnAppleTV;
	
	[System.NonSerialized]
	public static bool appleTV;
}
