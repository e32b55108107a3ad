// The stand-in scene's worlds: voxel templates, segment prefabs (floor collider, voxel ground, anchors and contents),
// segment lists and the world templates 1 (meadow), 2 (snow), 50 (secret, the teleport target) and 100 (tutorial).
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using PicaVoxel;
using Death = PlayerController.DeathTypes;

public static partial class Scene
{
	/// <summary>
	/// Each grid cell is 16 units, so a segment is 9 × 16 = 144 units wide and 10 × 16 = 160 long,
	/// with a ground 3 voxels (48 units) deep.
	/// </summary>
	public const float Cell = 16f;
	public const int SegmentWidth = 9;
	public const int SegmentLength = 10;
	public const int GroundHeight = 3;

	// The top of the ground, where the player's feet are.
	public const float GroundTop = Cell * GroundHeight;

	// x of the middle lane within a segment.
	public const float MiddleLane = Cell * SegmentWidth / 2f;

	// The characters' layer: not Default, which projectiles, droplets and falling platforms take for terrain.
	public const int PlayerLayer = 10;

	// Every segment prefab by name.
	public static readonly Dictionary<string, WorldSegment> Segments = new Dictionary<string, WorldSegment>();

	/// <summary>
	/// BuildPrefabs fills these before any Segment, Coin or TeleportFx call reads them, so it must
	/// run first in BuildWorlds.
	/// </summary>
	private static VoxelTemplate groundVoxel, waterVoxel, grassVoxel;
	/// <summary>
	/// Segment reads this when it fills a new segment's voxels, so setting it before a group of
	/// Segment calls colours that whole group's ground.
	/// </summary>
	private static Color groundColor;
	private static GameObject rockPrefab, coinPrefab;
	private static FallingObject sparkle;

	/// <summary>
	/// Builds every segment prefab, the secret world, the meadow, the snow and the tutorial, and
	/// returns world 1. The order matters. BuildPrefabs comes first. The secret world is built
	/// before the meadow because the teleport segment needs its template. All segments are built
	/// before any L call, because L looks them up by name.
	/// </summary>
	private static WorldTemplate BuildWorlds(GameObject worlds)
	{
		// Clearing first lets a rebuild replace every prefab. Segment then stores the new object
		// under each name, and the L lookups further down find this build's segments.
		Segments.Clear();
		BuildPrefabs();

		// Gold ground for the two secret segments, which are created next.
		groundColor = new Color(1f, 0.85f, 0.3f);
		WorldSegment secretStart = Segment("SecretStart");
		AddSpawner(secretStart);
		for (int lane = -1; lane <= 1; lane++)
		{
			// Three lanes (-1, 0, 1), each holding six coins from cell 4 to cell 9.
			Row(secretStart.gameObject, lane, 4, 6);
		}
		WorldSegment secretCoins = Segment("SecretCoins");
		for (int lane = -2; lane <= 2; lane++)
		{
			// Five lanes (-2 to 2), each holding eight coins in cells 0 to 7.
			Row(secretCoins.gameObject, lane, 0, 8);
		}
		// A full-width (144) trigger only 4 deep, on layer 2, near the far end (z = 9 × 16 = 144),
		// so the player cannot get past without touching it.
		Block("TeleportEnd", secretCoins.gameObject, 0, 9, V(144, 48, 4), 2, true).AddComponent<TeleportEnd>();
		// World 50 is built from two single-segment lists. Its start list has distance 0, and
		// secretCoins, as the last list, gets 1e6.
		WorldTemplate secret = World(worlds, 50, List(secretStart), List(secretCoins));

		groundColor = new Color(0.3f, 0.6f, 0.2f);
		// The secret template is handed on so the meadow's Teleport segment can point at it.
		BuildMeadow(secret);
		groundColor = new Color(0.95f, 0.95f, 1f);
		BuildSnow();

		// Weights are relative within one list. In the first list, "Coins:3" is drawn three times
		// as often as an unweighted entry.
		SegmentList easy = L("Plain", "Coins:3", "River:2", "Treasure:2", "Rocks:2");
		SegmentList easy2 = L("Plain", "Coins", "River:2", "Treasure", "Rocks:2", "Spikes:2", "Fence:2");
		SegmentList mid = L("Plain", "River:2", "Spikes:2", "Logs:2", "Fence", "MeatPlant:2", "SpitPlant", "FallingBridge:2", "Trampoline:2", "Teleport", "Press");
		SegmentList hard = L("Plain", "Coins:2", "River", "Spikes", "Logs", "Fence", "Press", "Squeeze", "MeatPlant", "PlantMine:2", "SpitPlant", "AngryEnt:2",
			"LogGiant:2", "Bandit:2", "FallingBridge", "LogRiver:2", "Crusher:2", "Raft:2", "Trampoline", "Teleport", "Treasure");
		// There are eight lists after "Start", which get distances 20, 40, 60, 80, 100, 120 and
		// 140. The last list, hard, gets 1e6. So the first segments come from easy and easy2, and
		// the mix only moves to mid and then hard further on.
		WorldTemplate world1 = World(worlds, 1, L("Start"), easy, easy, easy2, easy2, mid, mid, mid, hard);
		easy = L("Plain", "Coins:3", "River:2", "PolarBear:2", "Treasure");
		easy2 = L("Plain", "Coins", "River:2", "PolarBear", "Rocks:2", "Spikes:2", "Snowman:2");
		mid = L("Plain", "River", "Snowman:3", "Snowball:3", "Spikes", "FallingBridge:2", "PolarBear", "Trampoline:2", "Yeti:2", "Teleport");
		hard = L("Plain", "Coins:2", "Yeti:3", "Snowman:3", "Snowball:3", "Crusher", "Raft:2", "Teleport", "Fence", "Squeeze", "Press", "Logs", "FallingBridge",
			"PolarBear", "Treasure");
		// The snow world reuses the meadow's "Start" segment, with its green ground and tree,
		// because names resolve through the shared Segments dictionary.
		World(worlds, 2, L("Start"), easy, easy, easy2, easy2, mid, mid, mid, hard);
		// The tutorial gives one segment each from TutJump (distance 20) and TutSwipe (distance
		// 40), then keeps drawing from the last list.
		World(worlds, 100, L("Start"), L("TutJump"), L("TutSwipe"), L("Plain", "Coins:2", "River", "Treasure"));

		GameObject palette = Obj("DoodadPalette", Prefabs);
		// Find("Tree") depends on Decor naming the start segment's child "Tree" in BuildMeadow.
		// Renaming that child makes Find return null here.
		palette.AddComponent<DoodadPalette>().doodads = new List<GameObject> { Segments["Start"].transform.Find("Tree").gameObject, rockPrefab, null };
		return world1;
	}

