/*
 * Shows a frames-per-second label refreshed about once a second. Frames counted in Update are
 * divided by the 1 s period, rounded, and then reset.
 */
using System;

[Serializable]
public class FPS_GuiText : UnityEngine.MonoBehaviour
{
	private float updatePeriod = 1f;
	private float nextUpdate;
	private float frames;
	private float fps;
	public UILabel label;

	public virtual void Update()
	{
		frames += 1;
		if (UnityEngine.Time.time > nextUpdate)
		{
			fps = UnityEngine.Mathf.Round(frames / updatePeriod);
			label.text = "FPS: " + fps;
			nextUpdate = UnityEngine.Time.time + updatePeriod;
			frames = 0;
		}
	}
}
