/*
 * Tracks the counters that unlock hidden characters. At game over it saves them, checks the unlock
 * thresholds and plays a reveal for each newly unlocked character. Counters load from
 * SIS.DBManager at Start and grow through addDonut, addPolarBears and diamondPickup. Each unlock
 * is recorded as a PlayerPrefs flag, so it fires only once. After the reveal, the exit button
 * hands the saved score info back to the game-over flow through doActions. The share button shows
 * the logo and sends takeScreenshot.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;

public class SecretCharacters : MonoBehaviour
{
	public int pickedUpCoins;
	public int pickedUpDonuts;
	public int catchedPolarBears;

	public GameObject gameOverActions;
	public GameObject characterHandler;
	public GameObject secretCharacterPanel;
	public GameObject buttons;
	public GameObject logo;
	public UILabel charLabel;
	public AudioClip winCharacterSound;
	public GameObject[] charactersPrefabs;
	public GameObject characterLight;
	public GameObject gameLight;

	GameObject winCharacter;
	string lastCharacterName;
	string scoreInfo;
	bool monkeyPickedUp = false;
	
	void Start()
	{
		pickedUpCoins = SIS.DBManager.GetPlayerData("coinPickups").AsInt;
		pickedUpDonuts = SIS.DBManager.GetPlayerData("donutPickups").AsInt;
		catchedPolarBears = SIS.DBManager.GetPlayerData("catchedPolarBears").AsInt;
	}

	/// <summary>
	/// Expects info to begin with an integer score followed by a colon, so "250:..." gives 250.
	/// Without a colon, IndexOf returns -1 and Substring throws.
	/// </summary>
	IEnumerator gameOverCheckSecret(string info)
	{
		scoreInfo = info;
		bool ppsave = false;
		// Collects the names of characters unlocked in this call, in the order they are checked.
		UnityScript.Lang.Array unlocked = new UnityScript.Lang.Array();

		int pos = scoreInfo.IndexOf(":");
		int score = int.Parse(scoreInfo.Substring(0, pos));
		
		SIS.DBManager.SetPlayerData("coinPickups", new JSONData(pickedUpCoins));
		
		// Each unlock needs its flag key to be absent and a threshold to be met, for example 500
		// coins, 100 donuts, a score of 200 or 10 bears.
		if(!PlayerPrefs.HasKey("HemmeligCoins") && pickedUpCoins >= 500)
		{
			PlayerPrefs.SetInt("HemmeligCoins", 1);
			ppsave = true;
			unlocked.Push("Bomber");
		}
		
		SIS.DBManager.SetPlayerData("donutPickups", new JSONData(pickedUpDonuts));
		
		if(!PlayerPrefs.HasKey("HemmeligDonuts") && pickedUpDonuts >= 100)
		{
			PlayerPrefs.SetInt("HemmeligDonuts", 1);
			ppsave = true;
			unlocked.Push("Donut");
		}

		if(score >= 200 && !PlayerPrefs.HasKey("HemmeligScore"))
		{
			PlayerPrefs.SetInt("HemmeligScore", 1);
			ppsave = true;
			unlocked.Push("Banana");
		}
		
		if(monkeyPickedUp && !PlayerPrefs.HasKey("HemmeligMonkey"))
		{
			PlayerPrefs.SetInt("HemmeligMonkey", 1);
			ppsave = true;
			unlocked.Push("Monkey");
		}

		SIS.DBManager.SetPlayerData("catchedPolarBears", new JSONData(catchedPolarBears));
		
		// This PlayerPrefs flag shares its name with the DB counter but lives in a different
		// store; SecretPolarBear reads this flag.
		if(!PlayerPrefs.HasKey("catchedPolarBears") && catchedPolarBears >= 10)
		{
			PlayerPrefs.SetInt("catchedPolarBears", 1);
			ppsave = true;
			unlocked.Push("PolarBear");
			Debug.Log("UNLOCKED");
		}

		if(ppsave)
			PlayerPrefs.Save();
		
		SIS.DBManager.Save();

		// When something is unlocked, the return to the game-over screen waits for
		// exitButtonPressed instead of happening here.
		if(unlocked.length > 0)
		{
			foreach(string character in unlocked)
			{
				characterUnlockAndShow(character);
				// Reveals arrive 2 seconds apart, and each new reveal replaces the previous model.
				yield return new WaitForSeconds(2);
			}
		}
		else
			backToGameOverScreen();
	}

	void backToGameOverScreen()
	{
		gameOverActions.SendMessage("doActions", scoreInfo);
	}

	void init()
	{
		secretCharacterPanel.SetActive(true);
		buttons.SetActive(false);
		logo.SetActive(false);
		characterLight.SetActive(true);
		gameLight.SetActive(false);
	}

	void characterUnlockAndShow(string characterName)
	{
		init();
		buttons.SetActive(false);
		
		GameObject holder = GameObject.Find("SecretCharacterHolder");
		lastCharacterName = characterName;
		charLabel.text = characterName;
		characterHandler.SendMessage("unlockCharacter", characterName);
		NGUITools.PlaySound(winCharacterSound);

		int index = -1;
		// If several prefab names match, the last one wins. If none match, no new model is
		// created.
		for(int i = 0; i < charactersPrefabs.Length; i++)
			if(charactersPrefabs[i].name == characterName)
				index = i;

		if(index > -1)
		{
			// Removes only the first child, which keeps a single model in the holder.
			if(holder.transform.childCount > 0)
				Destroy(holder.transform.GetChild(0).gameObject);
			
			winCharacter = (GameObject)Instantiate(charactersPrefabs[index], Vector3.zero, Quaternion.identity);
			winCharacter.transform.parent = holder.transform;
			winCharacter.transform.localPosition = Vector3.zero;
			winCharacter.transform.localEulerAngles = Vector3.zero;
			winCharacter.transform.localScale = Vector3.one;
			// Moves the model to the NGUI layer so the UI camera renders it.
			NGUITools.SetChildLayer(winCharacter.transform, LayerMask.NameToLayer("NGUI"));
		}
			
		// Rises to local y 6, then tweenCharacterDown lowers it to 0 before the buttons appear,
		// while it spins once over 0.8 s.
		iTween.MoveTo(winCharacter, iTween.Hash("y", 6f, "time", 0.5f, "islocal", true, "easetype", "easeOutCubic",
			"oncomplete", "tweenCharacterDown", "oncompletetarget", gameObject));
		iTween.RotateBy(winCharacter, new Vector3(0, 1, 0), 0.8f);
	}
	
	void tweenCharacterDown()
	{
		iTween.MoveTo(winCharacter, iTween.Hash("y", 0f, "time", 0.5f, "islocal", true, "easetype", "easeInCubic",
			"oncomplete", "showButtonsAfterTweenDown", "oncompletetarget", gameObject));
	}
	
	void showButtonsAfterTweenDown()
	{
		buttons.SetActive(true);
	}
	
	void shareButtonPressed()
	{
		buttons.SetActive(false);
		logo.SetActive(true);
		StartCoroutine(waitAndTakeScreenshot());
	}
	
	void exitButtonPressed()
	{
		secretCharacterPanel.SetActive(false);
		characterLight.SetActive(false);
		gameLight.SetActive(true);
		backToGameOverScreen();
	}
	
	IEnumerator waitAndTakeScreenshot()
	{
		// A short wait lets the logo activation render before the screenshot is taken.
		yield return new WaitForSeconds(0.1f);
		string message = "Just unlocked '"+lastCharacterName+"' on #wonderlands.";
		gameObject.SendMessage("takeScreenshot", message);
	}
	
	void shareDone()
	{
		buttons.SetActive(true);
		logo.SetActive(false);
	}

	void addDonut()
	{
		pickedUpDonuts++;
	}

	void addPolarBears()
	{
		catchedPolarBears++;
	}
	
	void diamondPickup()
	{
		// The first diamond in a run sets monkeyPickedUp, which unlocks the monkey at game over.
		// Each later diamond, or every diamond once the monkey is unlocked, gives 10 coins.
		if(PlayerPrefs.HasKey("HemmeligMonkey") || monkeyPickedUp)
			GameObject.Find("CoinHandler").SendMessage("addCoins", 10);
		else
			monkeyPickedUp = true;
	}
}