	private static void BuildPrefabs()
	{
		// Voxel template values follow their positions in Segment's Templates array: 1 is ground,
		// 2 is water and 3 is grass.
		groundVoxel = Voxel("Ground", Death.None, null);
		grassVoxel = Voxel("Grass", Death.None, null);
		grassVoxel.drawFacesInCenter = true;
		GameObject splash = Obj("WaterSplash", Prefabs);
		// The splash prefab must exist before waterVoxel is created, because the water template
		// keeps a reference to it. Each splash spawns between 12 and 20 droplets.
		S(splash.AddComponent<WaterSplash>(), "_droplet", Falling("Droplet"), "_soundEffect", Clip("Splash"), "_minDroplets", 12, "_maxDroplets", 20);
		waterVoxel = Voxel("Water", Death.Drowned, splash);
		sparkle = Falling("Sparkle");

		// Hazard positions its object through At, which adds the middle-lane and ground offsets.
		// The prefab's position is reset to zero below so that spawned copies sit at their spawn
		// point.
		rockPrefab = Hazard(Prefabs, "Rock", 0, 0, V(14, 16, 14), Death.None);
		rockPrefab.transform.localPosition = Vector3.zero;
		coinPrefab = Coin(Prefabs, 0, 0);
		coinPrefab.transform.localPosition = Vector3.zero;
	}

	private static VoxelTemplate Voxel(string name, Death death, GameObject splash)
	{
		VoxelTemplate t = ScriptableObject.CreateInstance<VoxelTemplate>();
		t.name = name;
		t.DeathType = death;
		t.Splash = splash;
		return t;
	}

	// A droplet or particle: falls with a small solid collider until it lands or has fallen far.
	private static FallingObject Falling(string name)
	{
		GameObject go = Obj(name, Prefabs);
		// Layer 2 is Unity's "Ignore Raycast".
		go.layer = 2;
		go.AddComponent<SphereCollider>().radius = 0.5f;
		return go.AddComponent<FallingObject>();
	}

