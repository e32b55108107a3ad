/*
 * Schedules Android local notifications through EtceteraAndroid and keeps the returned ids in
 * PlayerPrefs so a later run can cancel them. Awake fills the GAMENAME placeholder in the message,
 * and Start picks a mode: fixed-date mode schedules once, guarded by the "NotifyMe" key, while
 * day-offset mode cancels and reschedules on every launch. timeInSeconds adds a countdown
 * notification and reschedules everything. Single ids live under "NotifyMe" and day-offset ids
 * under "NotifyMe" plus the array index.
 */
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
		this.timeLeft = this.timeToExpiredDate();
		this.timePast = this.timeFromStartDate();
		// A non-empty game name replaces the placeholder wrapped in single quotes; an empty name
		// removes it together with the space before it.
		int placeholderIndex = this.notificationMessage.IndexOf("GAMENAME");
		if (placeholderIndex >= 0)
		{
			GameObject gameFunctions = GameObject.Find("GameFunctions");
			if (gameFunctions != null)
			{
				if (((GameFunctions)gameFunctions.GetComponent(typeof(GameFunctions))).gameName != string.Empty)
				{
					this.notificationMessage = this.notificationMessage.Replace("GAMENAME", "'" + ((GameFunctions)gameFunctions.GetComponent(typeof(GameFunctions))).gameName + "'");
				}
				else
				{
					this.notificationMessage = this.notificationMessage.Replace(" GAMENAME", string.Empty);
				}
			}
		}
	}

	public virtual void Start()
	{
		if (this.useFixedDateTime)
		{
			// A negative value means the fixed moment has passed, so any stored notification is
			// cancelled; otherwise it is scheduled only when no id is stored yet, so relaunches do
			// not duplicate it.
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
			// Cancelling first means each launch restarts the day offsets counting from now.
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
		int notificationId;
		if (this.useFixedDateTime)
		{
			// The id of this first call is not stored, so deleteNotifications can cancel only the
			// second one, which fires 345600 seconds (4 days) later.
			EtceteraAndroid.scheduleNotification(this.timeToExpiredDate() + 3, this.notificationHeader, string.Empty, this.notificationMessage, string.Empty, -1);
			notificationId = EtceteraAndroid.scheduleNotification(this.timeToExpiredDate() + 345600, this.notificationHeader, string.Empty, this.notificationMessage, string.Empty, -1);
			PlayerPrefs.SetInt("NotifyMe", notificationId);
		}
		if (this.useDaysToNext)
		{
			int index = 0;
			while (index < this.daysToNextNotification.Length)
			{
				// An offset of 3 gives 3 * 24 * 3600 = 259200 seconds, and its id goes to
				// "NotifyMe0" when it is the first entry.
				notificationId = EtceteraAndroid.scheduleNotification(this.daysToNextNotification[index] * 24 * 3600, this.notificationHeader, string.Empty, this.notificationMessage, string.Empty, -1);
				PlayerPrefs.SetInt("NotifyMe" + index, notificationId);
				index++;
			}
		}
		// Zero means no countdown was set; when fixed-date mode also ran, this overwrites the
		// "NotifyMe" id stored above.
		if (this.secondsLeft != 0)
		{
			notificationId = EtceteraAndroid.scheduleNotification(this.secondsLeft, this.notificationHeader, string.Empty, this.notificationMessage, string.Empty, -1);
			PlayerPrefs.SetInt("NotifyMe", notificationId);
		}
		PlayerPrefs.Save();
	}

	public virtual void deleteNotifications()
	{
		if (PlayerPrefs.HasKey("NotifyMe"))
		{
			EtceteraAndroid.cancelNotification(PlayerPrefs.GetInt("NotifyMe"));
		}
		// Indexed keys are written only in day-offset mode, so only then are they looked for; the
		// loop uses the current array length.
		if (this.useDaysToNext)
		{
			int index = 0;
			while (index < this.daysToNextNotification.Length)
			{
				if (PlayerPrefs.HasKey("NotifyMe" + index))
				{
					EtceteraAndroid.cancelNotification(PlayerPrefs.GetInt("NotifyMe" + index));
					PlayerPrefs.DeleteKey("NotifyMe" + index);
				}
				index++;
			}
		}
		if (PlayerPrefs.HasKey("NotifyMe"))
		{
			PlayerPrefs.DeleteKey("NotifyMe");
		}
		PlayerPrefs.Save();
	}

}
