// Stand-in for the EasyTouch gesture plug-in (stubs/EasyTouch): static gesture events that the host raises.
using System;
using UnityEngine;

public class EasyTouch
{
	public enum SwipeType { Left, Right, Up, Down }

	public delegate void SwipeStartHandler(Gesture gesture);
	public delegate void SwipeHandler(Gesture gesture);
	public delegate void SwipeEndHandler(Gesture gesture);
	public delegate void SimpleTapHandler(Gesture gesture);

	public static event SwipeStartHandler On_SwipeStart;
	public static event SwipeHandler On_Swipe;
	public static event SwipeEndHandler On_SwipeEnd;
	public static event SimpleTapHandler On_SimpleTap;

	public static void RaiseTap()
	{
		Gesture gesture = new Gesture();
		if (On_SimpleTap != null) On_SimpleTap(gesture);
	}

	// One swipe: start, move and end, all with the same gesture.
	public static void RaiseSwipe(SwipeType direction, Vector2 velocity)
	{
		Gesture gesture = new Gesture { swipe = direction, velocity = velocity };
		if (On_SwipeStart != null) On_SwipeStart(gesture);
		if (On_Swipe != null) On_Swipe(gesture);
		if (On_SwipeEnd != null) On_SwipeEnd(gesture);
	}

	internal static void ResetState()
	{
		On_SwipeStart = null;
		On_Swipe = null;
		On_SwipeEnd = null;
		On_SimpleTap = null;
	}
}

public class Gesture
{
	public EasyTouch.SwipeType swipe;
	public Vector2 velocity;
}
