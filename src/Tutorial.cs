/*
 * Shows one-off tutorial messages when the player enters trigger zones, using a tutID progress
 * counter saved in PlayerPrefs. Each zone's tutname picks a message, and showing it pauses the
 * game through GuiController.
 */
using UnityEngine;
using System.Collections;

public class Tutorial : MonoBehaviour
{
    public string tutname = string.Empty;
    private GameObject messagePanel;
    private GameObject guiController;

    public void Awake()
    {

    }

    public void Start()
    {
        messagePanel = GameObject.Find("Panel-Message");
        guiController = GameObject.Find("GuiController");
    }

    public void OnTriggerEnter(Collider col)
    {
        int tutID = 0;
        if (PlayerPrefs.HasKey("tutID"))
            tutID = PlayerPrefs.GetInt("tutID");

        if (tutname == "Jump")
        {
            // Each tutorial has its own tutID band. Jump raises the counter to at least 10 and
            // shows while it is below 12, so at most twice (10→11→12). Swipe works the same way
            // from 20 to 22. Entering Swipe with tutID 11 jumps it to 20, which ends Jump showings
            // for good.
            if (tutID < 10)
                tutID = 10; //Manual tutorial resume
            if (tutID < 12 && tutID < 20)
            {
                tutID++;
                showTut("Jump over the river.\nTouch to jump.");
            }
        }
        if (tutname == "Swipe")
        {
            if (tutID < 20)
                tutID = 20; //Manual tutorial resume
            if (tutID < 22)
            {
                tutID++;
                showTut("Avoid obstacles.\nSwipe left or right to move.");
            }
        }
        // The counter is saved on every trigger entry, including ones that show nothing.
        PlayerPrefs.SetInt("tutID", tutID);
        PlayerPrefs.Save();
    }

    public void showTut(string msg)
    {
        Hashtable data = new Hashtable();
        data.Add("message", msg);
        data.Add("caller", gameObject);

        // The Hashtable carries this GameObject as "caller".
        messagePanel.SendMessage("showInfoMessage2", data);
        guiController.SendMessage("PauseGame");
    }

    /// <summary>
    /// Resumes the game that showTut paused.
    /// </summary>
    public void exitMessage()
    {
        guiController.SendMessage("ResumeGame");
    }
}
