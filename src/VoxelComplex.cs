using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
[SelectionBase]
public class VoxelComplex : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Searches this object and its active children. Vector3 equality is approximate, and null is
	/// returned when nothing matches.
	/// </summary>
	public VoxelStructure GetVoxelStructureAtPosition(Vector3 position) {
		List<VoxelStructure> list = new List<VoxelStructure>(GetComponentsInChildren<VoxelStructure>());
		return list.Find(m => m.transform.position == position);
	}
}
