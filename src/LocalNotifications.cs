using System;
using Prime31;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class LocalNotifications : MonoBehaviour
{
	public int timeLeft;

	public int timePast;

	public bool useFixedDateTime;

	public bool useDaysToNext;

	public string notificationHeader = "News";

	public string notificationMessage = "Your gift is ready!";

	public int[] daysToNextNotification;

	public string soundName = string.Empty;

	private int secondsLeft;

	public virtual void Awake()
	{
		int num = default(int);
		// Both values are whole seconds measured from the current local clock, so they shift with
		// device clock changes.
		this.timeLeft = this.timeToExpiredDate();
		this.timePast = this.timeFromStartDate();
		num = this.notificationMessage.IndexOf("GAMENAME");
		if (num >= 0)
		{
			GameObject gameObject = GameObject.Find("GameFunctions");
			if (gameObject != null)
			{
				if (((GameFunctions)gameObject.GetComponent(typeof(GameFunctions))).gameName != string.Empty)
				{
					this.notificationMessage = this.notificationMessage.Replace("GAMENAME", "'" + ((GameFunctions)gameObject.GetComponent(typeof(GameFunctions))).gameName + "'");
				}
				else
				{
					// The leading space is dropped along with the placeholder, so "Play GAMENAME
					// now" becomes "Play now".
					this.notificationMessage = this.notificationMessage.Replace(" GAMENAME", string.Empty);
				}
			}
		}
	}

	public virtual void Start()
	{
		// In fixed-date mode the "NotifyMe" key marks that a notification is already scheduled, so
		// it is scheduled once and cleared after the date passes.
		if (this.useFixedDateTime)
		{
			if (this.timeToExpiredDate() < 0)
			{
				if (PlayerPrefs.HasKey("NotifyMe"))
				{
					this.deleteNotifications();
				}
			}
			else if (!PlayerPrefs.HasKey("NotifyMe"))
			{
				this.setNotification();
			}
		}
		else if (this.useDaysToNext)
		{
			// Day-based reminders are cancelled and rescheduled on every start, so each launch
			// pushes the reminders forward again.
			this.deleteNotifications();
			this.setNotification();
		}
	}

	public virtual int timeFromStartDate()
	{
		DateTime dateTime = new DateTime(2015, 1, 1, 0, 0, 0, DateTimeKind.Local);
		return UnityBuiltins.parseInt((DateTime.Now - dateTime).TotalSeconds);
	}

	public virtual int timeToExpiredDate()
	{
		DateTime dateTime = new DateTime(2014, 12, 22, 18, 30, 0, DateTimeKind.Local);
		// Negative once the target moment has passed, which Start treats as expired.
		return UnityBuiltins.parseInt((dateTime - DateTime.Now).TotalSeconds);
	}

	public virtual void timeInSeconds(int sec)
	{
		this.secondsLeft = sec;
		// The notifications scheduled before are cancelled first, so their ids are not lost.
		this.deleteNotifications();
		this.setNotification();
	}

	public virtual void setNotification()
	{
		int num = default(int);
		int num2 = default(int);
		if (this.useFixedDateTime)
		{
			int num3 = 3;
			// Only the id of the second notification, four days later (345600 = 4 * 86400
			// seconds), is stored; the first one's id is discarded.
			EtceteraAndroid.scheduleNotification(this.timeToExpiredDate() + num3, this.notificationHeader, string.Empty, this.notificationMessage, string.Empty, -1);
			num2 = EtceteraAndroid.scheduleNotification(this.timeToExpiredDate() + 345600, this.notificationHeader, string.Empty, this.notificationMessage, string.Empty, -1);
			PlayerPrefs.SetInt("NotifyMe", num2);
		}
		if (this.useDaysToNext)
		{
			num = 0;
			while (num < this.daysToNextNotification.Length)
			{
				// Each entry is a day count turned into seconds, e.g. 3 days gives 3 * 24 * 3600 =
				// 259200.
				num2 = EtceteraAndroid.scheduleNotification(this.daysToNextNotification[num] * 24 * 3600, this.notificationHeader, string.Empty, this.notificationMessage, string.Empty, -1);
				// Ids are stored under "NotifyMe0", "NotifyMe1" and so on, matching the index used
				// in deleteNotifications.
				PlayerPrefs.SetInt("NotifyMe" + num, num2);
				num++;
			}
		}
		// A nonzero value set through timeInSeconds overwrites the "NotifyMe" id written by the
		// fixed-date branch.
		if (this.secondsLeft != 0)
		{
			num2 = EtceteraAndroid.scheduleNotification(this.secondsLeft, this.notificationHeader, string.Empty, this.notificationMessage, string.Empty, -1);
			PlayerPrefs.SetInt("NotifyMe", num2);
		}
		PlayerPrefs.Save();
	}

	public virtual void deleteNotifications()
	{
		int num = default(int);
		if (PlayerPrefs.HasKey("NotifyMe"))
		{
			EtceteraAndroid.cancelNotification(PlayerPrefs.GetInt("NotifyMe"));
		}
		if (this.useDaysToNext)
		{
			num = 0;
			// Cancellation walks the current array length, so ids stored for indices beyond a
			// shortened array stay scheduled.
			while (num < this.daysToNextNotification.Length)
			{
				if (PlayerPrefs.HasKey("NotifyMe" + num))
				{
					EtceteraAndroid.cancelNotification(PlayerPrefs.GetInt("NotifyMe" + num));
					PlayerPrefs.DeleteKey("NotifyMe" + num);
				}
				num++;
			}
		}
		if (PlayerPrefs.HasKey("NotifyMe"))
		{
			PlayerPrefs.DeleteKey("NotifyMe");
		}
		PlayerPrefs.Save();
	}

}
