/*
 * Starts an analytics session in Start using android_Key. registerEvent then logs named events
 * through the same wrapper.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using Prime31;

[Serializable]
public class FlurryInit : MonoBehaviour
{
	public FlurryInit()
	{
		ios_Key = string.Empty;
		android_Key = string.Empty;
	}
	
	public virtual void Start()
	{
		// The session starts with the second argument false.
		global::Prime31.FlurryAnalytics.startSession(android_Key, false);
	}
	
	public virtual void registerEvent(string eventName)
	{
		Debug.Log("Event: " + eventName);
		global::Prime31.FlurryAnalytics.logEvent(eventName);
	}
	
	public virtual void Main()
	{
	}
	
	public string ios_Key;
	
	public string android_Key;
}
