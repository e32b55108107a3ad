/*
 * Makes a mine pulse while the player is in range. startTween squashes the scale to 1.2/0.7/1.2
 * and tweenBack restores it to 1, each starting the other on completion, so the loop runs until
 * playerOutSightRange stops iTween and resets the scale. tweenPlaying keeps repeated in-range
 * messages from starting a second loop.
 */
using System;
using System.Collections;

[Serializable]
public class EnemyPlantMine : UnityEngine.MonoBehaviour
{
	private bool tweenPlaying;

	public virtual void Start()
	{
	}

	public virtual void playerInSightRange()
	{
		if (!tweenPlaying)
		{
			tweenPlaying = true;
			startTween();
		}
	}

	public virtual void playerOutSightRange()
	{
		tweenPlaying = false;
		iTween.Stop(gameObject);
		transform.localScale = UnityEngine.Vector3.one;
	}

	/// <summary>
	/// Stopping iTween first keeps the pulse from overwriting the flattened scale. The mine drops
	/// to a tenth of its height, and 1.5 s later GuiController is asked to show the game-over
	/// screen.
	/// </summary>
	public virtual IEnumerator playerKilled()
	{
		iTween.Stop(gameObject);
		transform.localScale = new UnityEngine.Vector3(1f, 0.1f, 1f);
		yield return new UnityEngine.WaitForSeconds(1.5f);
		UnityEngine.GameObject.Find("GuiController").SendMessage("ShowGameOverGui");
	}

	public virtual void startTween()
	{
		iTween.ScaleTo(gameObject, new System.Collections.Hashtable
		{
			{
				"scale",
				new UnityEngine.Vector3(1.2f, 0.7f, 1.2f)
			},
			{
				"time",
				0.2f
			},
			{
				"easetype",
				"easeOutCubic"
			},
			{
				"oncomplete",
				"tweenBack"
			},
			{
				"oncompletetarget",
				gameObject
			}
		});
	}

	public virtual void tweenBack()
	{
		iTween.ScaleTo(gameObject, new System.Collections.Hashtable
		{
			{
				"scale",
				UnityEngine.Vector3.one
			},
			{
				"time",
				0.2f
			},
			{
				"easetype",
				"easeInCubic"
			},
			{
				"oncomplete",
				"startTween"
			},
			{
				"oncompletetarget",
				gameObject
			}
		});
	}
}
