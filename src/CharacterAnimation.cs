/*
 * Animates a character mesh by swapping between the Mesh assets in meshes at a fixed frame
 * interval while running. If there is only one mesh, it uses iTween scale and rotate tweens
 * instead. setIdle, setRun and setJump switch between the idle, running and jumping states. Every
 * jump variant ends in jumpComplete, which goes back to running. addExplodingChar prepares a
 * hidden exploding copy that explode later swaps in for this object.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class CharacterAnimation : MonoBehaviour
{
	public CharacterAnimation()
	{
		frameInterval = 0.15f;
		isPlayable = true;
	}
	
	public virtual void Awake()
	{
		// Awake needs a MeshFilter on this object and at least one mesh, because meshes[0] is the
		// idle frame.
		mFilter = (MeshFilter)(GetComponent(typeof(MeshFilter)));
		mFilter.mesh = meshes[0];
		run = false;
	}
	
	public virtual void Start()
	{
		if (runOnStart)
		{
			run = true;
		}
	}
	
	public virtual void Update()
	{
		if (run)
		{
			frameTimer += Time.deltaTime;
			// The timer resets to zero rather than subtracting the interval, so any time beyond
			// 0.15 s is dropped on each frame change.
			if (!(frameTimer <= frameInterval))
			{
				frameTimer = 0;
				frameCounter++;
				// The special cycle steps through counters 1, 2 and 3, giving meshes 1, 2, 3 and
				// repeating. Any animation with this cycle therefore needs at least four meshes.
				if (specialAnim)
				{
					if (frameCounter > 3)
					{
						frameCounter = 1;
					}
					if (frameCounter == 1)
					{
						mFilter.mesh = meshes[1];
					}
					if (frameCounter == 2)
					{
						mFilter.mesh = meshes[2];
					}
					if (frameCounter == 3)
					{
						mFilter.mesh = meshes[3];
					}
				}
				else
				{
					// The normal cycle runs counters 1, 2, 3 and then 0, which shows meshes 2, 1,
					// 3, 1. The middle mesh appears twice per loop.
					if (frameCounter > 3)
					{
						frameCounter = 0;
					}
					if (frameCounter == 0 || frameCounter == 2)
					{
						mFilter.mesh = meshes[1];
					}
					if (frameCounter == 1)
					{
						mFilter.mesh = meshes[2];
					}
					if (frameCounter == 3)
					{
						mFilter.mesh = meshes[3];
					}
				}
			}
		}
	}
	
	public virtual void setIdle()
	{
		mFilter.mesh = meshes[0];
		run = false;
		// A single-mesh object never cycles frames, so its wobble tween from setRun is stopped
		// here instead.
		if (meshes.Length == 1)
		{
			iTween.Stop(gameObject);
		}
	}
	
	public virtual void setRun()
	{
		// When isPlayable is true, the parent must carry a PlayerModel. specialAnim is never
		// cleared in this class, so once it is set it stays set for this component.
		if (isPlayable && ((PlayerModel)(transform.parent.gameObject.GetComponent(typeof(PlayerModel)))).Name == "Rabbit")
		{
			specialAnim = true;
		}
		if (meshes.Length == 1)
		{
			iTween.ScaleTo(gameObject, iTween.Hash(new object[]
			{
				"name",
				"Wobble",
				"scale",
				new Vector3(0.9f, 0.9f, 0.9f),
				"looptype",
				"pingPong",
				"easetype",
				"easeInOutSine",
				"time",
				0.25f
			}));
		}
		else
		{
			run = true;
		}
	}
	
	public virtual void addExplodingChar()
	{
		// The copy is made a sibling and renamed so that the Find path
		// "ExplodingCharacter/Explode" reaches the prefab's child named Explode. This method must
		// run before explode, which uses both fields.
		explodeChar = (GameObject)(Instantiate(explodePrefab, transform.position, Quaternion.identity));
		explodeChar.transform.parent = transform.parent;
		explodeChar.name = "ExplodingCharacter";
		explodeCharExploder = GameObject.Find("ExplodingCharacter/Explode");
		explodeChar.SetActive(false);
	}
	
	public virtual void explode()
	{
		explodeChar.SetActive(true);
		explodeCharExploder.SendMessage("Explode");
		gameObject.SetActive(false);
	}
	
	public virtual void setJump()
	{
		setIdle();
		// The range 0 to 11 splits evenly into three jump variants of four values each: a squash
		// scale, a full flip on x and a sideways turn on y.
		int randomJumpAnim = UnityEngine.Random.Range(0, 12);
		if (randomJumpAnim < 4)
		{
			iTween.ScaleTo(gameObject, iTween.Hash(new object[]
			{
				"scale",
				new Vector3(1.5f, 0.75f, 1f),
				"time",
				0.6f,
				"easetype",
				"easeOutCubic",
				"oncomplete",
				"scaleDown",
				"oncompletetarget",
				gameObject
			}));
		}
		if (randomJumpAnim >= 4 && randomJumpAnim < 8)
		{
			iTween.RotateBy(gameObject, iTween.Hash(new object[]
			{
				"x",
				1f,
				"time",
				1.2f,
				"easetype",
				"easeOutCubic",
				"oncomplete",
				"jumpComplete",
				"oncompletetarget",
				gameObject
			}));
		}
		if (randomJumpAnim >= 8)
		{
			// The turn direction is picked at random and passed through oncompleteparams, so
			// rotateBack can undo the same turn.
			int randomLeftRight = UnityEngine.Random.Range(0, 2);
			int dir = 1;
			if (randomLeftRight == 1)
			{
				dir = -1;
			}
			iTween.RotateBy(gameObject, iTween.Hash(new object[]
			{
				"y",
				0.13f * dir,
				"time",
				0.6f,
				"easetype",
				"easeOutCubic",
				"oncomplete",
				"rotateBack",
				"oncompletetarget",
				gameObject,
				"oncompleteparams",
				dir
			}));
		}
	}
	
	/// <summary>
	/// This is the second half of the squash jump: it restores unit scale and then finishes through
	/// jumpComplete.
	/// </summary>
	public virtual void scaleDown()
	{
		iTween.ScaleTo(gameObject, iTween.Hash(new object[]
		{
			"scale",
			Vector3.one,
			"time",
			0.6f,
			"easetype",
			"easeInCubic",
			"oncomplete",
			"jumpComplete",
			"oncompletetarget",
			gameObject
		}));
	}
	
	public virtual void rotateBack(int dir)
	{
		iTween.RotateBy(gameObject, iTween.Hash(new object[]
		{
			"y",
			-0.13f * dir,
			"time",
			0.6f,
			"easetype",
			"easeOutCubic",
			"oncomplete",
			"jumpComplete",
			"oncompletetarget",
			gameObject
		}));
	}
	
	public virtual void jumpComplete()
	{
		// jumpComplete resets the rotation to identity so that any drift left by the rotate tweens
		// is cleared before running resumes.
		transform.rotation = Quaternion.identity;
		setRun();
	}
	
	public virtual void Main()
	{
	}
	
	private MeshFilter mFilter;
	
	public Mesh[] meshes;
	
	public float frameInterval;
	
	private float frameTimer;
	
	private int frameCounter;
	
	private bool run;
	
	private bool specialAnim;
	
	private GameObject explodeChar;
	
	private GameObject explodeCharExploder;
	
	public GameObject explodePrefab;
	
	public bool isPlayable;
	
	public bool runOnStart;
}
