/*
 * Drives the settings screen. Toggle buttons flip the shadow, audio, music, recording and reminder
 * flags and hand each one to its matching setter. setStates reloads the flags from player
 * preferences and reapplies all five, both at Start and each time the screen opens. The screen
 * swaps places with the coins and game-over panels.
 */
using System;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;
using UnityEngine;
using Prime31;
using SIS;
using SimpleJSON;

[Serializable]
public partial class Settings : MonoBehaviour
{
	public GameObject guiController;

	public GameObject settings;

	public GameObject coins;

	public GameObject gameOver;

	public GameObject shadowButton;

	public GameObject muteButton;

	public GameObject musicButton;

	public GameObject recordingButton;

	public GameObject reminderButton;

	public GameObject shadowX;

	public GameObject muteX;

	public GameObject musicX;

	public GameObject recordingX;

	public GameObject reminderX;

	private bool showShadows;

	private bool audioOn;

	private bool musicOn;

	public bool recordingOn;

	private bool musicPlayListStarted;

	private bool notifications;

	public GameObject arrowSettings;

	public bool enableMusic;

	public Settings()
	{
		showShadows = true;
		audioOn = true;
		musicOn = true;
	}

	public virtual void Start()
	{
		setStates();
	}

	/// <summary>
	/// The recording button and settings arrow are hidden here, but buttonBack does not turn them
	/// back on.
	/// </summary>
	public virtual void showSettings()
	{
		recordingButton.SetActive(false);
		arrowSettings.SetActive(false);
		settings.SetActive(true);
		coins.SetActive(false);
		gameOver.SetActive(false);
		setStates();
	}

	public virtual void buttonBack()
	{
		settings.SetActive(false);
		coins.SetActive(true);
		gameOver.SetActive(true);
	}

	/// <summary>
	/// The restore request goes through the consumable purchase call with the id "restore", and
	/// then the connecting panel is shown.
	/// </summary>
	public virtual void buttonRestorePurchases()
	{
		IAPManager.PurchaseConsumableProduct("restore");
		Debug.Log("buttonRestorePurchases");
		GameObject.Find("Panel-ConnectingStore").SendMessage("showConnectingMessage");
	}

	public virtual void buttonMute()
	{
		audioOn = !audioOn;
		setAudio();
	}

	public virtual void buttonMusic()
	{
		musicOn = !musicOn;
		setMusicState();
	}

	public virtual void buttonRecording()
	{
		recordingOn = !recordingOn;
		setRecordingState();
	}

	/// <summary>
	/// When reminders are turned on, a notification is scheduled only if the Actions object exists
	/// and reports a positive number of seconds until the next gift. Turning them off clears all
	/// scheduled notifications.
	/// </summary>
	public virtual void buttonReminders()
	{
		notifications = !notifications;
		setNotifications();
		if (notifications)
		{
			GameObject actions = GameObject.Find("Actions");
			if (actions != null)
			{
				int secsToNextGift = ((GaveOverActions)actions.GetComponent(typeof(GaveOverActions))).getSecsToNextGift();
				if (secsToNextGift > 0)
				{
					GameObject.Find("Notifications").SendMessage("timeInSeconds", secsToNextGift);
				}
			}
		}
		else
		{
			GameObject.Find("Notifications").SendMessage("deleteNotifications");
		}
		Debug.Log("buttonReminders");
	}

	public virtual void buttonShadows()
	{
		showShadows = !showShadows;
		setShadows();
	}

	public virtual void setStates()
	{
		// Preferences can only turn shadows, audio, music and recording off, or notifications on.
		// A missing key or any other value leaves the field as it was, so the constructor defaults
		// apply on first run.
		if (PlayerPrefs.HasKey("Shadows") && PlayerPrefs.GetInt("Shadows") == 0)
		{
			showShadows = false;
		}
		if (PlayerPrefs.HasKey("AudioOn") && PlayerPrefs.GetInt("AudioOn") == 0)
		{
			audioOn = false;
		}
		if (PlayerPrefs.HasKey("MusicOn") && PlayerPrefs.GetInt("MusicOn") == 0)
		{
			musicOn = false;
		}
		if (PlayerPrefs.HasKey("RecordingOn") && PlayerPrefs.GetInt("RecordingOn") == 0)
		{
			recordingOn = false;
		}
		if (PlayerPrefs.HasKey("notifications") && PlayerPrefs.GetInt("notifications") == 1)
		{
			notifications = true;
		}
		// The music button is hidden whenever enableMusic is false, but musicOn is still applied
		// below.
		if (!enableMusic)
		{
			musicButton.SetActive(false);
		}
		setShadows();
		setAudio();
		setMusicState();
		setRecordingState();
		setNotifications();
	}

	/// <summary>
	/// Unlike buttonMusic, this sets the flag outright instead of toggling it.
	/// </summary>
	public virtual void pauseMusic()
	{
		musicOn = false;
		setMusicState();
	}

	public virtual void startMusic()
	{
		musicOn = true;
		setMusicState();
	}
}
