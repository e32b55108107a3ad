/*
 * Keeps character unlock flags in step with the purchase database and drives the purchase flow.
 * Every child of the selection holder and the carousel holder carries a PlayerModel. Its unlocked
 * flag mirrors SIS.DBManager.isPurchased for the id made from its name. When a purchase comes
 * back, the ids are marked purchased and the flags are refreshed. If the character panel is open,
 * the bought character rises and spins, then tweenCharacterDown drops it back and calls
 * showButtonsAfterCarouselDone on this object.
 */
using System;

[Serializable]
public class CharacterHandler : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject characterSelectionCharacterHolder;
	public UnityEngine.GameObject carouselCharacterHolder;
	public UnityEngine.GameObject characterPanel;
	public UnityEngine.AudioClip winCharacterSound;

	private UnityEngine.GameObject tweeningCharacter;

	public virtual void Start()
	{
		updateAvailableCharcaters();
	}

	/// <summary>
	/// Both holders are scanned, since each keeps its own copy of the character with its own flag.
	/// Every child must have a PlayerModel.
	/// </summary>
	public virtual void updateAvailableCharcaters()
	{
		int i = default(int);
		PlayerModel playerModel = null;
		for (i = 0; i < characterSelectionCharacterHolder.transform.childCount; i++)
		{
			playerModel = (PlayerModel)characterSelectionCharacterHolder.transform.GetChild(i).gameObject.GetComponent(typeof(PlayerModel));
			if (SIS.DBManager.isPurchased(getProductId(playerModel.Name)))
			{
				playerModel.unlocked = true;
			}
			else
			{
				playerModel.unlocked = false;
			}
		}
		for (i = 0; i < carouselCharacterHolder.transform.childCount; i++)
		{
			playerModel = (PlayerModel)carouselCharacterHolder.transform.GetChild(i).gameObject.GetComponent(typeof(PlayerModel));
			if (SIS.DBManager.isPurchased(getProductId(playerModel.Name)))
			{
				playerModel.unlocked = true;
			}
			else
			{
				playerModel.unlocked = false;
			}
		}
	}

	/// <summary>
	/// Only the selection holder is matched and written to the database. Carousel copies pick up
	/// the change on the next updateAvailableCharcaters call.
	/// </summary>
	public virtual void unlockCharacter(string name)
	{
		UnityEngine.Debug.Log("Character: " + name + " Unlocked");
		int i = default(int);
		PlayerModel playerModel = null;
		for (i = 0; i < characterSelectionCharacterHolder.transform.childCount; i++)
		{
			playerModel = (PlayerModel)characterSelectionCharacterHolder.transform.GetChild(i).gameObject.GetComponent(typeof(PlayerModel));
			if (playerModel.Name == name)
			{
				playerModel.unlocked = true;
				SIS.DBManager.SetToPurchased(getProductId(playerModel.Name));
				SIS.DBManager.Save();
			}
		}
	}

	/// <summary>
	/// Turns a display name into a product id by removing spaces and lower-casing it, so "Big Bob"
	/// becomes "bigbob".
	/// </summary>
	public virtual string getProductId(string name)
	{
		name = name.Replace(" ", string.Empty);
		name = name.ToLower();
		return name;
	}

	/// <summary>
	/// Consumable and non-consumable products use different IAPManager calls. The connecting banner
	/// is shown whatever the type.
	/// </summary>
	public virtual void buyCharacter(string iapId)
	{
		if (IAPManager.GetIAPObject(iapId).type == IAPType._consumable)
		{
			IAPManager.PurchaseConsumableProduct(iapId);
		}
		if (IAPManager.GetIAPObject(iapId).type == IAPType._nonconsumable)
		{
			IAPManager.PurchaseNonconsumableProduct(iapId);
		}
		UnityEngine.GameObject.Find("Panel-ConnectingStore").SendMessage("showConnectingMessage");
	}

	public virtual void chacracterPurchased(string id)
	{
		if (IAPManager.GetIAPObject(id) != null)
		{
			SIS.DBManager.SetToPurchased(id);
		}
		// The store may report an id prefixed with the bundle id and a dot, such as bundle id +
		// ".bigbob". Stripping the prefix gives "bigbob", so both forms are tried against the
		// catalogue, and the short form is compared with getProductId below.
		string text = id.Replace(GameFunctions.bundleId + ".", string.Empty);
		if (IAPManager.GetIAPObject(text) != null)
		{
			SIS.DBManager.SetToPurchased(text);
		}
		SIS.DBManager.Save();
		updateAvailableCharcaters();
		if (characterPanel.activeSelf)
		{
			characterPanel.SendMessage("Reset");
			int i = default(int);
			PlayerModel playerModel = null;
			for (i = 0; i < characterSelectionCharacterHolder.transform.childCount; i++)
			{
				playerModel = (PlayerModel)characterSelectionCharacterHolder.transform.GetChild(i).gameObject.GetComponent(typeof(PlayerModel));
				if (getProductId(playerModel.Name) == text)
				{
					NGUITools.PlaySound(winCharacterSound, 1f, 1f);
					// Kept in a field because the iTween oncomplete callback takes no arguments,
					// and tweenCharacterDown needs to know which object to lower.
					tweeningCharacter = characterSelectionCharacterHolder.transform.GetChild(i).gameObject;
					// Lifts the model to local y 0.32 over 0.5 s. oncompletetarget sends the
					// callback to this handler rather than to the moving character.
					iTween.MoveTo(tweeningCharacter, new System.Collections.Hashtable
					{
						{
							"y",
							0.32f
						},
						{
							"time",
							0.5f
						},
						{
							"islocal",
							true
						},
						{
							"easetype",
							"easeOutCubic"
						},
						{
							"oncomplete",
							"tweenCharacterDown"
						},
						{
							"oncompletetarget",
							gameObject
						}
					});
					// iTween RotateBy counts in whole turns, so this is one full spin over 0.8 s
					// while the character rises.
					iTween.RotateBy(tweeningCharacter, new UnityEngine.Vector3(0, 1, 0), 0.8f);
				}
			}
		}
	}

	/// <summary>
	/// Mirrors the rise: it returns to local y 0 in 0.5 s, easing in.
	/// </summary>
	public virtual void tweenCharacterDown()
	{
		iTween.MoveTo(tweeningCharacter, new System.Collections.Hashtable
		{
			{
				"y",
				0f
			},
			{
				"time",
				0.5f
			},
			{
				"islocal",
				true
			},
			{
				"easetype",
				"easeInCubic"
			},
			{
				"oncomplete",
				"showButtonsAfterCarouselDone"
			},
			{
				"oncompletetarget",
				gameObject
			}
		});
	}
}
