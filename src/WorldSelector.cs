/*
 * Runs the world-select screen. Start loads the saved world into the static worldSelected. Opening
 * the screen reads the stored unlock count and unlocks world 2 once enough characters are
 * purchased. It then sets the lock icons and world names to match. The world buttons check the
 * unlock count, and setWorld saves and forwards a changed choice to guiController before closing
 * the screen.
 */
using System;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;
using UnityEngine;
using Prime31;
using SIS;
using SimpleJSON;

[Serializable]
public class WorldSelector : MonoBehaviour
{
	public GameObject guiController;

	public GameObject worldSelector;

	public GameObject coins;

	public GameObject mainMenu;

	public GameObject[] locks;

	public GameObject[] worldNames;

	public GameObject characterSelectionCharacterHolder;

	private int previousWorldSelcted;

	private bool audioOn;

	[NonSerialized]
	public static int worldSelected;

	public WorldSelector()
	{
		previousWorldSelcted = 1;
		audioOn = true;
	}

	static WorldSelector()
	{
		worldSelected = 1;
	}

	public virtual void Start()
	{
		// A stored value of 0 is treated as world 1.
		worldSelected = DBManager.GetPlayerData("worldSelected").AsInt;
		if (worldSelected == 0)
		{
			worldSelected = 1;
		}
	}

	public virtual void showWorldSelector()
	{
		// The current world is kept so that setWorld can tell whether a button really changed it.
		previousWorldSelcted = worldSelected;
		worldSelector.SetActive(true);
		coins.SetActive(false);
		mainMenu.SetActive(false);
		int index;
		// A count of 0 is saved back as 1, so world 1 is always counted as unlocked.
		int worldsUnlocked = DBManager.GetPlayerData("worldsUnlocked").AsInt;
		if (worldsUnlocked == 0)
		{
			worldsUnlocked = 1;
			DBManager.SetPlayerData("worldsUnlocked", new JSONData(worldsUnlocked));
			DBManager.Save();
		}
		int purchasedCount = 0;
		bool hasYeti = false;
		PlayerModel playerModel = null;
		index = 0;
		// Every child of the holder must carry a PlayerModel. Its name goes through getProductId
		// before the purchase check.
		while (index < characterSelectionCharacterHolder.transform.childCount)
		{
			playerModel = (PlayerModel)characterSelectionCharacterHolder.transform.GetChild(index).gameObject.GetComponent(typeof(PlayerModel));
			if (DBManager.isPurchased(getProductId(playerModel.Name)))
			{
				purchasedCount++;
				if (playerModel.Name == "Yeti")
				{
					hasYeti = true;
				}
			}
			index++;
		}
		if (worldsUnlocked < 2)
		{
			// Example: 8 purchases including the Yeti matches the "Yeti + 7 characters" message,
			// and without the Yeti 16 are needed. This code only ever raises the count to 2.
			if (purchasedCount >= 16 || (purchasedCount >= 8 && hasYeti))
			{
				worldsUnlocked = 2;
				unlockWorld(worldsUnlocked);
			}
		}
		index = 0;
		while (index < locks.Length)
		{
			// locks[i] guards world i + 2. With worldsUnlocked 2, locks[0] is hidden, the rest
			// stay shown, and worldNames[0] and worldNames[1] are visible.
			if (worldsUnlocked - 2 >= index)
			{
				locks[index].SetActive(false);
			}
			else
			{
				locks[index].SetActive(true);
			}
			index++;
		}
		index = 0;
		while (index < worldNames.Length)
		{
			if (worldsUnlocked - 1 >= index)
			{
				worldNames[index].SetActive(true);
			}
			else
			{
				worldNames[index].SetActive(false);
			}
			index++;
		}
	}

	public virtual string getProductId(string name)
	{
		// The name is turned into a product id by removing spaces and lowering the case, so "Snow
		// Man" becomes "snowman".
		name = name.Replace(" ", string.Empty);
		name = name.ToLower();
		return name;
	}

	/// <summary>
	/// Saves the new count first, then plays effect 2 if an EffectController exists, shows the
	/// message and logs an analytics event such as "Unlock_World_2".
	/// </summary>
	public virtual void unlockWorld(int world)
	{
		DBManager.SetPlayerData("worldsUnlocked", new JSONData(world));
		DBManager.Save();
		GameObject effectController = GameObject.Find("EffectController");
		if (effectController != null)
		{
			effectController.SendMessage("playEffect", 2);
		}
		GameObject.Find("Panel-Message").SendMessage("showInfoMessage", "CONGRATULATIONS\nYou have unlocked\nWorld " + world);
		string eventName = "Unlock_World_" + world;
		FlurryAnalytics.logEvent(eventName);
	}

	public virtual void buttonBack()
	{
		exit();
	}

	public virtual void exit()
	{
		worldSelector.SetActive(false);
		coins.SetActive(true);
		mainMenu.SetActive(true);
	}

	public virtual void buttonWorld1()
	{
		worldSelected = 1;
		Debug.Log("worldSelected=" + worldSelected);
		setWorld();
	}

	public virtual void buttonWorld2()
	{
		// The saved count is read again here rather than taken from the last showWorldSelector
		// call.
		if (DBManager.GetPlayerData("worldsUnlocked").AsInt >= 2)
		{
			worldSelected = 2;
			Debug.Log("worldSelected=" + worldSelected);
			setWorld();
		}
		else
		{
			GameObject.Find("Panel-Message").SendMessage("showInfoMessage", "Unlock 16 characters\nOR\nUnlock the Yeti + unlock 7 characters.");
		}
	}

	public virtual void buttonWorld3()
	{
		if (DBManager.GetPlayerData("worldsUnlocked").AsInt >= 3)
		{
			worldSelected = 3;
			Debug.Log("worldSelected=" + worldSelected);
			setWorld();
		}
		else
		{
			GameObject.Find("Panel-Message").SendMessage("showInfoMessage", "This World is coming soon.");
		}
	}

	public virtual void buttonWorld4()
	{
		if (DBManager.GetPlayerData("worldsUnlocked").AsInt >= 4)
		{
			worldSelected = 4;
			Debug.Log("worldSelected=" + worldSelected);
			setWorld();
		}
		else
		{
			GameObject.Find("Panel-Message").SendMessage("showInfoMessage", "This World is coming soon.");
		}
	}

	public virtual void setWorld()
	{
		// Nothing is saved or sent when the chosen world equals the one noted on opening, but the
		// screen always closes.
		if (worldSelected != previousWorldSelcted)
		{
			DBManager.SetPlayerData("worldSelected", new JSONData(worldSelected));
			DBManager.Save();
			guiController.SendMessage("setWorld", worldSelected);
		}
		exit();
	}
}
