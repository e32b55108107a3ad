/*
 * A component that stays alive across scene loads and holds app-wide settings. Start works out the
 * Android package id, copies it into the static bundleId and broadcasts it to this object. It also
 * loads or creates the stored tutorial state. The other methods open the store page, clean price
 * text and wipe player preferences while keeping a fixed set of keys.
 */
using System;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;
using UnityEngine;
using Prime31;

[Serializable]
public class GameFunctions : MonoBehaviour
{
	public string bundleIdentifier;

	public bool androidSameAsAbove;

	public string androidID;

	public string iTunesID;

	public string gameName;

	public string bitlyAndroid;

	public string bitlyIOS;

	public bool isAmasonStore;

	[NonSerialized]
	public static string bundleId;

	[NonSerialized]
	public static int tutorial;

	public GameFunctions()
	{
		bundleIdentifier = string.Empty;
		androidSameAsAbove = true;
		androidID = string.Empty;
		iTunesID = string.Empty;
		gameName = string.Empty;
		bitlyAndroid = string.Empty;
		bitlyIOS = string.Empty;
	}

	static GameFunctions()
	{
		bundleId = string.Empty;
		tutorial = -1;
	}

	public virtual void Start()
	{
		// The object survives scene changes, so the statics set here keep one owner for the whole
		// session.
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
		// With the default of true, androidID is overwritten by bundleIdentifier, so an androidID
		// set in the inspector is ignored.
		if (androidSameAsAbove)
		{
			androidID = bundleIdentifier;
		}
		bundleId = androidID;
		if (bundleId == string.Empty)
		{
			Debug.Log("GameFunctions: budleId NOT set !!");
		}
		// SendMessage reaches setBundleId on every component of this object, including this one.
		gameObject.SendMessage("setBundleId", bundleId);
		// On first run the key is missing, so tutorial starts at 0 and is saved at once; later
		// runs read the stored value. Until Start runs, the static stays at -1.
		if (PlayerPrefs.HasKey("Tutorial"))
		{
			tutorial = PlayerPrefs.GetInt("Tutorial");
			return;
		}
		tutorial = 0;
		PlayerPrefs.SetInt("Tutorial", tutorial);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Receives the id that Start sends to this object; the shared static already holds it.
	/// </summary>
	public virtual void setBundleId(string id)
	{
		bundleId = id;
	}

	public virtual void setPriceLabels()
	{
	}

	/// <summary>
	/// The result is built one character at a time, and every other character is kept as it is. An
	/// empty string returns empty, and null throws on Length.
	/// </summary>
	public virtual string removeLineBreak(string priceItem)
	{
		string original = priceItem;
		priceItem = string.Empty;
		int index = 0;
		while (index < original.Length)
		{
			int code = original[index];
			if (code == 160)
			{
				priceItem = priceItem + " ";
			}
			else
			{
				priceItem = priceItem + original[index];
			}
			index++;
		}
		return priceItem;
	}

	public virtual void rateButtonPressed()
	{
		Application.OpenURL("market://details?id=" + androidID);
	}

	public virtual void resetPlayerPrefs()
	{
		// Each saved int starts at -1 and Lang starts empty. A key is restored only if its value
		// differs from that marker, so a stored negative int or an empty Lang is not put back.
		int notifyGift = -1;
		int boot = -1;
		int gameNewsShow = -1;
		int hValue = -1;
		int enableAdC = -1;
		int adCDownloadStop = -1;
		int socialPostCount = -1;
		int showInstructions = -1;
		string language = string.Empty;
		if (PlayerPrefs.HasKey("showInstructions"))
		{
			showInstructions = PlayerPrefs.GetInt("showInstructions");
		}
		if (PlayerPrefs.HasKey("socialPostCount"))
		{
			socialPostCount = PlayerPrefs.GetInt("socialPostCount");
		}
		if (PlayerPrefs.HasKey("AdCDownloadStop"))
		{
			adCDownloadStop = PlayerPrefs.GetInt("AdCDownloadStop");
		}
		if (PlayerPrefs.HasKey("mEnable_AdC"))
		{
			enableAdC = PlayerPrefs.GetInt("mEnable_AdC");
		}
		if (PlayerPrefs.HasKey("NotifyGift"))
		{
			notifyGift = PlayerPrefs.GetInt("NotifyGift");
		}
		if (PlayerPrefs.HasKey("boot"))
		{
			boot = PlayerPrefs.GetInt("boot");
		}
		if (PlayerPrefs.HasKey("gamenewsshow"))
		{
			gameNewsShow = PlayerPrefs.GetInt("gamenewsshow");
		}
		if (PlayerPrefs.HasKey("h"))
		{
			hValue = PlayerPrefs.GetInt("h");
		}
		if (PlayerPrefs.HasKey("Lang"))
		{
			language = PlayerPrefs.GetString("Lang");
		}
		// Every other key is dropped, including "Tutorial". The next Start finds it missing and
		// writes 0 again.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
		if (showInstructions > -1)
		{
			PlayerPrefs.SetInt("showInstructions", showInstructions);
		}
		if (socialPostCount > -1)
		{
			PlayerPrefs.SetInt("socialPostCount", socialPostCount);
		}
		if (adCDownloadStop > -1)
		{
			PlayerPrefs.SetInt("AdCDownloadStop", adCDownloadStop);
		}
		if (enableAdC > -1)
		{
			PlayerPrefs.SetInt("mEnable_AdC", enableAdC);
		}
		if (notifyGift > -1)
		{
			PlayerPrefs.SetInt("NotifyGift", notifyGift);
		}
		if (boot > -1)
		{
			PlayerPrefs.SetInt("boot", boot);
		}
		if (gameNewsShow > -1)
		{
			PlayerPrefs.SetInt("gamenewsshow", gameNewsShow);
		}
		if (hValue > -1)
		{
			PlayerPrefs.SetInt("h", hValue);
		}
		if (language != string.Empty)
		{
			PlayerPrefs.SetString("Lang", language);
		}
		PlayerPrefs.Save();
		// This resets only the in-memory value to match the cleared preference.
		tutorial = 0;
	}
}
