/*
 * Declares an empty component that Unity allows once per object and also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode, DisallowMultipleComponent]
public class SnapToGrid : MonoBehaviour {
}
