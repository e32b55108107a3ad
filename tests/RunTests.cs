/*
 * Drives the game through the Game helper and checks the results on singletons, scene objects, GUI
 * labels and the engine log. A run starts with Game.Start, then scripted commands such as wait,
 * press, tap, swipe and key. Start builds a chosen world and presses the start button. Segments
 * reads the world currently being played from the spawner, and Play clears the last played sound
 * so a check can tell what one command played. State lives in statics shared by every check: the
 * singletons, PlayerPrefs, AudioController.lastPlayed and EngineHost.Log.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// A run from the start button: steering, the endless world, pickups, deaths, the tutorial, effects and the voxel ground.
public class RunTests
{
	/// <summary>
	/// Expression-bodied, so each access reads the current instance and follows a player or spawner
	/// created again by a new run.
	/// </summary>
	private static PlayerController P => PlayerController.Instance;
	private static WorldSpawner Spawner => SingletonBehavior<WorldSpawner>.Instance;

	// The live segments of the world being played, in order.
	private static List<WorldSegment> Segments()
	{
		// When the spawner holds more than one world, as during a teleport, the last active child
		// is taken as the one being played.
		Transform world = Spawner.transform.Cast<Transform>().Last(t => t.gameObject.activeSelf);
		// Inactive segments are skipped, so the list holds only what is on screen, in child order.
		return world.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<WorldSegment>()).ToList();
	}

	/// <summary>
	/// Instantiated copies get a "(Clone)" suffix from Unity; stripping it lets segment names
	/// compare with the names passed to Start.
	/// </summary>
	private static string Name(Component c) => c.name.Replace("(Clone)", "");

	// Boots, builds a world of the start segment and then the given ones (the last repeats), and starts a run.
	private static void Start(params string[] segments)
	{
		// Seed 1 is the default, so runs without a seed build the same world each time.
		Start(1, segments);
	}

	private static void Start(int seed, params string[] segments)
	{
		Game.Start(seed: seed);
		// The start button does nothing until the logo animation ends (see
		// StartButtonWaitsForTheLogoThenRuns), so the wait must come before the press.
		Game.Run("wait 3");
		// Replaces the built world before the press, so the run starts on the chosen segments.
		Game.OneSegmentWorld(segments);
		Game.Run("press MainMenu startGameButton", "wait 0.2");
	}

	private static void Play(string command)
	{
		// Cleared first so a check right after Play sees only this command's sound, or null if the
		// command played none.
		AudioController.lastPlayed = null;
		Game.Run(command);
	}

	[Fact]
	public void StartButtonWaitsForTheLogoThenRuns()
	{
		Game.Start();
		// At 0.1 s the logo is still animating, and the press one line later is ignored: the menu
		// stays up and no player exists.
		Game.Run("wait 0.1");
		Assert.False(Logo3D.tweenDone);
		Game.Run("press MainMenu startGameButton", "wait 1");
		Assert.True(Game.Active("MainMenuGui"));
		Assert.False(PlayerController.IsInstantiated);
		// By about 3 s the logo is done, so the second press starts the run.
		Game.Run("wait 2", "press MainMenu startGameButton", "wait 2");
		Assert.False(Game.Active("MainMenuGui"));
		Assert.True(Game.Active("Panel-InGame"));
		Assert.False(Game.Active("HandTip"));
		Assert.Equal(1000f, Scene.Find("Logo3D/Logo").transform.position.y);
		// runFpsCheck is private, so it is read by reflection from the FirstTimeBoot object.
		Assert.True((bool)typeof(FirstTimeBoot).GetField("runFpsCheck", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game.Get<FirstTimeBoot>("FirstTimeBoot")));
		Assert.True(PlayerController.Alive);
		Assert.False(WorldMovement.Paused);
		// About two seconds of running moves the world 6 to 8 units, and the label shows that
		// distance truncated to an int.
		Assert.InRange(WorldMovement.MovedDistance, 6f, 8f);
		Assert.Equal(((int)WorldMovement.MovedDistance).ToString(), Game.Label("Panel-InGame/Label-Distance"));
		Game.NoErrors();
	}

	[Fact]
	public void GesturesAndArrowsSteerAndJump()
	{
		Start("Coins", "Trampoline", "Coins");
		Play("swipe left");
		Assert.Equal(-1, P.Lane);
		// The waits let each arrow key be taken as its own move: -1 to 0 to 1.
		Game.Run("wait 0.2", "key RightArrow", "wait 0.2", "key RightArrow");
		Assert.Equal(1, P.Lane);
		Game.Run("wait 0.1");
		// Lane 1 sits one cell right of the middle lane, compared to two decimals.
		Assert.Equal(Scene.MiddleLane + Scene.Cell, P.transform.position.x, 2);
		foreach (string jump in new[] { "tap", "swipe up", "key UpArrow" })
		{
			// A jump is taken only from the ground, so each of the three inputs waits for the
			// landing first.
			Game.Until(() => P.controller.isGrounded);
			Play(jump);
			Assert.Equal("Woosh", AudioController.lastPlayed);
			Game.Run("wait 0.3");
			Assert.True(P.transform.position.y > Scene.GroundTop + 8.5f + 20f);
			// A swipe in mid-air leaves the lane at 1 and plays no sound.
			Play("swipe right");
			Assert.Equal(1, P.Lane);
			Assert.Null(AudioController.lastPlayed);
		}
		// Waits up to 10 s for a height far above what a tap jump reached.
		Game.Until(() => P.transform.position.y > Scene.GroundTop + 8.5f + 100f, 10);
		Game.NoErrors();
	}

	[Fact]
	public void JumpsOnlyFromTheGroundOrAgainstAWall()
	{
		Start("Fence");
		WorldSegment fence = Segments().First(s => Name(s) == "Fence");
		Game.Until(() => P.transform.position.z > fence.transform.position.z + 20);
		// The first tap jumps after the player passes the fence segment's start.
		Play("tap");
		Game.Run("wait 0.5");
		// Half a second later the player is still airborne, so this tap is refused and plays
		// nothing.
		Play("tap");
		Assert.Null(AudioController.lastPlayed);
		Game.Until(() => P.controller.isGrounded);
		Game.Until(() => P.transform.position.z > fence.transform.position.z + 80);
		Play("tap");
		// Stuck comes while the player is still in the air against the fence, and a tap from there
		// plays the jump sound.
		Game.Until(() => P.Stuck);
		Assert.False(P.controller.isGrounded);
		Play("tap");
		Assert.Equal("Woosh", AudioController.lastPlayed);
	}

	[Fact]
	public void LanesStopAtTheEdgesAndABlockedLaneRefuses()
	{
		Start("Fence");
		// Six swipes from lane 0 stop at MaxLanes 4; the extra two do nothing.
		for (int i = 0; i < 6; i++)
		{
			Game.Run("swipe right", "wait 0.1");
		}
		Assert.Equal(4, P.MaxLanes);
		Assert.Equal(4, P.Lane);
		Assert.Equal(Scene.MiddleLane + 4 * Scene.Cell, P.transform.position.x, 2);
		// Ten swipes from 4 stop at MinLanes -4.
		for (int i = 0; i < 10; i++)
		{
			Game.Run("swipe left", "wait 0.1");
		}
		Assert.Equal(-4, P.MinLanes);
		Assert.Equal(-4, P.Lane);
		Assert.Equal(Scene.MiddleLane - 4 * Scene.Cell, P.transform.position.x, 2);
		// Four swipes from -4 bring the player back to lane 0, in front of the fence.
		for (int i = 0; i < 4; i++)
		{
			Game.Run("swipe right", "wait 0.1");
		}
		Game.Until(() => P.Stuck);
		// While stuck, the swipe still plays "Move" but the lane stays 0.
		Play("swipe left");
		Assert.Equal("Move", AudioController.lastPlayed);
		Assert.Equal(0, P.Lane);
	}

	[Fact]
	public void TheWorldGrowsAheadRecentresDropsOldSegmentsAndTeleportsThere()
	{
		Start("PolarBear", "Teleport", "PolarBear");
		WorldSegment start = Segments()[0];
		// The teleport pushes a secret world; once more than three secret segments are live, the
		// spawner holds two worlds and the old one is hidden.
		Game.Until(() => Segments().Count(s => Name(s).StartsWith("Secret")) > 3, 20);
		Assert.Equal(2, Spawner.transform.childCount);
		Assert.False(start.gameObject.activeInHierarchy);
		Joined();
		// The start segment shows again when the secret world is popped.
		Game.Until(() => start.gameObject.activeInHierarchy, 30);
		Assert.DoesNotContain(Segments(), s => Name(s).StartsWith("Secret"));
		float farthest = 0;
		// The assignment inside the lambda records the largest |z| seen on each poll. start ==
		// null uses Unity's destroyed-object check, so the wait ends once the start segment has
		// been dropped.
		Game.Until(() => (farthest = Mathf.Max(farthest, Mathf.Abs(P.transform.position.z))) > 0 && start == null, 60);
		Assert.True(PlayerController.Alive);
		// The distance moved is more than three times the farthest the player got from the origin,
		// so the world must have been moved back toward it along the way.
		Assert.True(WorldMovement.MovedDistance * WorldMovement.DistanceFactor > 3 * farthest);
		Joined();
		// More than three segment lengths of world stay ahead of the player.
		Assert.True(Segments().Last().transform.position.z > P.transform.position.z + 3 * Scene.Cell * Scene.SegmentLength);
		Game.NoErrors();
	}

	// A second wall of death is refused and the first stays the one the game finds.
	[Fact]
	public void ADuplicateMovingWorldSingletonLeavesTheFirst()
	{
		Game.Start();
		WallOfDeath wall = WallOfDeath.Instance;
		// The copy gets a frame to wake; Instance must still be the first wall.
		UnityEngine.Object.Instantiate(wall.gameObject);
		Game.Run("wait 0.1");
		Assert.Same(wall, WallOfDeath.Instance);
	}

	// Popping the inner of two pushed worlds brings back the middle world with its own template.
	[Fact]
	public void PoppingANestedWorldRestoresTheMiddleWorldsTemplate()
	{
		Start("Plain");
		// World 2 is pushed on top of the start world, then world 50 on top of that.
		Spawner.PushWorld(WorldTemplate.GetWorld(2));
		Game.Run("wait 0.2");
		Spawner.PushWorld(WorldTemplate.GetWorld(50));
		Game.Run("wait 0.2");
		Spawner.PopWorld();
		Assert.Equal(2, Spawner.Template.WorldIndex);
	}

	// Each segment starts where the one before ends.
	private static void Joined()
	{
		List<WorldSegment> live = Segments();
		Assert.True(live.Count > 3);
		for (int i = 1; i < live.Count; i++)
		{
			// Inactive children are included, so a hidden end marker still counts; the first
			// marker of each kind is used.
			Vector3 end = live[i - 1].GetComponentsInChildren<SegmentEnd>(true)[0].transform.position;
			Assert.Equal(0f, Vector3.Distance(end, live[i].GetComponentsInChildren<SegmentStart>(true)[0].transform.position), 2);
		}
	}

	[Fact]
	public void PickupsCountAndShow()
	{
		Start("Treasure", "Treasure", "PolarBear", "Raft");
		SecretCharacters secrets = Game.Get<SecretCharacters>("SecretCharacters");
		List<WorldSegment> live = Segments();
		// live[0] is the start segment, so passing live[2]'s origin means the first Treasure has
		// been run through: 5 coins and one donut.
		Game.Until(() => P.transform.position.z > live[2].transform.position.z);
		Assert.Equal(5, CoinHandler.coins);
		Assert.Equal("5", Game.Label("Panel-Coins/Label-Coins"));
		Assert.Equal(1, secrets.pickedUpDonuts);
		// Passing live[3] ends the second Treasure, raising the count to 17 coins and 2 donuts.
		Game.Until(() => P.transform.position.z > live[3].transform.position.z);
		Assert.Equal(17, CoinHandler.coins);
		Assert.Equal("17", Game.Label("Panel-Coins/Label-Coins"));
		Assert.Equal(2, secrets.pickedUpDonuts);
		Game.Until(() => P.transform.position.z > live[4].transform.position.z);
		Assert.Equal(1, secrets.catchedPolarBears);
		// The caught bear is hidden inside the PolarBear segment.
		Assert.False(live[3].transform.Find("PolarBear/Bear").gameObject.activeSelf);
		Transform crate = live[4].transform.Find("Crate");
		float low = crate.localPosition.y;
		// The Raft's crate rises more than 17.9 units within 10 s.
		Game.Until(() => crate.localPosition.y > low + 17.9f, 10);
		// Once the donut count is set to 100, rebuilding the world puts no Donut in the segment
		// after the start.
		secrets.pickedUpDonuts = 100;
		Game.Send("GuiController", "setWorld", Spawner.Template.WorldIndex);
		Game.Run("wait 0.1");
		Assert.Null(Segments()[1].transform.Find("Donut"));
		Game.NoErrors();
	}

	[Theory]
	[InlineData("Spikes", "Spiked")]
	[InlineData("MeatPlant", "Eaten")]
	[InlineData("PlantMine", "Exploded")]
	[InlineData("SpitPlant", "PlantSpit")]
	[InlineData("LogGiant", "Logged")]
	[InlineData("Snowman", "Snowballed")]
	[InlineData("Yeti", "Icicled")]
	[InlineData("Plain Plain Plain Plain Plain Snowball", "FlattenedVertical")]
	[InlineData("Bandit", "FlattenedVertical")]
	[InlineData("Crusher", "FlattenedVertical")]
	[InlineData("FallingBridge", "Drowned")]
	[InlineData("River", "Drowned")]
	[InlineData("Fence", "WallOfDeath")]
	public void EachHazardKillsWithItsDeathType(string hazard, string death)
	{
		// With seed 2 the first crusher crosses the middle lane just as the player passes it.
		Start(2, hazard.Split(' '));
		Game.Until(() => !PlayerController.Alive, 60);
		// The first "Killed:" log line names the death type.
		Assert.Equal("Warning: Killed: " + death, EngineHost.Log.First(l => l.Contains("Killed:")));
		Game.Until(() => Game.Active("Panel-GameOver"), 5);
		// A game over writes a screenshot to the ScreenshotManager's path.
		Assert.True(File.Exists(SingletonBehavior<ScreenshotManager>.Instance.ImagePath));
		// Exactly one kill is logged, so a death is not reported twice.
		Assert.Single(EngineHost.Log, l => l.Contains("Killed:"));
		Game.NoErrors();
	}

	[Fact]
	public void TutorialPromptsPauseUntilOk()
	{
		// With the tutorial not done, the built world is world 100.
		Game.Start(tutorialDone: false);
		Assert.Equal(100, Spawner.Template.WorldIndex);
		Game.StartRun();
		// Both prompts show in order, and with true each one is checked to pause the world.
		Assert.Equal(new[] { "Jump over the river.\nTouch to jump.", "Avoid obstacles.\nSwipe left or right to move." }, PlayTutorial(true));
		Assert.True(PlayerController.Alive);
		// After both prompts tutID reads 21.
		Assert.Equal(21, PlayerPrefs.GetInt("tutID"));
		Game.NoErrors();
	}

	// A drowning's splash must not bring a prompt back over the game over, whether at the river's near edge or, after
	// a late jump, in its far half. The tutorial game over's own button leads to the menu with the tutorial world built again.
	[Fact]
	public void TutorialRunThatDrownsEndsOnTheGameOver()
	{
		Game.Start(tutorialDone: false);
		Game.StartRun();
		// The first prompt is dismissed and no tap follows, so the player runs into the river and
		// drowns at its near edge, 128 to 136 units into TutJump.
		Game.Run("wait 8", "press Panel-Message hideInfoMessage");
		WorldSegment jump = Segments().First(s => Name(s) == "TutJump");
		Assert.InRange(DrownInTutorial(jump, 11), 128, 136);
		Game.Run("press Panel-GameOver restartGame");
		// The game over's restart button returns to the menu with world 100 built again; the old
		// TutJump has been destroyed.
		Assert.True(Game.Active("MainMenuGui"));
		Assert.Equal(100, Spawner.Template.WorldIndex);
		Assert.True(jump == null);
		Game.StartRun();
		Game.Run("wait 8");
		Assert.Equal("Jump over the river.\nTouch to jump.", Game.Label("Panel-Message/Message/Label"));
		// The tap after 3.45 s is a late jump, so the player drowns in the far half, 152 to 160
		// units in.
		Game.Run("press Panel-Message hideInfoMessage", "wait 3.45", "tap");
		Assert.InRange(DrownInTutorial(Segments().First(s => Name(s) == "TutJump"), 12), 152, 160);
	}

	// Waits for the drowning and then five seconds on the game over; returns where in the segment the player drowned.
	private static float DrownInTutorial(WorldSegment jump, int tutID)
	{
		Game.Until(() => !PlayerController.Alive, 10);
		// The offset into the segment is taken at the moment of death, before the wait for the
		// game over.
		float z = P.transform.position.z - jump.transform.position.z;
		Game.Until(() => Game.Active("Panel-GameOver"), 5);
		Game.Run("wait 1");
		string distance = Game.Label("Panel-GameOver/Label-Distance");
		// Four more seconds pass while the splash plays out. The checks below show that no prompt
		// came back: time runs at 1, the message is hidden and the distance label has not changed
		// since the first second.
		Game.Run("wait 4");
		Assert.Equal("Warning: Killed: Drowned", EngineHost.Log.Last(l => l.Contains("Killed:")));
		Assert.Equal(tutID, PlayerPrefs.GetInt("tutID"));
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Game.Active("Panel-Message/Message"));
		Assert.True(Game.Active("Panel-GameOver/Tutorial"));
		Assert.Equal(distance, Game.Label("Panel-GameOver/Label-Distance"));
		return z;
	}

	[Theory]
	[InlineData(21, "Avoid", 22)]
	[InlineData(22, "", 22)]
	public void EachTutorialPromptShowsAtMostTwice(int tutID, string prompts, int after)
	{
		// The prefs string sets tutID before boot. From 21 the "Avoid" prompt shows once more and
		// tutID becomes 22; from 22 no prompt shows.
		Game.Start(prefs: "\"tutID\": " + tutID);
		Game.StartRun();
		// Only the first word of each prompt is kept, and the words are joined with spaces, so no
		// prompts gives "".
		Assert.Equal(prompts, string.Join(" ", PlayTutorial(false).Select(m => m.Split(' ')[0])));
		Assert.Equal(after, PlayerPrefs.GetInt("tutID"));
	}

	// Runs through the jump and swipe segments of the tutorial world: answers each prompt with OK, jumps the river
	// and steps round the rock. Returns the prompts shown.
	private static List<string> PlayTutorial(bool checkPause)
	{
		List<string> shown = new List<string>();
		Transform jump = Segments().First(s => Name(s) == "TutJump").transform, swipe = Segments().First(s => Name(s) == "TutSwipe").transform;
		bool jumped = false, swiped = false;
		Game.Until(() =>
		{
			// A prompt stops time, so timeScale 0 is how a shown prompt is found on each poll.
			if (Time.timeScale == 0)
			{
				shown.Add(Game.Label("Panel-Message/Message/Label"));
				if (checkPause)
				{
					// The player's offset into TutJump must not change during a second of paused
					// time.
					float z = P.transform.position.z - jump.position.z;
					Game.Run("wait 1");
					Assert.True(WorldMovement.Paused && Game.Active("Panel-Message/Message"));
					Assert.Equal(z, P.transform.position.z - jump.position.z);
				}
				Game.Run("press Panel-Message hideInfoMessage");
				Assert.False(WorldMovement.Paused || Game.Active("Panel-Message/Message"));
				Assert.Equal(1f, Time.timeScale);
			}
			// Each input is sent once: a tap 112 units into TutJump to clear the river and a swipe
			// left 116 units into TutSwipe to pass the rock. The loop ends 160 units into
			// TutSwipe, or fails after 30 s.
			if (!jumped && P.transform.position.z > jump.position.z + 112)
			{
				jumped = true;
				Game.Run("tap");
			}
			if (!swiped && P.transform.position.z > swipe.position.z + 116)
			{
				swiped = true;
				Game.Run("swipe left");
			}
			return P.transform.position.z > swipe.position.z + 160;
		}, 30);
		return shown;
	}

	[Fact]
	public void CharacterRunsJumpsIdlesAndExplodes()
	{
		Start("PlantMine");
		Transform model = P.transform.GetChild(0);
		MeshFilter mesh = model.GetComponent<MeshFilter>();
		Vector3 runScale = model.localScale;
		// While running, the model steps through the three Rabbit meshes within a second.
		Assert.Equal(new[] { "Rabbit 1", "Rabbit 2", "Rabbit 3" }, Frames(mesh, 1));
		List<Vector3> poses = new List<Vector3>();
		for (int i = 0; i < 2; i++)
		{
			Game.Until(() => P.controller.isGrounded);
			// In the air the jump mesh shows, and the model is scaled or rotated away from its run
			// pose.
			Game.Run("tap", "wait 0.2");
			Assert.Equal("Rabbit 0", mesh.mesh.name);
			Assert.True(model.localScale != runScale || model.rotation != Quaternion.identity);
			// After the landing the run cycle plays again within half a second, and the scale is
			// recorded to compare with the run pose.
			Game.Run("wait 1.1");
			Assert.Equal(3, Frames(mesh, 0.5f).Count);
			poses.Add(model.localScale);
			Assert.Equal(Quaternion.identity, model.rotation);
		}
		Game.Until(() => !PlayerController.Alive, 20);
		Assert.Equal("Rabbit 0", mesh.mesh.name);
		Game.Run("wait 0.1");
		// On death by the mine, the model is hidden, ExplodingCharacter shows in its place and the
		// exploder reports one explosion.
		Assert.False(model.gameObject.activeSelf);
		Assert.True(P.transform.Find("ExplodingCharacter").gameObject.activeSelf);
		Assert.Equal(1, P.GetComponentInChildren<PicaVoxel.Exploder>().explosions);
		// Each landing brings the scale back to the run scale.
		Assert.All(poses, scale => Assert.Equal(runScale, scale));
	}

	// The meshes shown over the given seconds.
	private static List<string> Frames(MeshFilter mesh, float seconds)
	{
		SortedSet<string> seen = new SortedSet<string>();
		// Steps one frame per pass, so the loop covers seconds / FrameTime frames.
		for (float t = 0; t < seconds; t += Program.FrameTime)
		{
			Game.Run("wait 0");
			seen.Add(mesh.mesh.name);
		}
		// The set drops repeats and sorts the names, so the result can be compared with a fixed
		// array.
		return seen.ToList();
	}

	[Fact]
	public void EffectControllerBurstsAndChains()
	{
		Game.Start();
		Game.Run("wait 1");
		// Effect 2 bursts 40 particles at once. At 0.6 s effect 3 adds 50, at 1.2 s effect 2
		// bursts again to 80, and the effect camera turns off between 3.9 s and 4.3 s.
		Game.Send("EffectController", "playEffect", 2);
		// emittedCount is the particle system's running total, which is why 40 grows to 80.
		Func<int, int> emitted = i => Scene.Find("Effect " + i + "/Emitter").GetComponent<ParticleSystem>().emittedCount;
		Assert.True(Game.Active("Effect Camera"));
		Assert.Equal("Effect2", NGUITools.lastSound);
		Assert.Equal(new[] { 40, 0 }, new[] { emitted(2), emitted(3) });
		Game.Run("wait 0.6");
		Assert.Equal(new[] { 40, 50 }, new[] { emitted(2), emitted(3) });
		Game.Run("wait 0.6");
		Assert.Equal(new[] { 80, 50 }, new[] { emitted(2), emitted(3) });
		Game.Run("wait 2.7");
		Assert.True(Game.Active("Effect Camera"));
		Game.Run("wait 0.4");
		Assert.False(Game.Active("Effect Camera"));
	}

	[Fact]
	public void MenuWidgetsBlinkSlideTurnAndLeave()
	{
		Game.Start();
		Game.Run("wait 3");
		Transform hand = Scene.Find("HandTip/Hand").transform;
		// Two samples 0.5 s apart: the click mark toggles, and the hand sits 10 units higher in
		// the sample where the click shows.
		bool[] click = new bool[2];
		float[] handY = new float[2];
		for (int i = 0; i < 2; i++)
		{
			Game.Run("wait 0.5");
			click[i] = Game.Active("HandTip/Click");
			handY[i] = hand.localPosition.y;
		}
		Assert.NotEqual(click[0], click[1]);
		Assert.Equal(10f, click[0] ? handY[0] - handY[1] : handY[1] - handY[0], 3);

		Transform windmill = Segments()[0].transform.Find("Windmill");
		Quaternion turned = windmill.rotation;
		Game.Run("wait 0.5");
		// The menu's windmill turns by more than a degree in half a second.
		Assert.True(Quaternion.Angle(turned, windmill.rotation) > 1f);

		Transform connecting = Scene.Find("Panel-ConnectingStore/Connecting").transform;
		Game.Send("Panel-ConnectingStore", "showConnectingMessage");
		// The connecting message slides in from above 300 to 0 within 0.5 s, then hides at -400
		// within another 1.5 s.
		Assert.True(connecting.gameObject.activeSelf && connecting.localPosition.y > 300);
		Game.Run("wait 0.5");
		Assert.Equal(0f, connecting.localPosition.y, 1);
		Game.Run("wait 1.5");
		Assert.False(connecting.gameObject.activeSelf);
		Assert.Equal(-400f, connecting.localPosition.y, 1);

		Game.Send("Transporting", "showSecretScreen");
		Assert.Equal(new[] { true, true, false }, new[] { Game.Active("Transporting Panel"), Game.Active("Label-ToSecret"), Game.Active("Label-GoBack") });
		Game.Send("Transporting", "showBackFromSecretScreen");
		Assert.Equal(new[] { true, false, true }, new[] { Game.Active("Transporting Panel"), Game.Active("Label-ToSecret"), Game.Active("Label-GoBack") });
		Game.Send("Transporting", "closeSecretScreen");
		Assert.False(Game.Active("Transporting Panel"));

		Game.Run("press MainMenu infoButtonPressed");
		Assert.True(Game.Active("Panel-Message/Message"));
		Assert.StartsWith("How to play:", Game.Label("Panel-Message/Message/Label"));
		Game.Run("press Panel-Message hideInfoMessage");
		Assert.False(Game.Active("Panel-Message/Message"));

		// A copy of HolyEffect destroys itself between 4.9 s and 5.1 s.
		GameObject holy = UnityEngine.Object.Instantiate(Scene.Find("HolyEffect"));
		Game.Run("wait 4.9");
		Assert.True(holy != null);
		Game.Run("wait 0.2");
		Assert.True(holy == null);
		Game.NoErrors();
	}

	[Fact]
	public void TeleportLiftsThePlayerOutAndSetsItDownIn()
	{
		Start("Teleport");
		// Exactly one teleport effect appears, and the world stops moving while it plays.
		Game.Until(() => UnityEngine.Object.FindObjectsOfType<TeleportEffect>().Length > 0, 20);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<TeleportEffect>());
		Assert.Equal(0f, WorldMovement.ForwardSpeed);
		Transform body = P.transform.GetChild(0);
		float lift = 0;
		// Records the body's height on each poll and keeps the last value once the body is
		// destroyed.
		Game.Until(() => (lift = body == null ? lift : body.localPosition.y) >= 0 && body == null, 3);
		// A new body appears more than 20 units up within a second and is set down before the
		// world moves again at speed 30.
		Game.Until(() => P && P.transform.GetChild(0).localPosition.y > 20, 1);
		body = P.transform.GetChild(0);
		Game.Until(() => WorldMovement.ForwardSpeed > 0, 2);
		Assert.Equal(30f, WorldMovement.ForwardSpeed);
		// The body rises by at least the effect's lift height (24) on the way out and is set down on the way in.
		Assert.True(lift >= 24f, "lift " + lift);
		Assert.InRange(body.localPosition.y, 0f, 2f);
	}

	[Fact]
	public void IciclesFallOnTheGroundAndFade()
	{
		Start("Yeti");
		Game.Until(() => UnityEngine.Object.FindObjectsOfType<FadingObject>().Length > 0, 20);
		FadingObject[] icicles = UnityEngine.Object.FindObjectsOfType<FadingObject>();
		// The yeti drops 25 icicles, all at ground height, and they are destroyed between 2.9 s
		// and 3.1 s.
		Assert.Equal(25, icicles.Length);
		Assert.All(icicles, i => Assert.Equal(Scene.GroundTop, i.transform.position.y));
		Game.Run("wait 2.9");
		Assert.All(icicles, i => Assert.True(i != null));
		Game.Run("wait 0.2");
		Assert.All(icicles, i => Assert.True(i == null));
	}

	// A player in the lane beside the icicle grid stays in reach, and the yeti attacks again after its interval.
	[Fact]
	public void YetiAttacksAgainAfterItsInterval()
	{
		Start("Yeti");
		// Three swipes put the player in lane 3, beside the icicle grid.
		Game.Run("swipe right", "wait 0.2", "swipe right", "wait 0.2", "swipe right");
		Game.Until(() => UnityEngine.Object.FindObjectsOfType<FadingObject>().Length > 0, 20);
		Game.Run("wait 2.1");
		Assert.True(PlayerController.Alive);
		// The first 25 icicles have not faded yet, so a second attack brings the count to 50.
		Assert.Equal(50, UnityEngine.Object.FindObjectsOfType<FadingObject>().Length);
	}

	// A snowball thrown from high above the player still comes down on it.
	[Fact]
	public void BallisticShotFromAboveHitsThePlayer()
	{
		Start("Plain");
		BallisticProjectile shot = Scene.Prefabs.transform.Find("Snowballed").GetComponent<BallisticProjectile>();
		// The snowball prefab is placed 100 up and 100 ahead of the player and parented to the
		// start segment.
		UnityEngine.Object.Instantiate(shot, P.transform.position + new Vector3(0, 100, 100), Quaternion.identity).transform.parent = Segments()[0].transform;
		Game.Until(() => !PlayerController.Alive, 5);
		Assert.Equal("Warning: Killed: Snowballed", EngineHost.Log.First(l => l.Contains("Killed:")));
	}

	// A snowball shakes the camera once when it lands, not on every step that it rests on the ground.
	[Fact]
	public void ALandedSnowballShakesTheCameraOnce()
	{
		Game.Start();
		Game.Run("wait 1");
		// The prefab is changed before the world is built, so every copy in the world has
		// ShakeScreen 4.
		Scene.Segments["Snowball"].GetComponentsInChildren<Snowball>(true)[0].ShakeScreen = 4;
		Game.OneSegmentWorld("Snowball");
		HashSet<iTween> shakes = new HashSet<iTween>();
		for (int i = 0; i < 30; i++)
		{
			Game.Run("wait 0");
			// Collecting iTween components on the camera over 30 frames gives the distinct shakes
			// started; more than one per snowball would mean repeat shakes while resting.
			shakes.UnionWith(PlayerCamera.Instance.gameObject.GetComponents<iTween>());
		}
		Assert.InRange(shakes.Count, 1, UnityEngine.Object.FindObjectsOfType<Snowball>().Length);
	}

	// With randomness 1 a shooter waits from no time to twice its interval (here 2 s) before its next shot.
	[Fact]
	public void ShooterRandomnessSpreadsTheWaitAroundTheInterval()
	{
		Start("Plain");
		Shooter ent = Scene.Segments["AngryEnt"].GetComponentsInChildren<Shooter>(true)[0];
		// _randomness is private, so it is set by reflection on the prefab before the 40 copies
		// are made.
		typeof(Shooter).GetField("_randomness", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ent, 1f);
		List<Shooter> ents = Enumerable.Range(0, 40).Select(i => UnityEngine.Object.Instantiate(ent, P.transform.position + Vector3.forward * 100, Quaternion.identity)).ToList();
		Game.Run("wait 0");
		FieldInfo next = typeof(Shooter).GetField("_nextShotTime", BindingFlags.NonPublic | BindingFlags.Instance);
		// The wait is the private _nextShotTime minus now. With an interval of 2 the waits span 0
		// to 4 s; across 40 shooters the shortest must fall under 1 s and the longest over 3 s.
		float[] waits = ents.Select(e => (float)next.GetValue(e) - Time.time).ToArray();
		Assert.InRange(waits.Min(), 0f, 1f);
		Assert.InRange(waits.Max(), 3f, 4f);
	}

	[Fact]
	public void WaterDrownsAndSplashes()
	{
		Start("Coins", "River");
		Transform river = Segments().First(s => Name(s) == "River").transform;
		// The player passes 50 units into the River segment still alive, then drowns 4 cells in
		// (plus up to 2 units).
		Game.Until(() => P.transform.position.z > river.position.z + 50 || !PlayerController.Alive, 20);
		Assert.True(PlayerController.Alive);
		Game.Until(() => !PlayerController.Alive, 5);
		Assert.InRange(P.transform.position.z - river.position.z, 4 * Scene.Cell, 4 * Scene.Cell + 2);
		Assert.Equal("Warning: Killed: Drowned", EngineHost.Log.First(l => l.Contains("Killed:")));
		Game.Run("wait 0.1");
		FallingObject[] drops = UnityEngine.Object.FindObjectsOfType<FallingObject>();
		// The splash makes 12 to 20 falling drops; the body sinks more than 20 units over 3 s, and
		// every drop is destroyed within 5 s.
		Assert.InRange(drops.Length, 12, 20);
		float sunk = P.transform.position.y;
		Game.Run("wait 3");
		Assert.True(P.transform.position.y < sunk - 20);
		Game.Until(() => drops.All(d => d == null), 5);
	}

	[Fact]
	public void VoxelStructureAnswersForFilledEmptyOutsideAndWater()
	{
		Game.Start();
		VoxelStructure v = UnityEngine.Object.Instantiate(Scene.Segments["River"]).GetComponent<VoxelStructure>();
		v.transform.position = new Vector3(100, 0, 200);
		// Offsets from the segment at (100, 0, 200) are (49, 47, 79); divided by 16 and rounded
		// down, that gives voxel (3, 2, 4).
		Vector3i? cell = v.WorldToVoxel(new Vector3(100 + 16 * 3 + 1, 47, 200 + 16 * 4 + 15));
		Assert.Equal(new Vector3i(3, 2, 4), cell.Value);
		// y 90 gives voxel y 5 even though GetVoxel treats y 3 as outside, so only a point below y
		// 0 returns null.
		Assert.Equal(new Vector3i(3, 5, 4), v.WorldToVoxel(new Vector3(149, 90, 265)).Value);
		// x 99 lies left of the origin, and z 360 lies 160 units in, which is voxel z 10, outside
		// the 0 to 9 range.
		Assert.Null(v.WorldToVoxel(new Vector3(99, 47, 265)));
		Assert.Null(v.WorldToVoxel(new Vector3(149, 47, 360)));
		Assert.Null(v.WorldToVoxel(new Vector3(149, -1, 265)));
		// x 243 is 143 units in, which is voxel 8 and inside; x 245 is 145 units in, which is
		// voxel 9 and outside the 0 to 8 range. y does not matter.
		Assert.True(v.ContainsXZ(new Vector3(243, 1000, 359)) && !v.ContainsXZ(new Vector3(245, 0, 300)));

		VoxelTemplate water = v.GetVoxelTemplate(cell.Value);
		Assert.Equal(2, v.GetVoxel(cell.Value));
		Assert.Equal(PlayerController.DeathTypes.Drowned, water.DeathType);
		Assert.NotNull(water.Splash);
		Assert.Equal(PlayerController.DeathTypes.None, v.GetVoxelTemplate(new Vector3i(3, 1, 4)).DeathType);
		// The top active voxel of column (3, 4) is y 2, the water.
		Assert.Equal(2, v.TerrainHeightAt(3, 4));

		// Voxels are indexed x + 9 * (y + 3 * z), so for (3, 2, 4) that is 3 + 9 * 14 = 129.
		v.Voxels[3 + 9 * (2 + 3 * 4)].Active = false;
		Assert.Equal(0, v.GetVoxel(cell.Value));
		Assert.Null(v.GetVoxelTemplate(cell.Value));
		Assert.Equal(1, v.TerrainHeightAt(3, 4));
		v.Voxels[3 + 9 * (1 + 3 * 4)].Active = false;
		v.Voxels[3 + 9 * (0 + 3 * 4)].Active = false;
		// With the column empty the height is -1, and columns outside the grid also give -1.
		Assert.Equal(-1, v.TerrainHeightAt(3, 4));
		foreach (Vector3i outside in new[] { new Vector3i(-1, 0, 0), new Vector3i(0, 3, 0), new Vector3i(0, -1, 0), new Vector3i(9, 0, 0), new Vector3i(0, 0, 10) })
		{
			Assert.Equal(0, v.GetVoxel(outside));
			Assert.Null(v.GetVoxelTemplate(outside));
		}
		Assert.Equal(-1, v.TerrainHeightAt(9, 0));
		Assert.Equal(-1, v.TerrainHeightAt(0, -1));

		PicaVoxel.Voxel voxel = new PicaVoxel.Voxel { Active = true, Value = 3, Color = new Color32(10, 200, 30, 255) };
		PicaVoxel.Voxel back = new PicaVoxel.Voxel(voxel.ToBytes());
		// ToBytes writes active, value and the red, green and blue bytes; alpha is not stored and
		// comes back as 255.
		Assert.Equal(new byte[] { 1, 3, 10, 200, 30 }, back.ToBytes());
		Assert.True(back.Active);
		Assert.Equal(new Color32(10, 200, 30, 255), (Color32)back.Color);
		// A three-byte array is too short for a voxel; it comes back inactive with the Value
		// asserted below.
		PicaVoxel.Voxel bad = new PicaVoxel.Voxel(new byte[] { 1, 3, 10 });
		Assert.False(bad.Active);
		Assert.Equal(128, bad.Value);
	}

	[Fact]
	public void EachSegmentComesFromTheListForItsDistance()
	{
		Game.Start();
		Game.Run("wait 1");
		Game.OneSegmentWorld("Coins", "Treasure", "Rocks");
		// The given lists follow the start segment in order, and the last list repeats.
		Assert.Equal(new[] { "Start", "Coins", "Treasure", "Rocks", "Rocks" }, Segments().Select(Name).Take(5));
	}

	[Fact]
	public void SegmentsFollowTheirWeightsAndNeverRepeat()
	{
		Game.Start();
		Game.Run("wait 1");
		Dictionary<string, int> first = new Dictionary<string, int>();
		List<string> repeats = new List<string>();
		const int Worlds = 150;
		for (int i = 0; i < Worlds; i++)
		{
			Game.Send("GuiController", "setWorld", 1);
			List<string> names = Segments().Select(Name).ToList();
			first[names[1]] = first.GetValueOrDefault(names[1]) + 1;
			// k > 0 skips the start segment; any segment equal to the one before it is recorded as
			// a repeat.
			repeats.AddRange(names.Where((n, k) => k > 0 && n == names[k - 1]));
		}
		// World 1's first list after the start: Coins 3, River 2, Treasure 2, Rocks 2.
		Assert.Equal(new[] { "Coins", "River", "Rocks", "Treasure" }, first.Keys.OrderBy(k => k));
		// Coins' weight 3 of 9 over 150 worlds expects 50 (±20); the others' 2 of 9 expects 33
		// with integer division (±18).
		Assert.InRange(first["Coins"], Worlds * 3 / 9 - 20, Worlds * 3 / 9 + 20);
		foreach (string name in new[] { "River", "Treasure", "Rocks" })
		{
			Assert.InRange(first[name], Worlds * 2 / 9 - 18, Worlds * 2 / 9 + 18);
		}
		Assert.Empty(repeats);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void SpawnPointsPickByWeightAndCopiesMatch(bool copyWakesFirst)
	{
		Game.Start();
		if (copyWakesFirst)
		{
			// The point with the list wakes after the point that copies it.
			SpawnPoint[] pair = Scene.Segments["Rocks"].GetComponentsInChildren<SpawnPoint>(true);
			// Swapping the roles makes pair[0] copy from pair[1], so the copier can wake before
			// the point that holds the list.
			pair[1]._spawnList = pair[0]._spawnList;
			pair[1]._copyFrom = null;
			pair[0]._spawnList = null;
			pair[0]._copyFrom = pair[1];
		}
		List<GameObject> rocks = Enumerable.Range(0, 300).Select(i => UnityEngine.Object.Instantiate(Scene.Segments["Rocks"]).gameObject).ToList();
		Game.Run("wait 0");
		// Concatenates the names of every child within 1 unit of the lane and cell position; ""
		// means nothing spawned there.
		Func<GameObject, float, float, string> at = (segment, lane, z) => string.Concat(segment.transform.Cast<Transform>()
			.Where(t => Mathf.Abs(t.localPosition.x - Scene.MiddleLane - lane * Scene.Cell) < 1 && Mathf.Abs(t.localPosition.z - z * Scene.Cell) < 1)
			.Select(t => t.name.Replace("(Clone)", "")));
		Func<float, float, Dictionary<string, int>> count = (lane, z) => rocks.GroupBy(r => at(r, lane, z)).ToDictionary(g => g.Key, g => g.Count());
		// A point with the shared list Rock 2, Coin 2, nothing 1; a point with its own Rock 1, Coins 3.
		Dictionary<string, int> shared = count(-3, 8), own = count(0, 6);
		// Over 300 segments, weights 2, 2 and 1 expect about 120 rocks, 120 coins and 60 empty.
		Assert.InRange(shared["Rock"], 95, 145);
		Assert.InRange(shared["Coin"], 95, 145);
		Assert.InRange(shared[""], 40, 80);
		// Weights 3 and 1 expect about 225 coins and 75 rocks.
		Assert.InRange(own["Coin"], 200, 250);
		Assert.InRange(own["Rock"], 50, 100);
		// The copying point at lane 2 always matches the point at lane -2; about a fifth of them
		// are empty, near the 60 that the nothing weight of 1 in 5 gives.
		Assert.All(rocks, r => Assert.Equal(at(r, -2, 3), at(r, 2, 3)));
		Assert.InRange(rocks.Count(r => at(r, -2, 3) == ""), 40, 80);
	}

	[Fact]
	public void ChoosersKeepTheirCounts()
	{
		Game.Start();
		List<Transform> coins = Enumerable.Range(0, 200).Select(i => UnityEngine.Object.Instantiate(Scene.Segments["Coins"]).transform).ToList();
		List<Transform> plants = Enumerable.Range(0, 200).Select(i => UnityEngine.Object.Instantiate(Scene.Segments["MeatPlant"]).transform).ToList();
		List<Transform> spikes = Enumerable.Range(0, 50).Select(i => UnityEngine.Object.Instantiate(Scene.Segments["Spikes"]).transform).ToList();
		Game.Run("wait 0");
		// Every Coins segment keeps exactly two active rows; the bonus coins show in about half of
		// 200, between 70 and 130.
		Assert.All(coins, c => Assert.Equal(2, c.Find("Rows").Cast<Transform>().Count(r => r.gameObject.activeSelf)));
		Assert.InRange(coins.Count(c => c.Find("Bonus/Coins").gameObject.activeSelf), 70, 130);
		int[] extras = coins.Select(c => c.Find("Extras").Cast<Transform>().Count(e => e.gameObject.activeSelf)).ToArray();
		// Extras average about 1.5 per segment (240 to 360 over 200), and both 0 and 3 occur.
		Assert.InRange(extras.Sum(), 240, 360);
		Assert.Contains(0, extras);
		Assert.Contains(3, extras);
		// About half the plants get a second MeatEatingPlant, and each has one without a Chance
		// child. Every Spikes segment has exactly two spikes.
		Assert.InRange(plants.Count(p => p.Cast<Transform>().Count(t => t.name == "MeatEatingPlant") == 2), 70, 130);
		Assert.All(plants, p => Assert.Contains(p.Cast<Transform>(), t => t.name == "MeatEatingPlant" && t.Find("Chance") == null));
		Assert.All(spikes, s => Assert.Equal(2, s.Cast<Transform>().Count(t => t.name == "Spike")));
	}
}