	private static void BuildMeadow(WorldTemplate secret)
	{
		WorldSegment start = Segment("Start");
		AddSpawner(start);
		// Three coins in the middle lane, from cell 5 to cell 7.
		Row(start.gameObject, 0, 5, 3);
		Decor(start.gameObject, "Tree", -5, 3);
		// The windmill stands in lane 5, at x = 72 + 80 = 152, just outside the 0–144 ground.
		S(Decor(start.gameObject, "Windmill", 5, 6).AddComponent<Rotate>(), "speed", 3f, "randomness", 1f);

		WorldSegment coins = Segment("Coins");
		coins.gameObject.AddComponent<VoxelComplex>();
		MasterChooser chooser = Obj("Rows", coins.gameObject).AddComponent<MasterChooser>();
		// Three rows of eight coins each, in lanes -2, 0 and 2. numActive is set to 2 for the
		// chooser.
		chooser.items = new[] { Row(chooser.gameObject, -2, 1, 8), Row(chooser.gameObject, 0, 1, 8), Row(chooser.gameObject, 2, 1, 8) };
		chooser.numActive = 2;
		ShowChance bonus = Obj("Bonus", coins.gameObject).AddComponent<ShowChance>();
		bonus.chance = 50;
		// The bonus row and the extra coins below are built inactive, and their chance components
		// are set to 50.
		bonus.showThis = Row(bonus.gameObject, 4, 2, 6);
		bonus.showThis.SetActive(false);
		ShowChancemulti extras = Obj("Extras", coins.gameObject).AddComponent<ShowChancemulti>();
		extras.chance = 50;
		extras.showThis = new[] { Coin(extras.gameObject, -4, 3), Coin(extras.gameObject, -4, 5), Coin(extras.gameObject, -4, 7) };
		foreach (GameObject go in extras.showThis)
		{
			go.SetActive(false);
		}
		// The params list is read as (x, z) pairs, giving grass at cells (0,4), (8,7) and (3,9).
		Grass(coins, 0, 4, 8, 7, 3, 9);

		// The quiet filler each list falls back to (its entry 0, which has no weight).
		WorldSegment plain = Segment("Plain");
		Grass(plain, 2, 2, 6, 5);
		Row(plain.gameObject, 0, 3, 4);

		WorldSegment river = Segment("River");
		River(river, 4, 2);
		Grass(river, 1, 1, 7, 8);
		Row(river.gameObject, 0, 1, 2);
		// The middle row is lifted to 40 above the ground over the water cells 4 and 5 that River
		// set just above. The other rows keep the default height of 8.
		Row(river.gameObject, 0, 4, 2, 40);
		Row(river.gameObject, 0, 7, 3);

		WorldSegment treasure = Segment("Treasure");
		GameObject donut = Pickup(treasure.gameObject, "Donut", 0, 3);
		S(donut.AddComponent<Donut>(), "_soundEffect", Clip("Donut"));
		donut.AddComponent<DonutPickupCheck>();
		GameObject diamond = Pickup(treasure.gameObject, "Diamond", 0, 6);
		S(diamond.AddComponent<AnyPickup>(), "GoName", "SecretCharacters", "hitFunction", "diamondPickup", "_soundEffect", Clip("Diamond"));
		S(diamond.AddComponent<Rotate>(), "speed", 4f, "randomness", 0f);
		Row(treasure.gameObject, 0, 8, 2);
		Row(treasure.gameObject, -3, 2, 6);

		WorldSegment rocks = Segment("Rocks");
		SpawnList list = ScriptableObject.CreateInstance<SpawnList>();
		// The weights are 2, 2 and 1, so out of a total of 5, Rock and Coin have 2 each and
		// Nothing has 1.
		list.Options = new List<SpawnList.SpawnOption> { Option("Rock", 2, rockPrefab), Option("Coin", 2, coinPrefab), Option("Nothing", 1) };
		list.RandomRotation = true;
		SpawnPoint first = Spawner(rocks, -2, 3, list);
		// This spawner has no list of its own and is given the first spawner through _copyFrom.
		Spawner(rocks, 2, 3, null)._copyFrom = first;
		SpawnPoint own = Spawner(rocks, 0, 6, null);
		// The "Coins" option lists coinPrefab twice, so it carries two spawnees.
		own._spawnOptions = new List<SpawnList.SpawnOption> { Option("Rock", 1, rockPrefab), Option("Coins", 3, coinPrefab, coinPrefab) };
		own._randomRotation = true;
		Spawner(rocks, -3, 8, list);
		Spawner(rocks, 3, 8, null)._spawnOptions = new List<SpawnList.SpawnOption> { Option("Coin", 1, coinPrefab) };
		Obj("Pattern", rocks.gameObject).AddComponent<VoxelPatternSpawner>();

		WorldSegment spikes = HazardSegment("Spikes", V(14, 8, 14), Death.Spiked);
		MasterObject master = spikes.gameObject.AddComponent<MasterObject>();
		for (int i = 0; i < 3; i++)
		{
			// For i = 0, 1 and 2 the side is -3, 1 and 4. Each set holds a spike at (side, z 3 +
			// i) and one at (-side, z 8). For example, i = 0 gives spikes at lane -3, cell 3 and
			// lane 3, cell 8.
			int side = i == 0 ? -3 : i == 1 ? 1 : 4;
			master.Sets.Add(new MasterObject.ObjectSet { Objects = new List<GameObject> { Hazard(spikes.gameObject, "Spike", side, 3 + i, V(14, 8, 14), Death.Spiked), Hazard(spikes.gameObject, "Spike", -side, 8, V(14, 8, 14), Death.Spiked) } });
		}
		HazardSegment("Logs", V(46, 12, 12), Death.Logged);
		HazardSegment("Press", V(14, 16, 14), Death.FlattenedForward);
		HazardSegment("Squeeze", V(14, 16, 14), Death.FlattenedSideways);
		// For the Fence, HazardSegment names its middle obstacle "Plank". Two more planks are
		// added below in lanes -1 and 1, under a "Fence" parent.
		WorldSegment fence = HazardSegment("Fence", V(14, 24, 8), Death.None);
		GameObject posts = Obj("Fence", fence.gameObject);
		SelectableParent selectable = posts.AddComponent<SelectableParent>();
		foreach (float lane in new[] { -1f, 1f })
		{
			Hazard(posts, "Plank", lane, 6, V(14, 24, 8), Death.None).AddComponent<SelectableChild>().parent = selectable;
		}

		WorldSegment meat = Segment("MeatPlant");
		Enemy<MeatEatingPlant>(meat, "MeatEatingPlant", 0, 6, 100, 12, Death.Eaten);
		// A second plant in lane 3, cell 3, with an EnemyChance child whose chance is set to 50.
		Obj("Chance", Enemy<MeatEatingPlant>(meat, "MeatEatingPlant", 3, 3, 100, 12, Death.Eaten).gameObject).AddComponent<EnemyChance>().chance = 50;
		Row(meat.gameObject, -2, 2, 6);

		WorldSegment mine = Segment("PlantMine");
		PlantMine plantMine = Enemy<PlantMine>(mine, "PlantMine", 0, 6, 60, 10, Death.Exploded);
		// The enemy block is 16 tall with its centre 8 above the ground, so a centre of -6 and a
		// height of 4 make the trigger span 0 to 4 above the ground.
		plantMine.GetComponent<BoxCollider>().size = V(12, 4, 12);
		plantMine.GetComponent<BoxCollider>().center = V(0, -6, 0);
		plantMine.GetComponent<BoxCollider>().isTrigger = true;
		plantMine.gameObject.AddComponent<EnemyPlantMine>();
		Row(mine.gameObject, 2, 2, 6);

		GameObject cling = Obj("Spit-Cling", Prefabs);
		S(cling.AddComponent<ClingToPlayer>(), "_soundEffect", Clip("Splat"));
		// The spit projectile uses a ClingToPlayer object as its hit effect. Like the other
		// shooters here, the plant is built by Shooter at the far end of its own segment.
		Shooter<SpittingPlant>("SpitPlant", 0, 200, 150, 1.5f, Death.PlantSpit, Shot<LinearProjectile>("PlantSpit", Death.PlantSpit, cling, "Speed", 60f, "_maxDistance", 200f));
		Shooter<AngryEnt>("AngryEnt", 0, 200, 150, 2f, Death.Spiked, Shot<LinearProjectile>("Acorn", Death.Spiked, null, "Speed", 50f, "_maxDistance", 200f));
		LogGiant giant = Shooter<LogGiant>("LogGiant", 0, 200, 140, 2f, Death.Logged, Shot<BallisticProjectile>("Log", Death.Logged, null, "_curveHeight", 40f, "_thudSound", Clip("Thud")));
		giant.HandsDown = Obj("HandsDown", giant.gameObject, 0, 8, 0);
		// HandsUp starts inactive and HandsDown starts active.
		giant.HandsUp = Obj("HandsUp", giant.gameObject, 0, 16, 0, false);

		WorldSegment bandit = Segment("Bandit");
		// The bandit is placed at ground height (up = 0) in cell 6 and turned 90° about y.
		BanditOnHorse rider = At("Bandit", bandit.gameObject, 0, 0, 6).AddComponent<BanditOnHorse>();
		rider.transform.localRotation = Quaternion.Euler(0, 90, 0);
		rider.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		BoxCollider riderBox = rider.gameObject.AddComponent<BoxCollider>();
		riderBox.size = V(10, 20, 24);
		// A box 20 tall with its centre at 11 spans 1 to 21 above the ground.
		riderBox.center = V(0, 11, 0);
		riderBox.isTrigger = true;
		rider.cowboyIdle = Obj("CowboyIdle", rider.gameObject, 0, 16, 0);
		rider.cowboyShooting = Obj("CowboyShooting", rider.gameObject, 0, 16, 0, false);
		rider.horseAnim = Obj("Horse", rider.gameObject, 0, 8, 0);
		rider.horseAnim.AddComponent<MeshFilter>();
		rider.horseAnim.AddComponent<MeshRenderer>();
		CharacterAnimation horse = rider.horseAnim.AddComponent<CharacterAnimation>();
		horse.isPlayable = false;
		horse.meshes = new[] { new Mesh { name = "Horse 0" }, new Mesh { name = "Horse 1" }, new Mesh { name = "Horse 2" }, new Mesh { name = "Horse 3" } };
		// Lanes -5 and 5 put the start and end triggers at x = -8 and x = 152, just outside the
		// 144-wide ground.
		rider.startPoint = Block("BanditStart", bandit.gameObject, -5, 6, V(16, 16, 16), 2, true);
		rider.endPoint = Block("BanditEnd", bandit.gameObject, 5, 6, V(16, 16, 16), 2, true);
		Row(bandit.gameObject, 0, 2, 2);

		WorldSegment trampoline = Segment("Trampoline");
		River(trampoline, 2, 3);
		// The trampoline is full width at z = 1.25 × 16 = 20, 8 deep (16 to 24), just before the
		// river cells 2 to 4 (z 32 to 80).
		Block("Trampoline", trampoline.gameObject, 0, 1.25f, V(144, 2, 8), 2, true).AddComponent<Trampoline>().Force = 160f;
		Row(trampoline.gameObject, 0, 8, 2);

		WorldSegment bridge = Segment("FallingBridge");
		River(bridge, 3, 4);
		foreach (float z in new[] { 4f, 6f })
		{
			// The pivot (where the splash appears) is above the plank, so the droplets do not start inside it.
			GameObject plank = At("FallingPlank", bridge.gameObject, 0, 8, z);
			BoxCollider box = plank.AddComponent<BoxCollider>();
			box.size = V(48, 4, 32);
			// A pivot 8 above the ground with a box centre of -6 and a height of 4 puts the
			// plank's box from 48 to 52, on the ground top, over the river cells 3 to 6.
			box.center = V(0, -6, 0);
			Obj("Visual", plank, 0, -6, 0).AddComponent<MeshRenderer>().transform.localScale = V(48, 4, 32);
			S(plank.AddComponent<FallingPlatform>(), "_delay", 0.8f);
		}

		WorldSegment logRiver = Segment("LogRiver");
		River(logRiver, 3, 4);
		// Both end markers stand at z = 5.375 cells (86). Lanes -7.5 and 7.5 place them at x = -48
		// and x = 192, beyond both edges.
		Platform(logRiver, "Log", 0, 5.375f, V(64, 4, 52), 20f, MovingPlatform.MoveBehavior.Constant, new Vector2(-7.5f, 5.375f), new Vector2(7.5f, 5.375f));
		WorldSegment crusher = Segment("Crusher");
		// killOnPlatform is set to true for this platform.
		Platform(crusher, "Crusher", -4, 6, V(24, 16, 16), 60f, MovingPlatform.MoveBehavior.Constant, new Vector2(-6.5f, 6), new Vector2(6.5f, 6)).killOnPlatform = true;
		Row(crusher.gameObject, 0, 1, 3);
		WorldSegment raft = Segment("Raft");
		River(raft, 3, 6);
		GameObject crate = At("Crate", raft.gameObject, 3, 8, 6);
		crate.AddComponent<FloatingCrate>();
		// The raft has no start marker, only an end marker at cell 9.5 (z 152). The crate at lane
		// 3, cell 6 is given to the raft as doActionOnObject.
		Platform(raft, "Raft", 0, 5, V(48, 4, 64), 30f, MovingPlatform.MoveBehavior.OnCharacter, null, new Vector2(0, 9.5f)).doActionOnObject = crate;

		WorldSegment teleport = Segment("Teleport");
		TeleportStart portal = Block("TeleportStart", teleport.gameObject, 0, 6, V(16, 32, 8), 2).AddComponent<TeleportStart>();
		// Points at world 50, which BuildWorlds built before calling BuildMeadow.
		portal.Template = secret;
		portal.TeleportOutEffect = TeleportFx("TeleportOut", false);
		portal.TeleportInEffect = TeleportFx("TeleportIn", true);
		Row(teleport.gameObject, 0, 1, 4);

		WorldSegment tutJump = Segment("TutJump");
		// A drowning's droplets fly up to about 100 units, so the prompts stand farther than that from the river.
		River(tutJump, 8, 2);
		Block("Tutorial", tutJump.gameObject, 0, 0.25f, V(144, 32, 4), 2, true).AddComponent<Tutorial>().tutname = "Jump";
		WorldSegment tutSwipe = Segment("TutSwipe");
		Block("Tutorial", tutSwipe.gameObject, 0, 7, V(144, 32, 4), 2, true).AddComponent<Tutorial>().tutname = "Swipe";
		// The rock in cell 9 kills with Death.Spiked and has SnapToGrid. The coin rows in lanes -1
		// and 1 beside it start at cell 7.
		Hazard(tutSwipe.gameObject, "Rock", 0, 9, V(14, 16, 14), Death.Spiked).AddComponent<SnapToGrid>();
		Row(tutSwipe.gameObject, -1, 7, 3);
		Row(tutSwipe.gameObject, 1, 7, 3);
	}

