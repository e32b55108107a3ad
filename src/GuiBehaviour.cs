/*
 * Base class for singleton GUI screens that forwards EasyTouch tap and swipe events to overridable
 * hooks. Events are forwarded only while the screen's object is active in the hierarchy. Handlers
 * are added in Awake and removed in OnDestroy, so a hidden screen still receives events but drops
 * them.
 */
using UnityEngine;

public class GuiBehaviour<T> : SingletonBehavior<T> where T : GuiBehaviour<T>
{
    protected override void Awake()
    {
        base.Awake();

        // These events are static and outlive this object, so each subscription has a matching
        // removal in OnDestroy.
        EasyTouch.On_SwipeEnd += OnSwipeEnd_internal;
        EasyTouch.On_SimpleTap += OnTap_internal;
        EasyTouch.On_Swipe += OnWhileSwiping_internal;
        EasyTouch.On_SwipeStart += OnSwipeStart_internal;
    }

    private void OnSwipeStart_internal(Gesture gesture)
    {
        // Every screen is subscribed at once; this check lets only active screens react.
        if (gameObject.activeInHierarchy)
        {
            OnSwipeStart(gesture);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        EasyTouch.On_SwipeEnd -= OnSwipeEnd_internal;
        EasyTouch.On_SimpleTap -= OnTap_internal;
        EasyTouch.On_Swipe -= OnWhileSwiping_internal;
        EasyTouch.On_SwipeStart -= OnSwipeStart_internal;
    }

    private void OnWhileSwiping_internal(Gesture gesture)
    {
        if (gameObject.activeInHierarchy)
        {
            OnWhileSwiping(gesture);
        }
    }

    private void OnTap_internal(Gesture gesture)
    {
        if (gameObject.activeInHierarchy)
        {
            OnTap(gesture);
        }
    }

    private void OnSwipeEnd_internal(Gesture gesture)
    {
        if (gameObject.activeInHierarchy)
        {
            OnSwipeEnd(gesture);
        }
    }

    protected virtual void OnTap(Gesture gesture)
    {
    }

    protected virtual void OnSwipeStart(Gesture gesture)
    {
    }

    protected virtual void OnSwipeEnd(Gesture gesture)
    {
    }

    protected virtual void OnWhileSwiping(Gesture gesture)
    {
    }

    public static void SetLayerRecursively(GameObject go, int layer)
    {
        // Returns on a null object; otherwise sets the layer and recurses depth-first into every
        // child.
        if (go == null)
            return;

        go.layer = layer;

        for (var i = 0; i < go.transform.childCount; i++)
        {
            SetLayerRecursively(go.transform.GetChild(i).gameObject, layer);
        }
    }
}
