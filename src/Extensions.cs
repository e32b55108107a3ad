using UnityEngine;
using System;

/// <summary>
/// A class to house generic extensions to the UnityEngine classes.
/// </summary>
public static class Extensions
{
    /// <summary>
    /// Puts an object's transform on the ground based on its bounds.
    /// This can be used to avoid objects sinking into the ground.
    /// </summary>
    /// <param name="obj">The object for which this extension has been called.</param>
	public static void PlaceOnGround(this GameObject obj)
	{
		Vector3 position = obj.transform.position;
		// A BoxCollider on the object or its children takes priority over renderer bounds.
		BoxCollider boxCollider = obj.GetComponent<BoxCollider>() ?? obj.GetComponentInChildren<BoxCollider>();
		Renderer childRenderer = obj.GetChildRenderer();
		if (boxCollider != null)
		{
			// Lifts the object so its bottom sits on the ground, with a fixed 8-unit offset
			// subtracted.
			position += Vector3.up * (boxCollider.size.y / 2.0f - boxCollider.center.y - 8.0f);
		}
		else if (childRenderer != null)
		{
			Bounds bounds = childRenderer.bounds;
			// Renderer bounds are in world space, so the center is made relative to the object
			// first.
			bounds.center -= position;
			position += Vector3.up * (bounds.size.y / 2.0f - bounds.center.y - 8.0f);
		}
		obj.transform.position = position;
	}

    /// <summary>
    /// Attempts to find a child renderer, if a parent does not have one.
    /// Called by Object.PlaceOnGround().
    /// </summary>
    /// <param name="obj">The object for which this extension has been called.</param>
    /// <returns>The first child renderer component found, or null if none exist.</returns>
	public static Renderer GetChildRenderer(this GameObject obj)
	{
		// Depth first: each child's whole subtree is searched before the next sibling.
		for (int i = 0; i < obj.transform.childCount; i++)
		{
			Transform child = obj.transform.GetChild(i);
			Renderer maybeRenderer = child.GetComponent<Renderer>() ?? child.gameObject.GetChildRenderer();
			if (maybeRenderer != null)
			{
				return maybeRenderer;
			}
		}
		return null;
	}

    /// <summary>
    /// Plays a sound via the AudioController.
    /// </summary>
    /// <param name="clip">The sound to play.</param>
	public static void PlayAtCamera(this AudioClip clip)
	{
		if (clip != null)
		{
			// Sound is played by clip name, so the AudioController must know an entry with that
			// exact name.
			AudioController.Play(clip.name);
		}
	}
}
