/*
 * Holds a list of prefabs and gives their names in the same order, with "Missing" for each empty
 * slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class DoodadPalette : MonoBehaviour {
	[SerializeField]
	public List<GameObject> doodads;

	public string[] DoodadNames {
		get {
			string[] names = new string[doodads.Count];

			for (int i = 0; i < doodads.Count; i++) {
				if (doodads[i] != null) {
					names[i] = doodads[i].name;
				} else {
					names[i] = "Missing";
				}
			}

			return names;
		}
	}
}
