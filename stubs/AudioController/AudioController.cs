// Stand-in for the AudioController (ClockStone Audio Toolkit) plug-in (stubs/AudioController): notes what would play.
using System;

public static class AudioController
{
	// The audio ID of the last sound that would have been played (no sound is produced).
	public static string lastPlayed;

	private static bool playlistStarted;
	private static bool musicPaused;

	public static bool MusicPlaying
	{
		get { return playlistStarted && !musicPaused; }
	}

	public static void Play(string audioID)
	{
		lastPlayed = audioID;
	}

	public static void PlayMusicPlaylist()
	{
		playlistStarted = true;
		musicPaused = false;
	}

	public static void PauseMusic()
	{
		musicPaused = true;
	}

	public static void UnpauseMusic()
	{
		musicPaused = false;
	}

	internal static void ResetState()
	{
		lastPlayed = null;
		playlistStarted = false;
		musicPaused = false;
	}
}
