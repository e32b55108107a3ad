/*
 * On a hit, gives the target's first child the white material and plays the sound if one is set.
 */
using UnityEngine;

public class SnowballHiitEffect : MonoBehaviour
{
	public Material whiteMaterial;
	public AudioClip soundEffect;

	void Start()
	{
	
	}
	
	void hitEffect(GameObject go)
	{
		go.transform.GetChild(0).GetComponent<Renderer>().material = whiteMaterial;
		if(soundEffect != null)
			NGUITools.PlaySound(soundEffect);
	}
}
