/*
 * Blinks a tap hint: every half second it switches between the hand at its starting height with
 * the click graphic shown, and the hand 10 units lower with the graphic hidden. The starting
 * height is read in Start, so the hand must be placed before then.
 */
using System;

[Serializable]
public class ClickTip : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject hand;
	public UnityEngine.GameObject click;
	private bool handActive;
	private float timer;
	private float handYPos;

	public virtual void Start()
	{
		handYPos = hand.transform.localPosition.y;
	}

	public virtual void Update()
	{
		timer += UnityEngine.Time.deltaTime;
		if (timer > 0.5f)
		{
			// Resetting to 0 instead of subtracting 0.5 drops any extra time.
			timer = 0;
			handActive = !handActive;
			showHandTip();
		}
	}

	public virtual void showHandTip()
	{
		if (handActive)
		{
			UnityEngine.Vector3 localPosition = hand.transform.localPosition;
			localPosition.y = handYPos;
			hand.transform.localPosition = localPosition;
			click.SetActive(true);
		}
		else
		{
			UnityEngine.Vector3 localPosition = hand.transform.localPosition;
			localPosition.y = handYPos - 10;
			hand.transform.localPosition = localPosition;
			click.SetActive(false);
		}
	}
}
