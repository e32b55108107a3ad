using UnityEngine;

/// <summary>
/// Allows showing killshots, which is done by taking a snap shot of the screen, and capturing the player after death.
/// </summary>
[ExecuteInEditMode]
public class ScreenshotLogo : SingletonBehavior<ScreenshotLogo> {
	/// <summary>
	/// The valid values for the GUIAlignment enum
	/// </summary>
	public enum GUIAlignment {
		TopLeft, TopCenter, TopRight,
		MiddleLeft, MiddleCenter, MiddleRight,
		BottomLeft, BottomCenter, BottomRight
    }
	
	/// <summary>
	/// The camera that makes killshots.
	/// </summary>
	[SerializeField, Tooltip("The camera that makes killshots.")]
	public Camera PostmortemCamera;
	
	/// <summary>
	/// The logo's alignment in the camera view.
	/// </summary>
	[Tooltip("The logo's alignment in the camera view.")]
	[SerializeField]
	public GUIAlignment Alignment;

	
    /// <summary>
    /// The relative distance the background sprite should be from the screen edges.
    /// </summary>
	private Vector3 ViewPortVector {
		get {
			// z of 10 is the distance in front of the camera at which ScreenToWorldPoint places
			// the logo.
			var ret = new Vector3(0, 0, 10);

			switch (Alignment) {
                case GUIAlignment.TopLeft:
                case GUIAlignment.TopCenter:
                case GUIAlignment.TopRight:
                    ret.y = 1;	// top
                    break;
                case GUIAlignment.MiddleLeft:
                case GUIAlignment.MiddleCenter:
				case GUIAlignment.MiddleRight:
					ret.y = .5f;	// middle
					break;
                case GUIAlignment.BottomLeft:
                case GUIAlignment.BottomCenter:
				case GUIAlignment.BottomRight:
					ret.y = 0;	// bottom
					break;
			}
			
			switch (Alignment) {
                case GUIAlignment.TopRight:
                case GUIAlignment.MiddleRight:
				case GUIAlignment.BottomRight:
					ret.x = 1;	// right
					break;
                case GUIAlignment.TopCenter:
                case GUIAlignment.MiddleCenter:
				case GUIAlignment.BottomCenter:
					ret.x = .5f;	// center
					break;
                case GUIAlignment.TopLeft:
                case GUIAlignment.MiddleLeft:
				case GUIAlignment.BottomLeft:
					ret.x = 0;	// left
					break;
			}

			return ret;
		}
	}
	
		
	/// <summary>
	/// Updates the sprite, attaching it to the camera.
	/// </summary>
	private void Update () {
        if (PostmortemCamera == null)
			return;
        // Turns viewport fractions into pixels; z is multiplied by 1 so the depth stays unchanged.
        var screenVector = Vector3.Scale(ViewPortVector, new Vector3(PostmortemCamera.pixelWidth, PostmortemCamera.pixelHeight, 1));

        // Requires a SpriteRenderer with a sprite assigned; the component is looked up again on
        // every frame.
        var sprite = GetComponent<SpriteRenderer>();
        var rect = sprite.sprite.rect;		
        // Offsets run from -0.5 to 0.5, so at a corner the sprite moves half its size inward, e.g.
        // TopRight shifts it left by half its width and down by half its height.
        var translate = ViewPortVector - Vector3.one*.5f;
		var pos = PostmortemCamera.ScreenToWorldPoint(screenVector);
        pos.x -= (rect.width / sprite.sprite.pixelsPerUnit) * translate.x * transform.localScale.x;
        pos.y -= (rect.height / sprite.sprite.pixelsPerUnit) * translate.y * transform.localScale.y;
		transform.position = pos;
	}
}
