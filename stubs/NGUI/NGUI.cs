// Stand-in for the NGUI user-interface plug-in (stubs/NGUI): labels, textures, button messages, the UI camera and NGUITools.
using System;
using UnityEngine;

public class UILabel : MonoBehaviour
{
	[SerializeField]
	private string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value; }
	}
}

public class UITexture : MonoBehaviour
{
	[SerializeField]
	private Texture mTexture;

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}
}

public class UICamera : MonoBehaviour
{
}

// A button: a click sends functionName to target.
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	public void OnClick()
	{
		target.SendMessage(functionName);
	}
}

public static class NGUITools
{
	// Name of the last clip that would have been heard (no sound is produced).
	public static string lastSound;

	public static void PlaySound(AudioClip clip)
	{
		PlaySound(clip, 1f, 1f);
	}

	public static void PlaySound(AudioClip clip, float volume)
	{
		PlaySound(clip, volume, 1f);
	}

	public static void PlaySound(AudioClip clip, float volume, float pitch)
	{
		if (clip != null && AudioListener.volume > 0f)
		{
			lastSound = clip.name;
		}
	}

	// Sets the layer of every descendant of t (not t itself).
	public static void SetChildLayer(Transform t, int layer)
	{
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			child.gameObject.layer = layer;
			SetChildLayer(child, layer);
		}
	}

	internal static void ResetState()
	{
		lastSound = null;
	}
}
