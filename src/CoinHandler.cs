/*
 * Tracks the coin balance in a static field mirrored to the "Coins" funds in SIS.DBManager, and
 * refreshes active coin labels on each change. A piggy-bank purchase stores a multiplier of 3 as
 * player data, and the multiplier applies only to single-coin pickups. Video rewards and gifts
 * tell the game-over actions whether the balance has reached 100.
 */
using System;

[Serializable]
public class CoinHandler : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Static so other scripts can read the balance; it is reloaded from the database in Start.
	/// </summary>
	[NonSerialized]
	public static int coins;

	private int piggyBank = 1;

	public UnityEngine.GameObject piggyBankGO;
	public UnityEngine.GameObject[] coinLabels;
	public UnityEngine.GameObject GameOverActionsGO;
	public UnityEngine.GameObject effectController;
	public UnityEngine.GameObject secretCharacters;

	public virtual void Start()
	{
		coins = SIS.DBManager.GetFunds("Coins");
		// A stored value above 0 replaces the default multiplier of 1 and hides the piggy-bank
		// offer.
		if (SIS.DBManager.GetPlayerData("piggyBank").AsInt > 0)
		{
			piggyBank = SIS.DBManager.GetPlayerData("piggyBank").AsInt;
			piggyBankGO.SetActive(false);
		}
		showGui(true);
	}

	public virtual void giveVideoReward()
	{
		addCoins(20);
		returnToActions();
	}

	public virtual void giveGift(int amount)
	{
		addCoins(amount);
		returnToActions();
	}

	public virtual void returnToActions()
	{
		if (coins >= 100)
		{
			GameOverActionsGO.SendMessage("afterVideoOrGift", true);
		}
		else
		{
			GameOverActionsGO.SendMessage("afterVideoOrGift", false);
		}
	}

	public virtual void addCoins(int amount)
	{
		// Only an amount of exactly 1 counts as a pickup. With the piggy bank it becomes 3, and
		// that multiplied amount is also added to the secret-character tally.
		if (amount == 1)
		{
			amount *= piggyBank;
			((SecretCharacters)secretCharacters.GetComponent(typeof(SecretCharacters))).pickedUpCoins += amount;
		}
		coins += amount;
		SIS.DBManager.IncreaseFunds("Coins", amount);
		bool instant = false;
		// Up to 10 coins updates the labels at once, while larger gains play effect 0 and animate
		// the labels. For example, a 20-coin video reward animates.
		if (amount <= 10)
		{
			instant = true;
		}
		else
		{
			effectController.SendMessage("playEffect", 0);
		}
		showGui(instant);
	}

	/// <summary>
	/// Callers must check the balance first, because nothing here stops it going below zero.
	/// </summary>
	public virtual void useCoins(int amount)
	{
		coins -= amount;
		SIS.DBManager.IncreaseFunds("Coins", -amount);
		showGui(false);
	}

	public virtual void piggyBankPurchased(string id)
	{
		// The 1000-coin bonus is paid only when the stored multiplier is not already 3, so a
		// repeated purchase callback just reapplies the multiplier.
		bool flag = true;
		if (SIS.DBManager.GetPlayerData("piggyBank").AsInt == 3)
		{
			flag = false;
		}
		SIS.DBManager.SetPlayerData("piggyBank", new SimpleJSON.JSONData(3));
		SIS.DBManager.Save();
		piggyBank = 3;
		piggyBankGO.SetActive(false);
		if (flag)
		{
			addCoins(1000);
		}
	}

	public virtual void showGui(bool instant)
	{
		for (int i = 0; i < coinLabels.Length; i++)
		{
			// Inactive labels are skipped until a later showGui call.
			if (coinLabels[i].activeInHierarchy)
			{
				if (instant)
				{
					((UILabel)coinLabels[i].GetComponent(typeof(UILabel))).text = string.Empty + coins;
					((UpdateFunds)coinLabels[i].GetComponent(typeof(UpdateFunds))).curValue = coins;
				}
				else
				{
					coinLabels[i].SendMessage("UpdateValue", string.Empty);
				}
			}
		}
	}
}
