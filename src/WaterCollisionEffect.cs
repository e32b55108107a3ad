/*
 * Spawns a splash from the voxel template under the first contact with a voxel structure on the
 * Default layer. It destroys this object when that template's death type is Drowned. Each contact
 * point is tried in turn until one spawns a splash.
 */
using UnityEngine;

/// <summary>
/// A component that triggers voxel effects when objects collide with each other.
/// </summary>
public class WaterCollisionEffect : MonoBehaviour
{
    private int _deadlyLayers;
	private bool _voxelEffectTriggered;
	
	private void Awake()
	{
		_deadlyLayers = 1 << LayerMask.NameToLayer("Default");
    }

    private void OnCollisionEnter(Collision col)
    {
		if ((_deadlyLayers & 1 << col.gameObject.layer) != 0)
		{
			for (int i = 0; i < col.contacts.Length; i++)
			{
				VoxelStructure voxelStructure = col.gameObject.GetComponent<VoxelStructure>();
                if (voxelStructure != null)
                {
                    TriggerVoxelEffect(voxelStructure, col.contacts[i].point);
                }
			}
		}
    }

    private void TriggerVoxelEffect(VoxelStructure structure, Vector3 point)
    {
		// Set only once a splash exists, so contacts on voxels without a splash keep being
		// checked.
		if (_voxelEffectTriggered)
		{
			return;
		}
		Vector3i? voxelPosition = structure.WorldToVoxel(point);
		if (!voxelPosition.HasValue)
		{
			return;
		}
		Vector3i voxel = voxelPosition.Value;
		int terrainHeight = structure.TerrainHeightAt(voxel.x, voxel.z);
		if (terrainHeight < 0)
		{
			return;
		}
		// An empty cell at the point means the voxel one below is used.
		if (structure.GetVoxel(voxel) == 0)
		{
			voxel.y--;
		}
		VoxelTemplate voxelTemplate = structure.GetVoxelTemplate(voxel);
		if (voxelTemplate != null)
		{
			if (voxelTemplate.Splash != null)
			{
				_voxelEffectTriggered = true;
				GameObject splash = Instantiate(voxelTemplate.Splash, transform.position, transform.rotation) as GameObject;
				splash.transform.parent = transform.parent;
			}
			// Destruction does not depend on a splash being present.
			if (voxelTemplate.DeathType == PlayerController.DeathTypes.Drowned)
			{
				Destroy(gameObject);
			}
		}
	}
}
