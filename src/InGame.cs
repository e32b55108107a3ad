/*
 * Runs the pause screen and a countdown before resuming. exitPauseButton starts the countdown.
 * Update steps it every 0.7 s of unscaled time, so it still advances while the game is paused, and
 * at zero resumeFromPause hides the screen and resumes.
 */
using System;

[Serializable]
public class InGame : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject pauseScreen;
	public UnityEngine.GameObject bigPauseButton;
	public UILabel countdownLabel;
	public UnityEngine.GameObject guiController;
	private float countdownTimer;
	private bool countdown;
	private int counter;
	public UnityEngine.AudioClip pauseSound;

	public virtual void Update()
	{
		if (countdown)
		{
			countdownTimer -= UnityEngine.Time.unscaledDeltaTime;
			if (countdownTimer < 0)
			{
				countdownTimer = 0.7f;
				// Starting from 3, the label shows 2 and then 1 with a sound each, and the third
				// step resumes, so resuming takes about 2.1 s.
				counter--;
				if (counter <= 0)
				{
					countdown = false;
					resumeFromPause();
				}
				else
				{
					NGUITools.PlaySound(pauseSound, 1f, 1f);
					countdownLabel.text = string.Empty + counter;
				}
			}
		}
	}

	public virtual void doPause()
	{
		guiController.SendMessage("PauseGame");
		pauseScreen.SetActive(true);
		bigPauseButton.SetActive(true);
		countdownLabel.text = string.Empty;
	}

	public virtual void exitPauseButton()
	{
		bigPauseButton.SetActive(false);
		counter = 3;
		countdownLabel.text = string.Empty + counter;
		countdownTimer = 0.7f;
		countdown = true;
	}

	public virtual void resumeFromPause()
	{
		pauseScreen.SetActive(false);
		guiController.SendMessage("ResumeGame");
	}

	public virtual void mainMenuButton()
	{
		pauseScreen.SetActive(false);
		// Time scale is restored here because this path does not go through ResumeGame.
		UnityEngine.Time.timeScale = 1f;
		guiController.SendMessage("RestartGame");
	}
}
