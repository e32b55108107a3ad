using UnityEngine;
using PicaVoxel;

/// <summary>
/// The voxel ground of a world segment: XSize by YSize by ZSize cells of VoxelScale each, whose
/// lower corner is at the object's position. Each cell holds a voxel; an active voxel's value
/// picks its template.
/// </summary>
public class VoxelStructure : MonoBehaviour {
	public int XSize;

	public int YSize;

	public int ZSize;

	public Vector3 VoxelScale = new Vector3(16, 16, 16);

	/// <summary>
	/// Cell (x, y, z) is at index x + XSize * (y + YSize * z).
	/// </summary>
	public Voxel[] Voxels;

	public VoxelTemplate[] Templates;

	/// <summary>
	/// The cell that holds the position, or null outside the structure's columns or below it.
	/// Points above the top fall in the air cells of their column.
	/// </summary>
	public Vector3i? WorldToVoxel(Vector3 position) {
		Vector3 local = position - transform.position;
		var cell = new Vector3i(Mathf.FloorToInt(local.x / VoxelScale.x), Mathf.FloorToInt(local.y / VoxelScale.y), Mathf.FloorToInt(local.z / VoxelScale.z));
		if (!InColumns(cell.x, cell.z) || cell.y < 0) {
			return null;
		}
		return cell;
	}

	public bool ContainsXZ(Vector3 position) {
		Vector3 local = position - transform.position;
		return InColumns(Mathf.FloorToInt(local.x / VoxelScale.x), Mathf.FloorToInt(local.z / VoxelScale.z));
	}

	/// <summary>
	/// The highest filled cell of a column, or -1 when the column is empty or outside.
	/// </summary>
	public int TerrainHeightAt(int x, int z) {
		if (!InColumns(x, z)) {
			return -1;
		}
		for (int y = YSize - 1; y >= 0; y--) {
			if (Voxels[Index(x, y, z)].Active) {
				return y;
			}
		}
		return -1;
	}

	/// <summary>
	/// The voxel's value, 0 for an empty cell or one outside the structure.
	/// </summary>
	public int GetVoxel(Vector3i position) {
		if (!Filled(position)) {
			return 0;
		}
		return Voxels[Index(position.x, position.y, position.z)].Value;
	}

	/// <summary>
	/// The template of a filled cell, null for an empty cell or one outside the structure.
	/// </summary>
	public VoxelTemplate GetVoxelTemplate(Vector3i position) {
		if (!Filled(position)) {
			return null;
		}
		int value = Voxels[Index(position.x, position.y, position.z)].Value;
		return value < Templates.Length ? Templates[value] : null;
	}

	private bool InColumns(int x, int z) {
		return x >= 0 && x < XSize && z >= 0 && z < ZSize;
	}

	private bool Filled(Vector3i p) {
		return InColumns(p.x, p.z) && p.y >= 0 && p.y < YSize && Voxels[Index(p.x, p.y, p.z)].Active;
	}

	private int Index(int x, int y, int z) {
		return x + XSize * (y + YSize * z);
	}
}
