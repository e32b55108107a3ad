/*
 * Handles the main-menu buttons. Start is ignored until Logo3D reports its tween done, and the
 * flag is cleared at once so a second tap cannot start twice. The first-boot frame check is
 * started and the hand tip hidden, but only if those objects exist.
 */
using System;

[Serializable]
public class MainMenu : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject guiController;
	public UnityEngine.GameObject characterButton;
	public UnityEngine.GameObject worldButton;

	public virtual void Start()
	{
	}

	public virtual void startGameButton()
	{
		if (Logo3D.tweenDone)
		{
			Logo3D.tweenDone = false;
			guiController.SendMessage("StartGame");
			UnityEngine.GameObject found = UnityEngine.GameObject.Find("FirstTimeBoot");
			if (found != null)
			{
				found.SendMessage("startCheck");
			}
			found = UnityEngine.GameObject.Find("HandTip");
			if (found != null)
			{
				found.SetActive(false);
			}
		}
	}

	public virtual void infoButtonPressed()
	{
		string message = "How to play:\nClick or swipe up to Jump.\nSwipe right/left\nto move.";
		UnityEngine.GameObject.Find("Panel-Message").SendMessage("showInfoMessage", message);
	}

	/// <summary>
	/// The character and world buttons appear only when "tutID" is stored and equals 99. A missing
	/// key hides them as well.
	/// </summary>
	public virtual void showHideMenuButtons()
	{
		bool showButtons = true;
		if (UnityEngine.PlayerPrefs.HasKey("tutID"))
		{
			if (UnityEngine.PlayerPrefs.GetInt("tutID") != 99)
			{
				showButtons = false;
			}
		}
		else
		{
			showButtons = false;
		}
		if (showButtons)
		{
			characterButton.SetActive(true);
			worldButton.SetActive(true);
		}
		else
		{
			characterButton.SetActive(false);
			worldButton.SetActive(false);
		}
	}
}