	private static void BuildSnow()
	{
		GameObject hit = Obj("Snowball-HitEffect", Prefabs);
		// The hit effect prefab gets a material named "White", a sound, and a FadingObject with a
		// 2-second fade time.
		S(hit.AddComponent<SnowballHiitEffect>(), "whiteMaterial", new Material("White"), "soundEffect", Clip("SnowHit"));
		hit.AddComponent<FadingObject>()._fadeTime = 2f;
		Obj("Flakes", hit).AddComponent<MeshRenderer>();
		BallisticProjectile snowballed = Shot<BallisticProjectile>("Snowballed", Death.Snowballed, hit, "_curveHeight", 40f);
		snowballed.gameObject.AddComponent<WaterCollisionEffect>();
		Shooter<Snowman>("Snowman", 2, 200, 140, 2f, Death.Snowballed, snowballed);
		// Segments["Snowman"] exists only because Shooter has just created it. Water is added in
		// cells 7 and 8.
		River(Segments["Snowman"], 7, 2);

		WorldSegment yeti = Segment("Yeti");
		GameObject icicle = Block("Icicle", Prefabs, 0, 0, V(12, 24, 12), 8, true);
		// Block positioned the icicle through At, so it is reset to zero here. With a box 24 tall
		// centred at (0, 12, 0), the collider spans 0 to 24 above its pivot.
		icicle.transform.localPosition = Vector3.zero;
		icicle.GetComponent<BoxCollider>().center = V(0, 12, 0);
		icicle.AddComponent<FadingObject>()._fadeTime = 3f;
		S(icicle.AddComponent<Obstacle>(), "_deathType", Death.Icicled);
		Yeti monster = Enemy<Yeti>(yeti, "Yeti", 0, 7, 150, 70, Death.Icicled);
		monster.GetComponent<BoxCollider>().size = V(16, 24, 16);
		// The enemy block's centre is 8 above the ground, so a box 24 tall centred at +4 spans 0
		// to 24 above the ground.
		monster.GetComponent<BoxCollider>().center = V(0, 4, 0);
		S(monster, "_icicle", icicle.GetComponent<FadingObject>(), "_soundEffect", Clip("Roar"));

		WorldSegment snowball = Segment("Snowball");
		// Walls in lanes ±5 (x = -8 and x = 152) run the full 160-unit length.
		Block("WallLeft", snowball.gameObject, -5, 5, V(16, 32, 160));
		Block("WallRight", snowball.gameObject, 5, 5, V(16, 32, 160));
		// Scaled down: the box physics stops a sphere a skin away from the player, so its radius check needs the room.
		GameObject ball = At("Snowball", snowball.gameObject, -3.875f, 8, 6);
		ball.transform.localRotation = Quaternion.Euler(90, 0, 0);
		// Unity scales the collider with the transform, so the radius of 16 becomes 8 in the
		// world. A centre 8 above the ground then rests the ball on the ground top.
		ball.transform.localScale = V(0.5f, 0.5f, 0.5f);
		ball.AddComponent<SphereCollider>().radius = 16f;
		S(ball.AddComponent<Snowball>(), "_speed", 30f, "_triggerDistance", 70f, "ThudSound", Clip("Thud"), "KillSound", Clip("Crunch"));

		WorldSegment bear = Segment("PolarBear");
		SecretPolarBear holder = At("PolarBear", bear.gameObject, 0, 0, 5).AddComponent<SecretPolarBear>();
		holder.moveThis = Pickup(holder.gameObject, "Bear", 0, 0);
		// Pickup put the bear at MiddleLane and GroundTop offsets relative to its holder, so it is
		// moved back to 8 above the holder.
		holder.moveThis.transform.localPosition = V(0, 8, 0);
		// The bear pickup is given its holder as "GO", an empty "GoName" and "doAction" as its hit
		// function.
		S(holder.moveThis.AddComponent<AnyPickup>(), "GO", holder.gameObject, "GoName", "", "hitFunction", "doAction");
		Row(bear.gameObject, -2, 2, 6);
	}

