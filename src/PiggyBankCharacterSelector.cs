/*
 * Pulses this button with a squash-and-restore scale tween every 3 seconds while it is enabled,
 * and on press it opens the piggy bank panel. At start it destroys itself once the stored
 * "piggyBank" value is positive. The loop runs startTween, then tweenBack, then tweenComplete,
 * then startTween again, until buttonPressed clears runTween or the object is disabled.
 */
using UnityEngine;
using System.Collections;

public class PiggyBankCharacterSelector : MonoBehaviour
{
	public GameObject piggyBankPanel;
	public GameObject piggyBankButton;
	
	bool runTween = true;

	void Start () 
	{
		if(SIS.DBManager.GetPlayerData("piggyBank").AsInt > 0)
			Destroy(this.gameObject);
	}

	void OnEnable()
	{
		startTween();
	}

	void OnDisable()
	{
		iTween.Stop(gameObject);
	}

	void startTween()
	{	
		piggyBankButton.SetActive(true);
		// Resets the button to scale 7 on each pulse, which undoes the shrink done in
		// buttonPressed.
		piggyBankButton.transform.localScale = new Vector3(7, 7, 7);
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1.4f, 0.8f, 1), "time", 0.2f, "easetype", "easeOutCubic",
		"oncomplete", "tweenBack", "oncompletetarget", gameObject));
	}

	void tweenBack()
	{	
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f, "easetype", "easeInCubic",
			"oncomplete", "tweenComplete", "oncompletetarget", gameObject));
	}

	IEnumerator tweenComplete()
	{
		yield return new WaitForSeconds(3);
		if(runTween)
			startTween();
	}

	void buttonPressed()
	{
		iTween.Stop(this.gameObject);
		runTween = false;

		// The button is shrunk to 0.2 and hidden only in portrait orientation.
		if(Screen.width < Screen.height)
			iTween.ScaleTo(piggyBankButton, iTween.Hash("scale", new Vector3(0.2f, 0.2f, 0.2f), "time", 0.2f, "easetype", "easeInQuad",
			"oncomplete", "hidePiggyBankButton", "oncompletetarget", gameObject));

		piggyBankPanel.SetActive(true);
	}
	
	void hidePiggyBankButton()
	{
		piggyBankButton.SetActive(false);
	}
}
