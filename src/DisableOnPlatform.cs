/*
 * Deactivates its object on Awake when the android flag is set.
 */
using System;

[Serializable]
public class DisableOnPlatform : UnityEngine.MonoBehaviour
{
	public bool ios;

	public bool android;

	public virtual void Awake()
	{
		if (android)
		{
			gameObject.SetActive(false);
		}
	}
}
