using UnityEngine;

/// <summary>
/// What a kind of voxel is: whether it is drawn as ground, the splash it makes and how it kills.
/// A voxel's value picks its template in the VoxelStructure.
/// </summary>
public class VoxelTemplate : ScriptableObject {
	public bool shouldDraw = true;

	/// <summary>
	/// Voxels drawn with faces in their center (such as plants) are not standing ground.
	/// </summary>
	public bool drawFacesInCenter;

	/// <summary>
	/// Spawned where something lands in this voxel, e.g. water.
	/// </summary>
	public GameObject Splash;

	public PlayerController.DeathTypes DeathType;
}