	// ---- Segments and their contents ----

	// A segment prefab: the root holds the floor collider, the voxel ground and the start and end anchors.
	public static WorldSegment Segment(string name)
	{
		GameObject root = Obj(name, Prefabs);
		BoxCollider floor = root.AddComponent<BoxCollider>();
		// The floor box is 144 × 48 × 160. Centring it at half its size puts one corner at the
		// root, so the box fills 0 to 144 in x, 0 to 48 in y and 0 to 160 in z.
		floor.size = new Vector3(Cell * SegmentWidth, GroundTop, Cell * SegmentLength);
		floor.center = floor.size / 2f;
		VoxelStructure structure = root.AddComponent<VoxelStructure>();
		structure.XSize = SegmentWidth;
		structure.YSize = GroundHeight;
		structure.ZSize = SegmentLength;
		// Voxel values index this array, and value 0 maps to no template.
		structure.Templates = new[] { null, groundVoxel, waterVoxel, grassVoxel };
		// 9 × 3 × 10 = 270 voxels, all set to active ground (value 1) in the current groundColor.
		structure.Voxels = new Voxel[SegmentWidth * GroundHeight * SegmentLength];
		for (int i = 0; i < structure.Voxels.Length; i++)
		{
			structure.Voxels[i] = new Voxel { Active = true, Value = 1, Color = groundColor };
		}
		WorldSegment segment = root.AddComponent<WorldSegment>();
		Obj("SegmentStart", root, MiddleLane, GroundTop, 0).AddComponent<SegmentStart>();
		// The two anchors are in the middle lane on the ground top, at z = 0 and z = 160.
		Obj("SegmentEnd", root, MiddleLane, GroundTop, Cell * SegmentLength).AddComponent<SegmentEnd>();
		Segments[name] = segment;
		return segment;
	}

