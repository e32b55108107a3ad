// The stand-in scene's worlds: segment prefabs (voxel ground, floor collider, anchors and contents), segment
// lists and the world templates 1, 2 and 100 (the tutorial).
using System.Collections.Generic;
using UnityEngine;
using PicaVoxel;

public static partial class Scene
{
	public const float Cell = 16f;
	public const int SegmentWidth = 9;
	public const int SegmentLength = 10;
	public const int GroundHeight = 3;

	// The top of the ground, where the player's feet are.
	public const float GroundTop = Cell * GroundHeight;

	// x of the middle lane within a segment.
	public const float MiddleLane = Cell * SegmentWidth / 2f;

	private static VoxelTemplate groundVoxel, waterVoxel;

	private static WorldTemplate BuildWorlds(GameObject worlds)
	{
		groundVoxel = ScriptableObject.CreateInstance<VoxelTemplate>();
		groundVoxel.name = "Ground";
		waterVoxel = ScriptableObject.CreateInstance<VoxelTemplate>();
		waterVoxel.name = "Water";
		waterVoxel.DeathType = PlayerController.DeathTypes.Drowned;

		WorldSegment start = Segment("Start");
		AddSpawner(start);
		WorldSegment plain = Segment("Plain");
		for (int z = 2; z < SegmentLength; z += 2)
		{
			AddCoin(plain, 0, z);
		}

		WorldTemplate world1 = World(worlds, 1, List(start), List(plain));
		World(worlds, 2, List(start), List(plain));
		World(worlds, 100, List(start), List(plain));
		return world1;
	}

	// A segment prefab: the root holds the floor collider, the voxel ground and the start and end anchors.
	public static WorldSegment Segment(string name)
	{
		GameObject root = Obj(name, Prefabs);
		BoxCollider floor = root.AddComponent<BoxCollider>();
		floor.size = new Vector3(Cell * SegmentWidth, GroundTop, Cell * SegmentLength);
		floor.center = floor.size / 2f;
		VoxelStructure structure = root.AddComponent<VoxelStructure>();
		structure.XSize = SegmentWidth;
		structure.YSize = GroundHeight;
		structure.ZSize = SegmentLength;
		structure.Templates = new[] { null, groundVoxel, waterVoxel };
		structure.Voxels = new Voxel[SegmentWidth * GroundHeight * SegmentLength];
		for (int i = 0; i < structure.Voxels.Length; i++)
		{
			structure.Voxels[i] = new Voxel { Active = true, Value = 1, Color = new Color(0.3f, 0.6f, 0.2f) };
		}
		WorldSegment segment = root.AddComponent<WorldSegment>();
		Obj("SegmentStart", root, MiddleLane, GroundTop, 0).AddComponent<SegmentStart>();
		Obj("SegmentEnd", root, MiddleLane, GroundTop, Cell * SegmentLength).AddComponent<SegmentEnd>();
		return segment;
	}

	// The player spawner of a world's first segment; the segment file holds it as an instantiated copy.
	public static void AddSpawner(WorldSegment segment)
	{
		GameObject spawner = Obj("Player Spawner(Clone)", segment.gameObject, MiddleLane, GroundTop + 8.5f, Cell * 2);
		spawner.AddComponent<MeshRenderer>();
		spawner.AddComponent<PlayerSpawner>();
	}

	// x in lanes from the middle, z in cells from the segment start.
	public static GameObject AddCoin(WorldSegment segment, int lane, float z)
	{
		GameObject coin = Obj("Coin", segment.gameObject, MiddleLane + lane * Cell, GroundTop + 8f, z * Cell);
		coin.layer = 2;
		SphereCollider collider = coin.AddComponent<SphereCollider>();
		collider.radius = 6f;
		collider.isTrigger = true;
		coin.AddComponent<Coin>();
		return coin;
	}

	public static SegmentList List(params WorldSegment[] segments)
	{
		SegmentList list = ScriptableObject.CreateInstance<SegmentList>();
		foreach (WorldSegment segment in segments)
		{
			list.Segments.Add(new SegmentList.SegmentOption { Segment = segment, Chance = 1f });
		}
		return list;
	}

	// The first list only gives the start segment; the others follow by distance.
	public static WorldTemplate World(GameObject worlds, int index, SegmentList first, params SegmentList[] rest)
	{
		WorldTemplate template = Obj("World " + index, worlds).AddComponent<WorldTemplate>();
		template.WorldIndex = index;
		template.Lists.Add(new WorldTemplate.SegmentListInfo { List = first, MaximumDistance = 0f });
		for (int i = 0; i < rest.Length; i++)
		{
			template.Lists.Add(new WorldTemplate.SegmentListInfo { List = rest[i], MaximumDistance = i == rest.Length - 1 ? 1e6f : 40f * (i + 1) });
		}
		return template;
	}
}
