/*
 * Captures one camera's view to a PNG file and shares it through the native Android share intent.
 * takeScreenshot runs everything in order: it renders the camera into a texture, writes the PNG,
 * stores the file path in imagePath, calls share, and then notifies an optional finish target by
 * SendMessage. share reads imagePath, so it relies on takeScreenshot having set the path first.
 * The latest capture stays in Screenshot until the next capture replaces it.
 */
using UnityEngine;
using System;

public class TakeScreenshot : MonoBehaviour
{
    public Camera myCamera;
    public bool turnCamOnOff;
    public Texture2D Screenshot;
    public string imagePath;
    public GameObject onFinishGO;
    public string onFinishFunc;

    public void takeScreenshot(string message)
    {
        int width = myCamera.pixelWidth;
        int height = myCamera.pixelHeight;
        // The previous capture is released before it is replaced.
        if (Screenshot != null)
            Destroy(Screenshot);
        Screenshot = RenderToTexture(myCamera, width, height);

        byte[] bytes = Screenshot.EncodeToPNG();
        string filename = Application.persistentDataPath + "/Screenshot.png";
        System.IO.File.WriteAllBytes(filename, bytes);
        imagePath = filename;
        Debug.Log("Saved screenshot to " + filename);
        // The camera is detached from its parent after every capture, so it keeps its world
        // position but stops following the parent.
        myCamera.transform.parent = null;

        share(message);
        // onFinishFunc is sent with no argument.
        if (onFinishGO != null && onFinishFunc != String.Empty)
            onFinishGO.SendMessage(onFinishFunc);
    }

    /// <summary>
    /// Renders cam into a temporary 24-bit-depth RenderTexture of the given size and copies it into
    /// a new RGB24 texture without mipmaps. The caller owns the returned texture.
    /// </summary>
    public Texture2D RenderToTexture(Camera cam, int width, int height)
    {
        if (turnCamOnOff)
            cam.enabled = true;
        cam.targetTexture = new RenderTexture(width, height, 24);
        cam.pixelRect = new Rect(0, 0, width, height);
        cam.Render();
        // ReadPixels reads from the active render texture, so the camera's target must be made
        // active before the copy.
        RenderTexture.active = cam.targetTexture;
        Texture2D result = new Texture2D(width, height, TextureFormat.RGB24, false);
        result.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        result.Apply();
        RenderTexture.active = null;
        Destroy(cam.targetTexture);
        // Clearing targetTexture makes the camera render to the screen again.
        cam.targetTexture = null;
        if (turnCamOnOff)
            cam.enabled = false;
        return result;
    }

    public void share(string message)
    {
        GameObject game = GameObject.Find("GameFunctions");
        string gameNametxt = "NEW GAME";
        if (game != null)
        {
            // The share title becomes "New Game: " plus the game name when a GameFunctions object
            // exists, and stays "NEW GAME" otherwise.
            gameNametxt = "New Game: " + (game.GetComponent(typeof(GameFunctions)) as GameFunctions).gameName;
        }
        Prime31.EtceteraAndroid.shareWithNativeShareIntent(message, gameNametxt, "Choose", imagePath);
    }
}
