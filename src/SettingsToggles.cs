using UnityEngine;

/// <summary>
/// The setters behind the settings toggles. Each stores its option as 1 or 0 under the key that
/// setStates reads, shows its X marker while the option is off, and applies it.
/// </summary>
public partial class Settings
{
	public virtual void setShadows()
	{
		store("Shadows", showShadows, shadowX);
		if (showShadows)
		{
			guiController.SendMessage("EnableShadows");
		}
		else
		{
			guiController.SendMessage("DisableShadows");
		}
	}

	public virtual void setAudio()
	{
		store("AudioOn", audioOn, muteX);
		AudioListener.volume = audioOn ? 1f : 0f;
	}

	/// <summary>
	/// The playlist is started once; later toggles pause and resume it. Without enableMusic the
	/// choice is only kept.
	/// </summary>
	public virtual void setMusicState()
	{
		store("MusicOn", musicOn, musicX);
		if (!enableMusic)
		{
			return;
		}
		if (!musicOn)
		{
			AudioController.PauseMusic();
		}
		else if (musicPlayListStarted)
		{
			AudioController.UnpauseMusic();
		}
		else
		{
			musicPlayListStarted = true;
			AudioController.PlayMusicPlaylist();
		}
	}

	public virtual void setRecordingState()
	{
		store("RecordingOn", recordingOn, recordingX);
	}

	public virtual void setNotifications()
	{
		store("notifications", notifications, reminderX);
	}

	private void store(string key, bool on, GameObject offMarker)
	{
		PlayerPrefs.SetInt(key, on ? 1 : 0);
		PlayerPrefs.Save();
		offMarker.SetActive(!on);
	}
}