	// Sets top-layer voxels to a template value: whole rows (River) or single cells given as x, z pairs (Grass).
	public static void River(WorldSegment segment, int z0, int length)
	{
		// z0 + length must not exceed 10. Otherwise Top writes past the 270-voxel array and
		// throws.
		for (int z = z0; z < z0 + length; z++)
		{
			for (int x = 0; x < SegmentWidth; x++)
			{
				Top(segment, x, z, 2, new Color(0.2f, 0.4f, 0.9f));
			}
		}
	}

	private static void Grass(WorldSegment segment, params int[] cells)
	{
		// A trailing unpaired value is ignored.
		for (int i = 0; i + 1 < cells.Length; i += 2)
		{
			Top(segment, cells[i], cells[i + 1], 3, new Color(0.2f, 0.8f, 0.2f));
		}
	}

	private static void Top(WorldSegment segment, int x, int z, byte value, Color color)
	{
		// The index is x + 9 × (y + 3 × z) with the top layer y = 2. For example, x = 4 and z = 2
		// give 4 + 9 × 8 = 76, and the largest cell (8, 9) gives 269.
		segment.GetComponent<VoxelStructure>().Voxels[x + SegmentWidth * (GroundHeight - 1 + GroundHeight * z)] = new Voxel { Active = true, Value = value, Color = color };
	}

	// The player spawner of a world's first segment; the segment file holds it as an instantiated copy.
	public static void AddSpawner(WorldSegment segment)
	{
		// The spawner sits in the middle lane at x = 72, 8.5 above the ground top (56.5), in cell
		// 2 (z 32).
		GameObject spawner = Obj("Player Spawner(Clone)", segment.gameObject, MiddleLane, GroundTop + 8.5f, Cell * 2);
		spawner.AddComponent<MeshRenderer>();
		spawner.AddComponent<PlayerSpawner>();
	}

