/*
 * Drives runs to the game-over screen and checks what it shows and saves: distance and best
 * scores, the screenshot preview and share, the tutorial finish, the gift clock and its pay, the
 * choice of action rows, video rewards, the piggy bank multiplier, secret character unlocks, the
 * first-run frame-rate check and the rate button. Most tests start the game, seed player data
 * through Data or Boot, then call DieOn, which builds a world from named segments and waits for
 * the game-over panel. After that they read labels, PlayerPrefs and saved player data. Boot saves
 * during one start and then starts again on the same data folder, so the values are read at
 * startup rather than set afterwards. Tests that need online time run inside a ReplacementServer
 * and wait with UntilAnswered.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using SimpleJSON;
using SIS;
using UnityEngine;
using Xunit;

public class GameOverTests
{
	/// <summary>
	/// Label of the info message panel, which shows the gift, video and tutorial texts.
	/// </summary>
	private const string Message = "Panel-Message/Message/Label";

	[Fact]
	public void GameOverShowsDistanceAndWorldBestThenPreviewsAndSharesTheShot()
	{
		Game.Start();
		// A world best of 10 is beaten by any run longer than 10, while the overall best of 500 is
		// not, so only the world key should change.
		Data("highscores", 500, "world1_highscores", 10);
		DieOn("Spikes");
		int distance = (int)WorldMovement.MovedDistance;
		Assert.True(distance > 10);
		Assert.Equal(distance.ToString(), Game.Label("Panel-GameOver/Label-Distance"));
		Assert.Equal("TOP " + distance, Game.Label("Panel-GameOver/Label-TopDistance"));
		Assert.Equal(500, Saved("highscores"));
		Assert.Equal(distance, Saved("world1_highscores"));

		ScreenshotManager shots = Game.Get<ScreenshotManager>("GuiController");
		Game.Send("Panel-GameOver", "showScreenshot");
		Game.Run("wait 0.6");
		Assert.True(Game.Active("Screenshot Panel"));
		Assert.NotNull(shots.Screenshot);
		Assert.Same(shots.Screenshot, Game.Get<UITexture>("Screenshot Panel/Texture").mainTexture);
		// Three more seconds later the preview is expected to have closed by itself, with the
		// share button back at full scale.
		Game.Run("wait 3");
		Assert.False(Game.Active("Screenshot Panel"));
		Assert.Equal(Vector3.one, Scene.Find("Buttons/Button-Share").transform.localScale);

		Game.Run("press Panel-GameOver share", "wait 0.5");
		Assert.True(Game.Active("Screenshot Panel/Click Area"));
		Assert.Equal(Path.Combine(Application.persistentDataPath, "Screenshot.png"), shots.ImagePath);
		Assert.True(File.Exists(shots.ImagePath));
		// The share text quotes the overall best of 500, not the distance of this run.
		Assert.True(Game.Logged("Share: text \"Beat my best score: 500 in #wonderlands.\", subject \"New Game: Voxel Runner\", file " + shots.ImagePath));
		Game.NoErrors();
	}

	[Fact]
	public void TutorialRunPast120FinishesTheTutorialAndRestartsInWorld1()
	{
		Game.Start(tutorialDone: false);
		Assert.Equal(100, SingletonBehavior<WorldSpawner>.Instance.Template.WorldIndex);
		// Six coin segments before the spikes make the run long enough to pass 120.
		DieOn("Coins", "Coins", "Coins", "Coins", "Coins", "Coins", "Spikes");
		Assert.True(WorldMovement.MovedDistance > 120);
		Assert.Equal(99, PlayerPrefs.GetInt("tutID"));
		Assert.StartsWith("CONGRATULATIONS\nYou finished the tutorial.", Game.Label(Message));
		Assert.False(Game.Active("Panel-GameOver/Tutorial"));
		Assert.False(Game.Active("Actions"));

		// Closing the message moves the game from tutorial world 100 to world 1 and back to the
		// main menu.
		Game.Run("press Panel-Message hideInfoMessage", "wait 1");
		Assert.Equal(1, SingletonBehavior<WorldSpawner>.Instance.Template.WorldIndex);
		Assert.True(Game.Active("MainMenuGui"));
		Assert.True(Game.Active("MainMenu/Button-Characters"));
		Game.NoErrors();
	}

	[Theory]
	[InlineData(120, false)]
	public void TutorialFinishesOnlyPast120(int distance, bool finished)
	{
		Game.Start(tutorialDone: false);
		DieOn("Spikes");
		Assert.True(Game.Active("Panel-GameOver/Tutorial"));
		// Resends the game over with an exact distance, so the threshold is tested at 120 itself.
		// A finished case would expect tutID 99, the message panel and no tutorial panel.
		Game.Send("Panel-GameOver", "showGameOverScreen", distance);
		Game.Run("wait 1");
		Assert.Equal(finished ? 99 : 0, PlayerPrefs.GetInt("tutID"));
		Assert.Equal(!finished, Game.Active("Panel-GameOver/Tutorial"));
		Assert.Equal(finished, Game.Active("Panel-Message/Message"));
	}

	[Theory]
	[InlineData(1, 25, 30, 26, 30)]
	public void HighscoresAreSavedOnlyWhenBeaten(int world, int best, int worldBest, int savedBest, int savedWorldBest)
	{
		string key = "world" + world + "_highscores";
		// Example row: world 1 with an overall best of 25 and a world best of 30. A run of 26
		// beats 25 but not 30, so highscores becomes 26 and the world key stays 30.
		Boot("worldSelected", world, "worldsUnlocked", world, "highscores", best, key, worldBest);
		Assert.Equal(world, SingletonBehavior<WorldSpawner>.Instance.Template.WorldIndex);
		DieOn("Spikes");
		// A lone spikes segment is expected to end the run at distance 26, and the case numbers
		// rely on that.
		Assert.Equal(26, (int)WorldMovement.MovedDistance);
		Assert.Equal(savedBest, Saved("highscores"));
		Assert.Equal(savedWorldBest, Saved(key));
		Assert.Equal("TOP " + savedWorldBest, Game.Label("Label-TopDistance"));
	}

	[Fact]
	public void GiftPaysCoinsAndSetsTheNextGiftThreeMinutesAheadOnBothClocks()
	{
		using (new ReplacementServer())
		{
			Game.Start();
			TimeAndDate clock = Game.Get<TimeAndDate>("TimeAndDate");
			// Online time must have arrived, so the gift sets both the online goal and the device
			// goal.
			Game.UntilAnswered(() => clock.onlineTimeOk);
			DieOn("Spikes");
			Assert.True(Game.Active("Gift Row"));
			Assert.False(Game.Active("Timer Row"));
			int coins = CoinHandler.coins;

			PressGift();
			// Delay of each goal past the current second: goal minus start-date seconds minus the
			// whole seconds of timer. PressGift keeps timer away from a whole-second edge, so this
			// truncation matches the one the game used.
			int onlineDelay = Saved("nextTimerGoal") - clock.secsFromStartDate - (int)clock.timer;
			int deviceDelay = Saved("nextTimerGoalDevice") - clock.deviceSecsFromStartDate - (int)clock.timer;
			Game.Run("wait 1");
			int paid = CoinHandler.coins - coins;
			// The first gift pays between 80 and 102, the same band the theory below gives for the
			// first three gifts.
			Assert.InRange(paid, 80, 102);
			Assert.Equal("You got " + paid + " Coins!", Game.Label(Message));
			Assert.Equal(1, Saved("giftsGiven"));
			// 180 seconds is shown as hours:minutes, 0:03.
			Assert.Equal("Next gift in 0:03", Game.Label("Label-Timer"));
			Assert.True(Game.Active("Timer Row"));
			Assert.False(Game.Active("Gift Row"));
			// The prize row is offered once coins reach 100. Below that, the coins-left label
			// shows the gap, e.g. 93 coins shows "Next spin: 7".
			Assert.Equal(CoinHandler.coins >= 100, Game.Active("Win Prize Row"));
			if (CoinHandler.coins < 100)
			{
				Assert.Equal("Next spin: " + (100 - CoinHandler.coins), Game.Label("Label-CoinsLeft"));
			}
			Game.NoErrors();
			Assert.Equal(180, onlineDelay);
			Assert.Equal(180, deviceDelay);
		}
	}

	[Fact]
	public void GiftClaimedOfflineIsNotDueAgainWhenOnlineTimeComes()
	{
		// The first start has no server, so the gift is claimed against the device clock only.
		string path = Game.Start();
		DieOn("Spikes");
		PressGift();
		using (new ReplacementServer())
		{
			Game.Start(dataPath: path);
			TimeAndDate clock = Game.Get<TimeAndDate>("TimeAndDate");
			Game.UntilAnswered(() => clock.onlineTimeOk);
			DieOn("Spikes");
			Assert.False(Game.Active("Gift Row"));
			// The device goal saved offline must still hold once online time arrives, leaving 1 to
			// 180 seconds.
			Assert.InRange(Game.Get<GaveOverActions>("Actions").getSecsToNextGift(), 1, 180);
		}
	}

	// A focus without a pause before it, such as the return from the notification shade, adds nothing.
	[Fact]
	public void AnAbsenceCountsOnceOnTheGiftClock()
	{
		Game.Start();
		TimeAndDate clock = Game.Get<TimeAndDate>("TimeAndDate");
		// timer is the clock's running seconds. A pause then focus adds the real time away: a 0.5
		// s sleep gives 0.5 to 1.5.
		float paused = clock.timer;
		Game.Run("pause");
		Thread.Sleep(500);
		Game.Run("focus");
		float resumed = clock.timer;
		Assert.InRange(resumed - paused, 0.5f, 1.5f);
		Thread.Sleep(500);
		Game.Run("focus");
		// Although another 0.5 s passed, timer may move at most 0.1 s.
		Assert.InRange(clock.timer - resumed, 0f, 0.1f);
	}

	[Theory]
	[InlineData(1, 360, 80, 102)]
	[InlineData(2, 1800, 80, 102)]
	[InlineData(3, 3600, 80, 102)]
	[InlineData(4, 10800, 60, 79)]
	[InlineData(5, 21600, 60, 79)]
	public void GiftDelayGrowsWithEachGift(int given, int delay, int minPay, int maxPay)
	{
		Game.Start();
		// giftsGiven is the count already given, and the next delay follows from it: 1 gives 360
		// s, 5 gives 21600 s. From 4 given, the pay band drops to 60 to 79.
		Data("giftsGiven", given);
		DieOn("Spikes");
		int coins = CoinHandler.coins;
		PressGift();
		Assert.InRange(CoinHandler.coins - coins, minPay, maxPay);
		Assert.Equal(given + 1, Saved("giftsGiven"));
		Assert.Equal(delay, Game.Get<GaveOverActions>("Actions").getSecsToNextGift());
	}

	[Theory]
	[InlineData(0, "0:01")]
	[InlineData(61, "0:02")]
	[InlineData(541, "0:10")]
	[InlineData(3541, "1:00")]
	public void TimerTextIsHoursAndMinutesRoundedUp(int secondsLeft, string text)
	{
		Game.Start();
		GaveOverActions actions = Game.Get<GaveOverActions>("Actions");
		// With the goal at zero, getSecsToNextGift gives the seconds from now to zero, so
		// subtracting it puts the goal secondsLeft ahead. Example: 61 seconds is one minute and
		// one second, shown rounded up as 0:02; 0 still shows 0:01.
		actions.nextTimerGoalDevice = 0;
		actions.nextTimerGoalDevice = secondsLeft - actions.getSecsToNextGift();
		Assert.Equal(text, actions.getTimerText());
	}

	// All at the first game over of the session: a run of about 106 against a best of 120 is a great score after 7 plays.
	[Theory]
	[InlineData(true, 7, "Gift Row")]
	[InlineData(false, 7, "Great Score Row")]
	[InlineData(false, 6, "Timer Row,Coins Left Row")]
	[InlineData(false, 0, "Timer Row")]
	public void DueGiftBeatsGreatScoreWhichBeatsTheFirstGame(bool giftDue, int totalPlays, string rows)
	{
		// Preferences given at start: tutorial finished and the play count of the case.
		Game.Start(prefs: "\"tutID\": 99, \"TotalPlays\": " + totalPlays);
		Data("world1_highscores", 120);
		if (!giftDue)
		{
			// A device goal an hour ahead keeps the gift row from being offered.
			GiftNotDueFor(3600);
		}
		DieOn("Coins", "Coins", "Coins", "Coins", "Spikes");
		// 101 to 119 is over 100 and over 80% of 120 (96) without beating the best of 120.
		Assert.InRange((int)WorldMovement.MovedDistance, 101, 119);
		string[] all = { "Gift Row", "Timer Row", "Great Score Row", "Video Row", "Rate Row", "Win Prize Row", "Coins Left Row" };
		Assert.Equal(rows, string.Join(",", all.Where(Game.Active)));
		// The play count stops growing once it is past 6: 7 stays 7, while 6 becomes 7 and 0
		// becomes 1.
		Assert.Equal(totalPlays > 6 ? totalPlays : totalPlays + 1, PlayerPrefs.GetInt("TotalPlays"));
	}

	// A second round of the session, after 7 plays, with the score and best as the game over sends them.
	[Theory]
	[InlineData(6, "100:120", false)]
	[InlineData(6, "101:126", false)]
	[InlineData(6, "101:124", true)]
	[InlineData(6, "0:0", false)]
	public void GreatScoreNeedsAScoreOver100AndOver80PercentOfTheBest(int totalPlays, string scoreInfo, bool great)
	{
		Game.Start(prefs: "\"tutID\": 99, \"TotalPlays\": " + totalPlays);
		GiftNotDueFor(3600);
		DieOn("Spikes");
		Assert.False(Game.Active("Great Score Row"));
		// scoreInfo is score:best. 100:120 fails the over-100 rule, 101:126 and 101:124 sit on
		// either side of the percentage limit, and 0:0 checks an empty best.
		Game.Send("Actions", "doActions", scoreInfo);
		Game.Run("wait 1");
		Assert.Equal(great, Game.Active("Row 0") && Game.Active("Great Score Row"));
		Game.NoErrors();
	}

	// On Apple TV the timer is the only action before the fifth game, so a round after a timer round shows it again.
	[Fact]
	public void AppleTvOffersTheTimerAgainBeforeTheFifthGame()
	{
		Game.Start();
		GiftNotDueFor(3600);
		DieOn("Spikes");
		// The flag is set only after the first game over, so both rounds below take the Apple TV
		// path.
		AppleTV.appleTV = true;
		for (int round = 0; round < 2; round++)
		{
			// doActions runs on a worker task with a 10 s limit, so a call that never returns
			// fails the test instead of stalling the run.
			Assert.True(Task.Run(() => Game.Send("Actions", "doActions", "26:26")).Wait(10000), "doActions never returned");
			Game.Run("wait 1");
			Assert.True(Game.Active("Row 1") && Game.Active("Timer Row"));
		}
	}

	[Theory]
	[InlineData(97, true)]
	[InlineData(96, false)]
	public void WinPrizeIsOfferedWhenCoinsCross100(int coins, bool offered)
	{
		Boot("Coins", coins);
		GiftNotDueFor(3600);
		DieOn("Spikes");
		// The spikes run picks up 3 coins, so 97 crosses 100 and 96 stops at 99.
		Assert.Equal(coins + 3, CoinHandler.coins);
		Game.Send("Actions", "doActions", "26:26");
		Game.Run("wait 1");
		Assert.Equal(offered, Game.Active("Row 2") && Game.Active("Win Prize Row"));
	}

	[Fact]
	public void VideoRewardPaysCoinsAndOffersThePrize()
	{
		Boot("Coins", 80);
		DieUntilOffered("Video Row");
		Assert.True(Prime31.Chartboost.hasCachedRewardedVideo("None"));
		int coins = CoinHandler.coins;
		Game.Run("press Actions buttonVideo", "wait 1");
		Assert.True(Game.Logged("videoNetwork=CHART, ok=True"));
		Assert.True(Game.Logged("Chartboost: rewarded video at None watched"));
		// A watched video pays 20, both in memory and in the store.
		Assert.Equal(coins + 20, CoinHandler.coins);
		Assert.Equal(coins + 20, DBManager.GetFunds("Coins"));
		Assert.Equal("You got 20 Coins!", Game.Label(Message));
		// 80 starting coins, plus the coins picked up on the runs and the 20 reward, reach 100, so
		// the prize row shows.
		Assert.True(Game.Active("Win Prize Row"));
		Game.NoErrors();
	}

	[Fact]
	public void VideoCallbackIsOneShotSoTheSecondRewardIsTheFallbackOf100Coins()
	{
		Game.Start();
		DieUntilOffered("Video Row");
		int coins = CoinHandler.coins;
		// The 4 s wait gives the network time to load the next video before the second round.
		Game.Run("press Actions buttonVideo", "wait 4");
		Assert.Equal(coins + 20, CoinHandler.coins);
		Game.Run("press Panel-GameOver restartGame");
		DieUntilOffered("Video Row");
		coins = CoinHandler.coins;
		Game.Run("press Actions buttonVideo", "wait 1");
		// With the first callback spent, the second press pays 100 instead of 20.
		Assert.Equal(coins + 100, CoinHandler.coins);
	}

	// The network needs a few seconds to load the next video after one was watched.
	[Fact]
	public void WithNoCachedVideoTheControllerSaysNoVideoAvailable()
	{
		Game.Start();
		DieUntilOffered("Video Row");
		int coins = CoinHandler.coins;
		Game.Run("press Actions buttonVideo");
		// The reward is requested again straight after the first press, with no wait in between.
		Game.Send("VideoRewards", "showVideoReward");
		Game.Run("wait 0.5");
		Assert.Equal("No video available.", Game.Label("Panel-RequesterInfoOK/Requester/Label"));
		Assert.True(Game.Active("Panel-RequesterInfoOK/Requester"));
		// Only the first watch paid.
		Assert.Equal(coins + 20, CoinHandler.coins);
	}

	[Fact]
	public void PiggyBankTriplesSingleCoinsButNotRewards()
	{
		// piggyBank 3 is the multiplier bought with the piggy bank, so 3 coins picked up count as
		// 9.
		Boot("piggyBank", 3);
		DieOn("Spikes");
		Assert.Equal(9, CoinHandler.coins);
		Game.Run("press Panel-GameOver restartGame");
		DieUntilOffered("Video Row");
		int coins = CoinHandler.coins;
		Game.Run("press Actions buttonVideo", "wait 1");
		// The video reward stays at 20 under the multiplier.
		Assert.Equal(coins + 20, CoinHandler.coins);
	}

	[Fact]
	public void SecretCharactersUnlockAtGameOverTwoSecondsApartThenTheRowsFollow()
	{
		// Coin and bear counts start at their limits and donuts one short. The treasure segment
		// supplies the rest, so four characters unlock at this game over.
		Boot("coinPickups", 500, "donutPickups", 99, "catchedPolarBears", 10);
		DieOn("Treasure", "Spikes");
		Assert.True(Game.Active("Secret Character Panel"));
		Assert.False(Game.Active("Row 1"));
		string[] shown = new string[4];
		// Samples the name every 2 s, once for each character shown in turn.
		for (int i = 0; i < shown.Length; i++)
		{
			shown[i] = Game.Label("Secret Character Panel/Label-Name");
			Game.Run("wait 2");
		}
		Assert.Equal(new[] { "Bomber", "Donut", "Monkey", "PolarBear" }, shown);
		// Store ids are the lower-case names.
		Assert.True(new[] { "bomber", "donut", "monkey", "polarbear" }.All(DBManager.isPurchased));
		// Banana needs a score rather than a pickup count, so it stays locked here.
		Assert.False(DBManager.isPurchased("banana"));
		Assert.True(Game.Active("Secret Character Panel/Buttons"));

		Game.Run("press SecretCharacters exitButtonPressed", "wait 1");
		Assert.False(Game.Active("Secret Character Panel"));
		Assert.True(Game.Active("Gift Row"));
		Game.NoErrors();
	}

	// The run picks up 3 coins; the score rule is checked by a second round with the given score.
	[Theory]
	[InlineData(497, 100, 10, 200, "Bomber,Donut,PolarBear", "Banana")]
	[InlineData(496, 99, 9, 199, "", "")]
	public void SecretCharactersUnlockAtTheirThresholdsAndOnlyOnce(int coins, int donuts, int bears, int score, string atGameOver, string afterwards)
	{
		Boot("coinPickups", coins, "donutPickups", donuts, "catchedPolarBears", bears);
		DieOn("Spikes");
		// pickedUpCoins adds the run's 3 coins to the saved count: 497 + 3 = 500 reaches the coin
		// limit, 496 + 3 = 499 does not.
		Assert.Equal(coins + 3, Game.Get<SecretCharacters>("SecretCharacters").pickedUpCoins);
		// Six seconds lets up to three names show 2 s apart before the panel is closed.
		Game.Run("wait 6", "press SecretCharacters exitButtonPressed");
		Assert.Equal(atGameOver, string.Join(",", Unlocked()));
		// A score of 200 reaches Banana and 199 does not. The expected list has no repeats, so
		// characters already unlocked must not log again.
		Game.Send("SecretCharacters", "gameOverCheckSecret", score + ":" + score);
		Game.Run("wait 3");
		Assert.Equal(string.Join(",", new[] { atGameOver, afterwards }.Where(s => s.Length > 0)), string.Join(",", Unlocked()));
	}

	// Frames of dt game seconds, fps of them a real second, from the start to the game over; the counters on screen
	// go by game time.
	[Theory]
	[InlineData(18, 0.1f, "We recommend you to turn off shadows.", 1)]
	[InlineData(12, 0.15f, "We have disabled shadows", 0)]
	public void FirstRunChecksTheFrameRateAndAdvisesOrTurnsShadowsOff(int fps, float dt, string message, int shadows)
	{
		Game.Start();
		GuiController gui = Game.Get<GuiController>("GuiController");
		PaceToGameOver(fps, dt);
		// A busy machine can only make frames later, never earlier.
		Assert.InRange(int.Parse(EngineHost.Log.Single(l => l.StartsWith("FPS Average: ")).Substring(13)), fps - 1, fps);
		Assert.StartsWith(message, Game.Label(Message));
		// At 18 fps the game only advises, keeps shadows on (1) and points the settings arrow. At
		// 12 fps it turns shadows off (0).
		Assert.Equal(shadows == 1, Game.Active("Arrow Settings"));
		Assert.Equal(shadows, PlayerPrefs.GetInt("Shadows"));
		Assert.Equal(shadows == 1 ? LightShadows.Hard : LightShadows.None, gui.SceneLight.shadows);
		Assert.Equal(shadows == 1 ? LightShadows.Hard : LightShadows.None, gui.PlayerLight.shadows);
		Assert.Equal(1, PlayerPrefs.GetInt("fpsCheck"));

		// The on-screen counter uses game time: dt 0.1 gives 10, dt 0.15 gives round(6.67) = 7.
		int gameFps = (int)Math.Round(1 / dt);
		Assert.InRange(int.Parse(Game.Label("FPS/Label-FPS").Substring("FPS: ".Length)), gameFps, gameFps + 1);
		// The private smoothed delta is read by reflection and should settle within 0.005 of dt.
		FieldInfo smoothed = typeof(FPSDisplay).GetField("_deltaTime", BindingFlags.Instance | BindingFlags.NonPublic);
		Assert.Equal(dt, (float)smoothed.GetValue(Game.Get<FPSDisplay>("FPS")), 0.005);
	}

	[Fact]
	public void RateOpensTheMarketAndStoresThePress()
	{
		Game.Start();
		DieUntilOffered("Rate Row");
		Game.Run("press Actions buttonRate");
		// The market link carries the app's bundle id.
		Assert.True(Game.Logged("OpenURL: market://details?id=" + Scene.BundleId));
		Assert.Equal(1, PlayerPrefs.GetInt("rbpressed"));
		Game.NoErrors();
	}

	// ---- helpers ----

	// At the menu: a world of its start segment, then one segment of each name (the last repeats); then a run
	// to the game-over screen and its rows.
	private static void DieOn(params string[] segments)
	{
		Game.OneSegmentWorld(segments);
		Game.StartRun();
		// Waits with a limit of 90 for the panel, then one more second so the rows after it are in
		// place.
		Game.Until(() => Game.Active("Panel-GameOver"), 90);
		Game.Run("wait 1");
	}

	// Player data set through the save database at the menu, before the game over reads it.
	private static void Data(params object[] pairs)
	{
		// Walks the arguments as key, value pairs; an odd trailing key is skipped. "Coins" goes
		// through the currency, and any other key goes into player data as an integer.
		for (int i = 0; i + 1 < pairs.Length; i += 2)
		{
			if ((string)pairs[i] == "Coins")
			{
				DBManager.IncreaseFunds("Coins", (int)pairs[i + 1]);
			}
			else
			{
				DBManager.SetPlayerData((string)pairs[i], new JSONData((int)pairs[i + 1]));
			}
		}
		// One save after all pairs, so the disk holds them before any restart.
		DBManager.Save();
	}

	// Saves the data in a first start, then starts again so the game reads it while it starts.
	private static void Boot(params object[] pairs)
	{
		string path = Game.Start();
		Data(pairs);
		Game.Start(dataPath: path);
	}

	private static int Saved(string key)
	{
		return DBManager.GetPlayerData(key).AsInt;
	}

	private static void GiftNotDueFor(int seconds)
	{
		TimeAndDate clock = Game.Get<TimeAndDate>("TimeAndDate");
		// Only the device goal is moved; none of the callers runs a replacement server.
		Data("nextTimerGoalDevice", clock.deviceSecsFromStartDate + seconds);
	}

	// Presses the gift button in a frame that leaves the whole seconds of the game's timer as they were.
	private static void PressGift()
	{
		TimeAndDate clock = Game.Get<TimeAndDate>("TimeAndDate");
		// Waits at most 1 for the fractional part of timer to lie between 0.2 and 0.8. The whole
		// seconds read after the press, as in the delay sums of the gift test, then match those of
		// the press frame.
		Game.Until(() => clock.timer % 1f > 0.2f && clock.timer % 1f < 0.8f, 1);
		Game.Run("press Actions buttonGift");
	}

	private static string[] Unlocked()
	{
		// Lines read "Character: Name Unlocked". 11 is the prefix length, and 20 is the prefix
		// plus the 9-character suffix, so the substring is the name.
		return EngineHost.Log.Where(l => l.StartsWith("Character: ") && l.EndsWith(" Unlocked")).Select(l => l.Substring(11, l.Length - 20)).ToArray();
	}

	// Plays runs to the game over until the named row is offered (the first game over of a session offers no action).
	private static void DieUntilOffered(string row)
	{
		// An hour-off gift goal keeps the gift row from taking the place of the wanted row.
		GiftNotDueFor(3600);
		DieOn("Spikes");
		for (int run = 1; !Game.Active(row); run++)
		{
			// Gives up after 39 restarts.
			Assert.True(run < 40, row + " never offered");
			Game.Run("press Panel-GameOver restartGame");
			DieOn("Spikes");
		}
	}

	// A run on a slow device: frames of dt game seconds, fps of them a real second (FirstTimeBoot uses the real clock).
	private static void PaceToGameOver(float fps, float dt)
	{
		Game.OneSegmentWorld("Spikes");
		Game.StartRun();
		Stopwatch clock = Stopwatch.StartNew();
		for (int frame = 1; !Game.Active("Panel-GameOver"); frame++)
		{
			// Fails once 60 game seconds pass without a game over.
			Assert.True(frame * dt < 60, "no game over");
			// Frame n is due at n/fps real seconds, so sleeping until then gives fps frames per
			// real second while each frame steps the game by dt. Example: 12 fps and dt 0.15 put
			// frame 12 at 1 s real time and 1.8 s game time.
			TimeSpan due = TimeSpan.FromSeconds(frame / fps) - clock.Elapsed;
			if (due > TimeSpan.Zero)
			{
				Thread.Sleep(due);
			}
			EngineHost.Step(dt);
		}
	}
}
