/*
 * Plays an effect by index, with its sound if one is set. It turns the effect camera on, and a
 * coroutine turns it off after the effect finishes.
 */
using System;
using System.Collections;

[Serializable]
public class EffectController : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject effectCamera;
	public UnityEngine.GameObject[] effects;
	public UnityEngine.AudioClip[] sound;

	public virtual void Start()
	{
	}

	public virtual void playEffect(int id)
	{
		effectCamera.SetActive(true);
		effects[id].SendMessage("startEmitter");
		if (sound[id] != null)
		{
			NGUITools.PlaySound(sound[id]);
		}
		StartCoroutine(waitAndExit(id));
	}

	public virtual IEnumerator waitAndExit(int id)
	{
		// Effect 2 also fires effect 3 and then effect 2 again half a second apart, so the camera
		// stays on for 4 s instead of 3. Both arrays need at least four entries for this case.
		if (id == 2)
		{
			yield return new UnityEngine.WaitForSeconds(0.5f);
			effects[3].SendMessage("startEmitter");
			yield return new UnityEngine.WaitForSeconds(0.5f);
			effects[2].SendMessage("startEmitter");
		}
		yield return new UnityEngine.WaitForSeconds(3f);
		effectCamera.SetActive(false);
	}

	public virtual void test()
	{
		playEffect(2);
	}
}
