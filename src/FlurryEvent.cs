/*
 * Sends analytics events through the Prime31 FlurryAnalytics wrapper. It can send either the
 * inspector-set eventName or a name passed to registerEventName. startTimedEvent and
 * stopTimedEvent open and close a timed event under the same eventName.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using Prime31;

[Serializable]
public class FlurryEvent : MonoBehaviour
{
	public FlurryEvent()
	{
		eventName = string.Empty;
	}
	
	public virtual void Start()
	{
		GameObject parent = null;
		if (transform.parent != null)
		{
			parent = transform.parent.gameObject;
		}
		// The parent/child path is built only to identify the object in the error log when
		// eventName has been left empty.
		string debugPath = string.Empty;
		if (parent != null)
		{
			debugPath = parent.name + "/";
		}
		debugPath = debugPath + gameObject.name;
		if (eventName == string.Empty)
		{
			Debug.LogError("eventName not entered in GO: " + debugPath);
		}
	}
	
	public virtual void registerEvent()
	{
		Debug.Log("Event: " + eventName);
		global::Prime31.FlurryAnalytics.logEvent(eventName);
	}
	
	public virtual void registerEventName(string name)
	{
		Debug.Log("Event: " + name);
		global::Prime31.FlurryAnalytics.logEvent(name);
	}
	
	public virtual void startTimedEvent()
	{
		global::Prime31.FlurryAnalytics.logEvent(eventName, true);
	}
	
	public virtual void stopTimedEvent()
	{
		global::Prime31.FlurryAnalytics.endTimedEvent(eventName);
	}
	
	public virtual void Main()
	{
	}
	
	public string eventName;
}
