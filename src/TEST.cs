/*
 * Debug helper: check writes to button2Label how many direct children the carousel's character
 * holder has, or "NA" when the holder is not found.
 */
using UnityEngine;

public class TEST : MonoBehaviour
{
    public UILabel button2Label;

    public void Start()
    {
    }

    public void testButtonPressed()
    {
    }

    public void testButtonPressed2()
    {
    }

    public void check()
    {
        GameObject holder = GameObject.Find("Panel-Carousel/Box/Character Holder");
        if (holder != null)
            button2Label.text = "" + holder.transform.childCount;
        else
            button2Label.text = "NA";
    }
}
