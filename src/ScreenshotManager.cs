using UnityEngine;

/// <summary>
/// Holds the death screenshots that GuiController.TakeScreenshot takes and the game-over screen shows and shares.
/// </summary>
public class ScreenshotManager : SingletonBehavior<ScreenshotManager> {
	public Texture2D Screenshot;

	public Texture2D ScreenshotWithLogo;

	/// <summary>
	/// The file the logo version was saved to.
	/// </summary>
	public string ImagePath;
}
