/*
 * Shows a purchase panel that slides up from below, loops a tween animation on a piggy bank model
 * until the player buys or declines, then slides out and turns itself off. Control passes through
 * iTween oncomplete callbacks. The slide-in ends in newEffect, which picks an effect and clears
 * effectPlaying, and Update then calls showEffect to start that effect's tween chain. Every chain
 * ends in endEffect, which clears the flag again, so the same effect repeats until exitPiggyBank
 * runs.
 */
using UnityEngine;
using System.Collections;

public class PiggyBank : MonoBehaviour 
{
	/// <summary>
	/// Index of the chosen effect. It starts at -1, so the first pick may be any effect.
	/// </summary>
	int effektNum = -1;
	/// <summary>
	/// Random.Range with int bounds excludes the upper bound, so picks come from 0, 1 and 2.
	/// </summary>
	int antEffects = 3;
	/// <summary>
	/// Starts true so no effect runs until the slide-in tween finishes.
	/// </summary>
	bool effectPlaying = true;

	public GameObject piggyBank;
	public GameObject characterLight;
	public GameObject gameLight;
	public GameObject gameOverPanel;

	void Start () 
	{
		
	}
	
	void Update ()
	{
		if(!effectPlaying)
			showEffect();
	}
	
	void OnEnable()
	{
		effectPlaying = true;
		// Places the panel 600 units below its local origin, so the tween to y 0 slides it up into
		// view.
		gameObject.transform.localPosition = new Vector3(transform.localPosition.x, -600, transform.localPosition.z);
		iTween.MoveTo(gameObject, iTween.Hash("y", 0f, "time", 0.4f, "islocal", true, "easetype", "easeOutBack", "oncomplete", "newEffect",
			"oncompletetarget", gameObject));
	}
	
	void newEffect()
	{
		// Rerolls until the pick differs from the previous one. The field outlives each enable, so
		// two openings in a row show different effects.
		int rand = Random.Range(0, antEffects);
		while(rand == effektNum)
			rand = Random.Range(0, antEffects);
		
		effektNum = rand;
		effectPlaying = false;
	}
	
	void showEffect()
	{	
		characterLight.SetActive(true);
		// When the game-over panel is visible, the game light is swapped for the character light;
		// exitDone swaps them back.
		if(gameOverPanel.activeSelf)
			gameLight.SetActive(false);

		if(!effectPlaying)
		{
			// Set before the tweens start so that Update does not restart the effect on the
			// following frames.
			effectPlaying = true;

			// Effect 0 turns the model to y -150, and effect0 then turns it to 160.
			if(effektNum == 0)
				iTween.RotateTo(piggyBank, iTween.Hash("y", -150f, "time", 0.7f, "easetype", "easeOutQuad", 
				"oncomplete", "effect0", "oncompletetarget", gameObject));
			
			if(effektNum == 1)
			{
				// Effect 1 lifts the model to local y 180 while spinning it once, and effect1 then
				// drops it to 110.
				iTween.MoveTo(piggyBank, iTween.Hash("y", 180f, "time", 0.7f, "islocal", true, "easetype", "easeOutCubic", 
				"oncomplete", "effect1", "oncompletetarget", gameObject));
				iTween.RotateBy(piggyBank, iTween.Hash("y", 1f, "time", 0.6f, "easetype", "easeOutQuad"));
			}
			
			if(effektNum == 2)
				iTween.PunchScale(piggyBank, iTween.Hash("amount", new Vector3(25, 25, 25), "time", 0.7f, "easetype", "easeOutQuad",
				"oncomplete", "endEffect", "oncompletetarget", gameObject));
				
			if(effektNum >2)
				iTween.ShakeScale(piggyBank, iTween.Hash("amount", new Vector3(20, 20, 20), "time", 0.7f, "easetype", "easeOutQuad",
				"oncomplete", "effect3", "oncompletetarget", gameObject));
		}
	}

	IEnumerator effect0()
	{
		yield return new WaitForSeconds(0.8f);
		iTween.RotateTo(piggyBank, iTween.Hash("y", 160f, "time", 0.7f, "easetype", "easeOutQuad", 
		"oncomplete", "endEffect", "oncompletetarget", gameObject));
	}

	IEnumerator effect1()
	{		
		yield return new WaitForSeconds(0.1f);
		iTween.MoveTo(piggyBank, iTween.Hash("y", 110f, "time", 0.15f, "islocal", true, "easetype", "easeInQuart",
			"oncomplete", "endEffect", "oncompletetarget", gameObject));
	}

	void effect3()
	{
		iTween.ScaleTo(piggyBank, iTween.Hash("scale", new Vector3(12, 12, 12), "time", 0.3f, "easetype", "easeInQuad",
			"oncomplete", "endEffect", "oncompletetarget", gameObject));
	}

	/// <summary>
	/// Shared end of each chain: after a 1.2 s pause, clearing the flag lets Update replay the same
	/// effektNum.
	/// </summary>
	IEnumerator endEffect()
	{
		yield return new WaitForSeconds(1.2f);
		effectPlaying = false;
	}
	
	void buyButtonPressed()
	{
		// The product id is the bundle id followed by ".piggybank".
		string piggyBankItemID = GameFunctions.bundleId+".piggybank";

		if(IAPManager.GetIAPObject(piggyBankItemID).type == IAPType.Consumable)
			IAPManager.PurchaseConsumableProduct(piggyBankItemID);

		if(IAPManager.GetIAPObject(piggyBankItemID).type == IAPType.Nonconsumable)
			IAPManager.PurchaseNonconsumableProduct(piggyBankItemID);
		
		// The panel closes right after the store message is shown; it does not wait for the
		// purchase result.
		GameObject.Find("Panel-ConnectingStore").SendMessage("showConnectingMessage");

		exitPiggyBank();
	}
	
	void noButtonPressed()
	{
		exitPiggyBank();
	}
	
	void exitPiggyBank()
	{
		// Slides down to local y -160, then exitDone hides the panel.
		iTween.MoveTo(gameObject, iTween.Hash("y", -160f, "time", 0.4f, "islocal", true, "easetype", "easeInBack", "oncomplete", 
		"exitDone", "oncompletetarget", gameObject));
	}

	void exitDone()
	{
		// Stops the model's tweens so that a running effect chain fires no more callbacks after
		// the panel closes.
		iTween.Stop(piggyBank);

		if(gameOverPanel.activeSelf)
		{
			characterLight.SetActive(false);
			gameLight.SetActive(true);
		}

		gameObject.SetActive(false);
	}
}
