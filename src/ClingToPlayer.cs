/*
 * On Awake, reparents this object to the player, moves it to the player's HeadCenter child when
 * one exists, gives it a short punch wobble through iTween and plays its sound at the camera.
 */
using System.Collections;
using UnityEngine;

public class ClingToPlayer : MonoBehaviour {
	
	[Tooltip("Sound effect to play when this object appears.")]
	[SerializeField]
	private AudioClip _soundEffect = null;

    private void Awake()
    {
	    // Parenting to the player makes the object follow the player from then on.
	    transform.parent = MovingWorldSingletonBehaviour<PlayerController>.Instance.transform;
	    Transform head = MovingWorldSingletonBehaviour<PlayerController>.Instance.transform.Find("HeadCenter");
		if(head != null)
		{
			transform.position = head.position;
		    // Local rotation is reset so the object faces the same way as its new parent.
		    transform.localRotation = Quaternion.identity;
		}

		iTween.PunchPosition(gameObject, new Hashtable
		                                 {
			                                 {"name", "Wobble"},
											 {"amount", new Vector3(6, 6, 6)},
											 {"easetype", iTween.EaseType.easeOutQuad},
			                                 {"time", 0.6f}
		                                 });

		_soundEffect.PlayAtCamera();
	}
}
