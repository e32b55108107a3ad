/*
 * Animates a 3D logo built from letter objects with iTween. Start lines the letters up and parks
 * the logo high at y 1000, then showLogo waits 0.2 s, measures the player spawner offset into
 * zDiff, scales for portrait screens and runs one of three random entrances. An entrance ends in
 * tweenInDone through iTween's oncomplete message, which sets the static tweenDone flag and shows
 * the temporary character and perhaps the hand tip. hideLogo runs a random exit whose completion
 * calls tweenOutDone, and that puts the layout back through reset.
 */
using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class Logo3D : MonoBehaviour
{
	public GameObject[] letters;

	public GameObject logo;

	/// <summary>
	/// Index of the entrance showLogo chose (0 to 2); hideLogo reads it to decide which exits are
	/// allowed.
	/// </summary>
	private int inEffekt;

	/// <summary>
	/// Offset subtracted from every placement position so the logo lines up with the spawned
	/// player.
	/// </summary>
	private Vector3 zDiff;

	private Vector3 xScale;

	/// <summary>
	/// Static, so it is shared by every instance; tweenInDone sets it.
	/// </summary>
	[NonSerialized]
	public static bool tweenDone;

	private GameObject tempCharacter;

	public GameObject handClickTip;

	public GameObject worldSpawner;

	public Logo3D()
	{
		this.zDiff = Vector3.zero;
		this.xScale = Vector3.one;
	}

	static Logo3D()
	{
	}

	public virtual void Start()
	{
		this.reset();
		this.StartCoroutine(this.showLogo());
	}

	public virtual void reset()
	{
		int i = 0;
		while (i < this.letters.Length)
		{
			// Letters sit 10 units apart from local x 50 down; six letters land at 50, 40, 30, 20,
			// 10 and 0.
			this.letters[i].transform.localPosition = new Vector3(50 - i * 10, 0f, 0f);
			i++;
		}
		this.logo.transform.position = new Vector3(0f, 1000f, 0f);
	}

	public virtual void registerDiff(Vector3 diff)
	{
		this.zDiff = diff;
	}

	public virtual IEnumerator showLogo()
	{
		yield return new WaitForSeconds(0.2f);
		GameObject go = GameObject.Find("Player Spawner(Clone)");
		if (go != null)
		{
			// When the spawner is not found, zDiff keeps its previous value (zero from the
			// constructor or whatever registerDiff set).
			this.zDiff = go.transform.localPosition - go.transform.position;
		}
		else
		{
			Debug.LogWarning("GO NOT FOUND");
		}
		// The integer overload excludes the upper bound, so effect is 0, 1 or 2.
		int effect = UnityEngine.Random.Range(0, 3);
		this.logo.SetActive(true);
		this.logo.transform.position = Vector3.zero;
		if (Screen.height > Screen.width)
		{
			// The division is done in integers before the float conversion: a 1080x1920 portrait
			// screen gives 192000 / 1080 = 177, so scaleX = 150 / 177, about 0.85.
			float aspectPercent = Screen.height * 100 / Screen.width;
			float scaleX = 150f / aspectPercent;
			this.logo.transform.localScale = new Vector3(scaleX, 1f, 1f);
		}
		else
		{
			this.logo.transform.localScale = Vector3.one;
		}
		if (effect == 0)
		{
			this.StartCoroutine(this.placeInFrontOfPlayerDown());
		}
		if (effect == 1)
		{
			this.placeOnGround();
		}
		if (effect == 2)
		{
			this.StartCoroutine(this.placeInFrontOfPlayer());
		}
		this.inEffekt = effect;
	}

	public virtual void hideLogo()
	{
		int exitEffect = default(int);
		if (this.inEffekt == 1)
		{
			// Only the ground entrance allows exit 3, which drops the logo back to y 18 after it
			// was raised to 30.
			exitEffect = UnityEngine.Random.Range(0, 4);
		}
		else
		{
			exitEffect = UnityEngine.Random.Range(0, 3);
		}
		if (exitEffect == 0)
		{
			this.StartCoroutine(this.leftOut());
		}
		if (exitEffect == 1)
		{
			this.StartCoroutine(this.rightOut());
		}
		if (exitEffect == 2)
		{
			this.shakeOut();
		}
		if (exitEffect == 3)
		{
			this.downOut();
		}
	}

	public virtual void adjustLogo()
	{
		if (Screen.height > Screen.width)
		{
			float aspectPercent = Screen.height * 100 / Screen.width;
			float scaleX = 150f / aspectPercent;
			this.logo.transform.localScale = new Vector3(scaleX, 1f, 1f);
		}
		else
		{
			this.logo.transform.localScale = Vector3.one;
		}
	}

	public virtual void placeOnGround()
	{
		this.logo.transform.position = new Vector3(278f, 18f, 80f) - this.zDiff;
		this.logo.transform.rotation = Quaternion.Euler(0f, -180f, 0f);
		// Only y is tweened, and oncompletetarget makes iTween send tweenInDone to this object
		// when the move ends.
		iTween.MoveTo(this.logo, new Hash
		{
			{
				"y",
				30
			},
			{
				"time",
				0.8f
			},
			{
				"easetype",
				"easeOutQuad"
			},
			{
				"oncomplete",
				"tweenInDone"
			},
			{
				"oncompletetarget",
				this.gameObject
			}
		});
	}

	public virtual void placeOverPlayer()
	{
		this.logo.transform.position = new Vector3(263f, 150f, 138f) - this.zDiff;
		this.logo.transform.rotation = Quaternion.Euler(-30f, -180f, 0f);
		// No oncomplete is set here, so this placement never triggers tweenInDone.
		iTween.MoveTo(this.logo, new Hash
		{
			{
				"y",
				50
			},
			{
				"time",
				0.8f
			},
			{
				"easetype",
				"easeOutBack"
			}
		});
	}

	public virtual IEnumerator placeInFrontOfPlayerDown()
	{
		this.logo.transform.position = new Vector3(255.5f, 30f, 170f) - this.zDiff;
		this.logo.transform.rotation = Quaternion.Euler(70f, -180f, 0f);
		int i = 0;
		while (i < this.letters.Length)
		{
			// Letters drop 40 units below their row and then rise back to 0 one after another,
			// 0.035 s apart.
			this.letters[i].transform.localPosition = new Vector3(this.letters[i].transform.localPosition.x, -40f, this.letters[i].transform.localPosition.z);
			i++;
		}
		i = 0;
		while (i < this.letters.Length)
		{
			// Only the last letter, which starts last, carries the oncomplete, so tweenInDone
			// fires once; with six letters it starts at 0.175 s and finishes about 0.775 s in.
			if (i == this.letters.Length - 1)
			{
				iTween.MoveTo(this.letters[i], new Hash
				{
					{
						"y",
						0
					},
					{
						"time",
						0.6f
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
						"tweenInDone"
					},
					{
						"oncompletetarget",
						this.gameObject
					}
				});
			}
			else
			{
				iTween.MoveTo(this.letters[i], new Hash
				{
					{
						"y",
						0
					},
					{
						"time",
						0.6f
					},
					{
						"islocal",
						true
					},
					{
						"easetype",
						"easeOutCubic"
					}
				});
			}
			yield return new WaitForSeconds(0.035f);
			i++;
		}
	}

	public virtual IEnumerator placeInFrontOfPlayer()
	{
		this.logo.transform.position = new Vector3(256f, 60f, 168f) - this.zDiff;
		this.logo.transform.rotation = Quaternion.Euler(70f, -180f, 0f);
		int i = 0;
		while (i < this.letters.Length)
		{
			// Same staggered reveal as the drop-in, but the letters come forward from z -130 to 0.
			this.letters[i].transform.localPosition = new Vector3(this.letters[i].transform.localPosition.x, this.letters[i].transform.localPosition.y, -130f);
			i++;
		}
		i = 0;
		while (i < this.letters.Length)
		{
			if (i == this.letters.Length - 1)
			{
				iTween.MoveTo(this.letters[i], new Hash
				{
					{
						"z",
						0
					},
					{
						"time",
						0.6f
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
						"tweenInDone"
					},
					{
						"oncompletetarget",
						this.gameObject
					}
				});
			}
			else
			{
				iTween.MoveTo(this.letters[i], new Hash
				{
					{
						"z",
						0
					},
					{
						"time",
						0.6f
					},
					{
						"islocal",
						true
					},
					{
						"easetype",
						"easeOutCubic"
					}
				});
			}
			yield return new WaitForSeconds(0.035f);
			i++;
		}
	}

	public virtual void tweenInDone()
	{
		Logo3D.tweenDone = true;
		this.enableTempCharacter();
	}

	public virtual IEnumerator leftOut()
	{
		int i = 0;
		while (i < this.letters.Length)
		{
			if (i == this.letters.Length - 1)
			{
				// Letters leave in index order and the last one reports tweenOutDone; rightOut
				// runs in reverse order, so index 0 carries the callback there.
				iTween.MoveTo(this.letters[i], new Hash
				{
					{
						"x",
						100
					},
					{
						"time",
						0.6f
					},
					{
						"islocal",
						true
					},
					{
						"easetype",
						"easeInCubic"
					},
					{
						"oncomplete",
						"tweenOutDone"
					},
					{
						"oncompletetarget",
						this.gameObject
					}
				});
			}
			else
			{
				iTween.MoveTo(this.letters[i], new Hash
				{
					{
						"x",
						100
					},
					{
						"time",
						0.6f
					},
					{
						"islocal",
						true
					},
					{
						"easetype",
						"easeInCubic"
					}
				});
			}
			yield return new WaitForSeconds(0.035f);
			i++;
		}
	}

	public virtual IEnumerator rightOut()
	{
		int i = this.letters.Length - 1;
		while (i >= 0)
		{
			if (i == 0)
			{
				iTween.MoveTo(this.letters[i], new Hash
				{
					{
						"x",
						-100
					},
					{
						"time",
						0.6f
					},
					{
						"islocal",
						true
					},
					{
						"easetype",
						"easeInCubic"
					},
					{
						"oncomplete",
						"tweenOutDone"
					},
					{
						"oncompletetarget",
						this.gameObject
					}
				});
			}
			else
			{
				iTween.MoveTo(this.letters[i], new Hash
				{
					{
						"x",
						-100
					},
					{
						"time",
						0.6f
					},
					{
						"islocal",
						true
					},
					{
						"easetype",
						"easeInCubic"
					}
				});
			}
			yield return new WaitForSeconds(0.035f);
			i--;
		}
	}

	public virtual void downOut()
	{
		iTween.MoveTo(this.logo, new Hash
		{
			{
				"y",
				18
			},
			{
				"time",
				0.8f
			},
			{
				"easetype",
				"easeInCubic"
			},
			{
				"oncomplete",
				"tweenOutDone"
			},
			{
				"oncompletetarget",
				this.gameObject
			}
		});
	}

	public virtual void upOut()
	{
		iTween.MoveTo(this.logo, new Hash
		{
			{
				"y",
				80
			},
			{
				"time",
				0.8f
			},
			{
				"easetype",
				"easeInCubic"
			},
			{
				"oncomplete",
				"tweenOutDone"
			},
			{
				"oncompletetarget",
				this.gameObject
			}
		});
	}

	public virtual void shakeOut()
	{
		// Shakes the scale for 0.4 s; tweenOutDone then parks the logo out of view through reset.
		iTween.ShakeScale(this.logo, new Hash
		{
			{
				"amount",
				new Vector3(1.1f, 1.1f, 1.1f)
			},
			{
				"time",
				0.4f
			},
			{
				"easetype",
				"easeOutQuad"
			},
			{
				"oncomplete",
				"tweenOutDone"
			},
			{
				"oncompletetarget",
				this.gameObject
			}
		});
	}

	public virtual void tweenOutDone()
	{
		// Restores letter positions and the high logo position so the next entrance starts from a
		// known layout.
		this.reset();
	}

	public virtual void setTempCharacter(GameObject go)
	{
		this.tempCharacter = go;
	}

	public virtual void enableTempCharacter()
	{
		// setTempCharacter must have supplied the object before an entrance finishes, since it is
		// used here without a check.
		this.tempCharacter.SetActive(true);
		GameObject characterSelection = GameObject.Find("Character Selection");
		// The hand tip is shown only when no "Character Selection" object exists in the scene.
		if (characterSelection == null)
		{
			this.handClickTip.SetActive(true);
		}
	}

	public virtual void hideHandClickTip()
	{
		this.handClickTip.SetActive(false);
	}

	public virtual void setHandClickTipOff()
	{
		this.handClickTip.SetActive(false);
		this.worldSpawner.SetActive(false);
		// showLogo calls SetActive(true) again, so the logo can come back after this.
		this.logo.SetActive(false);
	}

}
