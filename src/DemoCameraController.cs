/*
 * Moves this object each frame from the Horizontal and Vertical input axes, at up to ten units per
 * second, in world space on the XZ or XY plane that cameraType selects.
 */
using UnityEngine;

public class DemoCameraController : MonoBehaviour {
	public enum CameraType {
		xy,
		xz,
	};

	public CameraType cameraType;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (cameraType == CameraType.xz) {
			transform.Translate(
				new Vector3(
					Input.GetAxis("Horizontal"), 
					0.0f, 
					Input.GetAxis("Vertical")
				) * Time.deltaTime * 10, 
				Space.World
			);
		} else if (cameraType == CameraType.xy) {
			transform.Translate(
				new Vector3(
					Input.GetAxis("Horizontal"), 
					Input.GetAxis("Vertical"), 
					0.0f
				) * Time.deltaTime * 10, 
				Space.World
			);
		}
	}
}
