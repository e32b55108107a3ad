/*
 * Shows a reminder-permission prompt unless running on Apple TV, and stores the answer in
 * PlayerPrefs under "notifications". A yes asks the "Notifications" object for a timer, and a no
 * points the player to settings instead.
 */
using System;

[Serializable]
public class AskNotifications : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject askGO;

	public virtual void askNotifications()
	{
		if (!AppleTV.appleTV)
		{
			askGO.SetActive(true);
		}
	}

	public virtual void buttonYesPressed()
	{
		UnityEngine.PlayerPrefs.SetInt("notifications", 1);
		UnityEngine.PlayerPrefs.Save();
		hideNotifications();
		// 1800 seconds is 30 minutes.
		UnityEngine.GameObject.Find("Notifications").SendMessage("timeInSeconds", 1800);
	}

	public virtual void buttonNoPressed()
	{
		UnityEngine.PlayerPrefs.SetInt("notifications", 0);
		UnityEngine.PlayerPrefs.Save();
		hideNotifications();
		UnityEngine.GameObject.Find("Panel-Message").SendMessage("showInfoMessage", "If you want to turn on reminders, you can do that in settings.");
	}

	public virtual void hideNotifications()
	{
		askGO.SetActive(false);
	}
}
