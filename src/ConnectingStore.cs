/*
 * Animates a "connecting" banner. It jumps to local y 400, slides to 0 in 0.4 s, waits 1 s, slides
 * to -400 in 0.4 s and is then deactivated. Each stage starts the next through an oncomplete
 * callback on this object, so a full run takes about 1.8 s.
 */
using System;

[Serializable]
public class ConnectingStore : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject connectingGO;

	public virtual void Start()
	{
	}

	public virtual void showConnectingMessage()
	{
		connectingGO.SetActive(true);
		int startY = 400;
		UnityEngine.Vector3 localPosition = connectingGO.transform.localPosition;
		localPosition.y = startY;
		connectingGO.transform.localPosition = localPosition;
		iTween.MoveTo(connectingGO, new System.Collections.Hashtable
		{
			{
				"y",
				0
			},
			{
				"time",
				0.4f
			},
			{
				"islocal",
				true
			},
			{
				"easetype",
				"easeOutCubic"
			},
			{
				"oncomplete",
				"tweenPart2"
			},
			{
				"oncompletetarget",
				gameObject
			}
		});
	}

	public virtual void tweenPart2()
	{
		iTween.MoveTo(connectingGO, new System.Collections.Hashtable
		{
			{
				"y",
				-400
			},
			{
				"time",
				0.4f
			},
			{
				"islocal",
				true
			},
			{
				"delay",
				1f
			},
			{
				"easetype",
				"easeInCubic"
			},
			{
				"oncomplete",
				"tweenDone"
			},
			{
				"oncompletetarget",
				gameObject
			}
		});
	}

	public virtual void tweenDone()
	{
		connectingGO.SetActive(false);
	}
}
