/*
 * Drives the lucky carousel screen that trades 100 coins for a random character. showCarousel
 * shows start and back, and startCarousel spends the coins and resets the wheel. resultCarousel
 * takes the won name and unlocks it if new, lifting and spinning its model before
 * tweenCharacterDown drops it. showButtonsAfterCarouselDone then offers play, another spin or
 * share. lastCharacter and lastCharacterIsNew carry the result into the share text.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LuckyCarouselJS : MonoBehaviour
{
	public GameObject guiController;
	public GameObject gameOverPanel;
	public GameObject panelCoins;
	public GameObject panelCoinsPortrait;
	
	public GameObject characterSelectionCharacterHolder;
	public GameObject carouselCharacterHolder;
	public GameObject characterHandler;
	
	public GameObject carouselMain;
	public GameObject carouselPanel;
	public GameObject carouselButtons;
	
	public GameObject logo;
	public GameObject buttonPlay;
	public GameObject buttonShare;
	public GameObject buttonStart;
	public GameObject buttonBack;
	public GameObject buttonInfo;
	public GameObject arrow;
	
	public GameObject lightGame;
	public GameObject lightCharacterSelect;
	
	/// <summary>
	/// Model being tweened; set in resultCarousel and read by tweenCharacterDown.
	/// </summary>
	private GameObject wonCharacter;
	private bool lastCharacterIsNew = false;
	private string lastCharacter;
	
	public AudioClip winCharacterSound;
	
	public virtual void showCarousel ()
	{
		carouselMain.SetActive(true);
		gameOverPanel.SetActive(false);		
		
		carouselButtons.SetActive(true);
		buttonPlay.SetActive(false);
		buttonShare.SetActive(false);		
		buttonStart.SetActive(true);
		buttonBack.SetActive(true);
		
		arrow.SetActive(true);
		buttonInfo.SetActive(true);
		
		showCoinsPanel();
		
		carouselPanel.SetActive(false);
	}
	
	public virtual void startCarousel ()
	{
		arrow.SetActive(false);
		buttonInfo.SetActive(false);
		
		carouselButtons.SetActive(false);
		carouselPanel.SetActive(true);
		
		showCoinsPanel();
		
		// Each spin is paid before the wheel resets, 100 coins each time.
		GameObject.Find("CoinHandler").SendMessage("useCoins", 100);
		GameObject.Find("Lucky Carousel").SendMessage("Reset");
	}
	
	public virtual void showButtonsAfterCarouselDone ()
	{
		adjustButtons();
		
		carouselButtons.SetActive(true);
		buttonPlay.SetActive(true);
		buttonBack.SetActive(false);
		
		// Another spin is offered only with at least 100 coins left; sharing only for a newly
		// unlocked character and not on Apple TV.
		if(CoinHandler.coins >= 100)
		{			
			buttonStart.SetActive(true);
		}
		else
		{			
			buttonStart.SetActive(false);
		}
		
		if(lastCharacterIsNew && !AppleTV.appleTV)
		{
			buttonShare.SetActive(true);
		}
		else
		{
			buttonShare.SetActive(false);
		}
	}
	
	public virtual void playButtonPressed ()
	{
		hideCarousel();
		
		guiController.SendMessage("RestartGame");
	}
	
	public virtual void shareButtonPressed ()
	{
		carouselButtons.SetActive(false);
		logo.SetActive(true);
		
		StartCoroutine(waitAndTakeScreenshot());
	}
	
	public virtual void backButtonPressed ()
	{
		hideCarousel();
		gameOverPanel.SetActive(true);
	}
	
	/// <summary>
	/// The short wait lets the frame draw the logo without the buttons before takeScreenshot is
	/// sent to this object; shareDone restores the buttons.
	/// </summary>
	public virtual IEnumerator waitAndTakeScreenshot ()
	{
		yield return new WaitForSeconds(0.1f);
		
		string message = "Just unlocked '" + lastCharacter + "' on #wonderlands.";
		
		this.gameObject.SendMessage("takeScreenshot", message);
	}
	
	public virtual void shareDone ()
	{
		carouselButtons.SetActive(true);
		logo.SetActive(false);
	}
	
	public virtual void showCoinsPanel ()
	{		
		if(Screen.height > Screen.width)
		{
			panelCoinsPortrait.SetActive(true);
			panelCoins.SetActive(false);
		}
		else
		{
			panelCoins.SetActive(true);
			panelCoinsPortrait.SetActive(false);
		}
	}
	
	/// <summary>
	/// Always returns to the landscape coins panel and the game light, whatever the orientation.
	/// </summary>
	public virtual void hideCarousel ()
	{
		lightGame.SetActive(true);
		lightCharacterSelect.SetActive(false);
		
		panelCoins.SetActive(true);
		panelCoinsPortrait.SetActive(false);
		
		carouselMain.SetActive(false);
	}
	
	/// <summary>
	/// Both holders are walked by one index up to the carousel holder's child count, so the
	/// selection holder needs at least that many children. If no name matches, unlocked stays false
	/// and index 0, so the first carousel model is animated.
	/// </summary>
	public virtual void resultCarousel (string name)
	{
		Debug.Log("You won character: " + name);
		
		int i = 0;
		int n = carouselCharacterHolder.transform.childCount;
		PlayerModel pm = null;
		int index = 0;
		bool unlocked = false;
				
		lastCharacterIsNew = false;
		
		for(i = 0; i < n; i += 1)
		{
			pm = characterSelectionCharacterHolder.transform.GetChild(i).gameObject.GetComponent<PlayerModel>();
			if(pm.Name == name)
			{				
				unlocked = pm.unlocked;
				
				if(!unlocked)
				{					
					characterHandler.SendMessage("unlockCharacter", pm.Name);
					
					lastCharacterIsNew = true;
					lastCharacter = pm.Name;
				}
			}
			
			pm = carouselCharacterHolder.transform.GetChild(i).gameObject.GetComponent<PlayerModel>();
			if(pm.Name == name)
			{
				index = i;				
			}
		}
		
		// An owned character skips the animation; a new one rises to local y 0.32 in 0.5 s while
		// turning once about Y over 0.8 s.
		if(unlocked)
		{
			showButtonsAfterCarouselDone();
		}
		else
		{
			NGUITools.PlaySound(winCharacterSound, 1f, 1f);
			
			wonCharacter = carouselCharacterHolder.transform.GetChild(index).gameObject;
			
			Hashtable args = new Hashtable();
			args.Add("y", 0.32f);
			args.Add("time", 0.5f);
			args.Add("islocal", true);
			args.Add("easetype", "easeOutCubic");
			args.Add("oncomplete", "tweenCharacterDown");
			args.Add("oncompletetarget", this.gameObject);
			iTween.MoveTo(wonCharacter, args);
			iTween.RotateBy(wonCharacter, new Vector3(0, 1, 0), 0.8f);			
		}
	}
	
	public virtual void tweenCharacterDown ()
	{
		Hashtable args = new Hashtable();
		args.Add("y", 0f);
		args.Add("time", 0.5f);
		args.Add("islocal", true);
		args.Add("easetype", "easeInCubic");
		args.Add("oncomplete", "showButtonsAfterCarouselDone");
		args.Add("oncompletetarget", this.gameObject);
		iTween.MoveTo(wonCharacter, args);
	}	
	
	public virtual void infoButtonPressed ()
	{
		string msg = "You will be given a random character, this means that you could get one character that you already have.";
		GameObject.Find("Panel-Message").SendMessage("showInfoMessage", msg);
	}		
	
	/// <summary>
	/// In portrait the buttons are squeezed horizontally by 125 over the height-to-width ratio in
	/// percent; 1080 wide by 1920 high gives 177 and a scale of about 0.71.
	/// </summary>
	public virtual void adjustButtons ()
	{
		if(Screen.height > Screen.width)
		{
			int screenRatio = (Screen.height*100)/Screen.width;
			float scaleRatio = 125f/screenRatio;
			carouselButtons.transform.localScale = new Vector3(scaleRatio, 1, 1);
		}	
		else
		{			
			carouselButtons.transform.localScale = Vector3.one;
		}
	}
	
	public virtual void Main ()
	{
	}
}
