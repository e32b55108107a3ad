using UnityEngine;

/// <summary>
/// The Unity editor selects this object when one of its children is clicked in the Scene view.
/// </summary>
[SelectionBase]
public class SelectableParent : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