	// An object in a segment: lane from the middle, height above the ground, z in cells from the segment start.
	public static GameObject At(string name, GameObject parent, float lane, float up, float z, bool active = true)
	{
		// Positions are relative to the parent. For example, lane -2, up 8 and z 3 give (72 - 32,
		// 56, 48) = (40, 56, 48).
		return Obj(name, parent, MiddleLane + lane * Cell, GroundTop + up, z * Cell, active);
	}

	private static GameObject Coin(GameObject parent, float lane, float z, float up = 8f)
	{
		GameObject coin = Pickup(parent, "Coin", lane, z, up);
		S(coin.AddComponent<Coin>(), "_soundEffect", Clip("Coin"));
		return coin;
	}

	// A row of coins one cell apart, under its own object.
	private static GameObject Row(GameObject parent, float lane, float z0, int count, float up = 8f)
	{
		GameObject row = Obj("Coins", parent);
		for (int i = 0; i < count; i++)
		{
			// Coin i sits at cell z0 + i, so neighbouring coins are 16 apart.
			Coin(row, lane, z0 + i, up);
		}
		return row;
	}

	// Something the player picks up by touch: a trigger on "Ignore Raycast", so it does not block lane changes.
	private static GameObject Pickup(GameObject parent, string name, float lane, float z, float up = 8f)
	{
		GameObject go = At(name, parent, lane, up, z);
		go.layer = 2;
		SphereCollider c = go.AddComponent<SphereCollider>();
		c.radius = 6f;
		c.isTrigger = true;
		return go;
	}

	// A box collider standing on the ground (its object at the box centre).
	private static GameObject Block(string name, GameObject parent, float lane, float z, Vector3 size, int layer = 0, bool trigger = false)
	{
		// Raising the object by half the box height puts the box's bottom on the ground top. A box
		// 16 tall, for example, has its centre at 56.
		GameObject go = At(name, parent, lane, size.y / 2f, z);
		go.layer = layer;
		BoxCollider c = go.AddComponent<BoxCollider>();
		c.size = size;
		c.isTrigger = trigger;
		return go;
	}

	private static GameObject Hazard(GameObject parent, string name, float lane, float z, Vector3 size, Death death)
	{
		// Layer 8 holds every hazard and, through Enemy, every enemy.
		GameObject go = Block(name, parent, lane, z, size, 8);
		S(go.AddComponent<Obstacle>(), "_deathType", death);
		return go;
	}

	// An obstacle in the middle lane with free side lanes and coins beside it.
	private static WorldSegment HazardSegment(string name, Vector3 size, Death death)
	{
		WorldSegment segment = Segment(name);
		// SnapToGrid is added to the middle-lane hazard. The coin rows in lanes ±2 run from cell 4
		// to cell 7.
		Hazard(segment.gameObject, name == "Fence" ? "Plank" : name, 0, 6, size, death).AddComponent<SnapToGrid>();
		Row(segment.gameObject, -2, 4, 4);
		Row(segment.gameObject, 2, 4, 4);
		return segment;
	}

	private static GameObject Decor(GameObject parent, string name, float lane, float z)
	{
		// Decor stands 16 above the ground.
		GameObject go = At(name, parent, lane, 16, z);
		go.AddComponent<MeshRenderer>();
		go.AddComponent<Doodad>();
		return go;
	}

	private static SpawnList.SpawnOption Option(string name, float chance, params GameObject[] spawnees)
	{
		// Passing several spawnees puts all of them in one option, and passing none gives an empty
		// list, as with "Nothing".
		return new SpawnList.SpawnOption { Name = name, Chance = chance, Spawnee = new List<GameObject>(spawnees) };
	}

	private static SpawnPoint Spawner(WorldSegment segment, float lane, float z, SpawnList list)
	{
		GameObject go = At("SpawnPoint", segment.gameObject, lane, 8, z);
		go.AddComponent<MeshRenderer>();
		SpawnPoint point = go.AddComponent<SpawnPoint>();
		point._spawnList = list;
		return point;
	}

	// An enemy on the "Obstacle" layer, so its own shots do not hit it as terrain.
	private static T Enemy<T>(WorldSegment segment, string name, float lane, float z, float sight, float attack, Death collisionKill) where T : Enemy
	{
		// Every enemy body is a 12 × 16 × 12 solid box. Its sound clip is looked up by the enemy's
		// name.
		T enemy = Block(name, segment.gameObject, lane, z, V(12, 16, 12), 8).AddComponent<T>();
		return S(enemy, "SightRange", sight, "AttackRange", attack, "RotationSpeed", 4f, "CollisionKill", collisionKill, "_soundEffect", Clip(name));
	}

	// A segment named after its shooter, which stands at the far end.
	private static T Shooter<T>(string name, float lane, float sight, float attack, float interval, Death collisionKill, Projectile projectile) where T : Shooter
	{
		WorldSegment segment = Segment(name);
		// The shooter stands in cell 9, at z = 144.
		T shooter = Enemy<T>(segment, name, lane, 9, sight, attack, collisionKill);
		shooter.ProjectileSpawnPoint = V(0, 4, 14);
		// The coins move to lane -2 when the shooter is in the middle lane and to lane 0
		// otherwise, with five coins in cells 2 to 6.
		Row(segment.gameObject, lane == 0 ? -2 : 0, 2, 5);
		return S(shooter, "_projectile", projectile, "_timeBetweenShots", interval);
	}

