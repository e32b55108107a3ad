/*
 * Controls the promo popup panel. Awake publishes gameNewsGO through a static so GameNews can
 * activate it. showNews pops the panel in from three times its scale and then triggers the
 * GameNews effect. The yes button hides the panel, zeroes the stored show count and opens
 * GameNews.newgameurl if it is set. The no button only hides the panel.
 */
using System;
using UnityEngine;

[Serializable]
public class GameNewsGUI : MonoBehaviour
{
	public GameObject gameNewsGO;
	
	[System.NonSerialized]
	public static GameObject gameNewsAd;
	
    public GameNewsGUI()
    {
    }
    
    public virtual void Awake()
	{
		gameNewsAd = gameNewsGO;
	}
	
	public virtual void yesButtonPressed()
	{
		gameNewsAd.SetActive(false);
		if (GameNews.newgameurl != string.Empty)
		{
			// Zeroing "gamenewsshow" stops the current campaign from showing again on later
			// launches.
			PlayerPrefs.SetInt("gamenewsshow", 0);
			PlayerPrefs.Save();
			Application.OpenURL(GameNews.newgameurl);
		}
	}
	
	public virtual void noButtonPressed()
	{
		gameNewsAd.SetActive(false);
	}
	
	public virtual void showNews()
	{
		gameNewsGO.SetActive(true);
		gameNewsGO.transform.localScale = new Vector3(3, 3, 1);
		// The panel shrinks from 3x to its normal scale in 0.95 s. It then calls showEffect on
		// this object, which forwards the call to the object named GameNews.
		iTween.ScaleTo(gameNewsGO, iTween.Hash(new object[]
		{
			"scale",
			Vector3.one,
			"time",
			0.95f,
			"islocal",
			true,
			"easetype",
			"easeInCubic",
			"oncomplete",
			"showEffect",
			"oncompletetarget",
			gameObject
		}));
	}
	
	public virtual void showEffect()
	{
		((GameNews)(GameObject.Find("GameNews").GetComponent(typeof(GameNews)))).showEffect();
	}
	
	public virtual void Main()
	{
	}
}
