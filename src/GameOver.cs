/*
 * Drives the game-over screen. showGameOverScreen reads the "tutID" preference to decide whether
 * the tutorial is still running. In tutorial mode it either ends the tutorial once a run passes
 * 120 or keeps the tutorial GUI up. Otherwise it shows the result, updates the overall and
 * per-world best scores in DBManager, and builds the share message. The screenshot methods put the
 * ScreenshotManager image from guiController on screen, and iTween oncomplete callbacks chain
 * shotTweenDone and shareBtnTweenDoneHalf into a pulse of the share button. share shows the image
 * large and opens the native share dialog with that message.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using SIS;

[Serializable]
public class GameOver : MonoBehaviour
{
	public UILabel distanceLabel;
	public UILabel topDistanceLabel;
	public GameObject screenshotPanel;
	public GameObject screenshotClickArea;
	public GameObject buttonShare;
	public GameObject guiController;
	public GameObject gameOverActions;
	public GameObject gameOverButtons;
	public GameObject tutorialGui;
	public UITexture shotTexture;
	public AudioClip lyd;
	public GameObject replayKit;
	public GameObject replayActionRow;
	
	/// <summary>
	/// Set only on the non-tutorial path of showGameOverScreen, and share2 sends it as it stands,
	/// so it stays null until that path has run.
	/// </summary>
	string message;
	
	public GameObject luckyCarousel;
	
	public virtual IEnumerator showGameOverScreen(int distance)
	{
		// A missing tutID key counts as tutorial still active; only the value 99, written below
		// when the tutorial is passed, switches it off.
		bool tutActive = false;
		if (PlayerPrefs.HasKey("tutID")) {
			if (PlayerPrefs.GetInt("tutID")!=99) tutActive=true;
		} else tutActive=true;
		if (tutActive) {
			gameOverActions.SetActive(false);
			gameOverButtons.SetActive(false);
			// For example, a distance of 120 keeps tutorialGui shown, while 121 writes tutID 99
			// and saves, so the next game-over takes the normal path.
			if (distance>120) {
				PlayerPrefs.SetInt("tutID",99);
				PlayerPrefs.Save();
				string msg = "CONGRATULATIONS\nYou finished the tutorial.\n\nBUT\n\nAvoid exploding pumpkins!";
				Hashtable ht = new Hashtable {
					{"message",msg},
					{"caller",gameObject}
				};
				// GameObject.Find returns null when no active object has that name, so this call
				// needs Panel-Message to be present.
				GameObject.Find("Panel-Message").SendMessage("showInfoMessage2",ht);
				tutorialGui.SetActive(false);
				gameObject.SendMessage("registerEventName","TutorialDone");
				Debug.Log("TutorialDone");
			}
			else tutorialGui.SetActive(true);
		}
		else {
			tutorialGui.SetActive(false);
			gameOverActions.SetActive(true);
			gameOverButtons.SetActive(true);
		}
		
		// Tutorial runs store and show no score. Here FirstTimeBoot must exist, whereas the normal
		// branch checks for null first.
		if (tutActive) {
			topDistanceLabel.text = string.Empty;
			screenshotPanel.SetActive(false);
			GameObject.Find("FirstTimeBoot").SendMessage("endCheck");
		}
		else {
			distanceLabel.text = string.Empty+distance;
			// Two records are kept: the overall "highscores" and a per-world key, such as
			// "world2_highscores" for world 2. Each is saved only when this run beats it. The
			// label shows the world best, and the message uses the overall best.
			int topDistance = DBManager.GetPlayerData("highscores").AsInt;
			string gameCenterId = "world"+WorldSelector.worldSelected+"_highscores";
			int worldDistance = DBManager.GetPlayerData(gameCenterId).AsInt;
			if (distance>topDistance) {
				topDistance=distance;
				DBManager.SetPlayerData("highscores",new JSONData(topDistance));
				DBManager.Save();
			}
			if (distance>worldDistance) {
				worldDistance=distance;
				DBManager.SetPlayerData(gameCenterId,new JSONData(distance));
				DBManager.Save();
			}
			topDistanceLabel.text = "TOP "+worldDistance;
			screenshotPanel.SetActive(false);
			message = "Beat my best score: "+topDistance+" in #wonderlands.";
			adjustButtons();
			// Both values go as one string, for example "150:300", and worldDistance already
			// includes this run.
			GameObject.Find("SecretCharacters").SendMessage("gameOverCheckSecret",distance+":"+worldDistance);
			GameObject go = GameObject.Find("FirstTimeBoot");
			if (go!=null) go.SendMessage("endCheck");
			// Only the non-tutorial branch waits a second before the coroutine ends.
			yield return new WaitForSeconds(1f);
		}
	}
	
	public virtual void exitMessage()
	{
		guiController.SendMessage("RestartGameAfterTutorialFinish");
	}
	
	public virtual IEnumerator showScreenshot()
	{
		// The image pops in from scale 0.2 at (0,100) over 0.3s and holds for about 2s. It then
		// shrinks to 0.1 while moving to (-50,-240) in 0.4s, and shotTweenDone runs when the move
		// completes.
		yield return new WaitForSeconds(0.5f);
		shotTexture.mainTexture = (guiController.GetComponent(typeof(ScreenshotManager)) as ScreenshotManager).Screenshot;
		screenshotPanel.SetActive(true);
		screenshotPanel.transform.localScale = new Vector3(0.2f,0.2f,0.2f);
		screenshotPanel.transform.localPosition = new Vector3(0,100,0);
		screenshotClickArea.SetActive(false);
		NGUITools.PlaySound(lyd,1f,1f);
		iTween.ScaleTo(screenshotPanel,new Hashtable {
			{"scale",Vector3.one},
			{"time",0.3f},
			{"islocal",true},
			{"easetype","easeOutBack"}
		});
		yield return new WaitForSeconds(2f);
		iTween.MoveTo(screenshotPanel,new Hashtable {
			{"position",new Vector3(-50,-240,0)},
			{"time",0.4f},
			{"islocal",true},
			{"easetype","easeOutQuad"},
			{"oncomplete","shotTweenDone"},
			{"oncompletetarget",gameObject}
		});
		iTween.ScaleTo(screenshotPanel,new Hashtable {
			{"scale",new Vector3(0.1f,0.1f,0.1f)},
			{"time",0.4f},
			{"islocal",true},
			{"easetype","easeOutQuad"}
		});
	}
	
	public virtual IEnumerator showScreenshotBig()
	{
		shotTexture.mainTexture = (guiController.GetComponent(typeof(ScreenshotManager)) as ScreenshotManager).Screenshot;
		screenshotPanel.SetActive(true);
		yield return new WaitForSeconds(0.3f);
		
		screenshotPanel.transform.localScale = new Vector3(1.5f,1.5f,1f);
		screenshotPanel.transform.localPosition = new Vector3(0,50,0);
		screenshotClickArea.SetActive(true);
	}
	
	/// <summary>
	/// Same shrink-and-move as the end of showScreenshot, so closing the large view also ends in
	/// shotTweenDone.
	/// </summary>
	public virtual void exitScreenshotBig()
	{
		screenshotClickArea.SetActive(false);
		iTween.MoveTo(screenshotPanel,new Hashtable {
			{"position",new Vector3(-50,-240,0)},
			{"time",0.4f},
			{"islocal",true},
			{"easetype","easeOutQuad"},
			{"oncomplete","shotTweenDone"},
			{"oncompletetarget",gameObject}
		});
		iTween.ScaleTo(screenshotPanel,new Hashtable {
			{"scale",new Vector3(0.1f,0.1f,0.1f)},
			{"time",0.4f},
			{"islocal",true},
			{"easetype","easeOutQuad"}
		});
	}
	
	/// <summary>
	/// Hides the panel and grows buttonShare to 1.3 in 0.2s. shareBtnTweenDoneHalf then scales it
	/// back to 1, giving a 0.4s pulse.
	/// </summary>
	public virtual void shotTweenDone()
	{
		screenshotPanel.SetActive(false);
		iTween.ScaleTo(buttonShare,new Hashtable {
			{"scale",new Vector3(1.3f,1.3f,1.3f)},
			{"time",0.2f},
			{"islocal",true},
			{"easetype","easeOutQuad"},
			{"oncomplete","shareBtnTweenDoneHalf"},
			{"oncompletetarget",gameObject}
		});
	}
	
	public virtual void shareBtnTweenDoneHalf()
	{
		iTween.ScaleTo(buttonShare,new Hashtable {
			{"scale",Vector3.one},
			{"time",0.2f},
			{"islocal",true},
			{"easetype","easeInQuad"},
			{"oncomplete","shareBtnTweenDone"},
			{"oncompletetarget",gameObject}
		});
	}
	
	public virtual void shareBtnTweenDone()
	{
	}
	
	public virtual void startLuckyCarousel()
	{
		luckyCarousel.SendMessage("showCarousel");
	}
	
	public virtual void showLeaderboard()
	{
	}
	
	public virtual void restartGame()
	{
		// The replay row is hidden before guiController restarts the game.
		replayActionRow.SetActive(false);
		guiController.SendMessage("RestartGame");
	}
	
	public virtual void share()
	{
		StartCoroutine(share2());
	}
	
	/// <summary>
	/// Repeats the large-view setup of showScreenshotBig, then shares the saved image file from
	/// ScreenshotManager. The subject falls back to "NEW GAME" when no GameFunctions object is
	/// found.
	/// </summary>
	public virtual IEnumerator share2()
	{
		shotTexture.mainTexture = (guiController.GetComponent(typeof(ScreenshotManager)) as ScreenshotManager).Screenshot;
		screenshotPanel.SetActive(true);
		yield return new WaitForSeconds(0.3f);
		
		screenshotPanel.transform.localScale = new Vector3(1.5f,1.5f,1f);
		screenshotPanel.transform.localPosition = new Vector3(0,50,0);
		screenshotClickArea.SetActive(true);
	
		string imagePath = (guiController.GetComponent(typeof(ScreenshotManager)) as ScreenshotManager).ImagePath;
		GameObject go = GameObject.Find("GameFunctions");
		string subject = "NEW GAME";
		if (go!=null) subject="New Game: "+(go.GetComponent(typeof(GameFunctions)) as GameFunctions).gameName;
		Prime31.EtceteraAndroid.shareWithNativeShareIntent(message,subject,"Choose",imagePath);
	}
	
	public virtual void adjustButtons()
	{
		// Square or landscape screens reset the row to full scale. On portrait screens, a taller
		// aspect shrinks the row further.
		if (Screen.height>Screen.width) {
			// Integer division runs before the float conversion, so the ratio is truncated. For
			// 1080x1920 portrait, aspectPercent = 192000 / 1080 = 177 and scale = 125 / 177 ≈ 0.71,
			// which narrows the button row only horizontally.
			float aspectPercent = (Screen.height*100) / Screen.width;
			float scale = 125f / aspectPercent;
			gameOverButtons.transform.localScale = new Vector3(scale,1,1);
		}
		else gameOverButtons.transform.localScale=Vector3.one;
	}
	
}
