using UnityEngine;

/// <summary>
/// An enemy that creates a grid of falling icicles beneath it.
/// </summary>
public class Yeti : Enemy
{
    /// <summary>
    /// The icicle that will spawn as part of the yeti's attack.
    /// </summary>
    [Tooltip("The icicle that will spawn as part of the yeti's attack.")]
    [SerializeField]
    private FadingObject _icicle;

    /// <summary>
    /// How many seconds the yeti waits between two attacks. This should be less than the fade time of the icicle.
    /// </summary>
    [Tooltip("How many seconds the yeti waits between two attacks. This should be less than the fade time of the icicle.")]
    [SerializeField]
    private float _timeBetweenAttacks = 2.0f;

    /// <summary>
    /// How many squares to each side of the yeti will be filled with icicles.
    /// </summary>
    [Tooltip("How many squares to each side of the yeti will be filled with icicles.")]
    [SerializeField]
    private int _range = 3;
	
	[SerializeField]
	private bool _limitAtY2 = true;
	
	private float _nextAttack;
	private bool hasAttacked;

    private void Update()
    {
        if (WorldMovement.Paused)
        {
			return;
        }
		if (InSightRange)
		{
			RotateTowardPlayer();
		}
		if (InAttackRange && (!hasAttacked || Time.time >= _nextAttack))
		{
			hasAttacked = true;
			Attack();
			_nextAttack = Time.time + _timeBetweenAttacks;
		}
    }

    private void Attack()
    {
		VoxelStructure[] structures = FindObjectsOfType<VoxelStructure>();
		// Grid spans -(_range-1) to _range-1 on each axis, e.g. _range 3 gives 5 by 5 cells 16
		// units apart.
		for (int i = -_range + 1; i < _range; i++)
		{
			for (int j = -_range + 1; j < _range; j++)
			{
				Vector3 position = transform.position + new Vector3(i * 16, 0, j * 16);
				for (int k = 0; k < structures.Length; k++)
				{
					if (!structures[k].ContainsXZ(position))
					{
						continue;
					}
					Vector3i? voxelPosition = structures[k].WorldToVoxel(position);
					if (!voxelPosition.HasValue)
					{
						continue;
					}
					int terrainHeight = structures[k].TerrainHeightAt(voxelPosition.Value.x, voxelPosition.Value.z);
					if (terrainHeight > -1)
					{
                        // With _limitAtY2, icicles spawn only where the terrain height is exactly
                        // 2.
                        if (!_limitAtY2 || (_limitAtY2 && terrainHeight == 2))
                        {
						    position.y = (terrainHeight + 1) * structures[k].VoxelScale.y;
						    FadingObject fadingObject = Instantiate(_icicle, position, Quaternion.identity) as FadingObject;
						    fadingObject.transform.parent = transform.parent;
                        }
					}
					// The first structure containing the cell handles it, even if it spawns
					// nothing there.
					break;
				}
			}
		}
        if (_soundEffect != null)
        {
            _soundEffect.PlayAtCamera();
        }
    }
}
