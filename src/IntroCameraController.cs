/*
 * Swaps between the game and intro lights; startIntro also tells GuiController to start the intro,
 * and the static flag lets IntroCamera run it once.
 */
using UnityEngine;
using System;

[System.Serializable]
public class IntroCameraController : MonoBehaviour
{
	[System.NonSerialized]
	public static bool introCameraActive;
	
	public GameObject gameLight;
	public GameObject introLight;
	
	public virtual void startIntro ()
	{
		gameLight.SetActive(false);
		introLight.SetActive(true);
		
		GameObject.Find("GuiController").SendMessage("StartGameIntro");
	}
	
	public virtual void endIntro ()
	{
		gameLight.SetActive(true);
		introLight.SetActive(false);
	}
	
	public virtual void Main ()
	{
	}
}
