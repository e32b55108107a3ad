/*
 * Boots the game twice on one data folder. The first boot has the tutorial not done and checks the
 * intro world, logo, hand tip, lights, intro camera, analytics log and three scheduled reminders.
 * The second boot comes after preferences and store data are written, and checks that startup
 * reads them back into the world, coins, unlocked characters, shadows and menu buttons. Game.Start
 * returns the data folder, and the second Game.Start takes it as dataPath, so both boots share the
 * same saved state.
 */
using System;
using System.Linq;
using Prime31;
using SIS;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void BootsToTheMainMenuInTheTutorialWorldThenInTheSavedState()
	{
		string data = Game.Start(tutorialDone: false);
		GameObject temporary = Scene.Find("TemporaryCharacter");
		Assert.False(temporary.activeSelf);
		Assert.Equal("Player Spawner(Clone)", temporary.transform.parent.name);
		Assert.Equal("Chicken", temporary.GetComponent<PlayerModel>().Name);
		Assert.True(Game.Active("Light Intro") && !Game.Active("Light Game"));
		Game.Run("wait 3");
		Assert.Equal(Scene.BundleId, GameFunctions.bundleId);
		Assert.Equal(0, PlayerPrefs.GetInt("Tutorial"));
		Assert.Equal(0, PlayerPrefs.GetInt("boot"));
		// Seconds from the fixed UTC start date the game counts from. The clock was read at boot
		// about three seconds earlier, so it must fall in the 30 seconds up to this value.
		int device = (int)(DateTime.UtcNow - new DateTime(2015, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
		Assert.InRange(Game.Get<TimeAndDate>("TimeAndDate").deviceSecsFromStartDate, device - 30, device);
		Assert.Equal(100, SingletonBehavior<WorldSpawner>.Instance.Template.WorldIndex);
		Assert.True(Logo3D.tweenDone);
		Assert.True(Game.Active("Logo3D/Logo") && temporary.activeSelf && Game.Active("HandTip"));
		Assert.True(Game.Active("MainMenuGui"));
		Assert.False(Game.Active("MainMenu/Button-Characters") || Game.Active("MainMenu/Button-Worlds"));
		Assert.True(IntroCameraController.introCameraActive && Game.Active("Intro Cam"));
		Assert.True(Game.Active("Light Game") && !Game.Active("Light Intro"));
		// A copy of the intro camera is expected to be gone after 0.1 s, which leaves a single
		// intro camera in the scene.
		GameObject secondIntro = UnityEngine.Object.Instantiate(Scene.Find("IntroCamera"));
		Game.Run("wait 0.1");
		Assert.True(secondIntro == null);
		Assert.True(Game.Logged("Flurry: session started (key FLURRY-KEY"));
		// Three reminders at one, three and seven days, given in seconds.
		Assert.Equal(new long[] { 86400, 259200, 604800 }, EtceteraAndroid.pendingNotifications.Select(n => n.secondsFromNow));
		Assert.Equal("Your gift is ready! Play 'Voxel Runner' now", EtceteraAndroid.pendingNotifications[0].text);
		Game.NoErrors();

		// tutID 99 marks the tutorial as finished for the second boot; the tutorial test in the
		// game-over tests asserts the same value.
		PlayerPrefs.SetInt("tutID", 99);
		PlayerPrefs.SetInt("Shadows", 0);
		DBManager.IncreaseFunds("Coins", 250);
		DBManager.SetToPurchased("pig");
		DBManager.SetPlayerData("worldSelected", new JSONData(2));
		DBManager.SetPlayerData("playerspawner", new JSONData(3));
		DBManager.Save();
		Game.Start(dataPath: data);
		Game.Run("wait 3");
		Assert.Equal(1, PlayerPrefs.GetInt("boot"));
		Assert.Equal(2, SingletonBehavior<WorldSpawner>.Instance.Template.WorldIndex);
		Assert.Equal(2, WorldSelector.worldSelected);
		Assert.Equal(250, CoinHandler.coins);
		Assert.Equal("250", Game.Label("Panel-Coins/Label-Coins"));
		Assert.True(Scene.Find("Character Selection/Character Holder/Pig(Clone)").GetComponent<PlayerModel>().unlocked);
		Assert.False(Scene.Find("Character Selection/Character Holder/Cow(Clone)").GetComponent<PlayerModel>().unlocked);
		Assert.Equal("Pig", Scene.Find("TemporaryCharacter").GetComponent<PlayerModel>().Name);
		Assert.Equal(LightShadows.None, Game.Get<GuiController>("GuiController").SceneLight.shadows);
		Assert.True(Game.Active("MainMenu/Button-Characters") && Game.Active("MainMenu/Button-Worlds"));
		Game.NoErrors();
	}
}
