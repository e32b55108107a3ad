/*
 * Measures the frame rate once, on the first play, and acts on shadows if it is low. The check is
 * pending while PlayerPrefs has no "fpsCheck" key. startCheck begins counting frames in Update,
 * and endCheck averages them and stores the key, so later launches skip the check.
 */
using System;

[Serializable]
public class FirstTimeBoot : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject guiController;
	public UnityEngine.GameObject arrowSettings;

	private float frames;
	private float fps;
	private float startTime;
	private bool runFpsCheck;

	private bool doCheck;

	public virtual void Start()
	{
		if (!UnityEngine.PlayerPrefs.HasKey("fpsCheck"))
		{
			doCheck = true;
		}
	}

	public virtual void Update()
	{
		if (runFpsCheck)
		{
			frames += 1;
		}
	}

	public virtual void startCheck()
	{
		if (doCheck)
		{
			startTime = UnityEngine.Time.realtimeSinceStartup;
			runFpsCheck = true;
		}
		else
		{
			// With no check pending, the settings arrow is hidden.
			arrowSettings.SetActive(false);
		}
	}

	public virtual void endCheck()
	{
		if (doCheck)
		{
			runFpsCheck = false;
			// Real time since startup is used, so the average ignores the time scale. For example,
			// 600 frames over 30 s gives 20.
			float elapsed = UnityEngine.Time.realtimeSinceStartup - startTime;
			fps = UnityEngine.Mathf.Round(frames / elapsed);
			frames = 0;
			UnityEngine.Debug.Log("FPS Average: " + fps);
			if (!AppleTV.appleTV)
			{
				// Below 16 fps, shadows are turned off and saved as off. From 16 to 20 the game
				// only recommends it and points at settings, and at 21 or more nothing happens.
				// Apple TV is marked as checked without any action.
				if (fps >= 16)
				{
					if (fps < 21)
					{
						UnityEngine.GameObject.Find("Panel-Message").SendMessage("showInfoMessage", "We recommend you to turn off shadows. This will improve the performance of the game.");
						arrowSettings.SetActive(true);
					}
				}
				else
				{
					guiController.SendMessage("DisableShadows");
					UnityEngine.PlayerPrefs.SetInt("Shadows", 0);
					UnityEngine.GameObject.Find("Panel-Message").SendMessage("showInfoMessage", "We have disabled shadows to improve the performance of the game. Shadows can be turned on in settings (not recommended).");
				}
			}
			disableCheck();
		}
	}

	public virtual void disableCheck()
	{
		UnityEngine.PlayerPrefs.SetInt("fpsCheck", 1);
		UnityEngine.PlayerPrefs.Save();
		doCheck = false;
	}
}
