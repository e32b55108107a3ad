/*
 * Empty component with no behaviour of its own; ExecuteInEditMode also lets it run in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Doodad : MonoBehaviour {

}
