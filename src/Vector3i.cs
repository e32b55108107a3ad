/// <summary>
/// A voxel index within a VoxelStructure.
/// </summary>
[System.Serializable]
public struct Vector3i {
	public int x;
	public int y;
	public int z;

	public Vector3i(int x, int y, int z) {
		this.x = x;
		this.y = y;
		this.z = z;
	}
}
