using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lets you create objects that pops up randomly. This works by creating multiple levels that are selected
/// randomly on startup, and destroys the ones that are not used.
/// </summary>
public class MasterObject : MonoBehaviour {
	/// <summary>
	/// Bundles together an object set from all levels.
	/// </summary>
	[System.Serializable]
	public struct ObjectSet {
		/// <summary>
		/// The actual objects
		/// </summary>
		[SerializeField]
		public List<GameObject> Objects;
	}
	
	/// <summary>
	/// The individual sets of objects.
	/// </summary>
	[SerializeField]
	public List<ObjectSet> Sets = new List<ObjectSet>();
	
	/// <summary>
	/// On awake, finds the relevant objects and destroys them as per the relevant structure.
	/// </summary>
	void Awake () {
		// An empty Sets list gives 0, and the loop below then does nothing. Integer Random.Range
		// excludes its maximum, so every set can be picked.
		var selectedSet = Random.Range(0, Sets.Count);	// the index of the selected set

		for (var j = 0; j < Sets.Count; j++) {
			// Objects of the chosen set survive; any object that also appears in another set is
			// still destroyed.
			if (j == selectedSet)	// do not destroy the objects from the selected set
				continue;

			// destroy the objects
			for (int i = 0; i < Sets[j].Objects.Count; i++) {
				Destroy(Sets[j].Objects[i]);
			}
		}
	}
}
