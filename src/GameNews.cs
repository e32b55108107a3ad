/*
 * Runs a cross-promotion popup that survives scene loads. On each launch it restores the cached
 * campaign texts and show count from PlayerPrefs. It then fetches a JSON config and downloads or
 * reuses the campaign image. Finally it shows the popup through GameNewsGUI, unless
 * useExternTrigger leaves the showCampaign call to other code. Progress between the coroutines is
 * shared through loadContentStatus, which takes the values "loading", "ready", "failed" or
 * "cancelled". Each display uses up one of the show count that the config grants.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityScript.Lang;
using UnityEngine;
using System.Collections;
using NiceJson;
using Boo.Lang.Runtime;

[Serializable]
public class GameNews : MonoBehaviour
{
	public GameNews()
	{
		gamenewscampaignName = string.Empty;
		serverUrl = "https://promo-server.example/progs/gamenews/";
		yesButton = string.Empty;
		noButton = string.Empty;
		gamenewsTitle = string.Empty;
		gamenewsDescription = string.Empty;
		loadContentStatus = string.Empty;
	}
	
	public virtual void Start()
	{
		// The object is kept across scene loads so the coroutines can finish and other scripts can
		// find it by name.
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
		if (TESTMode)
		{
			Debug.LogError("GameNews: TESTMODE IS ON!!!");
		}
		myTexture = new Texture2D(1, 1, TextureFormat.RGB24, false);
		pathToImage = Application.persistentDataPath + "/gamenews.png";
		// The boot counter is 0 on the very first launch and increments afterwards. For example, a
		// stored 2 becomes 3. Because showCampaign requires bootups above 0, nothing is shown on
		// the first launch.
		if (PlayerPrefs.HasKey("boot"))
		{
			bootups = PlayerPrefs.GetInt("boot") + 1;
		}
		if (PlayerPrefs.HasKey("gamenewscampaignName"))
		{
			gamenewscampaignName = PlayerPrefs.GetString("gamenewscampaignName");
		}
		if (PlayerPrefs.HasKey("gamenewsshow"))
		{
			gamenewsShowCount = PlayerPrefs.GetInt("gamenewsshow");
		}
		PlayerPrefs.SetInt("boot", bootups);
		PlayerPrefs.Save();
		if (PlayerPrefs.HasKey("gamenewsY"))
		{
			yesButton = PlayerPrefs.GetString("gamenewsY");
		}
		if (PlayerPrefs.HasKey("gamenewsN"))
		{
			noButton = PlayerPrefs.GetString("gamenewsN");
		}
		if (PlayerPrefs.HasKey("gamenewsTitle"))
		{
			gamenewsTitle = PlayerPrefs.GetString("gamenewsTitle");
		}
		if (PlayerPrefs.HasKey("gamenewsDescription"))
		{
			gamenewsDescription = PlayerPrefs.GetString("gamenewsDescription");
		}
		if (PlayerPrefs.HasKey("newgameurl"))
		{
			newgameurl = PlayerPrefs.GetString("newgameurl");
		}
		// The cached values are restored before the fetch starts, so a failed fetch still leaves
		// the last campaign's texts and count in place.
		StartCoroutine_Auto(checkShowNewGame());
	}
	
	public virtual IEnumerator checkShowNewGame()
	{
		loadContentStatus = "loading";
		StartCoroutine_Auto(checkNewCampaignExist());
		// The wait polls every 0.3 s until the fetch coroutine changes the status, or until 240 s
		// of real time pass. A timeout marks the status "cancelled".
		float loadStartTime = Time.realtimeSinceStartup;
		while (loadContentStatus == "loading")
		{
			if (!(loadStartTime + 240 >= Time.realtimeSinceStartup))
			{
				loadContentStatus = "cancelled";
				Debug.Log("Load texture has been cancelled");	
			}
			else
			{
				yield return new WaitForSeconds(0.3f);
			}
		}
		// The count here is either the one just written by a new campaign or the cached one, since
		// a failed or unchanged config leaves it as it was.
		if (gamenewsShowCount > 0)
		{
			loadContentStatus = "loading";
			StartCoroutine_Auto(getTexture());
			loadStartTime = Time.realtimeSinceStartup;
			while (loadContentStatus == "loading")
			{
				if (!(loadStartTime + 240 >= Time.realtimeSinceStartup))
				{
					loadContentStatus = "cancelled";
					Debug.Log("Load texture has been cancelled");	
				}
				else
				{
					yield return new WaitForSeconds(0.3f);
				}
			}
			// With useExternTrigger set, the popup appears only when other code calls showCampaign
			// after loading completes.
			if (!(useExternTrigger))
			{
				showCampaign();
			}
		}
		else
		{
			// A count of zero or below is stored back as 0.
			gamenewsShowCount = 0;
			PlayerPrefs.SetInt("gamenewsshow", 0);
			PlayerPrefs.Save();
		}
	}
	
	public virtual void showCampaign()
	{
		// Showing requires remaining shows, a "ready" image and a launch after the first. For
		// example, a config "show" of 3 yields three displays across launches.
		if (gamenewsShowCount > 0 && loadContentStatus == "ready" && bootups > 0)
		{
			GameNewsGUI.gameNewsAd.SetActive(true);
			((GameNewsGUI)(GameObject.Find("Panel-GameNews").GetComponent(typeof(GameNewsGUI)))).showNews();
			if (yesButton != string.Empty)
			{
				((UILabel)(GameObject.Find("GameNewsAd/Buttons/Yes-Button/Label").GetComponent(typeof(UILabel)))).text = yesButton;
			}
			if (noButton != string.Empty)
			{
				((UILabel)(GameObject.Find("GameNewsAd/Buttons/No-Button/Label").GetComponent(typeof(UILabel)))).text = noButton;
			}
			if (gamenewsTitle != string.Empty)
			{
				((UILabel)(GameObject.Find("GameNewsAd/Icon+Description/Label-Title").GetComponent(typeof(UILabel)))).text = gamenewsTitle;
			}
			if (gamenewsDescription != string.Empty)
			{
				// Escaped "\n" sequences from the config text become real line breaks in the
				// label.
				gamenewsDescription = gamenewsDescription.Replace("\\n", "\n");
				((UILabel)(GameObject.Find("GameNewsAd/Icon+Description/Label-Description").GetComponent(typeof(UILabel)))).text = gamenewsDescription;
			}
			GameObject gameNewsTex = GameObject.Find("GameNewsAd/Icon+Description/Texture");
			UITexture gameNewsTexture = (gameNewsTex.GetComponent("UITexture") as UITexture);
			gameNewsTexture.mainTexture = myTexture;
			// The decrement is saved immediately, so a display counts even if the app quits right
			// after it.
			gamenewsShowCount--;
			PlayerPrefs.SetInt("gamenewsshow", gamenewsShowCount);
			PlayerPrefs.Save();
			if (smashAudio != null)
			{
				smashAudio.Play();
			}
		}
	}
	
	public virtual void showEffect()
	{
		// This is called back by GameNewsGUI once the popup's scale-in tween completes.
		Instantiate(holyEffectPrefab, Vector3.zero, Quaternion.identity);
	}
	
	public virtual IEnumerator checkNewCampaignExist()
	{
		// In TESTMode a separate config file is requested from the same server folder.
		string url = serverUrl + "gamenewsv2.txt";
		if (TESTMode)
		{
			url = serverUrl + "gamenewsv2TEST.txt";
		}
		WWW www = new WWW(url);
		float wwwAdStartTime = Time.realtimeSinceStartup;
		float wwwAdTimeoutSec = 15f;
		bool wwwTimeout = false;
		// The loop polls every 0.2 s and stops early on an error or after 15 s. wwwTimeout is set
		// only when the time limit is the cause.
		while (!(www.isDone))
		{
			if (string.IsNullOrEmpty(www.error) && Time.realtimeSinceStartup - wwwAdStartTime <= wwwAdTimeoutSec)
			{
				yield return new WaitForSeconds(0.2f);
			}
			else
			{
				if (!(Time.realtimeSinceStartup - wwwAdStartTime <= wwwAdTimeoutSec))
				{
					wwwTimeout = true;
				}
				break;
			}
		}
		if (!(string.IsNullOrEmpty(www.error)) || wwwTimeout)
		{
			if (wwwTimeout)
			{
				Debug.Log("GameNews configFile: www Timeout");
			}
			else
			{
				Debug.Log("GameNews configFile error: " + www.error);
			}
			loadContentStatus = "failed";
		}
		else
		{
			// The config has a "promos" array, and each promo has an "ids" list. A promo applies
			// when its ids contain this game's iTunesID from the GameFunctions object.
			JsonNode config = JsonNode.ParseJsonString(www.text);
			string iTunesId = ((GameFunctions)(GameObject.Find("GameFunctions").GetComponent(typeof(GameFunctions)))).iTunesID;
			JsonArray promos = (JsonArray)config["promos"];
			IEnumerator promoEnumerator = UnityRuntimeServices.GetEnumerator(promos);
			while (promoEnumerator.MoveNext())
			{
				JsonObject promo;
				if (promoEnumerator.Current is JsonObject)
				{
					promo = (JsonObject)promoEnumerator.Current;
				}
				else { promo = (JsonObject)RuntimeServices.Coerce(promoEnumerator.Current, typeof(JsonObject)); }
				JsonArray ids = (JsonArray)promo["ids"];
				UnityRuntimeServices.Update(promoEnumerator, promo);
				IEnumerator idEnumerator = UnityRuntimeServices.GetEnumerator(ids);
				while (idEnumerator.MoveNext())
				{
					string id;
					if (idEnumerator.Current is string)
					{
						id = (string)idEnumerator.Current;
					}
					else { id = (string)RuntimeServices.Coerce(idEnumerator.Current, typeof(string)); }
					// Fields are overwritten only when the campaign name differs from the stored
					// one. Re-reading the same campaign therefore keeps the decremented show
					// count. A later matching promo with another name replaces an earlier one.
					if (id == iTunesId && (string)promo["campaign"] != gamenewscampaignName)
					{
						gamenewscampaignName = (string)promo["campaign"];
						UnityRuntimeServices.Update(promoEnumerator, promo);
						PlayerPrefs.SetString("gamenewscampaignName", gamenewscampaignName);
						yesButton = (string)config["yes"];
						PlayerPrefs.SetString("gamenewsY", yesButton);
						noButton = (string)config["no"];
						PlayerPrefs.SetString("gamenewsN", noButton);
						gamenewsTitle = (string)promo["title"];
						UnityRuntimeServices.Update(promoEnumerator, promo);
						PlayerPrefs.SetString("gamenewsTitle", gamenewsTitle);
						gamenewsDescription = (string)promo["description"];
						UnityRuntimeServices.Update(promoEnumerator, promo);
						PlayerPrefs.SetString("gamenewsDescription", gamenewsDescription);
						gamenewsShowCount = (int)promo["show"];
						UnityRuntimeServices.Update(promoEnumerator, promo);
						PlayerPrefs.SetInt("gamenewsshow", gamenewsShowCount);
						// The store link for the yes button is read from the promo's "android"
						// key.
						newgameurl = (string)promo["android"];
						UnityRuntimeServices.Update(promoEnumerator, promo);
						PlayerPrefs.SetString("newgameurl", newgameurl);
						// The stored image size is cleared so that getTexture cannot reuse the
						// previous campaign's cached file.
						PlayerPrefs.DeleteKey("gamenewstexsize");
						PlayerPrefs.Save();
					}
				}
			}
			// The status becomes "ready" even when no promo matches, which lets checkShowNewGame
			// continue with the cached count.
			loadContentStatus = "ready";
		}
	}
	
	/// <summary>
	/// newgameurl is static so that GameNewsGUI can open it without a reference to this component.
	/// </summary>
	[System.NonSerialized]
	public static string newgameurl = string.Empty;
	
	public virtual IEnumerator getTexture()
	{
		bool textureLoaded = false;
		FileStream fs = null;
		// The cached file is reused only when its byte length equals the size saved after the last
		// download. A missing or mismatched file falls through to a fresh download.
		if (File.Exists(pathToImage) && PlayerPrefs.HasKey("gamenewstexsize"))
		{
			fs = new FileStream(pathToImage, FileMode.Open, FileAccess.Read);
			if (fs.Length == PlayerPrefs.GetInt("gamenewstexsize"))
			{
				byte[] bytes = new byte[fs.Length];
				fs.Read(bytes, 0, (int)fs.Length);
				fs.Close();
				myTexture.LoadImage(bytes);
				loadContentStatus = "ready";
				textureLoaded = true;
			}
			else
			{
				fs.Close();
			}
		}
		if (!(textureLoaded))
		{
			string url = serverUrl + gamenewscampaignName + ".jpg";
			WWW www = new WWW(url);
			float wwwAdStartTime = Time.realtimeSinceStartup;
			float wwwAdTimeoutSec = 300f;
			// A 300-second timeout leaves the loop unfinished and without an error; it fails like
			// an error, so no partial image is kept.
			while (!(www.isDone))
			{
				if (string.IsNullOrEmpty(www.error) && Time.realtimeSinceStartup - wwwAdStartTime <= wwwAdTimeoutSec)
				{
					yield return new WaitForSeconds(0.2f);
				}
				else
				{
					break;
				}
			}
			if (!(string.IsNullOrEmpty(www.error)) || !(www.isDone))
			{
				Debug.Log("GameNews Texture www error: " + www.error);
				loadContentStatus = "failed";
			}
			else
			{
				// On success the texture is re-encoded as PNG, saved at pathToImage, and its byte
				// length is stored. The next launch can then match it against the file.
				myTexture = www.texture;
				loadContentStatus = "ready";
				byte[] wbytes = www.texture.EncodeToPNG();
				fs = new FileStream(pathToImage, FileMode.Create);
				fs.Write(wbytes, 0, wbytes.Length);
				fs.Close();
				PlayerPrefs.SetInt("gamenewstexsize", wbytes.Length);
				PlayerPrefs.Save();
			}
		}
	}
	
	public virtual void Main()
	{
	}
	
	private int bootups;
	
	/// <summary>
	/// This field holds the remaining number of popup displays for the current campaign and is
	/// mirrored in the "gamenewsshow" key.
	/// </summary>
	private int gamenewsShowCount;
	
	private string gamenewscampaignName;
	
	private string pathToImage;
	
	private string serverUrl;
	
	public AudioSource smashAudio;
	
	public GameObject holyEffectPrefab;
	
	public bool useExternTrigger;
	
	public bool TESTMode;
	
	private string yesButton;
	
	private string noButton;
	
	private string gamenewsTitle;
	
	private string gamenewsDescription;
	
	private Texture2D myTexture;

    private string loadContentStatus;
	
	private GameObject NGUICamera;
	
	private bool sameCampaign;
}
