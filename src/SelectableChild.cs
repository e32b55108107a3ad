using UnityEngine;

/// <summary>
/// Only holds a reference to a SelectableParent and has no behaviour of its own.
/// </summary>
public class SelectableChild : MonoBehaviour {

	public SelectableParent parent;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
