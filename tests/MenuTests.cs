/*
 * Checks menu screens and services outside the game-over rows: the prize carousel, character
 * selection and purchases, world selection and its unlock rule, the piggy bank, settings and the
 * preference reset, pause, notifications, game news through the replacement server, the IAP export
 * and editor helpers. Most tests start from Prefs, which builds saved preferences with the
 * tutorial done, seven plays and a JSON store blob holding coins, player data and owned products,
 * the three free characters always among them. Tests then wait out the boot and press buttons by
 * object and method through Game.Run. After that they read labels, active flags, PlayerPrefs and
 * DBManager. A second Game.Start on the returned data folder checks what persists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Prime31;
using SIS;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Product ids are the bundle id, a dot, then the lower-case store id.
	/// </summary>
	private const string Bundle = Scene.BundleId + ".";
	/// <summary>
	/// Gift goals far ahead on both clocks, so no gift row takes a game-over slot.
	/// </summary>
	private const string GiftLater = "\"nextTimerGoal\": 2000000000, \"nextTimerGoalDevice\": 2000000000";
	/// <summary>
	/// Store ids of characters that can be owned beyond the three free ones; tests take a prefix of
	/// this list to own a given count.
	/// </summary>
	private static readonly string[] Buyable = { "pig", "cow", "frog", "penguin", "sheep", "duck", "cat", "dog", "goldminer", "bomber", "donut", "banana", "monkey", "polarbear" };

	// Saved preferences: tutorial done, 7 plays, and the store data with coins, player data and owned products.
	private static string Prefs(int coins, string player = "", params string[] owned)
	{
		// The three free characters come first, then the owned ids, each written as an "id": true
		// entry.
		string content = string.Join(",", new[] { "rabbit", "fox", "chicken" }.Concat(owned).Select(id => "\"" + id + "\": true"));
		string data = "{\"Currency\": {\"Coins\": " + coins + "}, \"Player\": {" + player + "}, \"Content\": {" + content + "}}";
		// The store blob is a JSON string inside the preferences, so it is serialized again to
		// escape its quotes. Example: Prefs(50) gives coins 50, empty player data and only the
		// free three owned.
		return "\"tutID\": 99, \"TotalPlays\": 7, \"data\": " + JsonSerializer.Serialize(data);
	}

	private static void GameOverAfterSpikes()
	{
		Game.Run("wait 3");
		Game.OneSegmentWorld("Spikes");
		Game.StartRun();
		// Waits with a limit of 30 for the game-over GUI, then one more second for its rows.
		Game.Until(() => Game.Active("GameOverGui"), 30);
		Game.Run("wait 1");
	}

	private static int Slot(string screen)
	{
		// The holder moves left one unit per slot, so its negated x rounded is the slot index: x =
		// -12 gives slot 12.
		return Mathf.RoundToInt(-Scene.Find(screen + "/Character Holder").transform.localPosition.x);
	}

	private static bool Owned(string name)
	{
		return Scene.Find("Character Selection/Character Holder/" + name + "(Clone)").GetComponent<PlayerModel>().unlocked;
	}

	private static GuiController Gui
	{
		get { return Game.Get<GuiController>("GuiController"); }
	}

	[Fact]
	public void WinPrizeSpinsTheCarouselForHundredCoinsAndUnlocksTheWinner()
	{
		Game.Start(prefs: Prefs(150, GiftLater));
		GameOverAfterSpikes();
		int coins = CoinHandler.coins;
		// 150 coins plus the run's pickups are over 100, so the prize is offered in the third row.
		Assert.True(Game.Active("Actions/Row 2/Win Prize Row"));
		Game.Run("press Actions buttonWinPrize");
		Assert.True(Game.Active("Other/Carousel"));
		Assert.False(Game.Active("Panel-GameOver"));
		Assert.True(Game.Active("Carousel/Buttons/Button-Start") && Game.Active("Carousel/Buttons/Button-Back"));
		Assert.False(Game.Active("Carousel/Buttons/Button-Play") || Game.Active("Carousel/Buttons/Button-Share"));
		Game.Run("press CarouselControl backButtonPressed");
		Assert.False(Game.Active("Other/Carousel"));
		Assert.True(Game.Active("Panel-GameOver"));

		// Start charges 100 coins at once, both in memory and in the store.
		Game.Run("press Actions buttonWinPrize", "press CarouselControl startCarousel");
		Assert.Equal(coins - 100, CoinHandler.coins);
		Assert.Equal(coins - 100, DBManager.GetFunds("Coins"));
		Assert.True(Game.Active("Lucky Carousel"));
		Assert.False(Game.Active("Carousel/Buttons"));
		Game.Until(() => Game.Active("Carousel/Buttons/Button-Play"), 30);
		string won = Game.Label("Lucky Carousel/Label-Name");
		Assert.True(Game.Logged("You won character: " + won));
		Assert.True(Owned(won));
		// Store ids drop spaces and are lower case, so "Gold Miner" becomes goldminer.
		Assert.True(DBManager.isPurchased(won.Replace(" ", string.Empty).ToLower()));
		Assert.Equal(won, PlayerSpawner.SelectedPlayer.Name);
		Assert.Equal("WinCharacter", NGUITools.lastSound);
		Assert.True(Game.Active("Carousel/Buttons/Button-Share"));
		Assert.False(Game.Active("Carousel/Buttons/Button-Start"));
		Game.Run("press CarouselControl playButtonPressed");
		Assert.False(Game.Active("Other/Carousel"));
		Assert.True(Game.Active("MainMenuGui"));
		GameOverAfterSpikes();
		Assert.Equal(((int)WorldMovement.MovedDistance).ToString(), Game.Label("Panel-GameOver/Label-Distance"));
		// An action row is offered again at the next game over.
		Assert.Contains(new[] { "Actions/Row 0", "Actions/Row 1", "Actions/Row 2" }, Game.Active);
		Game.NoErrors();
	}

	// The spin wraps at three quarters of the row and, once slow, stops two slots beyond the slot it was in.
	[Fact]
	public void CarouselWrapsWhileSpinningAndStopsTwoSlotsOn()
	{
		string[] all = Buyable.Take(9).Append("yeti").ToArray();
		// 100 coins pay for exactly one spin, leaving 0.
		Game.Start(prefs: Prefs(100, "", all));
		Game.Run("wait 3");
		Game.Send("CarouselControl", "showCarousel");
		// Speed 30 makes the spin cover enough slots to wrap before it slows.
		Game.Get<LuckyCarousel>("Lucky Carousel").Speed = 30;
		Game.Run("press CarouselControl startCarousel");
		Transform holder = Scene.Find("Panel-Carousel/Box/Character Holder").transform;
		// Records the holder's negated x, its slot position, at each check until the play button
		// shows.
		List<float> track = new List<float> { -holder.localPosition.x };
		Game.Until(() =>
		{
			track.Add(-holder.localPosition.x);
			return Game.Active("Carousel/Buttons/Button-Play");
		}, 60);
		// The wrap point is three quarters of 13 slots, 9.75. No sample may reach it, and some
		// step must jump back by more than half of it, 4.875.
		float row = 13 * 0.75f;
		Assert.All(track, p => Assert.True(p < row));
		Assert.Contains(track.Zip(track.Skip(1), (a, b) => b - a), step => step < -row / 2);
		int end = Mathf.RoundToInt(track[track.Count - 1]);
		Assert.InRange(Math.Abs(track[track.Count - 1] - end), 0f, 0.1f);
		// Walks back from the end over frames that moved exactly one frame time or not at all, to
		// find where the slow crawl began. The stop must be two whole slots past that slot.
		// Example: a crawl from 4.3 must stop at (int)6.3 = 6.
		int k = track.Count - 1;
		while (k > 0 && Math.Abs(track[k] - track[k - 1] - Program.FrameTime) < 1e-4f || k > 0 && track[k] == track[k - 1])
		{
			k--;
		}
		Assert.Equal((int)(track[k] + 2), end);
		Assert.Equal(Game.Label("Lucky Carousel/Label-Name"), Game.Get<LuckyCarousel>("Lucky Carousel").SelectedCharacter.Name);
		// The winner sits within 0.1 of the box centre.
		Assert.InRange(Game.Get<LuckyCarousel>("Lucky Carousel").SelectedCharacter.transform.position.x - holder.parent.position.x, -0.1f, 0.1f);
		Assert.False(Game.Active("Carousel/Buttons/Button-Share"));
		Assert.Equal(0, CoinHandler.coins);
	}

	[Fact]
	public void CharacterSelectionShowsPricesAndSecretsAndStartsARunWithAnOwnedOne()
	{
		Game.Start(prefs: Prefs(0, "\"playerspawner\": 12", "goldminer"));
		Game.Run("wait 3", "press GuiController ShowCharacterSelection", "wait 0.1");
		Assert.False(Game.Active("Panel-Coins"));
		// playerspawner 12 opens the selection on slot 12, the Yeti.
		Assert.Equal(12, Slot("Character Selection"));
		Assert.Equal("Yeti", Game.Label("Character Selection/Label-Name"));
		Assert.Equal(Scene.Find("Character Selection").transform.position.x, Scene.Find("Character Selection/Character Holder/Yeti(Clone)").transform.position.x, 2);
		// The Yeti is priced and not owned, so it shows 1.99 and a buy button.
		Assert.Equal("1.99", Game.Label("Character Selection/Label-Price"));
		Assert.True(Game.Active("Character Selection/Button-Buy"));
		// Owned out of 18: the three free characters plus goldminer.
		Assert.Equal("4/18", Game.Label("Character Selection/Label-Info"));
		Game.Run("press \"Character Selection\" buyButtonPressed");
		// Without a paid answer the store logs an unpaid purchase and the connecting panel stays
		// up.
		Assert.True(Game.Logged("Store: purchase of " + Bundle + "yeti not completed (unpaid)"));
		Assert.True(Game.Active("Panel-ConnectingStore/Connecting"));
		Assert.False(Owned("Yeti"));

		Game.Run("swipe left", "wait 1");
		// After the swipe the holder must be at rest, changing by less than 0.001 over the next
		// second.
		float stopped = Scene.Find("Character Selection/Character Holder").transform.localPosition.x;
		Game.Run("wait 1");
		Assert.Equal(stopped, Scene.Find("Character Selection/Character Holder").transform.localPosition.x, 3);
		Assert.Equal(13, Slot("Character Selection"));
		Assert.Equal("SECRET", Game.Label("Character Selection/Label-Name"));
		Assert.True(Game.Active("Character Selection/Button-Lock"));
		Assert.False(Game.Active("Character Selection/Button-Buy"));
		// Tapping a secret slot starts no run.
		Game.Run("tap", "wait 0.5");
		Assert.False(Game.Active("IngameGui"));

		// Two swipes right move from slot 13 back to 11.
		Game.Run("swipe right", "wait 1", "swipe right", "wait 1");
		Assert.Equal(11, Slot("Character Selection"));
		Assert.Equal("Gold Miner", Game.Label("Character Selection/Label-Name"));
		Assert.False(Game.Active("Character Selection/Button-Buy") || Game.Active("Character Selection/Button-Lock"));
		Game.Run("tap", "wait 1");
		Assert.True(Game.Active("IngameGui"));
		Assert.Equal("Gold Miner", PlayerController.Instance.GetComponent<PlayerModel>().Name);
		// Gold Miner plays under the scene light; Penguin, below, uses the player light instead.
		Assert.True(Gui.SceneLight.enabled && Game.Active("Light Game"));
		Assert.False(Gui.PlayerLight.enabled || Game.Active("Light Character Select"));
		Game.NoErrors();
	}

	// A paid answer (the test's own) unlocks through CharacterHandler.chacracterPurchased; Penguin plays at night.
	[Fact]
	public void BuyingACharacterUnlocksItWhenPaid()
	{
		Game.Start(prefs: Prefs(0, "\"playerspawner\": 6"));
		Game.Run("wait 3", "press GuiController ShowCharacterSelection", "wait 0.1");
		Assert.Equal("Penguin", Game.Label("Character Selection/Label-Name"));
		// From here on the store answers purchases as paid.
		IAPManager.testAnswersPaid = true;
		Game.Run("press \"Character Selection\" buyButtonPressed", "wait 1.5");
		Assert.True(Owned("Penguin"));
		// The purchase is stored under both the plain id and the bundle-prefixed product id.
		Assert.True(DBManager.isPurchased("penguin") && DBManager.isPurchased(Bundle + "penguin"));
		Assert.Equal("4/18", Game.Label("Character Selection/Label-Info"));
		Assert.False(Game.Active("Character Selection/Button-Buy"));
		Game.Run("tap", "wait 1");
		Assert.True(Game.Active("IngameGui"));
		Assert.Equal("Penguin", PlayerController.Instance.GetComponent<PlayerModel>().Name);
		Assert.True(Gui.PlayerLight.enabled && Game.Active("PlayerLight"));
		Assert.False(Gui.SceneLight.enabled);
	}

	[Fact]
	public void ChoosingAnUnlockedWorldSavesItAndRebuildsTheWorld()
	{
		// Thirteen buyable plus the three free ones make 16 owned, enough for world 2.
		Game.Start(prefs: Prefs(0, "", Buyable.Take(13).ToArray()));
		Game.Run("wait 3");
		// Keeps the current world's structures, to check that the rebuild destroys them.
		List<VoxelStructure> before = WorldSpawner.Structures;
		Game.Run("press WorldSelector showWorldSelector");
		Assert.True(Game.Active("World Selector Panel"));
		Assert.False(Game.Active("MainMenu") || Game.Active("Panel-Coins"));
		// Opening the selector evaluates the rule, saves worldsUnlocked 2 and shows the message.
		Assert.Equal(2, DBManager.GetPlayerData("worldsUnlocked").AsInt);
		Assert.Equal("CONGRATULATIONS\nYou have unlocked\nWorld 2", Game.Label("Panel-Message/Message/Label"));
		// World 2 is open; worlds 3 and 4 stay locked and show no name.
		Assert.Equal(new[] { false, true, true }, new[] { 2, 3, 4 }.Select(w => Game.Active("World Selector Panel/Lock " + w)));
		Assert.Equal(new[] { true, true, false, false }, new[] { 1, 2, 3, 4 }.Select(w => Game.Active("World Selector Panel/Name " + w)));
		Game.Run("press WorldSelector buttonWorld3");
		Assert.Equal("This World is coming soon.", Game.Label("Panel-Message/Message/Label"));
		// Pressing a world that is not ready leaves the selection at 1.
		Assert.Equal(1, WorldSelector.worldSelected);

		Game.Run("press WorldSelector buttonWorld2");
		Assert.Equal(2, WorldSelector.worldSelected);
		Assert.Equal(2, DBManager.GetPlayerData("worldSelected").AsInt);
		Assert.False(Game.Active("World Selector Panel"));
		Assert.True(Game.Active("MainMenu") && Game.Active("Panel-Coins"));
		WorldTemplate world = SingletonBehavior<WorldSpawner>.Instance.Template;
		Assert.Equal(2, world.WorldIndex);
		// Every new structure must be a clone of a segment from world 2's lists.
		HashSet<string> names = new HashSet<string>(world.Lists.SelectMany(l => l.List.Segments).Select(s => s.Segment.name + "(Clone)"));
		Assert.All(before, s => Assert.True(s == null));
		Assert.NotEmpty(WorldSpawner.Structures);
		Assert.All(WorldSpawner.Structures, s => Assert.Contains(s.name, names));
		Game.NoErrors();
	}

	// World 2 needs 16 owned characters, or 8 when the Yeti is one of them (the three free ones count).
	[Theory]
	[InlineData(15, false, false)]
	[InlineData(8, true, true)]
	[InlineData(7, true, false)]
	public void WorldTwoUnlocksAtSixteenOrYetiAndSeven(int count, bool yeti, bool unlocks)
	{
		// count includes the three free characters: 15 owns 12 buyable, 8 with the Yeti owns 4
		// buyable plus the Yeti, and 7 with the Yeti owns 3 plus the Yeti.
		string[] owned = Buyable.Take(count - 3 - (yeti ? 1 : 0)).Concat(yeti ? new[] { "yeti" } : new string[0]).ToArray();
		Game.Start(prefs: Prefs(0, "", owned));
		Game.Run("wait 3", "press WorldSelector showWorldSelector");
		Assert.Equal(unlocks ? 2 : 1, DBManager.GetPlayerData("worldsUnlocked").AsInt);
		Assert.Equal(!unlocks, Game.Active("World Selector Panel/Lock 2"));
		Assert.Equal(unlocks, Game.Active("World Selector Panel/Name 2"));
		Game.Run("press WorldSelector buttonWorld2");
		Assert.Equal(unlocks ? 2 : 1, WorldSelector.worldSelected);
		Assert.Equal(unlocks ? 2 : 1, SingletonBehavior<WorldSpawner>.Instance.Template.WorldIndex);
		if (!unlocks)
		{
			Assert.Equal("Unlock 16 characters\nOR\nUnlock the Yeti + unlock 7 characters.", Game.Label("Panel-Message/Message/Label"));
		}
	}

	[Fact]
	public void PiggyBankSlidesInAndItsPaidPurchaseTriplesCoinsAndPaysThousand()
	{
		string data = Game.Start(prefs: Prefs(50));
		Game.Run("wait 3", "press \"Piggy Bank Button\" buttonPressed");
		Transform panel = Scene.Find("Other/Piggy Bank").transform;
		Transform piggy = Scene.Find("Piggy Bank/Piggy").transform;
		Assert.True(panel.gameObject.activeInHierarchy);
		// The panel starts below the screen and slides to y 0 within half a second.
		Assert.True(panel.localPosition.y < -500);
		Game.Run("wait 0.5");
		Assert.Equal(0f, panel.localPosition.y, 3);
		Quaternion rest = piggy.rotation;
		Game.Run("wait 1");
		// The piggy keeps rotating while it is shown.
		Assert.NotEqual(rest, piggy.rotation);
		Assert.True(Game.Active("Light Character Select"));

		// An unpaid purchase closes the panel and leaves coins at 50.
		Game.Run("press \"Piggy Bank\" buyButtonPressed", "wait 1");
		Assert.True(Game.Logged("Store: purchase of " + Bundle + "piggybank not completed (unpaid)"));
		Assert.True(Game.Active("Panel-ConnectingStore/Connecting"));
		Assert.False(panel.gameObject.activeInHierarchy);
		Assert.Equal(50, CoinHandler.coins);

		Assert.False(Game.Active("Piggy Bank Button/Button"));

		// In portrait the button hides once pressed; the next start shows it again.
		Game.Start(dataPath: data);
		IAPManager.testAnswersPaid = true;
		Game.Run("wait 3", "press \"Piggy Bank Button\" buttonPressed", "wait 0.5", "press \"Piggy Bank\" buyButtonPressed", "wait 1");
		// A paid purchase gives 50 + 1000 = 1050 and saves piggyBank 3, the coin multiplier.
		Assert.Equal(1050, CoinHandler.coins);
		Assert.Equal(1050, DBManager.GetFunds("Coins"));
		Assert.Equal(3, DBManager.GetPlayerData("piggyBank").AsInt);
		Assert.False(Game.Active("Piggy Bank Button"));

		Game.OneSegmentWorld("Spikes");
		Game.Run("wait 3");
		Game.StartRun();
		Game.Until(() => !PlayerController.Alive, 30);
		// Picked coins are those whose collider was turned off; each one pays 3 under the
		// multiplier.
		int picked = WorldSpawner.Structures.SelectMany(s => s.GetComponentsInChildren<Coin>(true)).Count(c => !c.GetComponent<Collider>().enabled);
		Assert.True(picked > 0);
		Assert.Equal(1050 + 3 * picked, CoinHandler.coins);
		Game.NoErrors();
	}

	// Only the buttons that the screens show are clicked: a purchase callback or a hidden button changes nothing.
	[Fact]
	public void PressReachesOnlyShownButtons()
	{
		Game.Start(prefs: Prefs(150));
		// piggyBankPurchased is a purchase callback and buttonWinPrize is not on screen at the
		// menu, so neither press may act.
		Game.Run("wait 3", "press CoinHandler piggyBankPurchased", "press Actions buttonWinPrize", "wait 1");
		Assert.Equal(150, CoinHandler.coins);
		Assert.Equal(0, DBManager.GetPlayerData("piggyBank").AsInt);
		Assert.False(Game.Active("Other/Carousel"));
		Assert.True(Game.Active("MainMenuGui"));
	}

	[Fact]
	public void PiggyBankBonusIsPaidOnlyOnce()
	{
		Game.Start(prefs: Prefs(50, "\"piggyBank\": 3"));
		Game.Run("wait 3");
		// With the bonus already taken, the button does not exist.
		Assert.True(Scene.Find("Piggy Bank Button") == null);
		IAPManager.testAnswersPaid = true;
		// A second paid purchase of the same product must pay nothing.
		IAPManager.PurchaseNonconsumableProduct(Bundle + "piggybank");
		Game.Run("wait 1");
		Assert.Equal(50, CoinHandler.coins);
		Assert.Equal(50, DBManager.GetFunds("Coins"));
		Assert.Equal(3, DBManager.GetPlayerData("piggyBank").AsInt);
	}

	[Fact]
	public void SettingsToggleApplyAndPersist()
	{
		string data = Game.Start();
		Game.Run("wait 3");
		// A fresh start has hard shadows and music playing.
		Assert.Equal(LightShadows.Hard, Gui.SceneLight.shadows);
		Assert.True(AudioController.MusicPlaying);
		Game.Run("press Settings showSettings");
		Assert.True(Game.Active("Settings Panel"));
		Assert.False(Game.Active("Panel-Coins"));
		Assert.False(Game.Active("Settings Panel/Button-Recording"));
		Game.Run("press Settings buttonShadows", "press Settings buttonMute", "press Settings buttonMusic", "press Settings buttonReminders");
		Assert.Equal(LightShadows.None, Gui.SceneLight.shadows);
		Assert.Equal(LightShadows.None, Gui.PlayerLight.shadows);
		Assert.Equal(0f, AudioListener.volume);
		Assert.False(AudioController.MusicPlaying);
		// After one press each, Shadows, AudioOn and MusicOn read 0 with their X marks shown.
		// RecordingOn and notifications read 1 with no X, and the recording button is not pressed
		// and stays hidden.
		string[] keys = { "Shadows", "AudioOn", "MusicOn", "RecordingOn", "notifications" };
		Assert.Equal(new[] { 0, 0, 0, 1, 1 }, keys.Select(k => PlayerPrefs.GetInt(k)));
		Assert.Equal(new[] { true, true, true, false, false }, new[] { "Shadows", "Sound", "Music", "Recording", "Reminders" }.Select(b => Scene.Find("Button-" + b + "/X").activeSelf));
		Game.Run("press Settings buttonRestorePurchases");
		// Restoring without a store fails and leaves the connecting panel up.
		Assert.True(Game.Logged("Store: restore of purchases not completed"));
		Assert.True(Game.Active("Panel-ConnectingStore/Connecting"));
		Game.Run("press Settings buttonBack");
		Assert.False(Game.Active("Settings Panel"));
		Assert.True(Game.Active("Panel-Coins"));

		// A second start on the same data applies the saved settings at boot.
		Game.Start(dataPath: data);
		Game.Run("wait 1");
		Assert.Equal(LightShadows.None, Gui.SceneLight.shadows);
		Assert.Equal(0f, AudioListener.volume);
		Assert.False(AudioController.MusicPlaying);
		Assert.Equal(new[] { 0, 0, 0, 1, 1 }, keys.Select(k => PlayerPrefs.GetInt(k)));
		Game.NoErrors();
	}

	[Fact]
	public void ResetPlayerPrefsKeepsExactlyTheListedKeys()
	{
		string data = Game.Start();
		Game.Run("wait 1");
		// Keys that survive the reset, each given a distinct value 0 to 7 to show the value is
		// kept.
		string[] kept = { "showInstructions", "socialPostCount", "AdCDownloadStop", "mEnable_AdC", "NotifyGift", "boot", "gamenewsshow", "h" };
		for (int i = 0; i < kept.Length; i++)
		{
			PlayerPrefs.SetInt(kept[i], i);
		}
		// Lang survives the reset; the campaign name does not.
		PlayerPrefs.SetString("Lang", "nb");
		PlayerPrefs.SetString("gamenewscampaignName", "newgame");
		Game.Run("press GameFunctions resetPlayerPrefs");
		using (JsonDocument saved = JsonDocument.Parse(File.ReadAllText(Path.Combine(data, "PlayerPrefs.json"))))
		{
			// The saved file must hold exactly the kept keys plus Lang, compared after sorting.
			Assert.Equal(kept.Append("Lang").OrderBy(k => k), saved.RootElement.EnumerateObject().Select(p => p.Name).OrderBy(k => k));
		}
		Assert.Equal(Enumerable.Range(0, kept.Length), kept.Select(k => PlayerPrefs.GetInt(k)));
		Assert.Equal("nb", PlayerPrefs.GetString("Lang"));
		// The tutorial mark and the store blob are among the erased keys.
		Assert.False(PlayerPrefs.HasKey("tutID") || PlayerPrefs.HasKey("data"));
		Assert.Equal(0, GameFunctions.tutorial);
	}

	[Fact]
	public void PauseStopsTimeAndCountsDownBeforeResuming()
	{
		Game.Start();
		Game.StartRun();
		Game.Run("wait 1", "press Panel-InGame doPause");
		float distance = WorldMovement.MovedDistance;
		Game.Run("wait 1");
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(distance, WorldMovement.MovedDistance);
		Assert.True(Game.Active("Pause Screen") && Game.Active("Big Pause Button"));
		Game.Run("press Panel-InGame exitPauseButton");
		Assert.False(Game.Active("Big Pause Button"));
		List<string> counts = new List<string>();
		// Collects each new countdown label while the pause screen shows, with a limit of 5.
		Game.Until(() =>
		{
			string label = Game.Label("Label-Countdown");
			if (Game.Active("Pause Screen") && (counts.Count == 0 || counts[counts.Count - 1] != label))
			{
				counts.Add(label);
			}
			return !Game.Active("Pause Screen");
		}, 5);
		Assert.Equal(new[] { "3", "2", "1" }, counts);
		Assert.Equal(1f, Time.timeScale);
		Game.Run("wait 0.5");
		Assert.True(WorldMovement.MovedDistance > distance);

		// Losing and regaining focus during the run pauses again.
		Game.Run("pause", "focus");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Game.Active("Pause Screen"));
		Game.Run("press Panel-InGame mainMenuButton");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Game.Active("MainMenuGui"));
		Assert.False(Game.Active("IngameGui") || Game.Active("Pause Screen"));
		Game.NoErrors();
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ThirdGiftAsksForReminders(bool yes)
	{
		Game.Start(prefs: Prefs(0, "\"giftsGiven\": 2"));
		GameOverAfterSpikes();
		Game.Run("press Actions buttonGift");
		Assert.True(Game.Active("Panel-AskNotifications/Ask"));
		Game.Run("press Panel-AskNotifications " + (yes ? "buttonYesPressed" : "buttonNoPressed"));
		Assert.False(Game.Active("Panel-AskNotifications/Ask"));
		Assert.Equal(yes ? 1 : 0, PlayerPrefs.GetInt("notifications"));
		// The gift reminder is the one due 1800 s ahead.
		ScheduledNotification reminder = EtceteraAndroid.pendingNotifications.FirstOrDefault(n => n.secondsFromNow == 1800);
		Assert.Equal(yes, reminder != null);
		if (yes)
		{
			// Its id is stored under NotifyMe so that it can be cancelled later.
			Assert.Equal(reminder.id, PlayerPrefs.GetInt("NotifyMe"));
		}
		else
		{
			Assert.Equal("If you want to turn on reminders, you can do that in settings.", Game.Label("Panel-Message/Message/Label"));
		}
	}

	[Fact]
	public void NotificationIdsAreStoredAndCancelled()
	{
		Game.Start();
		Game.Run("wait 1");
		IReadOnlyList<ScheduledNotification> pending = EtceteraAndroid.pendingNotifications;
		Assert.Equal(new long[] { 86400, 259200, 604800 }, pending.Select(n => n.secondsFromNow));
		// The ids of the three start reminders are stored in order as NotifyMe0 to NotifyMe2.
		Assert.Equal(pending.Select(n => n.id), new[] { 0, 1, 2 }.Select(i => PlayerPrefs.GetInt("NotifyMe" + i)));
		// After two presses of the reminders button the list is empty and the id keys are removed.
		Game.Run("press Settings showSettings", "press Settings buttonReminders", "press Settings buttonReminders");
		Assert.Empty(pending);
		Assert.False(new[] { 0, 1, 2 }.Any(i => PlayerPrefs.HasKey("NotifyMe" + i)));
		// Each gift claimed with reminders on schedules them again; turning reminders off cancels them all.
		Game.Run("press Settings buttonReminders");
		// The second call replaces the first one's reminder, so only 360 remains beside the three
		// start reminders.
		Game.Send("Notifications", "timeInSeconds", 180);
		Game.Send("Notifications", "timeInSeconds", 360);
		Assert.Equal(new long[] { 86400, 259200, 604800, 360 }, pending.Select(n => n.secondsFromNow));
		Game.Run("press Settings buttonReminders");
		Assert.Empty(pending);
	}

	// ---- Game news through the replacement server ----

	private static string NewsPath
	{
		get { return Path.Combine(Application.persistentDataPath, "gamenews.png"); }
	}

	// A start with the replacement server running: the first caches the campaign, a later one on its data shows it.
	private static string StartWithNews(string data = null)
	{
		// Without a data folder this is the first start, which only has to cache the campaign,
		// shown by the image-size key. A later start waits for the ad itself.
		bool first = data == null;
		data = Game.Start(dataPath: data);
		Game.UntilAnswered(() => first ? PlayerPrefs.HasKey("gamenewstexsize") : Game.Active("GameNewsAd"));
		return data;
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void GameNewsShowsOnTheSecondStart(bool yes)
	{
		using (new ReplacementServer())
		{
			string data = StartWithNews();
			// The campaign is cached with 3 shows left and not yet shown.
			Assert.Equal(3, PlayerPrefs.GetInt("gamenewsshow"));
			Assert.False(Game.Active("GameNewsAd"));
			TimeAndDate time = Game.Get<TimeAndDate>("TimeAndDate");
			Game.UntilAnswered(() => time.onlineTimeOk);
			// The online clock's offset from the device clock must match the current Europe/Oslo
			// UTC offset within 2 s.
			double oslo = TimeZoneInfo.FindSystemTimeZoneById("Europe/Oslo").GetUtcOffset(DateTime.UtcNow).TotalSeconds;
			Assert.InRange(time.secsFromStartDate - time.deviceSecsFromStartDate, oslo - 2, oslo + 2);

			StartWithNews(data);
			Assert.Equal("Get it", Game.Label("GameNewsAd/Buttons/Yes-Button/Label"));
			Assert.Equal("Later", Game.Label("GameNewsAd/Buttons/No-Button/Label"));
			Assert.Equal("New game out now", Game.Label("GameNewsAd/Icon+Description/Label-Title"));
			Assert.Equal("Run through new worlds.\nFree to play.", Game.Label("GameNewsAd/Icon+Description/Label-Description"));
			Assert.Equal(64, Game.Get<UITexture>("GameNewsAd/Icon+Description/Texture").mainTexture.width);
			// Showing the ad spends one show, from 3 to 2.
			Assert.Equal(2, PlayerPrefs.GetInt("gamenewsshow"));
			Game.Run("wait 1.5", "press Panel-GameNews " + (yes ? "yesButtonPressed" : "noButtonPressed"));
			Assert.False(Game.Active("GameNewsAd"));
			Assert.Equal(yes, Game.Logged("OpenURL: market://details?id=com.example.newgame"));
			// Yes ends the campaign with 0 shows; Later keeps the 2 left.
			Assert.Equal(yes ? 0 : 2, PlayerPrefs.GetInt("gamenewsshow"));
			Game.NoErrors();
		}
	}

	// The promo is chosen by the app's iTunesID; a stored campaign of the same name keeps its show count and texts.
	[Theory]
	[InlineData("123456789", null, "newgame", 3, "New game out now")]
	[InlineData("42", null, "", 0, "")]
	[InlineData("123456789", "newgame", "newgame", 1, "")]
	public void GameNewsPicksTheCampaignByITunesId(string id, string stored, string campaign, int shows, string title)
	{
		using (new ReplacementServer())
		{
			// A null stored name starts without a campaign; otherwise the named campaign is stored
			// with 1 show left.
			Game.Start(prefs: stored == null ? null : "\"tutID\": 99, \"gamenewscampaignName\": \"" + stored + "\", \"gamenewsshow\": 1");
			Game.Get<GameFunctions>("GameFunctions").iTunesID = id;
			// Waits until the image is cached or the campaign is turned off with 0 shows.
			Game.UntilAnswered(() => PlayerPrefs.HasKey("gamenewstexsize") || PlayerPrefs.HasKey("gamenewsshow") && PlayerPrefs.GetInt("gamenewsshow") == 0);
			// Id 123456789 caches newgame with 3 shows and its title. 42 matches none and stores
			// an empty name and 0. A stored newgame keeps its 1 show and gets no title.
			Assert.Equal(campaign, PlayerPrefs.GetString("gamenewscampaignName"));
			Assert.Equal(shows, PlayerPrefs.GetInt("gamenewsshow"));
			Assert.Equal(title, PlayerPrefs.GetString("gamenewsTitle"));
		}
	}

	// A cached image of the stored size is used as it is; one of another size is downloaded again.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void GameNewsImageCacheIsCheckedBySize(bool sameSize)
	{
		using (new ReplacementServer())
		{
			string data = StartWithNews();
			int size = PlayerPrefs.GetInt("gamenewstexsize");
			// A marker file of repeated bytes, either of the stored size or one byte longer.
			byte[] marker = Enumerable.Repeat((byte)7, sameSize ? size : size + 1).ToArray();
			File.WriteAllBytes(NewsPath, marker);
			StartWithNews(data);
			byte[] cached = File.ReadAllBytes(NewsPath);
			// A file of the same size keeps the marker; a file of another size is replaced by a
			// fresh download of the stored size.
			Assert.Equal(sameSize, cached.SequenceEqual(marker));
			Assert.Equal(size, cached.Length);
			Assert.Equal(size, PlayerPrefs.GetInt("gamenewstexsize"));
		}
	}

	[Fact]
	public void IapExportListsTheIapGroupWithoutRestore()
	{
		Game.Start();
		string[] lines = File.ReadAllLines(Path.Combine(Application.dataPath, "IAP-Export.txt")).Where(l => l.Length > 0).ToArray();
		// Eleven non-empty product lines: pig first, yeti tenth and piggy bank last, with no
		// restore entry and no free character.
		Assert.Equal(11, lines.Length);
		Assert.Equal(Bundle + "pig,published,managed_by_android,false,en_US;Pig;Get Pig,true,7920000", lines[0]);
		Assert.Equal(Bundle + "yeti,published,managed_by_android,false,en_US;Yeti;Get Yeti,true,15920000", lines[9]);
		Assert.Equal(Bundle + "piggybank,published,managed_by_android,false,en_US;Piggy Bank;Get Piggy Bank,true,23920000", lines[10]);
		Assert.DoesNotContain(lines, l => l.Contains("restore") || l.StartsWith("rabbit"));
	}

	[Fact]
	public void EditorHelpersWork()
	{
		Game.Start();
		Game.Run("wait 3");
		Assert.Equal(new[] { "Tree", "Rock", "Missing" }, Game.Get<DoodadPalette>("DoodadPalette").DoodadNames);

		Game.OneSegmentWorld("Coins");
		VoxelComplex complex = UnityEngine.Object.FindObjectsOfType<VoxelComplex>()[0];
		Vector3 corner = complex.transform.position;
		// The structure's own corner resolves to it; one unit above resolves to nothing.
		Assert.Same(complex.GetComponent<VoxelStructure>(), complex.GetVoxelStructureAtPosition(corner));
		Assert.Null(complex.GetVoxelStructureAtPosition(corner + Vector3.up));

		GameObject box = new GameObject("Box");
		box.transform.position = new Vector3(0, 48, 0);
		BoxCollider collider = box.AddComponent<BoxCollider>();
		collider.size = new Vector3(10, 20, 10);
		collider.center = new Vector3(0, 1, 0);
		// The collider bottom sits at y + 1 - 10, so ending at y 49 puts it at 40.
		box.PlaceOnGround();
		Assert.Equal(49f, box.transform.position.y, 4);

		GameObject camera = Scene.Find("DemoCamera");
		Vector3 start = camera.transform.position;
		camera.SetActive(true);
		// Full horizontal and half vertical input for one second must move the camera 10 along x
		// and 5 along z, without changing its height.
		Input.SetAxis("Horizontal", 1f);
		Input.SetAxis("Vertical", 0.5f);
		Game.Run("wait 1");
		Assert.Equal(10f, camera.transform.position.x - start.x, 1);
		Assert.Equal(5f, camera.transform.position.z - start.z, 1);
		Assert.Equal(start.y, camera.transform.position.y, 3);

		// Reports NA before ShowLuckyCarousel and 13 after it.
		Game.Run("press TEST check");
		Assert.Equal("NA", Game.Label("TEST/Label-Button2"));
		Game.Send("GuiController", "ShowLuckyCarousel");
		Game.Run("press TEST check");
		Assert.Equal("13", Game.Label("TEST/Label-Button2"));
	}
}
