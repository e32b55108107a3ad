using UnityEngine;

/// <summary>
/// Any object which spawns a geometric pattern on a VoxelStructure inherits from this class.
/// </summary>
public class VoxelPatternSpawner : MonoBehaviour {
	/// <summary>
	/// Does nothing here. Subclasses override it to place their pattern.
	/// </summary>
	public virtual void OnSpawn(VoxelStructure vs, Vector3i position) {

	}
}
