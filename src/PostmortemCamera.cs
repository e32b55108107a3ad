using UnityEngine;

/// <summary>
/// A static camera which will follow the dead player, therefore creating an explosion animation.
/// </summary>
public class PostmortemCamera : MonoBehaviour
{
    /// <summary>
    /// Save the start position of this camera.
    /// </summary>
    private Vector3 _startPos;
    /// <summary>
    /// Save the reference to this camera.
    /// </summary>
    private Camera _cam;

    /// <summary>
    /// Initialize start position and reference.
    /// </summary>
    private void Awake()
    {
        _startPos = transform.position;
        _cam = GetComponent<Camera>();
    }

    /// <summary>
    /// If the player has spawned and is still alive, move the camera along the player.
    /// </summary>
    private void Update()
    {
        if (PlayerController.IsInstantiated && PlayerController.Alive)
        {
            // _startPos acts as a fixed offset from the player, so the camera keeps its
            // scene-placed distance; after death it stays at the last position.
            transform.position = PlayerController.Instance.transform.position + _startPos;
        }
        // The viewport is resized every frame, so it follows changes to the screenshot size.
        _cam.pixelRect = new Rect(0, 0, GuiController.Instance.ScreenshotSize.x, GuiController.Instance.ScreenshotSize.y);
    }
}