	private static T Shot<T>(string name, Death death, GameObject hitEffect, params object[] fields) where T : Projectile
	{
		GameObject go = Obj(name, Prefabs);
		go.layer = 2;
		go.AddComponent<SphereCollider>().radius = 4f;
		// The death type and hit effect are set first. The caller's own name/value pairs are
		// applied after them and can override them.
		T shot = S(go.AddComponent<T>(), "_deathType", death, "HitPlayerEffect", hitEffect);
		return S(shot, fields);
	}

	// A platform on the ground; its end markers, at (lane, z) and the platform's height, carry trigger colliders.
	private static MovingPlatform Platform(WorldSegment segment, string name, float lane, float z, Vector3 size, float speed, MovingPlatform.MoveBehavior behavior, Vector2? start, Vector2 end)
	{
		GameObject go = Block(name, segment.gameObject, lane, z, size);
		MovingPlatform platform = go.AddComponent<MovingPlatform>();
		platform.Behavior = behavior;
		platform.Speed = speed;
		// SpeedDiff is 5 for the Constant behaviour and 0 for any other behaviour.
		platform.SpeedDiff = behavior == MovingPlatform.MoveBehavior.Constant ? 5f : 0f;
		// The "Face" child sits on the platform's top surface, half the box height above its
		// centre.
		platform.RotOnDirChange = Obj("Face", go, 0, size.y / 2f, 0);
		platform.StartObject = start.HasValue ? Marker(segment, name + "Start", start.Value, size.y) : null;
		platform.EndObject = Marker(segment, name + "End", end, size.y);
		return platform;
	}

	private static GameObject Marker(WorldSegment segment, string name, Vector2 at, float height)
	{
		GameObject go = Block(name, segment.gameObject, at.x, at.y, V(16, 16, 16), 2, true);
		// Block puts a 16-tall marker's centre 8 above the ground. This shift moves the centre to
		// half the platform's height instead. For the 4-tall log, 4/2 - 8 = -6 lowers the centre
		// to 2, level with the log's own centre.
		go.transform.localPosition += Vector3.up * (height / 2f - 8f);
		go.AddComponent<MeshRenderer>();
		go.AddComponent<PlatformEnd>().Show = false;
		return go;
	}

	private static TeleportEffect TeleportFx(string name, bool reverse)
	{
		TeleportEffect fx = Obj(name, Prefabs).AddComponent<TeleportEffect>();
		fx._fadeTime = 1f;
		fx.LiftHeight = 24f;
		fx.Particle = sparkle;
		fx.NumberOfParticles = 2;
		fx.MinParticleSpeed = 5f;
		fx.MaxParticleSpeed = 15f;
		fx.Reverse = reverse;
		return fx;
	}

	// ---- Lists and worlds ----

	public static SegmentList List(params WorldSegment[] segments)
	{
		SegmentList list = ScriptableObject.CreateInstance<SegmentList>();
		foreach (WorldSegment segment in segments)
		{
			// Every segment gets the same weight of 1.
			list.Segments.Add(new SegmentList.SegmentOption { Segment = segment, Chance = 1f });
		}
		return list;
	}

	// Segments by "Name" or "Name:weight". The first entry has no weight: WorldSpawner takes it only when the draw
	// repeats the previous segment.
	private static SegmentList L(params string[] specs)
	{
		SegmentList list = ScriptableObject.CreateInstance<SegmentList>();
		foreach (string spec in specs)
		{
			string[] p = spec.Split(':');
			// "River:2" splits into a name and a weight of 2, while a bare "Plain" gets weight 1.
			// A name not already in Segments throws KeyNotFoundException. The invariant culture
			// keeps "." as the decimal separator whatever the machine's locale is.
			list.Segments.Add(new SegmentList.SegmentOption { Segment = Segments[p[0]], Chance = p.Length > 1 ? float.Parse(p[1], CultureInfo.InvariantCulture) : 1f });
		}
		return list;
	}

	// The first list only gives the start segment; each further list gives one segment (160 units, distance 20)
	// and the last one everything after.
	public static WorldTemplate World(GameObject worlds, int index, SegmentList first, params SegmentList[] rest)
	{
		WorldTemplate template = Obj("World " + index, worlds).AddComponent<WorldTemplate>();
		template.WorldIndex = index;
		template.Lists.Add(new WorldTemplate.SegmentListInfo { List = first, MaximumDistance = 0f });
		for (int i = 0; i < rest.Length; i++)
		{
			// For i = 0, 1 and 2 the distances are 20, 40 and 60. The last list always gets 1e6,
			// whatever its position.
			template.Lists.Add(new WorldTemplate.SegmentListInfo { List = rest[i], MaximumDistance = i == rest.Length - 1 ? 1e6f : 20f * (i + 1) });
		}
		return template;
	}

	private static Vector3 V(float x, float y, float z)
	{
		return new Vector3(x, y, z);
	}

	// Sets several inspector fields: name, value, name, value...
	private static T S<T>(T target, params object[] fields)
	{
		// Arguments come in name/value pairs and each pair goes to Set. A trailing name without a
		// value is skipped, and a non-string in a name position throws InvalidCastException.
		for (int i = 0; i + 1 < fields.Length; i += 2)
		{
			Set(target, (string)fields[i], fields[i + 1]);
		}
		return target;
	}
}
