/*
 * Chooses and animates the offers shown on the game-over screen. doActions parses a "score:best"
 * string and restores the gift timer goals. It then picks up to three rows: a video, rate or
 * great-score row, a gift or countdown row, and a prize or coins-left row, calling chooseAction
 * for a random offer when no fixed case applies. showActions reads the shared showItemRow flags
 * and the chosen action, toggles the rows and slides them in. Gift goals are kept on both an
 * online and a device clock through SIS.DBManager, while play counts and the rate flag live in
 * PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Prime31;
using UnityEngine.Advertisements;
using UnityScript.Lang;

[System.Serializable]
public class GaveOverActions : MonoBehaviour
{
	public GameObject gameOverPanel;
	public GameObject piggyBankPanel;
	
	/// <summary>
	/// Index 0 holds the video, rate and great-score rows, 1 the gift and timer rows, 2 the
	/// win-prize and coins-left rows; code indexes 0 to 2 directly, so it needs at least three
	/// entries.
	/// </summary>
	public GameObject[] actionList;
	public GameObject videoRow;
	public GameObject rateRow;
	public GameObject greatScoreRow;
	public GameObject winPrizeRow;
	public GameObject coinsLeftRow;
	
	public GameObject videoGO;
	public GameObject coinHandler;
	public GameObject timerRow;
	public GameObject giftRow;
	
	public GameObject panelMessage;
	public GameObject timeAndDate;
	
	public UILabel timerLabel;
	public UILabel coinsLeftLabel;
	
	/// <summary>
	/// Coin count seen by the last chooseAction call made with 100 or more coins; it is only
	/// updated in that case, so the first call at 100 or more always offers the prize.
	/// </summary>
	private int prevCoins = 0;
	/// <summary>
	/// Reward of the last video or gift, read later by afterVideoOrGift for its message.
	/// </summary>
	private int coinReward = 0;
	
	/// <summary>
	/// gamesPlayed counts games in this component's lifetime, while gamesPlayedTotal mirrors the
	/// TotalPlays pref and is loaded lazily while it is zero.
	/// </summary>
	private int gamesPlayed = 0;
	private int gamesPlayedTotal = 0;
	
	/// <summary>
	/// Visibility flags for the three rows, by the same index as actionList; doActions and
	/// chooseAction replace the array, and clearRows needs it allocated.
	/// </summary>
	private bool[] showItemRow;
	
	/// <summary>
	/// Last action passed to showActions, used to avoid offering the same one twice in a row.
	/// </summary>
	private string prevAction = string.Empty;
	
	/// <summary>
	/// Gift-ready times in seconds since the start date, on the online and the device clock; zero
	/// means not yet set or loaded.
	/// </summary>
	public int nextTimerGoal = 0;
	public int nextTimerGoalDevice = 0;
	
	/// <summary>
	/// Game version for which rate was last pressed; the 81 to 90 rate band needs it below
	/// gameVersion.
	/// </summary>
	private int rbpressed = 0;
	private int gameVersion = 1;
	
	// Use this for initialization
	public virtual void Start () 
	{
		if(PlayerPrefs.HasKey("rbpressed"))
			rbpressed = PlayerPrefs.GetInt("rbpressed");
	}
	
	public virtual void  doActions (string scoreInfo)
	{
		// Zero doubles as not loaded, so the pref is read again on each call until the total
		// becomes nonzero.
		if(gamesPlayedTotal == 0)
			getTotalPlays();
		
		string action = string.Empty;
		// A fresh array must exist before clearRows writes into it.
		showItemRow = new bool[3];
		clearRows();
		// Restores the gift goals before getSecsToNextGift reads them below.
		checkTimerGoal();
		
		// Expects "score:best"; with no colon, a leading colon or nothing after it, no great score
		// is possible. For "120:140" the percentage is 85, which qualifies once more than six
		// total games are recorded.
		int separatorIndex = scoreInfo.IndexOf(":");
		if(separatorIndex > 0 && scoreInfo.Length > (separatorIndex+1))
		{			
			int score = UnityBuiltins.parseInt(scoreInfo.Substring(0, separatorIndex));
			int bestScore = UnityBuiltins.parseInt(scoreInfo.Substring(separatorIndex+1));
			
			// Integer division happens before the float conversion, so 85*100/100 gives 85 but
			// 1*100/3 gives 33, not 33.33. A best score of zero counts as 0 percent.
			float percentage = bestScore == 0 ? 0 : (score*100)/bestScore;
			if(gamesPlayedTotal > 6 && score > 100 && (percentage > 80))			
				action = "greatscore";			
		}
		
		// Cases in priority order: a ready gift, a great score, the first game of this session
		// (countdown, plus coins-left after any earlier total plays), then a random offer.
		if(getSecsToNextGift() <= 0)
		{
			showItemRow[1] = true;
			StartCoroutine(showActions(string.Empty));
		}
		else if(action == "greatscore")
		{
			showItemRow[0] = true;
			StartCoroutine(showActions(action));
		}
		else if(gamesPlayed == 0)
		{
			setTimerRow();
			if(gamesPlayedTotal > 0)
				showItemRow[2] = true;
			
			StartCoroutine(showActions(string.Empty));

		}
		else
		{			
			if(action != "greatscore")
			{
				action = chooseAction();
				
				if(action != "winprize" && action != "freegift")
				{
					// Re-rolls until the action differs from the last one. Drawing "winprize" or
					// "freegift" clears prevAction, so the loop ends on the next draw. On Apple TV
					// before the fifth game the timer is the only draw, so it may repeat.
					while(action == prevAction && !(AppleTV.appleTV && gamesPlayed < 5))
					{
						action = chooseAction();
						if(action == "winprize" || action == "freegift")
							prevAction = string.Empty;
					}	
				}	
			}
			
			StartCoroutine(showActions(action));
		}			
		
		// A great-score game is not added to either play count.
		if(action != "greatscore")
			addPlays();
	}
	
	/// <summary>
	/// Returns the action name and sets showItemRow to match. A coin prize and a ready gift take
	/// precedence over the random roll, and the gift is checked last so it overrides the prize;
	/// either one shows the timer and coin rows.
	/// </summary>
	public virtual string chooseAction ()
	{		
		showItemRow = new bool[3];		
		string action = string.Empty;
		int r;
						
		int coins = CoinHandler.coins;
		if(coins >= 100)
		{
			// The first call at or above 100 coins always offers the prize; after that,
			// Range(0,10) > 6 offers it 3 times in 10.
			if(prevCoins < 100)
				action = "winprize";
			else if(Random.Range(0,10) > 6)
				action = "winprize";
			
			prevCoins = coins;
		}
		
		if(getSecsToNextGift() <= 0)
		{
			// A ready gift is always offered unless the previous action was the gift, and then 4
			// times in 10.
			if(prevAction != "freegift")
				action = "freegift";
			else if(Random.Range(0,10) > 5)
				action = "freegift";
		}
		
		if(action == "winprize" || action == "freegift")
		{
			setTimerRow();
			showItemRow[2] = true;			
		}
		else
		{
			r = 0;
			// Apple TV shows the countdown while gamesPlayed is below 5; after that it shows the
			// countdown 80 percent of the time and the piggy bank 20 percent.
			if(AppleTV.appleTV)
			{
				r = Random.Range(0,100);
				if(r < 80 || gamesPlayed < 5)
				{
					setTimerRow();
					action = "timer";
				}
				else				
					action = "piggybank";
			}
			else
			{				
				// r runs 0 to 99: 0-30 video, 31-60 screenshot, 61-90 countdown or rate, 91-93
				// rate or video, 94-97 piggy bank, 98-99 nothing. "novideo" marks that no video is
				// cached and stays the result if no later band replaces it.
				r = Random.Range(0,100);
				
				if(!videoGO.GetComponent<VideoRewardsController>().isAnyVideoCachedNow())
					action = "novideo";
				
				// With no cached video, r is redrawn into 30 to 89 so the bands below choose
				// instead; a redraw of exactly 30 matches no band and leaves "novideo".
				if(r <= 30)
				{
					if(action != "novideo")
					{
						showItemRow[0] = true;
						action = "video";
					}
					else
						r = 30 + Random.Range(0,60);
				}
				if(r > 30 && r <= 60)
				{					
					action = "screenshot";
				}
				if(r > 60 && r <= 90)
				{
					// Rate needs more than five session games, at least 15 total plays and no
					// rating for this gameVersion; for example, r = 85 with gamesPlayed 6 and 20
					// total plays.
					if(r > 80 && r <= 90 && gamesPlayed > 5 && gamesPlayedTotal >= 15 && rbpressed < gameVersion)
					{	
						showItemRow[0] = true;
						action = "rate";
					}
					else
					{
						setTimerRow();
						action = "timer";
					}
				}
				if(r > 90 && r <= 93)
				{
					showItemRow[0] = true;
					if(gamesPlayed > 5)
						action = "rate";
					else if(action != "novideo")
						action = "video";
					else
					{
						// Neither rate nor video fits, so the row flag set above is undone.
						action = string.Empty;
						showItemRow[0] = false;
					}
				}
				if(r > 93 && r <= 97)
				{
					if(gamesPlayed > 5)
						action = "piggybank";
				}
			}
			Debug.Log("action=" + action + " , r=" + r);
		}
				
		return action;
	}
	
	/// <summary>
	/// Applies showItemRow and the action to the rows, then slides each shown row from y -400 to
	/// 140 - 90*i (140, 50, -40) over 0.4 s, starting one every 0.2 s. prevAction records every
	/// shown action, empty ones included.
	/// </summary>
	public virtual IEnumerator showActions (string action)
	{
		int i = 0;
		
		prevAction = action;
		
		if(showItemRow[0])
		{			
			actionList[0].SetActive(true);
			
			if(action == "video")
			{
				videoRow.SetActive(true);
				rateRow.SetActive(false);
				greatScoreRow.SetActive(false);
			}
			else if(action == "greatscore")
			{
				videoRow.SetActive(false);
				rateRow.SetActive(false);
				greatScoreRow.SetActive(true);
				GameObject.Find("EffectController").SendMessage("playEffect", 2);
			}
			else
			{
				videoRow.SetActive(false);
				rateRow.SetActive(true);			
				greatScoreRow.SetActive(false);
			}
		}
		else
		{			
			actionList[0].SetActive(false);
		}
		
		if(showItemRow[1])
		{
			actionList[1].SetActive(true);
			
			// The clock is checked again so a gift that became ready shows the gift row instead of
			// the countdown.
			if(getSecsToNextGift() <= 0 )
			{
				giftRow.SetActive(true);
				timerRow.SetActive(false);
			}
			else
			{
				timerRow.SetActive(true);
				giftRow.SetActive(false);
				
				timerLabel.text = "Next gift in " + getTimerText();
			}
		}		
		else
		{						
			actionList[1].SetActive(false);
		}
		
		if(showItemRow[2])
		{			
			actionList[2].SetActive(true);
			
			if(CoinHandler.coins >= 100)
			{
				winPrizeRow.SetActive(true);
				coinsLeftRow.SetActive(false);
			}
			else
			{		
				// For example, 65 coins shows "Next spin: 35".
				int coinsLeft = 100 - CoinHandler.coins;
				
				winPrizeRow.SetActive(false);
				coinsLeftRow.SetActive(true);
				
				coinsLeftLabel.text = "Next spin: " + coinsLeft;
			}
		}
		else		
		{			
			actionList[2].SetActive(false);
		}
		
		if(action != string.Empty)
		{
			if(action == "screenshot")
			{		
				gameOverPanel.SendMessage("showScreenshot");
			}
			
			// The piggy bank panel opens only while the stored piggyBank value is 0.
			if(action == "piggybank" && SIS.DBManager.GetPlayerData("piggyBank").AsInt == 0)
			{	
				piggyBankPanel.SetActive(true);
			}			
		}		
		
		if(showItemRow[0] || showItemRow[1] || showItemRow[2])
		{		
			for(i = 0; i < 3; i += 1)
			{
				if(showItemRow[i])
				{
					int hideY = -400;
					
					Vector3 pos = actionList[i].transform.localPosition;
					pos.y = hideY;
					
					actionList[i].transform.localPosition = pos;
					
					Hashtable args = new Hashtable();
					args.Add("y", 140 - (90 * i));
					args.Add("time", 0.4f);
					args.Add("islocal", true);
					args.Add("easetype", "easeOutQuad");
					iTween.MoveTo(actionList[i], args);				
					
					yield return new WaitForSeconds(0.2f);
				}
			}
		}
	}
	
	/// <summary>
	/// Called with coinReward already set; the prize row is offered only when showWinPrize is set
	/// and prevCoins from the last chooseAction was under 100.
	/// </summary>
	public virtual void afterVideoOrGift (bool showWinPrize)
	{
		string msg = "You got " + coinReward + " Coins!";
		panelMessage.SendMessage("showInfoMessage", msg);
		
		if(showWinPrize && prevCoins < 100)
		{			
			clearRows();
			setTimerRow();
			showItemRow[2] = true;
			
			StartCoroutine(showActions("winprize"));
		}
		else
		{
			clearRows();
		}
	}
	
	/// <summary>
	/// Needs showItemRow allocated, which doActions or chooseAction does.
	/// </summary>
	public virtual void  clearRows ()
	{
		for(int i = 0; i < 3; i += 1)
		{
			actionList[i].SetActive(false);			
			showItemRow[i] = false;
		}
	}
	
	public virtual void setTimerRow ()
	{
		showItemRow[1] = true;
	}
	
	/// <summary>
	/// Records the offset from online time to device time once, the first time online time is
	/// known, and then rebuilds the online goal from the device goal plus the offset. It also
	/// restores the goals saved earlier, and rebuilds the online goal the same way when none was
	/// saved.
	/// </summary>
	public virtual void  checkTimerGoal ()
	{
		int diffTime = SIS.DBManager.GetPlayerData("diffOnlineLocalTime").AsInt;
		// Online time is known when secsFromStartDate is positive. An offset of 200 with a device
		// goal of 5400 gives an online goal of 5600.
		if(timeAndDate.GetComponent<TimeAndDate>().secsFromStartDate > 0 && diffTime == 0)
		{
			diffTime = timeAndDate.GetComponent<TimeAndDate>().secsFromStartDate - timeAndDate.GetComponent<TimeAndDate>().deviceSecsFromStartDate;
			
			SIS.DBManager.SetPlayerData("diffOnlineLocalTime", new SimpleJSON.JSONData(diffTime));
			// A goal set before the offset was known follows the device clock alone.
			nextTimerGoal = diffTime + SIS.DBManager.GetPlayerData("nextTimerGoalDevice").AsInt;
		}	
		
		if(nextTimerGoalDevice == 0)
		{
			nextTimerGoalDevice = SIS.DBManager.GetPlayerData("nextTimerGoalDevice").AsInt;
		}
		
		if(nextTimerGoal == 0)
		{
			nextTimerGoal = SIS.DBManager.GetPlayerData("nextTimerGoal").AsInt;
			if(nextTimerGoal == 0)
			{
				diffTime = SIS.DBManager.GetPlayerData("diffOnlineLocalTime").AsInt;
				if(diffTime != 0)
					nextTimerGoal = diffTime + nextTimerGoalDevice;
			}
		}
	}
	
	/// <summary>
	/// Starts the next countdown from now. The device goal is device time plus the elapsed timer.
	/// The online goal is online time plus the timer, or, with no online time, the device goal plus
	/// the stored offset; with neither, it keeps its old value. Both goals then gain an interval
	/// that grows with gifts given.
	/// </summary>
	public virtual void setNextGiftTimer ()
	{
		int diffTime = 0;
		nextTimerGoalDevice = timeAndDate.GetComponent<TimeAndDate>().deviceSecsFromStartDate + Mathf.FloorToInt(timeAndDate.GetComponent<TimeAndDate>().timer);
		
		if(timeAndDate.GetComponent<TimeAndDate>().secsFromStartDate == 0)
		{
			diffTime = SIS.DBManager.GetPlayerData("diffOnlineLocalTime").AsInt;
			if(diffTime != 0)
				nextTimerGoal = diffTime + nextTimerGoalDevice;
		}
		else
		{			
			nextTimerGoal = timeAndDate.GetComponent<TimeAndDate>().secsFromStartDate + Mathf.FloorToInt(timeAndDate.GetComponent<TimeAndDate>().timer);
		}		
		
		int giftsGiven = SIS.DBManager.GetPlayerData("giftsGiven").AsInt;
		int timerSeconds = 0;
		// Intervals are 3 min, 6 min, 30 min, 1 h, 3 h, then 6 h from the sixth gift on. For
		// giftsGiven 2, 1800 s is added and the stored count becomes 3, which is when
		// notifications are offered if not already on.
		if(giftsGiven == 0)
			timerSeconds = 180;
		else if(giftsGiven == 1)
			timerSeconds = 360;
		else if(giftsGiven == 2)
			timerSeconds = 1800;
		else if(giftsGiven == 3)
			timerSeconds = 3600;
		else if(giftsGiven == 4)
			timerSeconds = 10800;
		else
			timerSeconds = 21600;
		
		nextTimerGoal += timerSeconds;
		nextTimerGoalDevice += timerSeconds;
		
		giftsGiven++;
		SIS.DBManager.SetPlayerData("giftsGiven", new SimpleJSON.JSONData(giftsGiven));		
		SIS.DBManager.SetPlayerData("nextTimerGoal", new SimpleJSON.JSONData(nextTimerGoal));
		SIS.DBManager.SetPlayerData("nextTimerGoalDevice", new SimpleJSON.JSONData(nextTimerGoalDevice));
		SIS.DBManager.Save();
		
		// Schedules a notification for the same interval when notifications are on.
		if(PlayerPrefs.HasKey("notifications") && PlayerPrefs.GetInt("notifications") == 1)
			GameObject.Find("Notifications").SendMessage("timeInSeconds", timerSeconds);
		
		bool askForNotifications = true;
		if(giftsGiven == 3)
		{	
			if(PlayerPrefs.HasKey("notifications") && PlayerPrefs.GetInt("notifications") == 1)
				askForNotifications = false;
			
			if(askForNotifications)
				GameObject.Find("Panel-AskNotifications").SendMessage("askNotifications");
		}
	}
	
	/// <summary>
	/// Formats the wait as h:mm rounded up to the whole minute by adding 59 seconds. For 3661 s, s
	/// becomes 3720, giving 1 hour, then 120 s gives 2 minutes, so "1:02". Any wait of 1 to 60 s,
	/// and a ready gift, both show "0:01".
	/// </summary>
	public virtual string getTimerText ()
	{
		string str = null;
		int secs = getSecsToNextGift();
		
		if(secs <= 0)
		{
			str = "0:01";
		}
		else
		{
			int h = 0;
			int m = 0;
			
			int s;
			for(s = secs + 59; s >= 3600; s -= 3600)
				h++;
			
			str = h + ":";
			
			for(; s >= 60; s -= 60)
				m++;
			
			if(m < 10)
				str = str + "0";
			
			str = str + "" + m;
		}
		return str;
	}
	
	/// <summary>
	/// Uses the online clock plus the elapsed timer, or the device pair when online time is not ok;
	/// zero or below means ready. With a goal of 10000, online time 9500 and timer 120.7, it
	/// returns 380.
	/// </summary>
	public virtual int getSecsToNextGift ()
	{
		int currentTime = timeAndDate.GetComponent<TimeAndDate>().secsFromStartDate + Mathf.FloorToInt(timeAndDate.GetComponent<TimeAndDate>().timer);
		int secs = nextTimerGoal - currentTime;					
		
		if(!timeAndDate.GetComponent<TimeAndDate>().onlineTimeOk)
		{						
			currentTime = timeAndDate.GetComponent<TimeAndDate>().deviceSecsFromStartDate + Mathf.FloorToInt(timeAndDate.GetComponent<TimeAndDate>().timer);
			secs = nextTimerGoalDevice - currentTime;			
		}
		
		return secs;
	}
	
	public virtual void getTotalPlays ()
	{		
		if(PlayerPrefs.HasKey("TotalPlays"))
			gamesPlayedTotal = PlayerPrefs.GetInt("TotalPlays");
	}
	
	/// <summary>
	/// The total is saved to TotalPlays right away.
	/// </summary>
	public virtual void addPlays ()
	{
		gamesPlayed++;
		
		gamesPlayedTotal++;
		PlayerPrefs.SetInt("TotalPlays", gamesPlayedTotal);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Sets the reward shown later by afterVideoOrGift before asking videoGO to play.
	/// </summary>
	public virtual void buttonVideo ()
	{
		coinReward = 20;
		
		videoGO.SendMessage("showVideoReward");
	}
	
	/// <summary>
	/// setNextGiftTimer increments giftsGiven first, so the value read next counts this gift. The
	/// first four gifts give 80 to 102 coins and later ones 60 to 79, as Range excludes its
	/// maximum. Flags are set after clearRows so the countdown and coin rows show.
	/// </summary>
	public virtual void buttonGift ()
	{
		clearRows();
		setNextGiftTimer();
		
		int giftsGiven = SIS.DBManager.GetPlayerData("giftsGiven").AsInt;		
		if(giftsGiven <= 4)
			coinReward = Random.Range(80, 103);
		else
			coinReward = Random.Range(60, 80);
		
		coinHandler.SendMessage("giveGift", coinReward);
		
		showItemRow[1] = true;		
		showItemRow[2] = true;
		
		StartCoroutine(showActions(string.Empty));
	}
	
	/// <summary>
	/// Saving gameVersion stops the 81 to 90 band from offering rate again for this version.
	/// </summary>
	public virtual void buttonRate ()
	{
		GameObject go = GameObject.Find("GameFunctions");
		if(go != null)
			go.SendMessage("rateButtonPressed");
		
		PlayerPrefs.SetInt("rbpressed", gameVersion);
		rbpressed = gameVersion;
	}
	
	public virtual void buttonWinPrize ()
	{
		GameObject.Find("CarouselControl").SendMessage("showCarousel");
	}
	
	public virtual void Main ()
	{
	}
}
