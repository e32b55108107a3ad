/*
 * Switches the game's GUI screens and lighting, and other screens reach it through the singleton
 * Instance. ShowMenu hides every child of the GUI camera except one named Other, then activates
 * the requested screen. Each Show method adds its own setup, such as resetting a screen or
 * tracking whether a game is running. Game state changes go through WorldMovement, WorldSpawner
 * and PlayerController, while several scene objects are reached by name with SendMessage, so those
 * names must exist. It also renders the postmortem camera into textures and writes a PNG
 * screenshot.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using SIS;

public class GuiController : GuiBehaviour<GuiController>
{
    [SerializeField]
    [Tooltip("The prefab that will be instantiated to show the player the various possible models for him or her to play as.")]
    public CharacterSelect CharacterSelectionScreen;

    [SerializeField]
    [Tooltip("The lucky carousel screen.")]
    public LuckyCarousel LuckyCarousel;

    [SerializeField]
    [Tooltip("The GUI elements that make up the main game menu.")]
    public MainMenuGui MainMenuGui;

    [SerializeField]
    [Tooltip("The GUI elements that will be used in game.")]
    public IngameGui IngameGui;

    [SerializeField]
    public GameObject panelCoins;

    [SerializeField]
    [Tooltip("The GUI Elements that will be shown when the player has died.")]
    public GameOverGui GameOverGui;

    [SerializeField]
    [Tooltip("The camera that will take care of GUI rendering.")]
    public UICamera UiCamera;

    [SerializeField]
    [Tooltip("The main light source of the scene.")]
    public Light SceneLight;

    [SerializeField]
    [Tooltip("The light source to use in night mode.")]
    
    public Light PlayerLight;

    

    [SerializeField]
    [Tooltip("The camera that takes screenshots when you die.")]
    public Camera PostmortemCamera;

    [SerializeField]
    [Tooltip("How big a screenshot should be.")]
    public Vector2 ScreenshotSize = new Vector2(400, 400);

    [SerializeField]
	[Tooltip("The base file name of screenshots.")]
    public string ScreenshotName = "Screenshot";

    private int _screenshotSerial;
    /// <summary>
    /// Set by ShowIngameGui and cleared by ShowGameOverGui; OnApplicationFocus pauses only while it
    /// is set.
    /// </summary>
    private bool gameActive;

    protected override void Awake()
    {
        base.Awake();
        // Starts on the main menu with the scene light on and the night light off.
        ShowMainMenu();
        SceneLight.enabled = true;
        PlayerLight.enabled = false;
    }

    private void OnApplicationFocus(bool focus)
    {
        // Regaining focus during a game asks the in-game panel to pause, so play does not resume
        // unnoticed.
        if (focus && gameActive)
        {
            GameObject panelInGame = GameObject.Find("Panel-InGame");
            if (panelInGame != null)
            {
                panelInGame.SendMessage("doPause");
            }
        }
    }

    /// <summary>
    /// Hides all GUI.
    /// </summary>
    private void HideOldGui()
    {
        // Deactivates every direct child of the GUI camera except the one named Other.
        for (var i = UiCamera.transform.childCount - 1; i >= 0; i--)
        {
            if (UiCamera.transform.GetChild(i).gameObject.name != "Other")
            {
                UiCamera.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Shows the menu.
    /// </summary>
    /// <param name="menu">The menu to show.</param>
    private void ShowMenu(Component menu)
    {
        HideOldGui();
        // Activation comes after hiding, so a menu that is itself a camera child ends up visible.
        menu.gameObject.SetActive(true); 
    }

    /// <summary>
    /// Waits until the logo has tweened in, then ends the intro so the game light returns.
    /// </summary>
    private IEnumerator StartGameIntro()
    {
        // Polls once per frame until the logo's static flag is set, then messages the intro camera
        // object.
        while (!Logo3D.tweenDone)
        {
            yield return null;
        }
        GameObject.Find("IntroCameraController").SendMessage("endIntro");
    }

    /// <summary>
    /// Shows the GameOver menu.
    /// </summary>
    public void ShowGameOverGui()
    {
        ShowMenu(Instance.GameOverGui);
        gameActive = false;
        // GameObject.Find returns only active objects, so the panel must be active once ShowMenu
        // has run.
        GameObject.Find("Panel-GameOver").SendMessage("showGameOverScreen", (int)WorldMovement.MovedDistance);
    }

    /// <summary>
    /// Shows the main menu.
    /// </summary>
    public void ShowMainMenu()
    {
        ShowMenu(Instance.MainMenuGui);
        GameObject.Find("MainMenu").SendMessage("showHideMenuButtons");
    }

    /// <summary>
    /// Shows the ingame GUI
    /// </summary>
    public void ShowIngameGui()
    {
        ShowMenu(Instance.IngameGui);
        gameActive = true;
    }

    /// <summary>
    /// Shows the character selection screen.
    /// </summary>
    public void ShowCharacterSelection()
    {
        ShowMenu(Instance.CharacterSelectionScreen);
        // Reset runs after activation, so the tap-ignore time is recorded as the screen appears.
        CharacterSelectionScreen.Reset();
        panelCoins.SetActive(false);
    }

    /// <summary>
    /// Shows the lucky carousel screen.
    /// </summary>
    public void ShowLuckyCarousel()
    {
        ShowMenu(Instance.LuckyCarousel);
        LuckyCarousel.Reset();
    }


    /// <summary>
    /// Pauses the game.
    /// </summary>
    public void PauseGame()
    {
        WorldMovement.Pause();
        // A time scale of 0 freezes deltaTime-driven motion; ResumeGame sets 1 again rather than
        // any earlier value.
        Time.timeScale = 0;
    }

    /// <summary>
    /// Resumes the game.
    /// </summary>
    public void ResumeGame()
    {
        WorldMovement.Resume();
        Time.timeScale = 1;
    }

    /// <summary>
    /// Starts the game.
    /// </summary>
    public void StartGame()
    {
        panelCoins.SetActive(true);
        SingletonBehavior<WorldSpawner>.Instance.Activate();
        GameObject.Find("Logo3D").SendMessage("hideLogo");
    }

    /// <summary>
    /// Ends the game and returns to the main menu.
    /// </summary>
    public void RestartGame()
    {
        // Movement stops before the spawner resets and the player ends, then the menu and logo
        // return.
        WorldMovement.Pause();
        SingletonBehavior<WorldSpawner>.Instance.ResetGame();
        PlayerController.End();
        ShowMainMenu();
        GameObject.Find("Logo3D").SendMessage("showLogo");
    }

    public void RestartGameAfterTutorialFinish()
    {
        // Loads world 1 and rebuilds the spawner before the usual restart.
        setWorld(1);
        RestartGame();
    }

    /// <summary>
    /// Enables the shadows.
    /// </summary>
    public void EnableShadows()
    {
        SceneLight.shadows = LightShadows.Hard;
        PlayerLight.shadows = LightShadows.Hard;
    }

    /// <summary>
    /// Disables the shadows.
    /// </summary>
    public void DisableShadows()
    {
        SceneLight.shadows = LightShadows.None;
        PlayerLight.shadows = LightShadows.None;
    }

   
    /// <summary>
    /// Changes the light settings for day mode.
    /// </summary>
    public void DayMode()
    {
        PlayerLight.gameObject.SetActive(false);
        PlayerLight.enabled = false;
        SceneLight.enabled = true;
    }

    /// <summary>
    /// Changes the light settings for night mode.
    /// </summary>
    public void NightMode()
    {
        SceneLight.enabled = false;
        PlayerLight.enabled = true;
        PlayerLight.gameObject.SetActive(true);
    }

    public void setWorld(int selectedWorld)
    {
        // The template is swapped first so Clear and Reset rebuild from the new world.
        SingletonBehavior<WorldSpawner>.Instance.Template = WorldTemplate.GetWorld(selectedWorld);
        PlayerController.End();
        SingletonBehavior<WorldSpawner>.Instance.Clear(true);
        SingletonBehavior<WorldSpawner>.Instance.Reset();
    }

    /// <summary>
    /// Takes a screenshot of the last known player position before death.
    /// </summary>
    /// <param name="waitTime">Seconds until the screenshot gets taken.</param>
    public IEnumerator TakeScreenshot(float waitTime)
    {
        // The pixel size is read before the delay, and both renders use it.
        int width = PostmortemCamera.pixelWidth;
        int height = PostmortemCamera.pixelHeight;

        yield return new WaitForSeconds(waitTime);

        ScreenshotLogo logo = SingletonBehavior<ScreenshotLogo>.Instance;

        // Renders once with the logo hidden and once with it shown; only the version with the logo
        // is written to disk.
        logo.gameObject.SetActive(false);
        
        SingletonBehavior<ScreenshotManager>.Instance.Screenshot = RenderToTexture(PostmortemCamera, width, height);
        
        logo.gameObject.SetActive(true);

        SingletonBehavior<ScreenshotManager>.Instance.ScreenshotWithLogo = RenderToTexture(PostmortemCamera, width, height);
                
        var data = SingletonBehavior<ScreenshotManager>.Instance.ScreenshotWithLogo.EncodeToPNG();
        // The file name is fixed, so each screenshot overwrites the previous file in the
        // persistent data folder.
        var filename = string.Format("{0}/{1}.png", Application.persistentDataPath, ScreenshotName);
        File.WriteAllBytes(filename, data);

        SingletonBehavior<ScreenshotManager>.Instance.ImagePath = filename;

        Debug.Log("Saved screenshot to " + filename);
        // Unparenting leaves the camera where it was when the shot was taken.
        PostmortemCamera.transform.parent = null;
    }

    /// <summary>
    /// Takes a screenshot.
    /// </summary>
    private static Texture2D RenderToTexture(Camera cam, int width, int height)
    {
        cam.enabled = true;
        // Each call creates its own target with a 24-bit depth buffer and destroys it below.
        cam.targetTexture = new RenderTexture(width, height, 24);
        cam.pixelRect = new Rect(0, 0, width, height);
        cam.Render();

        // ReadPixels copies from the active render texture, so that must point at the camera's
        // target first.
        RenderTexture.active = cam.targetTexture;

        var texture = new Texture2D(width, height, TextureFormat.RGB24, false);
        texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        // Apply uploads the copied pixels so the texture can be used and encoded.
        texture.Apply();

        // Clears the active target and switches the camera off again between shots.
        RenderTexture.active = null;
        Destroy(cam.targetTexture);
        cam.targetTexture = null;
        cam.enabled = false;

        return texture;
    }
}
